using System.Windows;
using System.Windows.Controls;

namespace AppControl
{
    /// <summary>A question to the user with OK and Cancel; DialogResult is true for OK.</summary>
    public class MyMessageBox : Window
    {
        public MyMessageBox(string message)
        {
            Title = "";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            Owner = Application.Current?.MainWindow;
            Button ok = new Button { Content = "OK", Width = 80, Margin = new Thickness(4), IsDefault = true };
            Button cancel = new Button { Content = "Cancel", Width = 80, Margin = new Thickness(4), IsCancel = true };
            ok.Click += (s, e) => DialogResult = true;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel root = new StackPanel { Margin = new Thickness(12) };
            root.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 400, Margin = new Thickness(4, 4, 4, 12) });
            root.Children.Add(buttons);
            Content = root;
        }
    }
}
