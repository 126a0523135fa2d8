using System.Windows;
using System.Windows.Controls;
using WpfApp.Homepage;

namespace WpfApp
{
    /// <summary>The main window's home page (the Home tab) and the device information page.</summary>
    public partial class MainWindow
    {
        private FrmDeviceInfo _deviceInfo;

        /// <summary>
        /// Lets the home page and its input strips follow the current device, and offers the device
        /// information page in the Device menu. The tab's content (the home page) is set by then.
        /// </summary>
        private void tabHome_Initialized(object sender, System.EventArgs e)
        {
            Homepage.Homepage home = (Homepage.Homepage)((TabItem)sender).Content;
            CSysMess.CurDeviceChanged += home.CSysMess_CurDeviceChanged;
            for (int i = 0; home.FindName("inControl" + i) is InputControl input; i++)
                CSysMess.CurDeviceChanged += input.CSysMess_CurDeviceChanged;

            MenuItem info = new MenuItem { Header = "Device _information" };
            info.Click += mnuDeviceInfo_Click;
            mnuDevice.Items.Add(info);
        }

        /// <summary>Shows the current device's information page, which then follows the current device.</summary>
        private void mnuDeviceInfo_Click(object sender, RoutedEventArgs e)
        {
            if (DialogDevice() == null)
                return;
            if (_deviceInfo == null)
            {
                _deviceInfo = new FrmDeviceInfo();
                CSysMess.CurDeviceChanged += (guid, dr, dm) => _deviceInfo.UpdateText();
            }
            _deviceInfo.SetLanguage();
            _deviceInfo.UpdateText();
            ShowPage("Device information", _deviceInfo);
        }
    }
}
