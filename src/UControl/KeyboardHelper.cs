using System.Windows.Input;

namespace WpfApp.UControl
{
    /// <summary>Key filters for text boxes.</summary>
    public static class KeyboardHelper
    {
        /// <summary>
        /// Lets a number box take only the keys a number is typed with (digits, a sign, a decimal
        /// point), the keys that move, delete, confirm or leave, and Ctrl shortcuts; other keys are
        /// swallowed.
        /// </summary>
        public static void txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key k = e.Key;
            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            bool digit = (k >= Key.D0 && k <= Key.D9 && !shift) || (k >= Key.NumPad0 && k <= Key.NumPad9);
            bool sign = k == Key.OemMinus || k == Key.Subtract || k == Key.Add || (k == Key.OemPlus && shift);
            bool point = k == Key.OemPeriod || k == Key.Decimal;
            bool edit = k == Key.Back || k == Key.Delete || k == Key.Left || k == Key.Right || k == Key.Home || k == Key.End
                || k == Key.Tab || k == Key.Enter || k == Key.Escape;
            e.Handled = !(digit || sign || point || edit || ctrl);
        }
    }
}
