using DevOperate;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using System.Collections.Concurrent;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmRemoteControl.xaml 的交互逻辑
    /// </summary>
    public partial class FrmRemoteControl : FrmWinBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmRemoteControl()
        {
            InitializeComponent();
        }
        private void ResetButton()
        {
            
        }
        #region 

        private void btnOn_Click(object sender, RoutedEventArgs e)
        {
            // ResetButton must run before the flag is set, so that nothing it resets can clear the
            // button just chosen.
            ResetButton();
            this.btnOn.IsButtonSelected = true;
        }

        private void btnOff_Click(object sender, RoutedEventArgs e)
        {
            ResetButton();
            // The same order as btnOn applies here, so only the last pressed of On and Off stays
            // selected.
            this.btnOff.IsButtonSelected = true;
        }
    
       #endregion

    }
}
