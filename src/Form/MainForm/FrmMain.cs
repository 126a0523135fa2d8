using System.Windows.Controls;
using AppControl.Device;

namespace WpfApp.Form.MainForm
{
    /// <summary>The main window (MainWindow.Ins) as the channel dialogs reach it: its tab of a device.</summary>
    public class FrmMain
    {
        /// <summary>The tab of the device's page (headed with its name); a tab headed so when the window has none.</summary>
        public TabItem GetTabItemOfDevice(DevOpr device)
        {
            return MainWindow.Ins.GetTabItemOfDevice(device.Mess.DevName);
        }
    }

    /// <summary>Where the dialogs find the main window.</summary>
    public static class PromptMsg
    {
        public static FrmMain GetFrmMain()
        {
            return new FrmMain();
        }
    }
}
