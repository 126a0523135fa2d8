using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;
using WpfApp.BLL;
using WpfApp.Control;

namespace AppControl.MyWindow
{
    /// <summary>
    /// Asks for the administrator's password and sends it to the device at the row's "address";
    /// DialogResult is true when the device then reports itself unlocked (the device checks it).
    /// </summary>
    public class AdministratorPassword : Window
    {
        private readonly DataRow _dr;
        private readonly PasswordBox _pwd = new PasswordBox { Margin = new Thickness(4) };
        private readonly TextBlock _msg = new TextBlock { Margin = new Thickness(4), Foreground = Brushes.Red, TextWrapping = TextWrapping.Wrap };

        public AdministratorPassword(DataRow dr)
        {
            _dr = dr;
            Title = "Administrator password";
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SelectableButton ok = new SelectableButton { Content = "OK", Width = 80, Margin = new Thickness(4), IsDefault = true };
            ok.Click += Ok_Click;
            SelectableButton cancel = new SelectableButton { Content = "Cancel", Width = 80, Margin = new Thickness(4), IsCancel = true };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "Administrator password:", Margin = new Thickness(4) });
            panel.Children.Add(_pwd);
            panel.Children.Add(_msg);
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += (s, e) => _pwd.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = ScanNetWorkDev.DeviceAt(MyAPI.GetAttribute(_dr, "address"));
            if (dm != null && DevLock.AdminUnlock(dm, _pwd.Password))
                DialogResult = true;
            else
            {
                _msg.Text = "The device did not take the password.";
                _pwd.Clear();
                _pwd.Focus();
            }
        }
    }
}
