using System.Windows.Controls;
using AppControl.Device;

namespace WpfApp
{
    /// <summary>The main form: the main window (Instance) and the device tabs it shows.</summary>
    public class FrmMain
    {
        public static MainWindow Instance
        {
            get { return MainWindow.Ins; }
        }

        /// <summary>The main window's tab of a device, when it has one.</summary>
        public TabItem GetTabItemOfDevice(DevOpr device)
        {
            return MainWindow.Ins.GetTabItemOfDevice(device.Mess.DevName);
        }
    }
}
