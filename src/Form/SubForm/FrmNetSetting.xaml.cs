/*
 * Dialog that changes one device's function mode, IP, subnet mask and gateway. The constructor
 * keeps the row, fills the fields through LoadDevInfo (mode names come from the device's
 * description) and attaches the reply handler. OK starts the UDP receive service if needed and
 * checks the fields with NetCard.IsValidAddress and a MAC pattern. It then sends everything in a
 * single SendNetDeviceSetPara and closes with DialogResult false. The reply handler latches
 * success flags in the same way as FrmDeviceManage's, without recording failures.
 */
using AppControl;
using AppHelper;
using DevOperate;
using System;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmNetSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmNetSetting : FrmWinBase
    {
        private NetDev currentNetDev = null;

        /// <summary>
        /// wpf show new instance show an existing syetem windows,need to creat a parameter class for MainWindow
        /// </summary>
        MainWindow _win;
        private DataRow dr;

        /// <summary>
        /// Latched by the reply handler for status-1 replies: type 2 or 4 sets the first, 3 the
        /// second, 5 the third.
        /// </summary>
        private bool SetStandParaSucc = false;
        private bool SetPortParaSucc = false;
        private bool RestartDevSucc = false;

        private void DanteOpr_SetDanteCallbackEvnet()
        {
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="row">数据行集</param>
        /// <param name="netDev">设备实体集</param>
        public FrmNetSetting(DataRow row, NetDev netDev, MainWindow win)
        {
            // Stored before InitializeComponent, so it is available to anything the XAML load
            // triggers.
            this._win = win;
            InitializeComponent();

            this.dr = row;
            this.LoadDevInfo(netDev);

            // The handler is attached to a static event and detached when the form closes.
            ScanNetWorkDev.NetDeviceSaveParaCallBackEvents += ScanNetWorkDev_NetDeviceSaveParaCallBackEvents;
            this.Closed += (s, args) => ScanNetWorkDev.NetDeviceSaveParaCallBackEvents -= ScanNetWorkDev_NetDeviceSaveParaCallBackEvents;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {


            if (!HelperNetInstance.DataReceiveInstance.UDPServiceState)
            {
                // Unlike FrmDeviceManage, this binds to NetIPDefault when GetNetCardIP returns a
                // non-empty string.
                HelperNetInstance.DataReceiveInstance.IPString = Environment.MachineName != null && AppHelper.HelperNetInstance.NetCardInstance.GetNetCardIP().Length > 0 ? HelperNetInstance.NetCardInstance.NetIPDefault : HelperNetInstance.DataReceiveInstance.IPString;//IP地址
                HelperNetInstance.DataReceiveInstance.IPPort = 9010;//监听端口
                HelperNetInstance.DataReceiveInstance.IsMonitorPortRandom = false;//是否自动分配端口
                HelperNetInstance.DataReceiveInstance.initServer();//初始化
            }
            
            if (HelperNetInstance.DataReceiveInstance.UDPServiceState)  //udp服务启动 未能全屏模式重置断线后需要重启服务
            {                   
                // Validation runs only once the service is up. If the service could not start, the
                // user sees m258 and no field messages.
                if (!this.ValidateIP(this.tbxIP.GetIP(), 1))
                {
                    FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m001") + "(" + LanguageHelper.TranslateString(null, "p001") + ")", LanguageHelper.TranslateString(null, "t001"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
                else if (!this.ValidateSubnetmask(this.tbxSubnetmask.GetIP()))
                {
                    FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m002") + "(" + LanguageHelper.TranslateString(null, "p002") + ")", LanguageHelper.TranslateString(null, "t002"));
                    return;
                }
                else if (!this.ValidateIP(this.tbxGateway.GetIP(), 0))
                {
                    FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m003") + "(" + LanguageHelper.TranslateString(null, "p001") + ")");
                    return;
                }
                else if (!this.ValidateMAC(this.tbxMac.Text))
                {
                    FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m004") + "(" + LanguageHelper.TranslateString(null, "p003") + ")");
                    return;
                }

                // Mode is sent as SelectedIndex + 1, so the first listed name is mode 1. The MAC
                // is not sent, and the port is the device's current one.
                HelperNetInstance.ScanNetWorkDevInstance.SendNetDeviceSetPara(currentNetDev, (ushort)(this.comMode.SelectedIndex+1), this.tbxIP.GetIP(), this.tbxSubnetmask.GetIP(), this.tbxGateway.GetIP(), this.currentNetDev.Port);

                // Setting DialogResult closes a window opened with ShowDialog. WPF throws
                // InvalidOperationException if the window was opened with Show. Callers see false
                // even after a send.
                this.DialogResult = false;
                this.Close();
            }
            else
            {
                FrmMessageBox.Show(LanguageHelper.TranslateString(null, "m258"), LanguageHelper.TranslateString(null, "t000"));
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region 通用设备参数读设置

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.Width = this.Width - 30;
        }

        /// <summary>
        /// 设置设备参数
        /// </summary>
        /// <param name="netDev">设备实体</param>
        private void LoadDevInfo(NetDev netDev)
        {
            this.currentNetDev = netDev;
            // The device's function modes, as its description names them (mode 1 first).
            DevMess dm = ScanNetWorkDev.DeviceAt(netDev.Address);
            // Names are added in description order, so list index i stands for mode i + 1. An
            // unknown device, or one without a ModeKey entry, leaves the list empty.
            if (dm != null && dm.DevParams.TryGetValue(ScanNetWorkDev.ModeKey, out ParamsDefine modes))
                modes.defines.ForEach(d => this.comMode.Items.Add(d.Name));
            this.tbxIP.SetIP(netDev.IP);
            this.tbxSubnetmask.SetIP(netDev.Subnetmask);
            this.tbxGateway.SetIP(netDev.Gateway);
            this.tbxMac.Text = netDev.MAC.ToUpper();
            this.tbxMac.IsReadOnly = true;
            // currentNetDev is already set, so the SelectionChanged this raises finds
            // SelectedIndex + 1 equal to Mode and shows no warning. Example: Mode 2 selects index
            // 1.
            this.comMode.SelectedIndex = (int)netDev.Mode - 1;
        }

        /// <summary>
        /// 输入验证
        /// </summary>
        /// <returns>输入是否正确</returns>
        private bool InputValidate()
        {
            return true;
        }

        /// <summary>
        /// Whether the dotted address is a host address (NetCard.IsValidAddress kind 4); required 1
        /// when it may not be 0.0.0.0, as FrmDeviceManage checks the IP (1) and gateway (0).
        /// </summary>
        private bool ValidateIP(string validateString, int required)
        {
            return NetCard.IsValidAddress(validateString, required, 4);
        }

        private bool ValidateSubnetmask(string validateString)
        {
            return NetCard.IsValidAddress(validateString, 1, 2);
        }

        /// <summary>
        /// Whether the MAC is six hex pairs joined by "-" (p003) or ":", or none was read (the box is
        /// read-only and the MAC is not sent).
        /// </summary>
        private bool ValidateMAC(string validateString)
        {
            // tbxMac holds upper case from LoadDevInfo; the pattern accepts only upper-case hex.
            // Example: "00-1A-2B-3C-4D-5E" passes and "00-1a-2b-3c-4d-5e" fails.
            return validateString.Length == 0 || System.Text.RegularExpressions.Regex.IsMatch(validateString, "^([0-9A-F]{2}[-:]){5}[0-9A-F]{2}$");
        }

        private bool ValidatePortNo(string validateString)
        {
            try
            {
                int port;
                // Convert.ToInt32 returns 0 for null, which passes. Text that is not a number, or
                // that overflows Int32, throws and returns false. Valid values run from 0 to
                // 65535.
                port = Convert.ToInt32(validateString);
                if (port < 0 || port > 65535)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;

            }
        }
       
        #endregion

        #region 答复控制

        private void ScanNetWorkDev_NetDeviceSaveParaCallBackEvents(byte[] buffer)
        {
            if (buffer == null)
                return;

            // Byte 1 of the reply is its type (2 to 5). Byte 2 must equal the same byte of the
            // last sent command, and status 1 in byte 3 means success.
            byte[] sendmsgTmp = ScanNetWorkDev.LastSendMsg; //最近一次发送指令

            if ((buffer[1]==2|| buffer[1]==3 || buffer[1] == 4 || buffer[1] == 5) && buffer[2] == sendmsgTmp[2])  //[1] 2,3,4,5接收  2设置IP 3设置通道信息 4设置功能模式 5重启
            {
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

            if (SetStandParaSucc && SetPortParaSucc && RestartDevSucc)
            {
                saveDone.Set(); 
            }
        }

        /// <summary>
        /// Static and separate from FrmDeviceManage's event of the same name.
        /// </summary>
        static ManualResetEvent saveDone = new ManualResetEvent(false);


        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (currentNetDev != null)
            {
                // Only warns when the chosen mode differs from the device's current one. The
                // selection is kept, and nothing is sent until OK.
                if (((ushort)(this.comMode.SelectedIndex + 1))!=currentNetDev.Mode)
                {
                    FrmMessageBox.Show("注意！切换功能模式将影响设备正常工作!", LanguageHelper.TranslateString(null, "t008"));
                }
            }
        }
    }
    #endregion
}
