using System.Windows;

namespace AppControl
{
    /// <summary>The buttons a prompt offers.</summary>
    public enum DialogButton
    {
        OK = 0,
        OKCancel = 1,
        YesNo = 4,
    }

    /// <summary>The answer to a prompt: OK (or Yes) is 0.</summary>
    public enum DialogResult2
    {
        OK = 0,
        Cancel = 1,
    }

    /// <summary>Prompts to the user.</summary>
    public static class PromptPopup
    {
        /// <summary>Asks the user (buttons: a DialogButton); 0 (DialogResult2.OK) for OK or Yes, 1 otherwise.</summary>
        public static int ShowFrmInfoPopup(string message, string title, int buttons)
        {
            MessageBoxButton b = buttons == (int)DialogButton.YesNo ? MessageBoxButton.YesNo
                : buttons == (int)DialogButton.OKCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            MessageBoxResult r = MessageBox.Show(message, title, b);
            return r == MessageBoxResult.OK || r == MessageBoxResult.Yes ? (int)DialogResult2.OK : (int)DialogResult2.Cancel;
        }
    }

}
