/*
 * Shows a password prompt for locking or unlocking the device in the given row, where the row's
 * "step" attribute picks the mode: 0 asks for the unlock password and any other value asks for the
 * lock password. OK closes the dialog with a true result once a password has been typed. The
 * device's unlock acknowledgement can also close it with a true result, when the ack's key equals
 * the row's address and its status fits the step. The reset and administrator-password buttons
 * lead to other actions and return true so that the caller refreshes its list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using WpfApp.BLL;
using AppControl.MyWindow;
using AppControl;
using DevOperate;
using DevOperate.MessPacket;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmDeviceLockUnLock.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceLockUnLock : FrmWinBase
    {
        DataRow dr;
        /// <summary>
        /// Read from the "FrmDeviceLockUnLock" app setting, with a built-in value when that setting
        /// is absent; the shortcut handler passes it to DataUpdate.OpenDynamicFrom.
        /// </summary>
        public static string ShortKey = System.Configuration.ConfigurationManager.AppSettings["FrmDeviceLockUnLock"] == null ? "2/3/1/86" : System.Configuration.ConfigurationManager.AppSettings["FrmDeviceLockUnLock"].ToString();
        bool isCtrl;
        bool isAlt;
        bool isShift;
        
        public FrmDeviceLockUnLock()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is subscribed before InitializeComponent, so dm must not be null; a null dm
        /// throws NullReferenceException at this point.
        /// </summary>
        public FrmDeviceLockUnLock(DataRow dr, DevMess dm)
        {
            this.dr = dr;
            dm.UnLockAckEvents += new DevMess.UnLockAck(DataReceive_UnLockAckEvents);
            // A closed dialog no longer takes acks: setting its DialogResult would throw.
            this.Closed += (s, e) => dm.UnLockAckEvents -= new DevMess.UnLockAck(DataReceive_UnLockAckEvents);
            InitializeComponent();
        }

 
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
            return;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {

            // byte.Parse throws on text that is not a whole number from 0 to 255. Both branches do
            // the same thing and differ only in the message they show.
            byte step = byte.Parse(MyAPI.GetAttribute(dr, "step"));
            if (step == 0) //开锁密码
            {
                // Only emptiness is checked here. An empty box keeps the dialog open and puts the
                // focus back in it.
                if (this.tbxPwd.Password.ToString() == "")
                {
                    base.ErrorMess("请输入开锁密码！");
                    this.tbxPwd.Focus();
                    return;
                }
                else
                {
                    this.DialogResult = true;
                }
            }
            else
            {
                if (this.tbxPwd.Password.ToString() == "")
                {
                    base.ErrorMess("请输入上锁密码！");
                    this.tbxPwd.Focus();
                    return;
                }
                else
                {
                    this.DialogResult = true;
                }
            }


        }

        /// <summary>
        /// Acks can arrive for any device, so the row's address filters them. Step 0 with status 3,
        /// or step 1 with status 0, closes the dialog with true; every other pairing is ignored, so
        /// step 2 never closes the dialog here.
        /// </summary>
        private void DataReceive_UnLockAckEvents(string key, DeviceLock_UnlockAck unLockAck)
        {
            if (dr["address"].ToString() == key)
            {
                byte step = byte.Parse(MyAPI.GetAttribute(dr, "step"));
                if (step == 0 && unLockAck.status == 3)
                {
                    this.DialogResult = true;
                }
                else if (step == 1 && unLockAck.status == 0)
                {
                    this.DialogResult = true;
                }
            }
        }


        /// <summary>
        /// Enter and Escape act as OK and Cancel. The handlers get null arguments, which neither of
        /// them reads.
        /// </summary>
        private void tbxPwd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                this.btnOK_Click(null, null);
            if (e.Key == Key.Escape)
                this.btnCancel_Click(null, null);
        }

       

        //重置/上锁
        private void btnPwd_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("确定将设备上锁/解锁状态重置吗？", "上锁/解锁信息", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // If the reset fails, the dialog stays open and shows no message.
                if (ClearLockState_Class.ClearLockState(dr))
                {
                    MessageBox.Show("重置成功，当前设备为解锁状态！请于10秒内打开 系统设置 中的 安全性锁选项，若选项未变化，请重新打开本界面，若还未变化请重启设备！");
                    //用于刷新列表
                    this.DialogResult = true;
                }
            }
        }

        private void btnAdminPwd_Click(object sender, RoutedEventArgs e)
        {
            AdministratorPassword adminPwd = new AdministratorPassword(dr);
            // Owning the admin dialog keeps it above this window, and only a true result from it
            // closes this one.
            adminPwd.Owner = this;
            if (adminPwd.ShowDialog() == true)
            {
                //用于刷新列表
                this.DialogResult = true;
            }
        }
        /// <summary>
        /// 快捷键打开菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // As on FrmDeviceName, Ctrl+Shift+Alt+Z opens the ShortKey form (while
            // CopyPropertyButtonShowHideSet is false); with Alt held the key comes as SystemKey.
            if (DataUpdate.CopyPropertyButtonShowHideSet == false && e.SystemKey == Key.Z
                && Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt | ModifierKeys.Shift))
            {
                DataUpdate.OpenDynamicFrom(ShortKey);
            }
        }
        
    }
}
