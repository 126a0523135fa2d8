/*
 * Modal dialog that asks for one line of text: Tip holds the question, SetInit readies it, and OK
 * or Cancel sets DialogResult and hides the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using Base.AppHelper;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmInputText.xaml 的交互逻辑
    /// </summary>
    public partial class FrmInputText : FrmWinBase
    {
        public static readonly DependencyProperty TipProperty = ControlExtend.RegisterProperty("Tip", typeof(string), typeof(FrmInputText), "");
        /// <summary>
        /// Text starts as null; SetInit makes it empty.
        /// </summary>
        public static readonly DependencyProperty TextProperty = ControlExtend.RegisterProperty("Text", typeof(string), typeof(FrmInputText), null);

        public string Tip
        {
            get { return (string)this.GetValue(TipProperty); }
            set { this.SetValue(TipProperty, value); }
        }
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
        public FrmInputText()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Hide();
        }

        /// <summary>
        /// ShowDialog returns with this true result, and the caller then reads the entered text.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Hide();
        }

        /// <summary>Readies the dialog before it is shown: the tip it asks with, and an empty text.</summary>
        public void SetInit(string tip)
        {
            Tip = tip;
            Text = "";
        }
    }
}
