/*
 * Lets the user edit the serial port and operating settings held on the main form, and run a test
 * download. The constructor fills the lists from the installed ports and from the Parity, StopBits
 * and Handshake enums, then copies each current value from frmMain into its control. OK copies
 * every control back and sets IsConfigEnabled before closing; Cancel closes through its
 * DialogResult without writing anything.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

namespace FindSystem
{
    //シリアル通信・動作設定ダイアログ
    public partial class frmSerialConfiguration : Form
    {
        /// <summary>
        /// Main form whose settings are read here and overwritten on OK; the dialog keeps no copy
        /// of its own.
        /// </summary>
        private frmFindsystem frmMain;
        /// <summary>
        /// True only after OK; SettingComm then reopens the port and saves the settings.
        /// </summary>
        public bool IsConfigEnabled = false;

        public frmSerialConfiguration(frmFindsystem frm)
        {
            InitializeComponent();
            frmMain = frm;

            comboBoxPortname.Items.AddRange(SerialPort.GetPortNames());
            // The combo box is not a drop-down list, so a saved name that is no longer among the
            // ports still shows as text and is kept on OK.
            comboBoxPortname.Text = frmMain.SelectedPortname;
            // NumericUpDown rejects values outside its range, so a saved setting beyond the
            // designer limits, such as a data bit length of 4 against 5 to 8, throws here.
            numericUpDownBitrate.Value = frmMain.SelectedBitrate;
            numericUpDownBitlength.Value = frmMain.SelectedBitlength;
            comboBoxParity.Items.AddRange(Enum.GetValues(typeof(Parity)).Cast<object>().ToArray());
            comboBoxParity.SelectedItem = frmMain.SelectedParity;
            comboBoxStopbit.Items.AddRange(Enum.GetValues(typeof(StopBits)).Cast<object>().ToArray());
            comboBoxStopbit.SelectedItem = frmMain.SelectedStopbit;
            comboBoxFlowcontrol.Items.AddRange(Enum.GetValues(typeof(Handshake)).Cast<object>().ToArray());
            comboBoxFlowcontrol.SelectedItem = frmMain.SelectedFlowcontrol;
            numericUpDownLedBrightness.Value = frmMain.SelectedLedBrightness;
            numericUpDownBusNumber.Value = frmMain.InputBusNumber;
            numericUpDownSwitchTime.Value = frmMain.InputSwitchTime;
            numericUpDownDetaGetTime.Value = frmMain.InputDetaGetTime;
            numericUpDownThinningOut.Value = frmMain.InputNumberOfThinningOut;
            textBoxTransferText.Text = frmMain.strTransferText;
            // Only the exact string Enable checks the box; any other stored value reads as off and
            // is saved back as Disable on OK.
            checkBoxGuideTalk.Checked = frmMain.strGuideTalkEnable == "Enable";
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            frmMain.SelectedPortname = comboBoxPortname.Text;
            frmMain.SelectedBitrate = (int)numericUpDownBitrate.Value;
            frmMain.SelectedBitlength = (int)numericUpDownBitlength.Value;
            frmMain.SelectedParity = (Parity)comboBoxParity.SelectedItem;
            frmMain.SelectedStopbit = (StopBits)comboBoxStopbit.SelectedItem;
            frmMain.SelectedFlowcontrol = (Handshake)comboBoxFlowcontrol.SelectedItem;
            frmMain.SelectedLedBrightness = (int)numericUpDownLedBrightness.Value;
            frmMain.InputBusNumber = (int)numericUpDownBusNumber.Value;
            frmMain.InputSwitchTime = (int)numericUpDownSwitchTime.Value;
            frmMain.InputDetaGetTime = (int)numericUpDownDetaGetTime.Value;
            frmMain.InputNumberOfThinningOut = (int)numericUpDownThinningOut.Value;
            frmMain.strTransferText = textBoxTransferText.Text;
            frmMain.strGuideTalkEnable = checkBoxGuideTalk.Checked ? "Enable" : "Disable";
            IsConfigEnabled = true;
            Close();
        }

        private void buttonDownload_Click(object sender, EventArgs e)
        {
            toolStripStatusLabelDownload.Text = "Downloading...";
            // DownloadTest runs on the UI thread, so the strip is repainted now to show the text
            // before the call blocks painting.
            statusStripDownload.Refresh();
            if (frmMain.DownloadTest(toolStripProgressBarDownload))
            {
                toolStripStatusLabelDownload.Text = "Download completed";
            }
            else
            {
                toolStripStatusLabelDownload.Text = "Download failed";
            }
        }
    }
}
