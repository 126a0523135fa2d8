/*
 * Shows the current device's model, name, IP, link ID and group, read through CSysMess, and lets
 * the user change the IP and the name in place. Each edit box records its text when it takes
 * focus. Leaving the box or pressing Enter sends a change only when the text differs from that
 * record, and an IP only when it is a valid dotted address. UpdateIP writes the new address to the
 * device and, on success, copies it into the device list entry and the current row. UpdateName
 * writes the name to the device first, and only then appends an SQL update and renames the list
 * entry and the row; both refresh the boxes through UpdateText.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

using WpfApp.Communication;
using WpfApp.Form;
using WpfApp.Operation;
using WpfApp.Com;
using WpfApp.Doc;
using System.Data;
using System.IO;
using DevOperate;
using System.Windows.Media.Effects;

namespace WpfApp.Homepage
{
    /// <summary>
    /// 设备信息及其网络配置
    /// </summary>
    public partial class FrmDeviceInfo : UserControl, ILanguage
    {
        /// <summary>
        /// Row and Mess are fetched from CSysMess on every access, so they follow the current
        /// device. A null Row means none is selected, and UpdateText, UpdateIP and UpdateName then
        /// do nothing.
        /// </summary>
        private DataRow Row { get { return CSysMess.GetRow(); } }
        private DevMess Mess { get { return CSysMess.GetMess(); } }
        /// <summary>
        /// Text of the IP box when it took focus; a change is sent only when the text on leaving or
        /// on Enter differs from it.
        /// </summary>
        private string oldip = "";
        /// <summary>
        /// Same role for the name box.
        /// </summary>
        private string oldname = "";

        #region Set Language
        /// <summary>
        /// Re-applies the label texts in the current language; the values in the edit boxes are
        /// left as they are.
        /// </summary>
        public void SetLanguage()
        {
            CSysMess_CurLanguageChanged();
        }

        public string GetText(string key)
        {
            return UILanguage.GetLanguageText(key);
        }
        #endregion

        public FrmDeviceInfo()
        {
            InitializeComponent();
        }

        #region Event
        /// <summary>
        /// 界面语言切换
        /// </summary>
        private void CSysMess_CurLanguageChanged()
        {
            this.txtName.Text = UILanguage.GetLanguageText(UILanguage.DEVICE_NAME);
            this.txtModel.Text = UILanguage.GetLanguageText(UILanguage.DEVICE_MODEL);
            this.txtIP.Text = UILanguage.GetLanguageText(UILanguage.DEVICE_IP);
            this.txtPresent.Text = UILanguage.GetLanguageText(UILanguage.DEVICE_PRESENT);
            this.txtLinkID.Text = UILanguage.GetLanguageText(UILanguage.DEVICE_LINK);
            this.txtGroup.Text = UILanguage.GetLanguageText(UILanguage.DEVICE_GROUP);
        }

        /// <summary>
        /// 监视当前设备切换
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="dr"></param>
        /// <param name="dm"></param>
        private void CSysMess_CurDeviceChanged(String guid, DataRow dr, DevMess dm)
        {
            UpdateText();
        }

        /// <summary>
        /// 更新界面数值
        /// </summary>
        public void UpdateText()
        {
            if (Row != null)
            {
                CsDevInfo info;
                // GetDevInfo fills info for the current device. Its name field is shown as the
                // model, with "Device" when that string is empty.
                COperationManager.GetInstance().GetDevInfo(Mess, out info);
                if (info.stName.strValue.ToString().Length != 0)
                {
                    this.tbxModel.Text =info.stName.strValue.ToString();
                }
                else
                {
                    tbxModel.Text = "Device";
                }
                // Link ID and Present both show the DeviceID.
                this.tbxLinkID.Text = Mess.DeviceID;
                this.tbxIP.Text = Row["IP"].ToString();
                this.tbxPresent.Text = Mess.DeviceID;
                // The group is the one the device keeps (the device name dialog writes it there).
                this.tbxGroup.Text = Mess.ValueOrReadLinked(ScanNetWorkDev.GroupKey) as string ?? "";
                // The name comes from the current row, with "Name" as the fallback text.
                if (Row["NAME"] != null)
                {
                    this.tbxName.Text = Row["NAME"].ToString();
                }
                else
                {
                    this.tbxName.Text = "Name";
                }
            }
        }

        #endregion

        #region IP和Name
        private void tbxIP_GotFocus(object sender, RoutedEventArgs e)
        {
            oldip = this.tbxIP.Text;
        }

        private void tbxIP_LostFocus(object sender, RoutedEventArgs e)
        {
            if ((oldip != (sender as TextBox).Text)&& ValidateIP((sender as TextBox).Text))
            {
                oldip = (sender as TextBox).Text;
                UpdateIP((sender as TextBox).Text);
            }
        }

        private void tbxIP_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if ((sender as TextBox).Text!=oldip && ValidateIP((sender as TextBox).Text))
                {
                    oldip = (sender as TextBox).Text;
                    UpdateIP((sender as TextBox).Text);
                }
            }
        }

        private void tbxName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if ((sender as TextBox).Text != oldname)
                {
                    oldname = (sender as TextBox).Text;
                    // UpdateText reloads the box from the row, which holds the new name only if
                    // the device write succeeded; after a failure the old name is shown again.
                    UpdateName(Row, (sender as TextBox).Text);
                    UpdateText();
                }
            }
        }

        private void tbxName_GotFocus(object sender, RoutedEventArgs e)
        {
            oldname = this.tbxName.Text;
        }

        private void tbxName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (oldname != (sender as TextBox).Text)
            {
                oldname = (sender as TextBox).Text;
                UpdateName(Row, (sender as TextBox).Text);
                UpdateText();
            }
        }
        /// <summary>
        /// 设备更新IP
        /// </summary>
        /// <param name="ip"></param>
        public void UpdateIP(String ip)
        {
            if (Row != null)
            {
                // The address goes to the device in the form GetStrIP produces. The rows change
                // only when err.Succ is true; otherwise an error dialog is shown and the old IP
                // stays in the row.
                var err = COperationManager.GetInstance().WriteNetWork(ParamNetWorkCommource.GetStrIP(ip), 2000, null, 0);
                if (err.Succ)
                {
                    COperationManager.GetInstance().UpdateMessage(String.Format("Update device ip successful!{0}-->{1}", Row["IP"].ToString(), ip), LogType.INFO);
                    // FindLast: when several list entries share the DeviceID, only the last one
                    // gets the new IP. The current row is set separately below.
                    DevModel dev = CSysMess.DDevicesInfo.FindLast(dm => dm.DevMess.DeviceID == Row["DEVICEID"].ToString());
                    if (dev != null)
                    {
                        dev.Row["IP"] = ip;
                    }
                    Row["IP"] = ip;
                    UpdateText();
                }
                else
                {
                    FrmMessage warning;
                    warning = new FrmMessage(UILanguage.GetLanguageText("UPDATEIP_WARNING"), MessIcon.Error, MessButton.Single, UILanguage.GetLanguageText("OK"));
                    warning.ShowDialog();
                }
            }
        }
        /// <summary>
        /// 设备更新名称
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="name"></param>
        public static void UpdateName(DataRow dr, String name)
        {
            // With no device chosen there is none to rename.
            if (dr == null)
                return;
            // The name before renaming, used in both log lines and in the SQL WHERE clause.
            string oldName = dr["NAME"].ToString();
            // The name is written to the device, as the device name dialog does; the device and its
            // row go by it once the device keeps it.
            DevMess mess = DevMess.OfRow(dr);
            if (mess == null || !mess.Write(ScanNetWorkDev.NameKey, name))
            {
                COperationManager.GetInstance().UpdateMessage(String.Format("Update device name failed!{0}-->{1}", oldName, name), LogType.INFO);
                return;
            }
            // The statement matches both the DeviceID and the old name, and it is appended only
            // when the SQL file already exists. Each quote is doubled, so Lab's becomes Lab''s.
            string s = String.Format("UPDATE DEVICES SET NAME=\'{0}\' WHERE DEVICEID=\'{1}\' AND NAME=\'{2}\';\r\n", EscapeSql(name), EscapeSql(dr["DEVICEID"].ToString()), EscapeSql(oldName));
            string sqlfile = Environment.CurrentDirectory + "/" + ParamPublish.SQLPATH;
            if (File.Exists(sqlfile))
            {
                File.AppendAllText(sqlfile, s);
            }
            DevModel dev = CSysMess.DDevicesInfo.FindLast(dm => dm.DevMess.DeviceID == dr["DEVICEID"].ToString());
            if (dev != null)
            {
                dev.Name = name;
            }
            dr["NAME"] = name;
            COperationManager.GetInstance().UpdateMessage(String.Format("Update device name successful!{0}-->{1}", oldName, name), LogType.INFO);
        }

        private static string EscapeSql(string value)
        {
            // A null value is returned as null.
            return value == null ? value : value.Replace("'", "''");
        }

        private bool ValidateIP(string validateString)
        {
            string ip = validateString.Trim();
            return Regex.IsMatch(ip, @"^((25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))$");
        }
        #endregion
    }
}
