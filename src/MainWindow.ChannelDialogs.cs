using System.IO;
using System.Windows;
using DevOperate;
using WpfApp.Form.SubForm;

namespace WpfApp
{
    /// <summary>The main window's EQ preset, channel copy and input setting windows: they work on the current device.</summary>
    public partial class MainWindow
    {
        /// <summary>
        /// The EQ presets of the current input channel; a preset the dialog's Use hands back
        /// (LoadPresent) is written to the current device.
        /// </summary>
        private void mnuEQPresent_Click(object sender, RoutedEventArgs e)
        {
            if (DialogDevice() == null)
                return;
            FrmEQPresent frm = new FrmEQPresent(DevMess.CurInChannel ?? DevMess.CurDevMess.DM.GetCurrentRow("In", 0)?["Name"] as string);
            frm.LoadPresent += (s, a) =>
            {
                string path = frm.SelectedPresetPath;
                if (path != null && File.Exists(path))
                    OdbcBase.Instance.UpdateFromDB(path);
            };
            ShowDialogOf(frm);
        }

        private void mnuChannelCopy_Click(object sender, RoutedEventArgs e)
        {
            if (DialogDevice() != null)
                ShowDialogOf(new FrmChannelCopy());
        }

        private void mnuInputSetting_Click(object sender, RoutedEventArgs e)
        {
            ShowPage<WpfApp.Homepage.NPA.FrmInputSetting>("Input settings");
        }
    }
}
