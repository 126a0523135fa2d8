using System.Windows;
using System.Windows.Controls;

namespace AppControl
{
    /// <summary>
    /// A message box of the program's own: the message and the buttons asked for ("1" shows one),
    /// at a width; ShowDialog is true for OK or Yes.
    /// </summary>
    public class MyMessageBox : Window
    {
        /// <param name="message">What the box says.</param>
        /// <param name="cancel">"1" shows a Cancel button.</param>
        /// <param name="no">"1" shows a No button (then OK reads Yes).</param>
        /// <param name="ok">"1" shows an OK button.</param>
        /// <param name="width">The box's width.</param>
        /// <param name="topmost">"1" keeps the box above other windows.</param>
        public MyMessageBox(string message, string cancel = "0", string no = "0", string ok = "1", string width = "360", string topmost = "0")
        {
            Title = "";
            double w;
            Width = double.TryParse(width, out w) && w > 0 ? w : 360;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = topmost == "1";
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            if (ok == "1")
                buttons.Children.Add(Choice(no == "1" ? "Yes" : "OK", true, true));
            if (no == "1")
                buttons.Children.Add(Choice("No", false, false));
            if (cancel == "1")
                buttons.Children.Add(Choice("Cancel", false, false));
            if (buttons.Children.Count == 0)
                buttons.Children.Add(Choice("OK", true, true));
            StackPanel panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 12) });
            panel.Children.Add(buttons);
            Content = panel;
        }

        private Button Choice(string text, bool result, bool isDefault)
        {
            Button b = new Button { Content = text, MinWidth = 70, Margin = new Thickness(4, 0, 0, 0), IsDefault = isDefault, IsCancel = !result };
            b.Click += (s, e) => DialogResult = result;
            return b;
        }
    }
}
