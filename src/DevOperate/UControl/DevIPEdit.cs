using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevOperate.MessageDefine;
using WpfApp.Control;

namespace DevOperate.UControl
{
    /// <summary>
    /// The panel a link page row opens to give its device a new address: the device is sent the
    /// address (parameter IPKey); when it keeps it, its link moves there after the time the
    /// device takes to answer at a new address (the timing), and its row takes the address.
    /// </summary>
    public class DevIPEdit : UserControl
    {
        /// <summary>The device parameter the address is written to.</summary>
        public const string IPKey = ScanNetWorkDev.IPKey;

        private readonly TimingEnum _timing;
        private readonly TextBox _txtIP = new TextBox { Width = 120, VerticalContentAlignment = VerticalAlignment.Center };
        private readonly SelectableButton _btnApply = new SelectableButton { Content = "Apply", ClickToSelect = false, Margin = new Thickness(4, 0, 4, 0) };
        private readonly TextBlock _txtState = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        private DevOperate _dev;

        public DevIPEdit(TimingEnum timing)
        {
            _timing = timing;
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new TextBlock { Text = "IP ", VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(_txtIP);
            panel.Children.Add(_btnApply);
            panel.Children.Add(_txtState);
            Content = panel;
            _btnApply.Click += BtnApply_Click;
        }

        /// <summary>The device whose address is edited; its present address fills the box.</summary>
        public void SetInterface(DevOperate dev)
        {
            _dev = dev;
            _txtIP.Text = dev?.IPEndPoint?.Address.ToString() ?? "";
            _btnApply.IsEnabled = dev?.IPEndPoint != null;
        }

        private void BtnApply_Click(object sender, RoutedEventArgs e)
        {
            DevOperate dev = _dev;
            if (dev?.IPEndPoint == null)
                return;
            if (!IPAddress.TryParse(_txtIP.Text.Trim(), out IPAddress ip) || ip.AddressFamily != AddressFamily.InterNetwork)
            {
                _txtState.Text = "Not an IPv4 address";
                return;
            }
            int port = dev.IPEndPoint.Port;
            int wait = (int)_timing;
            _btnApply.IsEnabled = false;
            _txtState.Text = "Sending...";
            Task.Run(() =>
            {
                DevMess dm = dev.Device;
                bool kept = dm != null && dm.Write(IPKey, ip.ToString());
                if (kept)
                {
                    Thread.Sleep(wait);
                    dev.IPEndPoint = new IPEndPoint(ip, port);
                    dm.Row["ip"] = ip.ToString();
                }
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    _btnApply.IsEnabled = true;
                    _txtState.Text = kept ? "Now at " + ip : "The device did not take the address";
                }));
            });
        }
    }
}
