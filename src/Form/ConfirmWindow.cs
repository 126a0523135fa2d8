using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form
{
    /// <summary>
    /// A question made in code: its text over two buttons, the first the default one (it answers
    /// yes and closes the window), the second the cancel one (it only closes the window).
    /// </summary>
    public class ConfirmWindow : Window
    {
        private readonly TextBlock _text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12) };

        /// <summary>A question over owner (centred on the screen when there is none), its buttons reading yes and no.</summary>
        protected ConfirmWindow(Window owner, string yes, string no)
        {
            Owner = owner;
            WindowStartupLocation = Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            MinWidth = 280;
            Button yesButton = new Button { Content = yes, Width = 80, Margin = new Thickness(4), IsDefault = true };
            Button noButton = new Button { Content = no, Width = 80, Margin = new Thickness(4), IsCancel = true };
            yesButton.Click += (s, e) =>
            {
                Answer = true;
                Close();
                OnConfirmed();
            };
            noButton.Click += (s, e) => Close();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
            buttons.Children.Add(yesButton);
            buttons.Children.Add(noButton);
            StackPanel content = new StackPanel();
            content.Children.Add(_text);
            content.Children.Add(buttons);
            Content = content;
        }

        /// <summary>The question.</summary>
        public string Text
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        /// <summary>True once the user answered yes: set before the window closes.</summary>
        protected bool Answer { get; private set; }

        /// <summary>Runs after the window has closed on a yes.</summary>
        protected virtual void OnConfirmed()
        {
        }
    }
}
