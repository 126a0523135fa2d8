using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WpfApp.Control
{
    /// <summary>
    /// A FIR panel's tools in the current tool window (ToolWin.Current): the panel's name and
    /// delay and its Import and Bypass buttons, whose clicks are raised for the panel chosen with
    /// SetChoiceControl.
    /// </summary>
    public partial class WindowsPopGridControl : UserControl
    {
        private LeftFirControl _choice;

        /// <summary>Raised with the chosen panel when Bypass is clicked.</summary>
        public event Action<LeftFirControl> BtnClick;

        /// <summary>Raised with the chosen panel when Import is clicked.</summary>
        public event Action<LeftFirControl> ImportBtnClick;

        /// <summary>Shows the name's text and follows the delay's, in the current tool window.</summary>
        public WindowsPopGridControl(TextBlock name, TextBlock delay)
        {
            InitializeComponent();
            txtName.Text = name.Text;
            txtDelay.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = delay });
            if (ToolWin.Current != null)
            {
                ToolWin.Current.Title = name.Text;
                ToolWin.Current.Content = this;
            }
        }

        /// <summary>The panel the clicks are raised for.</summary>
        public void SetChoiceControl(LeftFirControl ctrl)
        {
            _choice = ctrl;
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            ImportBtnClick?.Invoke(_choice);
        }

        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            BtnClick?.Invoke(_choice);
        }
    }
}
