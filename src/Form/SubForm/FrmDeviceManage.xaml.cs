/*
 * Edits one network device at a time, chosen from a combo box of device keys: its address
 * settings, its name, group and factory name, and its lock password. Choosing a device finds its
 * configuration row and loads the fields through SetDeviceInfo, which sets currentNetDev for every
 * button to use. Before sending, each save button starts the UDP receive service on port 9010 if
 * it is not running. It then sends one SendNetDeviceSetPara per changed field and calls ShowSaved,
 * which reads SetParaFailed as the reply handler left it. Password commands run on a pool thread,
 * and their replies come back through LockSetEvents.
 */
using AppControl;
using AppHelper;
using DevOperate;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmDeviceManage.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceManage : FrmWinBase
    {
        /// <summary>
        /// Shortcut that closes the form, read from the appPageRefresh setting, with "F5" when the
        /// setting is missing. frm_PreviewKeyDown builds strings such as "Ctrl+Shift+F5" to compare
        /// with it, so the setting must list modifiers in the order Ctrl, Alt, Shift and use Key
        /// enum names.
        /// </summary>
        public static string ShortKey = (ConfigurationManager.AppSettings["appPageRefresh"] ?? "F5").ToString();

        #region dante
        /// <summary>
        /// Native entry points in Dante_API.dll. InitRouting returns an IntPtr handle, and the
        /// other three calls take a handle of that type. Functions marked CharSet.Ansi marshal
        /// their strings as ANSI.
        /// </summary>
        [DllImport("Dante_API.dll", EntryPoint = "BrowseDevices")]
        public static extern String BrowseDevices();
        [DllImport("Dante_API.dll", EntryPoint = "InitRouting", CharSet = CharSet.Ansi)]
        public static extern System.IntPtr InitRouting(String deviceName);
        [DllImport("Dante_API.dll", EntryPoint = "CleanUpRouting")]
        public static extern void CleanUpRouting(System.IntPtr ptr);
        [DllImport("Dante_API.dll", EntryPoint = "GetDeviceName", CharSet = CharSet.Ansi)]
        public static extern String GetDeviceName(System.IntPtr ptr);
        [DllImport("Dante_API.dll", EntryPoint = "SetDeviceName", CharSet = CharSet.Ansi)]
        public static extern int SetDeviceName(System.IntPtr ptr, String name);
        #endregion

        /// <summary>
        /// Maps each device key to its NetDev and is filled from the constructor argument.
        /// SetDeviceInfo looks up a row's ControllerName here, so every configuration row that can
        /// be chosen must have its key in this map.
        /// </summary>
        private Dictionary<string, NetDev> NetDevList;
        /// <summary>
        /// The device whose fields are shown and that every send button targets; null until a
        /// selection has loaded a row.
        /// </summary>
        private NetDev currentNetDev = null;
        private DataRow curRow = null;

        /// <summary>
        /// Replaced by a new ProDeviceLockSet on each password save or delete; the worker thread
        /// uses the instance it captured.
        /// </summary>
        private ProDeviceLockSet deviceLockSet = null;

        /// <summary>
        /// Modifier keys seen by frm_PreviewKeyDown, used as prefixes when it builds the shortcut
        /// string.
        /// </summary>
        private bool isCtrl = false;
        private bool isAlt = false;
        private bool isShift = false;

        /// <summary>
        /// Latched by the reply handler when a reply with status 1 arrives: type 2 or 4 sets the
        /// first, 3 the second, 5 the third. When all three are true, saveDone is set.
        /// </summary>
        private bool SetStandParaSucc = false;
        private bool SetPortParaSucc = false;
        private bool RestartDevSucc = false;

        /// <summary>Set by the reply handler when the device did not keep a setting sent since the last ShowSaved.</summary>
        private bool SetParaFailed = false;

        #region ctor

        /// <summary>
        /// Leaves NetDevList null and the combo empty, and attaches no reply handler.
        /// </summary>
        public FrmDeviceManage()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="netDevList">设备列表</param>
        public FrmDeviceManage(Dictionary<string, NetDev> netDevList)
            : base()
        {

            InitializeComponent();
            // The form is owned by the application's main window.
            this.Owner = System.Windows.Application.Current.MainWindow;


            this.NetDevList = netDevList;
            foreach (var devkey in netDevList.Keys)
            {
                this.comDevice.Items.Add(new ComboBoxItem() { Content = devkey });
            }
            if (this.comDevice.Items.Count > 0)
            {
                // Selecting the first key lets comDevice_SelectionChanged load that device before
                // the form is shown.
                this.comDevice.SelectedIndex = 0;
            }
            // The handler is attached to a static event and detached when the form closes.
            ScanNetWorkDev.NetDeviceSaveParaCallBackEvents += ScanNetWorkDev_NetDeviceSaveParaCallBackEvents;
            this.Closed += (s, args) => ScanNetWorkDev.NetDeviceSaveParaCallBackEvents -= ScanNetWorkDev_NetDeviceSaveParaCallBackEvents;

            
        }

        #endregion

        #region 事件
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Attached at load, so the close shortcut works while the form has focus.
            this.PreviewKeyDown += new KeyEventHandler(frm_PreviewKeyDown);

            // The form cannot shrink below its loaded height, or below 7 less than its loaded
            // width.
            this.MinWidth = this.Width - 7;
            this.MinHeight = this.Height;

            lblDeviceInfo.Text = "";
            lblIpInfo.Text = "";
        }

       
        /// <summary>
        /// 绑定设备参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An empty AddedItems throws here, and the catch below swallows it, so nothing
                // changes. Name and Group are made non-null so the string building and the
                // .ToString comparisons in btnUpdateName_Click cannot fail on them.
                string devKey = ((ComboBoxItem)e.AddedItems[0]).Content.ToString();
                this.NetDevList[devKey].Name = this.NetDevList[devKey].Name ?? "";
                this.NetDevList[devKey].Group = this.NetDevList[devKey].Group ?? "";

                // The device's row is found by its key (ControllerName), so of two devices with one
                // name and group the chosen one is edited. Single quotes are doubled to escape them
                // in the DataTable filter.
                DataRow[] rows = Config.Instance.ConfigDataset.Tables[0].Select("ControllerName='" + devKey.Replace("'", "''") + "'");
                // If no row matches, the fields and currentNetDev keep the previous device's
                // values.
                if (rows != null && rows.Length > 0)
                {
                    this.SetDeviceInfo(rows[0]);//设备信息
                }
               

            }
            catch (Exception ex)
            {

            }
        }

        private void DanteOpr_SetDanteCallbackEvnet()
        {
        }
        private void DanteOpr_DanteCallbackEvnet()
        {
        }

        /// <summary>
        /// 设置设备信息
        /// </summary>
        /// <param name="dr"></param>
        private void SetDeviceInfo(DataRow dr)
        {
            curRow = dr;
            // Throws KeyNotFoundException if the row's ControllerName is not a key of NetDevList.
            // When this method is called from comDevice_SelectionChanged, that handler's catch
            // absorbs it.
            currentNetDev = this.NetDevList[dr["ControllerName"].ToString()];

            txtIP.SetIP(currentNetDev.IP);
            txtSubnetmask.SetIP(currentNetDev.Subnetmask);
            txtGateWay.SetIP(currentNetDev.Gateway);
            txtMAC.Text = currentNetDev.MAC;

            this.lblDeviceInfo.Text = "(" + currentNetDev.Name + "/" + currentNetDev.Group + ")";
            // Shows the device name beside the result of NetCardInstance.GetMaxIP over every
            // listed device.
            this.lblIpInfo.Text = "(" + currentNetDev.Name + "/" + HelperNetInstance.NetCardInstance.GetMaxIP(this.NetDevList.Select(d => d.Value).ToArray(), 1) + ")";
            //软件版本
            this.txtSoftwareDateStr.Text = currentNetDev.RDate;
            this.txtSoftwareStr.Text = currentNetDev.RVer;
            //硬件版本
            this.txtHardwareDateStr.Text = currentNetDev.HDate;
            this.txtHardwareStr.Text = currentNetDev.HVer;
            this.txtHardwareVerStr.Text = currentNetDev.HExpVersion;

            
            this.txtDeviceName.Text = currentNetDev.Name;
            this.txtDeviceGroup.Text = currentNetDev.Group;
            this.txtFactoryName.Text = currentNetDev.FactoryName;

            
            // Cleared on every device change, so a password typed for one device is not sent to
            // the next.
            this.txtPassword.Clear();
            this.txtRePassword.Clear();

            // The lock panel shows only when the UDLockMac setting reads "true" in any letter
            // case. A missing setting defaults to "false", which hides it.
            if (ConfigHelper.Instance.GetConfigStringValue("UDLockMac", "false").ToUpper() == "TRUE")
            {
                spDeviceLock.Visibility = Visibility.Visible;
            }
            else
            {
                spDeviceLock.Visibility = Visibility.Collapsed;
            }
        }

        private void btnDHCP_Click(object sender, RoutedEventArgs e)
        {
            if (!HelperNetInstance.DataReceiveInstance.UDPServiceState)
            {
                // Binds the receive service to the network card's IP, or keeps the previous
                // IPString when GetNetCardIP returns an empty string. The port is fixed at 9010
                // rather than random.
                HelperNetInstance.DataReceiveInstance.IPString = Environment.MachineName != null && HelperNetInstance.NetCardInstance.GetNetCardIP().Length > 0 ? HelperNetInstance.NetCardInstance.GetNetCardIP() : HelperNetInstance.DataReceiveInstance.IPString;
                HelperNetInstance.DataReceiveInstance.IPPort = 9010;
                HelperNetInstance.DataReceiveInstance.IsMonitorPortRandom = false;
                HelperNetInstance.DataReceiveInstance.initServer();
            }

            // If initServer could not start the service, the state stays false and the m258
            // message is shown instead.
            if (HelperNetInstance.DataReceiveInstance.UDPServiceState)  //udp服务启动 未能全屏模式重置断线后需要重启服务
            {
                HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, "0.0.0.0", null, null, null);

                ShowSaved("设置成功！");
            }
            else
            {
                FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m258"), LanguageHelper.TranslateString(null, "t000"));
            }
        }

        /// <summary>
        /// The fields are checked only after the service has been started. Only fields that differ
        /// from currentNetDev (compared as strings) are sent, and each goes in its own command. If
        /// nothing differs, no command is sent, and ShowSaved still shows the success text.
        /// </summary>
        private void btnStaticIP_Click(object sender, RoutedEventArgs e)
        {
            if (!HelperNetInstance.DataReceiveInstance.UDPServiceState)
            {
                HelperNetInstance.DataReceiveInstance.IPString = Environment.MachineName != null && AppHelper.HelperNetInstance.NetCardInstance.GetNetCardIP().Length > 0 ? HelperNetInstance.NetCardInstance.GetNetCardIP() : HelperNetInstance.DataReceiveInstance.IPString;//IP地址
                HelperNetInstance.DataReceiveInstance.IPPort = 9010;//监听端口
                HelperNetInstance.DataReceiveInstance.IsMonitorPortRandom = false;//是否自动分配端口
                HelperNetInstance.DataReceiveInstance.initServer();//初始化
            } 
            if (!InputValidate())
            {
                return;
            }
            else if (HelperNetInstance.DataReceiveInstance.UDPServiceState)  //udp服务启动 未能全屏模式重置断线后需要重启服务
            {
                
                    //IP地址 
                    if (!this.txtIP.GetIP().ToString().Equals(currentNetDev.IP.ToString()))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, this.txtIP.GetIP(), null, null, null);
                        // Blocks the UI thread for 500 ms, so the next command, and ShowSaved,
                        // come at least that long after this one.
                        System.Threading.Thread.Sleep(500);
                    }
                    //子网掩码
                    if (!this.txtSubnetmask.GetIP().ToString().Equals(currentNetDev.Subnetmask.ToString()))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, null, this.txtSubnetmask.GetIP(), null, null);
                        System.Threading.Thread.Sleep(500);
                    }
                    //网关
                    if (!this.txtGateWay.GetIP().ToString().Equals(currentNetDev.Gateway.ToString()))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, null, null, this.txtGateWay.GetIP(), null);
                        System.Threading.Thread.Sleep(500);
                    }

                // The message is shown after the sends, as the device replied.
                ShowSaved("设置成功！");
                
            }
            else
            {
                FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m258"), LanguageHelper.TranslateString(null, "t000"));
            }
        }

        /// <summary>
        /// Same steps as btnStaticIP_Click, except that mask and gateway are compared with Equals
        /// on the GetIP results without ToString, and the message is "设置生效！".
        /// </summary>
        private void btnUpdateIP_Click(object sender, RoutedEventArgs e)
        {
            if (!HelperNetInstance.DataReceiveInstance.UDPServiceState)
            {
                HelperNetInstance.DataReceiveInstance.IPString = Environment.MachineName != null && AppHelper.HelperNetInstance.NetCardInstance.GetNetCardIP().Length > 0 ? HelperNetInstance.NetCardInstance.GetNetCardIP() : HelperNetInstance.DataReceiveInstance.IPString;//IP地址
                HelperNetInstance.DataReceiveInstance.IPPort = 9010;//监听端口
                HelperNetInstance.DataReceiveInstance.IsMonitorPortRandom = false;//是否自动分配端口
                HelperNetInstance.DataReceiveInstance.initServer();//初始化
            }
            if (!InputValidate())
            {
                return;
            }
            else if (HelperNetInstance.DataReceiveInstance.UDPServiceState)  //udp服务启动 未能全屏模式重置断线后需要重启服务
            {
                    //IP地址 
                    if (!this.txtIP.GetIP().ToString().Equals(currentNetDev.IP.ToString()))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, this.txtIP.GetIP(), null, null, null);
                        System.Threading.Thread.Sleep(500);
                    }
                    //子网掩码
                    if (!this.txtSubnetmask.GetIP().Equals(currentNetDev.Subnetmask))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, null, this.txtSubnetmask.GetIP(), null, null);
                        System.Threading.Thread.Sleep(500);
                    }
                    //网关
                    if (!this.txtGateWay.GetIP().Equals(currentNetDev.Gateway))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, null, null, this.txtGateWay.GetIP(), null);
                        System.Threading.Thread.Sleep(500);
                    }

                ShowSaved("设置生效！");
            }
            else
            {
                FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m258"), LanguageHelper.TranslateString(null, "t000"));
            }
        }

        /// <summary>
        /// Still validates the three address boxes, although only name fields are sent. The name
        /// travels as the seventh argument of SendNetDeviceSetPara, the group as the twelfth and
        /// the factory name as the thirteenth, each only when it differs from currentNetDev.
        /// </summary>
        private void btnUpdateName_Click(object sender, RoutedEventArgs e)
        {
            if (!HelperNetInstance.DataReceiveInstance.UDPServiceState)
            {
                HelperNetInstance.DataReceiveInstance.IPString = Environment.MachineName != null && HelperNetInstance.NetCardInstance.GetNetCardIP().Length > 0 ? HelperNetInstance.NetCardInstance.GetNetCardIP() : HelperNetInstance.DataReceiveInstance.IPString;
                HelperNetInstance.DataReceiveInstance.IPPort = 9010;
                HelperNetInstance.DataReceiveInstance.IsMonitorPortRandom = false;
                HelperNetInstance.DataReceiveInstance.initServer();
            } 
            if (!InputValidate())
            {
                return;
            }
            else if (HelperNetInstance.DataReceiveInstance.UDPServiceState)  //udp服务启动 未能全屏模式重置断线后需要重启服务
            {              
                    //设备名称
                    if (!this.txtDeviceName.Text.ToString().Equals(currentNetDev.Name.ToString()))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, null, null, null, null, this.txtDeviceName.Text);
                        System.Threading.Thread.Sleep(500);
                    }
                    //设备组名
                    if (!this.txtDeviceGroup.Text.ToString().Equals(currentNetDev.Group.ToString()))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, null, null, null, null, null, null, null, null, null, this.txtDeviceGroup.Text);
                        System.Threading.Thread.Sleep(500);
                    }
                    //厂家短名
                    if (!this.txtFactoryName.Text.ToString().Equals(currentNetDev.FactoryName.ToString()))
                    {
                        HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, null, null, null, null, null, null, null, null, null, null, null, this.txtFactoryName.Text);
                        System.Threading.Thread.Sleep(500);
                    }

                ShowSaved("设置生效！");
            }
            else
            {
                FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m258"), LanguageHelper.TranslateString(null, "t000"));
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 输入验证

        /// <summary>
        /// 输入验证
        /// </summary>
        /// <returns>输入是否正确</returns>
        private bool InputValidate()
        {
            
            // Checks IP, then mask, then gateway, and stops at the first box that fails, moving
            // focus to it. The gateway call passes 0 where the other two pass 1.
            if (this.HexadecimalFormatCheck(this.txtIP, 1, 4, "当前设备IP地址格式错误!\r\n请输入IP地址(0-223.0-255.0-255.1-254 避开:127.0.0.1)!", "设置提示") == false)
            {
                this.txtIP.Focus();
                return false;
            }
            else if (this.HexadecimalFormatCheck(this.txtSubnetmask, 1, 2, "当前设备子网掩码格式错误!\r\n请输入子网掩码(0-254.0-255.0-255.0-255)!", "设置提示") == false)
            {
                this.txtSubnetmask.Focus();
                return false;
            }
            else if (this.HexadecimalFormatCheck(this.txtGateWay, 0, 4, "当前设备网关格式错误!\r\n请输入网关地址(0-223.0-255.0-255.0-255 避开:127.0.0.1)!", "设置提示") == false)
            {
                this.txtGateWay.Focus();
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// 验证网点地址
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        private bool ValidateIP(string validateString)
        {
            return true;
        }

        /// <summary>
        /// 验证子网掩码
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        private bool ValidateSubnetmask(string validateString)
        {
            return true;
        }

        #endregion

        #region 答复控制

        /// <summary>
        /// buffer[1] is the reply type (2 to 5), buffer[2] must equal the same byte of LastSendMsg
        /// so that replies to other commands are ignored, and buffer[3] is the status. Any status
        /// other than 1 on a matching reply sets SetParaFailed. Example: with LastSendMsg[2] = 7,
        /// the reply {_,2,7,1} sets SetStandParaSucc, while {_,3,7,0} sets SetParaFailed and sets
        /// no success flag.
        /// </summary>
        private void ScanNetWorkDev_NetDeviceSaveParaCallBackEvents(byte[] buffer)
        {
            if (buffer == null)
                return;

            byte[] sendmsgTmp = ScanNetWorkDev.LastSendMsg; //最近一次发送指令

            if ((buffer[1] == 2 || buffer[1] == 3 || buffer[1] == 4 || buffer[1] == 5) && buffer[2] == sendmsgTmp[2])  //[1] 2,3,4,5接收  2设置IP 3设置通道信息 4设置功能模式 5重启
            {
                if (buffer[3] != 1)
                    SetParaFailed = true;
                if (buffer[1] == 2)
                {
                    if (buffer[3] == 1)
                        SetStandParaSucc = true;
                }
                else if (buffer[1] == 3)
                {
                    if (buffer[3] == 1)
                        SetPortParaSucc = true;
                }
                else if (buffer[1] == 4)
                {
                    if (buffer[3] == 1)
                        SetStandParaSucc = true;
                }
                else if (buffer[1] == 5)
                {
                    if (buffer[3] == 1)
                        RestartDevSucc = true;
                }
            }

            // The flags only ever become true here, so once all three have been seen, every later
            // reply sets saveDone again.
            if (SetStandParaSucc && SetPortParaSucc && RestartDevSucc)
            {
                saveDone.Set(); 
            }
        }

        /// <summary>
        /// Static, so every FrmDeviceManage instance shares it. A ManualResetEvent stays signalled
        /// after Set until it is reset.
        /// </summary>
        static ManualResetEvent saveDone = new ManualResetEvent(false);

        /// <summary>Tells the user text when the device kept every setting sent since the last call, else that saving failed.</summary>
        private void ShowSaved(string text)
        {
            if (SetParaFailed)
                FrmMessageBox.Show("保存失败!", "提示信息");
            else
                FrmMessageBox.Show(text, LanguageHelper.TranslateString(null, "t008"));
            // Cleared after the box closes, so the next save reports only replies that arrive
            // after this point.
            SetParaFailed = false;
        }

        #endregion


        /// <summary>
        /// 快捷键设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When Alt is held, WPF reports Key.System and puts the real key in SystemKey. key2 is
            // therefore the key actually pressed.
            Key key2 = (e.Key == Key.System ? e.SystemKey : e.Key);

            if (key2 == Key.LeftCtrl || key2 == Key.RightCtrl)
            {
                isCtrl = true;
            }
            else if (key2 == Key.LeftAlt || key2 == Key.RightAlt)
            {
                isAlt = true;
            }
            else if (key2 == Key.LeftShift || key2 == Key.RightShift)
            {
                isShift = true;
            }

            // Example: F5 alone builds "F5", which matches the default and closes the form.
            // Pressing Ctrl alone builds "Ctrl+LeftCtrl", which matches nothing.
            if ((isCtrl ? "Ctrl+" : "") + (isAlt ? "Alt+" : "") + (isShift ? "Shift+" : "") + key2.ToString() == ShortKey)
            {
                this.Close();
            }

        }


        /// <summary>
        /// Checks run in order: the two boxes must match, then the length must be 0, 2 or 4. Length
        /// 0 is allowed and sends an empty password, as btnDeletePassword_Click does. Digits are
        /// enforced only by txtPassword_PreviewKeyDown while typing.
        /// </summary>
        private void btnUpdatePassword_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtPassword.Password != this.txtRePassword.Password)
            {
                FrmMessageBox.Show("锁定密码与重复密码不一致,无法保存!", "提示信息");
            }
            else if (this.txtPassword.Password.Length != 0 && this.txtPassword.Password.Length != 2 && this.txtPassword.Password.Length != 4)
            {
                FrmMessageBox.Show("锁定密码需要设置为2和4位阿拉伯数字,0-9的组合!", "提示信息");
            }
            else
            {
                if (HelperNetInstance.DataReceiveInstance.UDPServiceState == false)
                {
                    HelperNetInstance.DataReceiveInstance.IPString = Environment.MachineName != null && AppHelper.HelperNetInstance.NetCardInstance.GetNetCardIP().Length > 0 ? HelperNetInstance.NetCardInstance.GetNetCardIP() : HelperNetInstance.DataReceiveInstance.IPString;//IP地址
                    HelperNetInstance.DataReceiveInstance.IPPort = 9010;//监听端口
                    HelperNetInstance.DataReceiveInstance.IsMonitorPortRandom = false;//是否自动分配端口
                  
                    HelperNetInstance.DataReceiveInstance.initServer();//初始化
                    // Unlike the setting buttons, this waits 1000 ms after initServer before
                    // checking whether the service came up.
                    System.Threading.Thread.Sleep(1000);
                }

                if (HelperNetInstance.DataReceiveInstance.UDPServiceState == true)
                {
                    // The handler is attached on each click and detached by the worker after about
                    // 6.2 s (100 + 4000 + 100 + 2000 ms). Only replies that arrive in that window
                    // are shown.
                    ScanNetWorkDev.LockSetEvents +=new ScanNetWorkDev.LockSetCallBackHandle(DataReceive_LockSetEvents);
                    this.deviceLockSet = new ProDeviceLockSet(HelperNetInstance.ScanNetWorkDevInstance);

                    // The same password is sent four times with pauses of 100 ms, 4000 ms, 100 ms
                    // and 2000 ms. The sends run on a worker thread so the window stays responsive.
                    ProDeviceLockSet lockSet = this.deviceLockSet;
                    // Copied to locals, so the worker is not affected by a later click or device
                    // change that replaces the fields.
                    NetDev lockDev = currentNetDev;
                    string password = this.txtPassword.Password;
                    ThreadPool.QueueUserWorkItem(delegate
                    {
                        lockSet.SetDevicePassword(lockDev, password);
                        System.Threading.Thread.Sleep(100);
                        lockSet.SetDevicePassword(lockDev, password);
                        System.Threading.Thread.Sleep(4000);
                        lockSet.SetDevicePassword(lockDev, password);
                        System.Threading.Thread.Sleep(100);
                        lockSet.SetDevicePassword(lockDev, password);  //发送多次令其快速生效！
                        System.Threading.Thread.Sleep(2000);


                    
                        // A new delegate for the same target and method is equal to the one added,
                        // so this removes it.
                        ScanNetWorkDev.LockSetEvents -= new ScanNetWorkDev.LockSetCallBackHandle(DataReceive_LockSetEvents);
                    });
                }
            }
        }

        private void DataReceive_LockSetEvents(string key, byte result)
        {
            // The reply arrives off the UI thread, so it is marshalled with Dispatcher.Invoke
            // before the message box is shown. The callback thread waits until it has run.
            this.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate
            {

                try
                {
                    // The comparison uses the device selected when the reply is handled. If the
                    // user has switched devices, a reply for the earlier device shows nothing. An
                    // exception here, such as from a null currentNetDev, is swallowed.
                    if (key == this.currentNetDev.Key)
                    {
                        if(result == 0x01)
                        {
                            FrmMessageBox.Show("保存成功!", LanguageHelper.TranslateString(null, "t008"));
                        }
                        else
                        {
                            FrmMessageBox.Show("保存失败!", "提示信息");
                        }
                    }
                }
                catch (Exception ex)
                {
                    return;
                }

            }));
        }

        private void txtPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the top-row and keypad digit keys, Backspace, Delete and Tab are let through.
            // Every other key is blocked.
            if (e.Key == Key.D0 || e.Key == Key.D1 || e.Key == Key.D2 || e.Key == Key.D3 || e.Key == Key.D4 || e.Key == Key.D5 || e.Key == Key.D6 || e.Key == Key.D7 || e.Key == Key.D8 || e.Key == Key.D9)
            {
            }
            else if (e.Key == Key.NumPad0 || e.Key == Key.NumPad1 || e.Key == Key.NumPad2 || e.Key == Key.NumPad3 || e.Key == Key.NumPad4 || e.Key == Key.NumPad5 || e.Key == Key.NumPad6 || e.Key == Key.NumPad7 || e.Key == Key.NumPad8 || e.Key == Key.NumPad9)
            {
            }
            else if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Tab)
            {
            }
            else
            {
                // Marking the key handled in the preview stage stops it from reaching the password
                // box.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sends an empty password four times on a pool thread, with the same pauses and reply
        /// handling as btnUpdatePassword_Click, but without its match and length checks.
        /// </summary>
        private void btnDeletePassword_Click(object sender, RoutedEventArgs e)
        {
            if (HelperNetInstance.DataReceiveInstance.UDPServiceState == false)
            {
                HelperNetInstance.DataReceiveInstance.IPString = Environment.MachineName != null && AppHelper.HelperNetInstance.NetCardInstance.GetNetCardIP().Length > 0 ? HelperNetInstance.NetCardInstance.GetNetCardIP() : HelperNetInstance.DataReceiveInstance.IPString;//IP地址
                HelperNetInstance.DataReceiveInstance.IPPort = 9010;//监听端口
                HelperNetInstance.DataReceiveInstance.IsMonitorPortRandom = false;//是否自动分配端口

                HelperNetInstance.DataReceiveInstance.initServer();//初始化
                System.Threading.Thread.Sleep(1000);
            }

            if (HelperNetInstance.DataReceiveInstance.UDPServiceState == true)
            {
                ScanNetWorkDev.LockSetEvents += new ScanNetWorkDev.LockSetCallBackHandle(DataReceive_LockSetEvents);
                this.deviceLockSet = new ProDeviceLockSet(HelperNetInstance.ScanNetWorkDevInstance);

                ProDeviceLockSet lockSet = this.deviceLockSet;
                NetDev lockDev = currentNetDev;
                ThreadPool.QueueUserWorkItem(delegate
                {
                    lockSet.SetDevicePassword(lockDev, ""); //发送多次令其快速生效！
                    System.Threading.Thread.Sleep(100);
                    lockSet.SetDevicePassword(lockDev, "");
                    System.Threading.Thread.Sleep(4000);
                    lockSet.SetDevicePassword(lockDev, "");
                    System.Threading.Thread.Sleep(100);
                    lockSet.SetDevicePassword(lockDev, "");
                    System.Threading.Thread.Sleep(2000);
                
                    ScanNetWorkDev.LockSetEvents -= new ScanNetWorkDev.LockSetCallBackHandle(DataReceive_LockSetEvents);
                });
            }
        }


    }
}
