/*
 * Hosts an FIR control on the home page. SetFir passes a channel string straight to it, and a left
 * mouse press on it opens the FIR form page in the main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Homepage
{
    /// <summary>
    /// GPAControl.xaml 的交互逻辑
    /// </summary>
    public partial class GPAControl : UserControl
    {
        public GPAControl()
        {
            InitializeComponent();
        }

        /// <param name="chan"></param>
        public void SetFir(string chan)
        {
            ctrlFIR.SetChannal(chan);
        }

        private void ctrlFIR_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.Ins.ShowPage<WpfApp.Form.FrmNewFIR>("FIR");
        }
    }
}
