using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form
{
    /// <summary>A question the user confirms or cancels, shown without blocking; confirming runs its action.</summary>
    public class SelectFrmMess : Window
    {
        /// <summary>A window that asks text and runs action when the user confirms.</summary>
        public SelectFrmMess(string text, Action action)
        {
            Owner = Application.Current?.MainWindow;
            WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            MinWidth = 280;
            Button ok = new Button { Content = SysMess.SysResource.GetSr(SysMess.SysResource.Okk), Width = 80, Margin = new Thickness(4), IsDefault = true };
            Button cancel = new Button { Content = SysMess.SysResource.GetSr(SysMess.SysResource.cannel), Width = 80, Margin = new Thickness(4), IsCancel = true };
            ok.Click += (s, e) =>
            {
                Close();
                action?.Invoke();
            };
            cancel.Click += (s, e) => Close();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel content = new StackPanel();
            content.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12) });
            content.Children.Add(buttons);
            Content = content;
        }
    }
}
