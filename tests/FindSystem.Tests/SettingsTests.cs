/*
 * Checks the settings round trip through SettingXmlWrite and SettingXmlRead. It also checks the
 * configuration dialog's OK and Cancel buttons, and start-up from the program's settings file
 * opening the movie screen and the serial port.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FindSystem;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void WrittenSettingsReadBackIntoTheDialogFields()
    {
        frmFindsystem form = Find.Form(bus: 1941, thinning: 2, switchTime: 7, getTime: 12);
        Assert.Equal(1941, form.InputBusNumber);
        Assert.Equal(2, form.InputNumberOfThinningOut);
        Assert.Equal(7, form.InputSwitchTime);
        Assert.Equal(12, form.InputDetaGetTime);
        // The bus number that is read back also reaches the tracker.
        Assert.Equal(1941, Find.Tracker(form).BusNum);
    }

    [Fact]
    public void DialogOkWritesTheFieldsBackAndCancelLeavesThem()
    {
        frmFindsystem form = Find.Form();
        var cancelled = new frmSerialConfiguration(form);
        cancelled.Show();
        Assert.Equal(1940, Find.Get<NumericUpDown>(cancelled, "numericUpDownBusNumber").Value);
        Find.Get<NumericUpDown>(cancelled, "numericUpDownBusNumber").Value = 1941;
        Find.Get<Button>(cancelled, "buttonCancel").PerformClick();
        cancelled.Close();
        // After Cancel, IsConfigEnabled is false and the form's bus number stays 1940, even though
        // the dialog field was changed.
        Assert.False(cancelled.IsConfigEnabled);
        Assert.Equal(1940, form.InputBusNumber);

        var dialog = new frmSerialConfiguration(form);
        dialog.Show();
        Find.Get<NumericUpDown>(dialog, "numericUpDownBusNumber").Value = 1941;
        Find.Get<ComboBox>(dialog, "comboBoxPortname").Text = "ledsign";
        Find.Get<CheckBox>(dialog, "checkBoxGuideTalk").Checked = true;
        Find.Get<Button>(dialog, "buttonOK").PerformClick();
        Assert.True(dialog.IsConfigEnabled);
        Assert.Equal(1941, form.InputBusNumber);
        Assert.Equal("ledsign", form.SelectedPortname);
        Assert.Equal("Enable", form.strGuideTalkEnable);
        // OK sets the flow control to RequestToSend even though the test never touches it.
        Assert.Equal(System.IO.Ports.Handshake.RequestToSend, form.SelectedFlowcontrol);
    }

    [Fact]
    public void StartOpensTheMovieScreenOnTheRoutePicture()
    {
        var writer = new frmFindsystem();
        writer.SelectedPortname = "ledsign";
        // Writing the settings file that Show reads, with the sign's port name in it, lets the
        // form open the port while loading.
        writer.SettingXmlWrite("FindSystemDatabase/xml/", "FindSystemSetting.xml");
        var form = new frmFindsystem();
        form.Show();
        for (int i = 0; i < 20; i++)
        {
            // Pumping the message loop lets the load-time work run, after which exactly one movie
            // screen must be open.
            Application.DoEvents();
        }
        Form movie = Application.OpenForms.OfType<frmMovieScreen>().Single();
        try
        {
            Assert.Equal("RouteInfomation.jpg", form.MovieFileName);
            using (var picture = new Bitmap("FindSystemDatabase/CM/RouteInfomation.jpg"))
            {
                Assert.Equal(new Size(1024, 768), picture.Size);
            }
            Assert.True(Find.Get<System.IO.Ports.SerialPort>(form, "serialPort").IsOpen);
        }
        finally
        {
            // Closing both forms keeps them out of Application.OpenForms for later tests.
            movie.Close();
            form.Close();
        }
    }
}
