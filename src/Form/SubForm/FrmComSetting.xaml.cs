using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using WpfApp.BLL;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmComSetting.xaml 的交互逻辑
    /// </summary>
    
    public partial class FrmComSetting : FrmWinBase
    {
        private System.Data.DataRow CurDevRow;
        
        public FrmComSetting()
        {
            InitializeComponent();
        }

        public FrmComSetting(string key)
        {
            InitializeComponent();
        }

        #region 功能按钮

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult is valid only on a window opened with ShowDialog; on a
            // modeless window WPF throws InvalidOperationException.
            this.DialogResult = false;
            this.Close();
        }


        #endregion

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    
    }
}
