using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form
{
    /// <summary>A question to the user, answered Yes or No; Callback gets the answer (a bool) when the window closes.</summary>
    public class ResizePromptWindow : Window
    {
        private readonly TextBlock _text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12) };
        private bool _answer;

        /// <summary>A question over the window that holds owner.</summary>
        public ResizePromptWindow(FrameworkElement owner)
        {
            Owner = owner == null ? null : GetWindow(owner);
            WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            MinWidth = 280;
            Button yes = new Button { Content = GetStr("Yes"), Width = 80, Margin = new Thickness(4), IsDefault = true };
            Button no = new Button { Content = GetStr("No"), Width = 80, Margin = new Thickness(4), IsCancel = true };
            yes.Click += (s, e) => { _answer = true; Close(); };
            no.Click += (s, e) => Close();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
            buttons.Children.Add(yes);
            buttons.Children.Add(no);
            StackPanel content = new StackPanel();
            content.Children.Add(_text);
            content.Children.Add(buttons);
            Content = content;
            Closed += (s, e) => Callback?.Invoke(_answer);
        }

        /// <summary>The question.</summary>
        public string Text
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        /// <summary>Gets the answer (true for Yes) when the window closes.</summary>
        public Action<object> Callback { get; set; }

        /// <summary>The text of key from the program's resources (the key itself when there is none).</summary>
        public static string GetStr(string key)
        {
            return SysMess.SysResource.GetSr(key);
        }
    }
}
