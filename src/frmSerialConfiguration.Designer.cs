namespace FindSystem
{
    public partial class frmSerialConfiguration
    {

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelPortname = new System.Windows.Forms.Label();
            this.comboBoxPortname = new System.Windows.Forms.ComboBox();
            this.labelBitrate = new System.Windows.Forms.Label();
            this.numericUpDownBitrate = new System.Windows.Forms.NumericUpDown();
            this.labelBitlength = new System.Windows.Forms.Label();
            this.numericUpDownBitlength = new System.Windows.Forms.NumericUpDown();
            this.labelParity = new System.Windows.Forms.Label();
            this.comboBoxParity = new System.Windows.Forms.ComboBox();
            this.labelStopbit = new System.Windows.Forms.Label();
            this.comboBoxStopbit = new System.Windows.Forms.ComboBox();
            this.labelFlowcontrol = new System.Windows.Forms.Label();
            this.comboBoxFlowcontrol = new System.Windows.Forms.ComboBox();
            this.labelLedBrightness = new System.Windows.Forms.Label();
            this.numericUpDownLedBrightness = new System.Windows.Forms.NumericUpDown();
            this.labelBusNumber = new System.Windows.Forms.Label();
            this.numericUpDownBusNumber = new System.Windows.Forms.NumericUpDown();
            this.labelSwitchTime = new System.Windows.Forms.Label();
            this.numericUpDownSwitchTime = new System.Windows.Forms.NumericUpDown();
            this.labelDetaGetTime = new System.Windows.Forms.Label();
            this.numericUpDownDetaGetTime = new System.Windows.Forms.NumericUpDown();
            this.labelThinningOut = new System.Windows.Forms.Label();
            this.numericUpDownThinningOut = new System.Windows.Forms.NumericUpDown();
            this.labelTransferText = new System.Windows.Forms.Label();
            this.textBoxTransferText = new System.Windows.Forms.TextBox();
            this.labelGuideTalk = new System.Windows.Forms.Label();
            this.checkBoxGuideTalk = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.statusStripDownload = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBarDownload = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabelDownload = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStripDownload.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPortname
            // 
            this.labelPortname.AutoSize = true;
            this.labelPortname.Location = new System.Drawing.Point(12, 15);
            this.labelPortname.Name = "labelPortname";
            this.labelPortname.Text = "Port name";
            // 
            // comboBoxPortname
            // 
            this.comboBoxPortname.Location = new System.Drawing.Point(130, 12);
            this.comboBoxPortname.Name = "comboBoxPortname";
            this.comboBoxPortname.Size = new System.Drawing.Size(180, 20);
            this.comboBoxPortname.TabIndex = 0;
            // 
            // labelBitrate
            // 
            this.labelBitrate.AutoSize = true;
            this.labelBitrate.Location = new System.Drawing.Point(12, 42);
            this.labelBitrate.Name = "labelBitrate";
            this.labelBitrate.Text = "Bit rate";
            // 
            // numericUpDownBitrate
            // 
            this.numericUpDownBitrate.Maximum = new decimal(new int[] { 921600, 0, 0, 0 });
            this.numericUpDownBitrate.Location = new System.Drawing.Point(130, 39);
            this.numericUpDownBitrate.Name = "numericUpDownBitrate";
            this.numericUpDownBitrate.Size = new System.Drawing.Size(180, 20);
            this.numericUpDownBitrate.TabIndex = 1;
            // 
            // labelBitlength
            // 
            this.labelBitlength.AutoSize = true;
            this.labelBitlength.Location = new System.Drawing.Point(12, 69);
            this.labelBitlength.Name = "labelBitlength";
            this.labelBitlength.Text = "Data bits";
            // 
            // numericUpDownBitlength
            // 
            this.numericUpDownBitlength.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
            this.numericUpDownBitlength.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDownBitlength.Location = new System.Drawing.Point(130, 66);
            this.numericUpDownBitlength.Name = "numericUpDownBitlength";
            this.numericUpDownBitlength.Size = new System.Drawing.Size(180, 20);
            this.numericUpDownBitlength.TabIndex = 2;
            // 
            // labelParity
            // 
            this.labelParity.AutoSize = true;
            this.labelParity.Location = new System.Drawing.Point(12, 96);
            this.labelParity.Name = "labelParity";
            this.labelParity.Text = "Parity";
            // 
            // comboBoxParity
            // 
            this.comboBoxParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxParity.Location = new System.Drawing.Point(130, 93);
            this.comboBoxParity.Name = "comboBoxParity";
            this.comboBoxParity.Size = new System.Drawing.Size(180, 20);
            this.comboBoxParity.TabIndex = 3;
            // 
            // labelStopbit
            // 
            this.labelStopbit.AutoSize = true;
            this.labelStopbit.Location = new System.Drawing.Point(12, 123);
            this.labelStopbit.Name = "labelStopbit";
            this.labelStopbit.Text = "Stop bits";
            // 
            // comboBoxStopbit
            // 
            this.comboBoxStopbit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStopbit.Location = new System.Drawing.Point(130, 120);
            this.comboBoxStopbit.Name = "comboBoxStopbit";
            this.comboBoxStopbit.Size = new System.Drawing.Size(180, 20);
            this.comboBoxStopbit.TabIndex = 4;
            // 
            // labelFlowcontrol
            // 
            this.labelFlowcontrol.AutoSize = true;
            this.labelFlowcontrol.Location = new System.Drawing.Point(12, 150);
            this.labelFlowcontrol.Name = "labelFlowcontrol";
            this.labelFlowcontrol.Text = "Flow control";
            // 
            // comboBoxFlowcontrol
            // 
            this.comboBoxFlowcontrol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFlowcontrol.Location = new System.Drawing.Point(130, 147);
            this.comboBoxFlowcontrol.Name = "comboBoxFlowcontrol";
            this.comboBoxFlowcontrol.Size = new System.Drawing.Size(180, 20);
            this.comboBoxFlowcontrol.TabIndex = 5;
            // 
            // labelLedBrightness
            // 
            this.labelLedBrightness.AutoSize = true;
            this.labelLedBrightness.Location = new System.Drawing.Point(12, 177);
            this.labelLedBrightness.Name = "labelLedBrightness";
            this.labelLedBrightness.Text = "LED brightness";
            // 
            // numericUpDownLedBrightness
            // 
            this.numericUpDownLedBrightness.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownLedBrightness.Location = new System.Drawing.Point(130, 174);
            this.numericUpDownLedBrightness.Name = "numericUpDownLedBrightness";
            this.numericUpDownLedBrightness.Size = new System.Drawing.Size(180, 20);
            this.numericUpDownLedBrightness.TabIndex = 6;
            // 
            // labelBusNumber
            // 
            this.labelBusNumber.AutoSize = true;
            this.labelBusNumber.Location = new System.Drawing.Point(12, 204);
            this.labelBusNumber.Name = "labelBusNumber";
            this.labelBusNumber.Text = "Bus number";
            // 
            // numericUpDownBusNumber
            // 
            this.numericUpDownBusNumber.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.numericUpDownBusNumber.Location = new System.Drawing.Point(130, 201);
            this.numericUpDownBusNumber.Name = "numericUpDownBusNumber";
            this.numericUpDownBusNumber.Size = new System.Drawing.Size(180, 20);
            this.numericUpDownBusNumber.TabIndex = 7;
            // 
            // labelSwitchTime
            // 
            this.labelSwitchTime.AutoSize = true;
            this.labelSwitchTime.Location = new System.Drawing.Point(12, 231);
            this.labelSwitchTime.Name = "labelSwitchTime";
            this.labelSwitchTime.Text = "Switch time";
            // 
            // numericUpDownSwitchTime
            // 
            this.numericUpDownSwitchTime.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numericUpDownSwitchTime.Location = new System.Drawing.Point(130, 228);
            this.numericUpDownSwitchTime.Name = "numericUpDownSwitchTime";
            this.numericUpDownSwitchTime.Size = new System.Drawing.Size(180, 20);
            this.numericUpDownSwitchTime.TabIndex = 8;
            // 
            // labelDetaGetTime
            // 
            this.labelDetaGetTime.AutoSize = true;
            this.labelDetaGetTime.Location = new System.Drawing.Point(12, 258);
            this.labelDetaGetTime.Name = "labelDetaGetTime";
            this.labelDetaGetTime.Text = "Poll interval";
            // 
            // numericUpDownDetaGetTime
            // 
            this.numericUpDownDetaGetTime.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.numericUpDownDetaGetTime.Location = new System.Drawing.Point(130, 255);
            this.numericUpDownDetaGetTime.Name = "numericUpDownDetaGetTime";
            this.numericUpDownDetaGetTime.Size = new System.Drawing.Size(180, 20);
            this.numericUpDownDetaGetTime.TabIndex = 9;
            // 
            // labelThinningOut
            // 
            this.labelThinningOut.AutoSize = true;
            this.labelThinningOut.Location = new System.Drawing.Point(12, 285);
            this.labelThinningOut.Name = "labelThinningOut";
            this.labelThinningOut.Text = "Thinning out";
            // 
            // numericUpDownThinningOut
            // 
            this.numericUpDownThinningOut.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
            this.numericUpDownThinningOut.Location = new System.Drawing.Point(130, 282);
            this.numericUpDownThinningOut.Name = "numericUpDownThinningOut";
            this.numericUpDownThinningOut.Size = new System.Drawing.Size(180, 20);
            this.numericUpDownThinningOut.TabIndex = 10;
            // 
            // labelTransferText
            // 
            this.labelTransferText.AutoSize = true;
            this.labelTransferText.Location = new System.Drawing.Point(12, 312);
            this.labelTransferText.Name = "labelTransferText";
            this.labelTransferText.Text = "Transfer text";
            // 
            // textBoxTransferText
            // 
            this.textBoxTransferText.Location = new System.Drawing.Point(130, 309);
            this.textBoxTransferText.Name = "textBoxTransferText";
            this.textBoxTransferText.Size = new System.Drawing.Size(180, 20);
            this.textBoxTransferText.TabIndex = 11;
            // 
            // labelGuideTalk
            // 
            this.labelGuideTalk.AutoSize = true;
            this.labelGuideTalk.Location = new System.Drawing.Point(12, 339);
            this.labelGuideTalk.Name = "labelGuideTalk";
            this.labelGuideTalk.Text = "Voice guidance";
            // 
            // checkBoxGuideTalk
            // 
            this.checkBoxGuideTalk.Location = new System.Drawing.Point(130, 336);
            this.checkBoxGuideTalk.Name = "checkBoxGuideTalk";
            this.checkBoxGuideTalk.Size = new System.Drawing.Size(180, 20);
            this.checkBoxGuideTalk.TabIndex = 12;
            // 
            // buttonDownload
            // 
            this.buttonDownload.Location = new System.Drawing.Point(12, 371);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(90, 25);
            this.buttonDownload.TabIndex = 13;
            this.buttonDownload.Text = "Download";
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(130, 371);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(85, 25);
            this.buttonOK.TabIndex = 14;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(225, 371);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(85, 25);
            this.buttonCancel.TabIndex = 15;
            this.buttonCancel.Text = "Cancel";
            // 
            // statusStripDownload
            // 
            this.statusStripDownload.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBarDownload,
            this.toolStripStatusLabelDownload});
            this.statusStripDownload.Name = "statusStripDownload";
            // 
            // toolStripProgressBarDownload
            // 
            this.toolStripProgressBarDownload.Name = "toolStripProgressBarDownload";
            this.toolStripProgressBarDownload.Size = new System.Drawing.Size(100, 16);
            // 
            // toolStripStatusLabelDownload
            // 
            this.toolStripStatusLabelDownload.Name = "toolStripStatusLabelDownload";
            // 
            // frmSerialConfiguration
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(322, 431);
            this.Controls.Add(this.labelPortname);
            this.Controls.Add(this.comboBoxPortname);
            this.Controls.Add(this.labelBitrate);
            this.Controls.Add(this.numericUpDownBitrate);
            this.Controls.Add(this.labelBitlength);
            this.Controls.Add(this.numericUpDownBitlength);
            this.Controls.Add(this.labelParity);
            this.Controls.Add(this.comboBoxParity);
            this.Controls.Add(this.labelStopbit);
            this.Controls.Add(this.comboBoxStopbit);
            this.Controls.Add(this.labelFlowcontrol);
            this.Controls.Add(this.comboBoxFlowcontrol);
            this.Controls.Add(this.labelLedBrightness);
            this.Controls.Add(this.numericUpDownLedBrightness);
            this.Controls.Add(this.labelBusNumber);
            this.Controls.Add(this.numericUpDownBusNumber);
            this.Controls.Add(this.labelSwitchTime);
            this.Controls.Add(this.numericUpDownSwitchTime);
            this.Controls.Add(this.labelDetaGetTime);
            this.Controls.Add(this.numericUpDownDetaGetTime);
            this.Controls.Add(this.labelThinningOut);
            this.Controls.Add(this.numericUpDownThinningOut);
            this.Controls.Add(this.labelTransferText);
            this.Controls.Add(this.textBoxTransferText);
            this.Controls.Add(this.labelGuideTalk);
            this.Controls.Add(this.checkBoxGuideTalk);
            this.Controls.Add(this.buttonDownload);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.statusStripDownload);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSerialConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Setting";
            this.statusStripDownload.ResumeLayout(false);
            this.statusStripDownload.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelPortname;
        private System.Windows.Forms.ComboBox comboBoxPortname;
        private System.Windows.Forms.Label labelBitrate;
        private System.Windows.Forms.NumericUpDown numericUpDownBitrate;
        private System.Windows.Forms.Label labelBitlength;
        private System.Windows.Forms.NumericUpDown numericUpDownBitlength;
        private System.Windows.Forms.Label labelParity;
        private System.Windows.Forms.ComboBox comboBoxParity;
        private System.Windows.Forms.Label labelStopbit;
        private System.Windows.Forms.ComboBox comboBoxStopbit;
        private System.Windows.Forms.Label labelFlowcontrol;
        private System.Windows.Forms.ComboBox comboBoxFlowcontrol;
        private System.Windows.Forms.Label labelLedBrightness;
        private System.Windows.Forms.NumericUpDown numericUpDownLedBrightness;
        private System.Windows.Forms.Label labelBusNumber;
        private System.Windows.Forms.NumericUpDown numericUpDownBusNumber;
        private System.Windows.Forms.Label labelSwitchTime;
        private System.Windows.Forms.NumericUpDown numericUpDownSwitchTime;
        private System.Windows.Forms.Label labelDetaGetTime;
        private System.Windows.Forms.NumericUpDown numericUpDownDetaGetTime;
        private System.Windows.Forms.Label labelThinningOut;
        private System.Windows.Forms.NumericUpDown numericUpDownThinningOut;
        private System.Windows.Forms.Label labelTransferText;
        private System.Windows.Forms.TextBox textBoxTransferText;
        private System.Windows.Forms.Label labelGuideTalk;
        private System.Windows.Forms.CheckBox checkBoxGuideTalk;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonDownload;
        private System.Windows.Forms.StatusStrip statusStripDownload;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarDownload;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDownload;
    }
}
