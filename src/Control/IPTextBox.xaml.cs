/*
 * A user control that splits a dotted address across four text boxes, txt1 to txt4, one part each.
 * GetIP reads the boxes in that order and joins them with dots. SetIP splits a string on dots and
 * fills the boxes in the same order, so part i of one is part i of the other.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// IPTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class IPTextBox : UserControl
    {
        public IPTextBox()
        {
            InitializeComponent();
        }
        public string Text
        {
            get { return null; }
            set {  }
        }
        public bool IsReadOnly
        {
            get { return true; }
            set {  }
        }
        private void txt1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void txt2_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txt3_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txt4_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txt1_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void txt2_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void txt3_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void txt4_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>The address in the four boxes, dotted ("192.168.1.10"); an empty box counts as 0.</summary>
        public string GetIP()
        {
            TextBox[] boxes = { txt1, txt2, txt3, txt4 };
            string[] parts = new string[boxes.Length];
            for (int i = 0; i < boxes.Length; i++)
                parts[i] = string.IsNullOrWhiteSpace(boxes[i].Text) ? "0" : boxes[i].Text.Trim();
            return string.Join(".", parts);
        }

        /// <summary>Shows a dotted address in the four boxes, a part each; missing parts are left empty.</summary>
        public void SetIP(string ip)
        {
            // A null address is treated as empty, and "".Split gives a single empty part, so every
            // box is cleared.
            string[] parts = (ip ?? "").Split('.');
            TextBox[] boxes = { txt1, txt2, txt3, txt4 };
            // The loop runs over the four boxes, not over the parts. "10.0.1" fills 10, 0 and 1
            // and leaves txt4 empty, while the fifth part of "1.2.3.4.5" is dropped.
            for (int i = 0; i < boxes.Length; i++)
                boxes[i].Text = i < parts.Length ? parts[i].Trim() : "";
        }
    }
}
