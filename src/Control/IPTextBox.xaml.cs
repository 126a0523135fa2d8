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
        /// <summary>
        /// Plain CLR property, not a dependency property, so it cannot be a Binding target; a XAML
        /// binding on it fails at load.
        /// </summary>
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

        /// <summary>
        /// Shared by all four boxes, so it must act on sender rather than on one fixed box.
        /// </summary>
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {

        }
    }
}
