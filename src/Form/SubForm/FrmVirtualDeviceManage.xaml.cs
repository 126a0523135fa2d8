using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmVirtualDeviceManage.xaml 的交互逻辑
    /// </summary>
    public partial class FrmVirtualDeviceManage : FrmWinBase
    {
        public FrmVirtualDeviceManage()
        {
            InitializeComponent();
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            
            
        }

 
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // True tells the ShowDialog caller to accept; setting DialogResult already closes a
            // modal window, and it throws if the window was opened with Show.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

    }
}
