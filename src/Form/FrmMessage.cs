using System.Windows;

namespace WpfApp.Form
{
    /// <summary>The icon a message shows.</summary>
    public enum MessIcon
    {
        Error,
    }

    /// <summary>The buttons a message offers: Single is one button that closes it.</summary>
    public enum MessButton
    {
        Single,
    }

    /// <summary>A message to the user, shown by ShowDialog as the system's message box.</summary>
    public class FrmMessage
    {
        private readonly string _text;
        private readonly MessIcon _icon;

        /// <param name="text">What the message says.</param>
        /// <param name="button">Single: the box has one button, OK.</param>
        /// <param name="buttonText">The button's text; the system's box keeps its own.</param>
        public FrmMessage(string text, MessIcon icon, MessButton button, string buttonText)
        {
            _text = text;
            _icon = icon;
        }

        /// <summary>Shows the message and waits until it is closed; true once it is.</summary>
        public bool? ShowDialog()
        {
            MessageBoxImage image = _icon == MessIcon.Error ? MessageBoxImage.Error : MessageBoxImage.None;
            MessageBox.Show(_text, Application.Current?.MainWindow?.Title ?? "", MessageBoxButton.OK, image);
            return true;
        }
    }
}
