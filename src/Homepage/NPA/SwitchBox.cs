using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// A small box that offers the values a device setting can take, as buttons, below the button
    /// that opened it; choosing one writes it to the device setting its address names (a device's
    /// key and MyMessBox.AddTitle(key)) and closes the box.
    /// </summary>
    public class SwitchBox : Window
    {
        private readonly string _address;

        /// <param name="screen">The screen's working area (ScreenData.screenData), brought up to date; the box stays inside it.</param>
        /// <param name="text">What the setting is, shown as the box's title.</param>
        /// <param name="address">The device's key and the setting's (MyMessBox.AddTitle).</param>
        /// <param name="owner">The button the box opens below; null for the screen's middle.</param>
        /// <param name="choices">The values offered.</param>
        public SwitchBox(ref Rect screen, string text, string address, Button owner, MyInt choices)
        {
            _address = address;
            screen = SystemParameters.WorkArea;
            Title = text;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WrapPanel panel = new WrapPanel { Margin = new Thickness(4) };
            foreach (int value in choices)
            {
                Button choice = new Button { Content = value.ToString(), MinWidth = 40, Margin = new Thickness(2), Tag = value };
                choice.Click += Choice_Click;
                panel.Children.Add(choice);
            }
            Content = panel;
            if (owner != null && PresentationSource.FromVisual(owner) != null)
            {
                Owner = GetWindow(owner);
                WindowStartupLocation = WindowStartupLocation.Manual;
                Point below = owner.PointToScreen(new Point(0, owner.ActualHeight));
                Rect area = screen;
                Loaded += (s, e) =>
                {
                    Left = System.Math.Max(area.Left, System.Math.Min(below.X, area.Right - ActualWidth));
                    Top = System.Math.Max(area.Top, System.Math.Min(below.Y, area.Bottom - ActualHeight));
                };
            }
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>The value chosen; null until one is.</summary>
        public int? Value { get; private set; }

        private void Choice_Click(object sender, RoutedEventArgs e)
        {
            Value = (int)((Button)sender).Tag;
            int split = _address.LastIndexOf(MyMessBox.Separator);
            DevMess dm = split < 0 ? null : CSysMess.GetMess(_address.Substring(0, split));
            if (dm != null)
            {
                string key = _address.Substring(split + 1);
                int value = Value.Value;
                Task.Run(() => dm.Write(key, value));
            }
            DialogResult = true;
        }
    }

    /// <summary>The values a switch box offers.</summary>
    public class MyInt : List<int>
    {
        public MyInt(params int[] values) : base(values)
        {
        }
    }

    /// <summary>What the switch boxes know of the screen.</summary>
    public static class ScreenData
    {
        /// <summary>The screen's working area; a switch box brings it up to date and stays inside it.</summary>
        public static Rect screenData = SystemParameters.WorkArea;
    }

    /// <summary>The addresses the message and switch boxes are given for a device's setting.</summary>
    public static class MyMessBox
    {
        public const char Separator = '/';

        /// <summary>What follows a device's key to address its setting key.</summary>
        public static string AddTitle(string key)
        {
            return Separator + key;
        }
    }
}
