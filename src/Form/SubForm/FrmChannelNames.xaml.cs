/*
 * Lets the user rename input and output channels. On load, the two name sets are read and shown as
 * boxes in the left and right panels. OK passes each panel back with its own dictionary and then
 * closes; Cancel closes without doing so. The two dictionaries carry state from load to OK, so OK
 * relies on the Loaded handler having run first.
 */
namespace WpfApp.Form.SubForm
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using DevOperate;
    using WpfApp.Control;
    using static WpfApp.Operation.AppCommon;

    /// <summary>
    /// 通道命名窗口
    /// </summary>
    public partial class FrmChannelNames : FrmWinBase
    {
        /// <summary>
        /// 输入(左侧)通道名称
        /// </summary>
        private Dictionary<string, string> _inNames;
        /// <summary>
        /// 输出(右侧)通道名称
        /// </summary>
        private Dictionary<string, string> _outNames;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmChannelNames()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 加载完
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The "In" set fills the left panel and the "Out" set the right; the fields keep both
            // for OK.
            _inNames = ReadNames("In");
            _outNames = ReadNames("Out");
            AddNameBoxes(pnlIn, _inNames, InName_GotFocus, InName_KeyDown);
            AddNameBoxes(pnlOut, _outNames, OutName_GotFocus, OutName_KeyDown);
        }
        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Each panel goes back with the dictionary it was filled from at load, so these pairs
            // must match those in the Loaded handler.
            WriteNames(pnlIn, _inNames);
            WriteNames(pnlOut, _outNames);
            // The window closes only after both panels are written.
            this.Close();
        }
        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel skips WriteNames for both panels.
            this.Close();
        }

        private void InName_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void InName_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void OutName_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void OutName_KeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
