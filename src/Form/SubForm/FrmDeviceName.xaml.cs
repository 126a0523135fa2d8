/*
 * Edits a device row in place. Loaded fills the boxes from "devName", "factoryName" and
 * "GroupName", and shows an empty group as 1. Save writes the boxes back and closes the window,
 * while Close drops the row first. No DialogResult is set, so the caller sees edits only through
 * the shared row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Configuration;
using WpfApp.BLL;
using DevOperate;
using DevOperate.MessPacket;


namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmDeviceName.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceName : FrmWinBase
    {
        /// <summary>
        /// 快捷键
        /// ///// Ctrl+Shift+Alt+Z
        /// </summary>
        public static string ShortKey = ConfigurationManager.AppSettings["FrmDeviceName"] == null ? "2/3/1/90" : ConfigurationManager.AppSettings["FrmDeviceName"].ToString();

        public FrmDeviceName(System.Data.DataRow dr)
        {
            InitializeComponent();

            // Loaded reads the row's columns, so a null row throws when the window loads.
            curRow = dr;
        }

        System.Data.DataRow curRow;

        bool isCtrl;
        bool isAlt;
        bool isShift;

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.Topmost = true;
            this.Focus();

            this.txtDeviceName.Text = curRow["devName"].ToString();
            this.txtFactoryName.Text = curRow["factoryName"].ToString();

            this.txtDeviceGroup.Text = curRow["GroupName"].ToString();

            if (this.txtDeviceGroup.Text.Length == 0)
            {
                this.txtDeviceGroup.Text = "1";
            }
              

           
        
        }

        private void btnUpdateName_Click(object sender, RoutedEventArgs e)
        {
            if (curRow == null)
            {
                return;
            }

            try
            {
                // int.Parse throws on empty, non-numeric or out-of-Int32 text. The catch keeps the
                // dialog open, and nothing has been written to the row by then.
                int group = int.Parse(this.txtDeviceGroup.Text);

                // The name and factory are written only after the group text has parsed, so a bad
                // group leaves all three fields unchanged.
                curRow["devName"] = this.txtDeviceName.Text;
                curRow["factoryName"] = this.txtFactoryName.Text;

                //编组范围： 1-99
                if (group < 1 || group > 99)
                {
                    // A group out of range is stored as 1 rather than rejected, so 0 or 150 is
                    // saved as "1".
                    group = 1;
                }


                curRow["GroupName"] = group.ToString();

                this.Close();

            }
            catch(Exception e1)
            {
                DevMessage.PopMessageBox(e1.Message);
            }

           
        }

        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // With the row cleared, a later save click returns at once.
            curRow = null;
            this.Close();
        }

        /// <summary>
        /// Alt keys arrive as SystemKey. Only LeftAlt and LeftShift are counted, while either Ctrl
        /// key counts. The form opens when Z comes after all three have been seen.
        /// </summary>
        private void frm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.SystemKey == Key.LeftAlt)
            {
                isAlt = true;
            }

            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                isCtrl = true;
            }
            if (e.Key == Key.LeftShift)
            {
                isShift = true;
            }

            if (e.Key == Key.Z)
            {
                if (isCtrl && isAlt && isShift)
                {

                    DataUpdate.OpenDynamicFrom(ShortKey);
                }
            }

        }



    }
}
