using System.Windows;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// A window's title as a text element: its Text is the window's Title.
    /// </summary>
    public class WindowTitle
    {
        private readonly Window _window;

        public WindowTitle(Window window)
        {
            _window = window;
        }

        public string Text
        {
            get { return _window.Title; }
            set { _window.Title = value; }
        }
    }
}
