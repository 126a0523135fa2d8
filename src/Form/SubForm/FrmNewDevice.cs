/*
 * Lets the user pick a hardware type from DevOprMain.HardWareInfoDict, one row per key with the
 * first row preselected. The chosen key's value is exposed as SelectedID, which is 0 after Cancel
 * or when nothing is selected.
 */
using AppHelper;
using DevOperate;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmNewDevice.xaml 的交互逻辑
    /// </summary>
    public partial class FrmNewDevice : FrmWinBase
    {
        /// <summary>
        /// 用户选择设备的编号ID
        /// </summary>
        public uint SelectedID { get; private set; }

        public FrmNewDevice()
        {
            InitializeComponent();
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            //填充设备选择
            foreach (var itm in DevOprMain.HardWareInfoDict)
            {
                ListBoxItem li = new ListBoxItem();
                li.Content = itm.Key;
                lstChannel.Items.Add(li);
            }
            //默认选择
            lstChannel.SelectedIndex = 0;
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // SelectedID is looked up by the row's text, so each row's content must stay exactly
            // its dictionary key.
            if (lstChannel.SelectedIndex == -1)
                this.SelectedID = 0;
            else
                this.SelectedID = DevOprMain.HardWareInfoDict[(lstChannel.SelectedItem as ListBoxItem).Content as string];
            FrmWinBase.PopAccCountNumber = 1;
            DialogResult = true;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.SelectedID = 0;
            DialogResult = false;
        }

    }
}
