/*
 * A WPF list item that stands for one device. It exposes the device's message object (Mess), data
 * row, network entry and display brushes as dependency properties, and shows the device's link,
 * lock and mute state in its icons and buttons. After Loaded, a 100 ms timer polls SetState on the
 * UI thread. When the device goes from offline to online, SetState starts a 50 ms timer that reads
 * the device once into Row. Button handlers pass mute, gain refresh, network settings and delete
 * requests to Mess or the parent MonitorApp, and several of them expect Mess to be set.
 */
using AppControl;
using DevOperate;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Common;
using WpfApp.Operation;
using WpfApp.View;

namespace WpfApp.Control
{
    /// <summary>
    /// DeviceItem.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceItem : SelectableButton, ILanguage
    {
        #region xaml获取元素

        /// <summary>
        /// Each element field is paired with a read-only property of the same name without the
        /// underscore; only mainGain and btnMute are public.
        /// </summary>
        private System.Windows.Controls.Primitives.Popup _popGain;
        private System.Windows.Controls.Primitives.Popup popGain { get { return this._popGain; } }
        private MainGainControl _mainGain;
        public MainGainControl mainGain { get { return this._mainGain; } }
        private System.Windows.Controls.Grid _grdMVol;
        private System.Windows.Controls.Grid grdMVol { get { return this._grdMVol; } }
        private System.Windows.Controls.Border _border;
        private System.Windows.Controls.Border border { get { return this._border; } }
        private System.Windows.Shapes.Ellipse _iconOnline;
        private System.Windows.Shapes.Ellipse iconOnline { get { return this._iconOnline; } }
        private System.Windows.Controls.TextBlock _txtVol;
        private System.Windows.Controls.TextBlock txtVol { get { return this._txtVol; } }
        private SelectableButton _btnMute;
        public SelectableButton btnMute { get { return this._btnMute; } }
        private SelectableButton _btnOpenGain;
        private SelectableButton btnOpenGain { get { return this._btnOpenGain; } }
        private SelectableButton _btnLock;
        private SelectableButton btnLock { get { return this._btnLock; } }
        private SelectableButton _btnDeviceLock;
        private SelectableButton btnDeviceLock { get { return this._btnDeviceLock; } }

        #endregion

        /// <summary>
        /// Registers the dependency properties once per type. Index defaults to the string "0", the
        /// string properties default to "", and Mess, Row, OnlineBrush and NetDev default to null.
        /// </summary>
        static DeviceItem()
        {
            ConnectionInfoProperty = ControlExtend.RegisterProperty("ConnectionInfo", typeof(string), typeof(DeviceItem), "");
            GuidProperty = ControlExtend.RegisterProperty("Guid", typeof(string), typeof(DeviceItem), "");
            FactNameProperty = ControlExtend.RegisterProperty("FactName", typeof(string), typeof(DeviceItem), "");
            IndexProperty = ControlExtend.RegisterProperty("Index", typeof(string), typeof(DeviceItem), "0");
            MessProperty = ControlExtend.RegisterProperty("Mess", typeof(DevMess), typeof(DeviceItem), null);
            RowProperty = ControlExtend.RegisterProperty("Row", typeof(DataRow), typeof(DeviceItem), null);
            OnlineBrushProperty = ControlExtend.RegisterProperty("OnlineBrush", typeof(Brush), typeof(DeviceItem), null);
            NetDevProperty = ControlExtend.RegisterProperty("NetDev", typeof(NetDev), typeof(DeviceItem), null);
        }

        public Brush OnlineBrush { get { return (Brush)GetValue(OnlineBrushProperty); } set { SetValue(OnlineBrushProperty, value); } }

        public DataRow Row { get { return (DataRow)GetValue(RowProperty); } set { SetValue(RowProperty, value); } }
        public DevMess Mess { get { return (DevMess)GetValue(MessProperty); } }
        public NetDev NetDevics { get { return (NetDev)GetValue(NetDevProperty); } set { SetValue(NetDevProperty, value); } }

        public string ConnectionInfo
        {
            get { return (string)GetValue(ConnectionInfoProperty); }
            set { SetValue(ConnectionInfoProperty, value); }
        }

        public string Index
        {
            get { return (string)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        public string FactName
        {
            get { return (string)GetValue(FactNameProperty); }
            // Null or empty values are dropped, so this wrapper can never clear a name once one is
            // set.
            set { if (!string.IsNullOrEmpty(value)) SetValue(FactNameProperty, value); }
        }

        public string Guid
        {
            get { return (string)GetValue(GuidProperty); }
            set { SetValue(GuidProperty, value); }
        }

        public static readonly DependencyProperty OnlineBrushProperty;
        public static readonly DependencyProperty GuidProperty;
        public static readonly DependencyProperty MessProperty;
        public static readonly DependencyProperty RowProperty;
        public static readonly DependencyProperty FactNameProperty;
        public static readonly DependencyProperty IndexProperty;
        public static readonly DependencyProperty ConnectionInfoProperty;
        public static readonly DependencyProperty NetDevProperty;
        /// <summary>
        /// Holds the online value from the previous SetState call; SetState compares against it to
        /// detect an offline-to-online change.
        /// </summary>
        public bool OldOnline = false;
        /// <summary>
        /// Both timers are System.Timers timers, so their handlers run on pool threads and must go
        /// through the Dispatcher to touch the control.
        /// </summary>
        Timer timerUpdate;
        Timer timerOnLine;
        DateTime dtOnOffLine;
        /// <summary>
        /// 临时存放当前的增益
        /// </summary>
        public Gain TempGGain { get; set; }
        /// <summary>
        /// Maps each link type to its brush; Hid reuses the serial brush, and Blank_Dante has no
        /// entry.
        /// </summary>
        Dictionary<DevInterface, Brush> _brushMap;
        double min, max;

        /// <summary>
        /// Static, so one queue is shared by every DeviceItem.
        /// </summary>
        static Queue<DataRow> reconnectRow = new Queue<DataRow>();

        public DeviceItem()
        {
            InitializeComponent();


            _brushMap = new Dictionary<DevInterface, Brush>();
            _brushMap.Add(DevInterface.USB, FindResource("Brush_USB") as Brush);
            _brushMap.Add(DevInterface.BlueTooth, FindResource("Brush_BlueTooth") as Brush);
            _brushMap.Add(DevInterface.IP, FindResource("Brush_IP") as Brush);
            _brushMap.Add(DevInterface.P2P, FindResource("Brush_P2P") as Brush);
            _brushMap.Add(DevInterface.Serial, FindResource("Brush_Serial") as Brush);
            _brushMap.Add(DevInterface.Hid, FindResource("Brush_Serial") as Brush);

            // Each offline-to-online change in SetState starts this timer; its handler stops it on
            // the first tick, so each start gives one device read about 50 ms later.
            this.timerUpdate = new System.Timers.Timer(50);
            this.timerUpdate.Elapsed += TimerUpdate_Elapsed;
            // Polls the online state every 100 ms once the control has loaded.
            this.timerOnLine = new Timer(100);
            this.timerOnLine.Elapsed += TimerOnLine_Elapsed;

            this.IsSelectedChanged += DeviceItem_IsSelectedChanged;
            this.Loaded += DeviceItem_Loaded;
        }

        internal void UpdateSlider()
        {
            mainGain.UpdateSlider();
        }

        public void SlMainGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private System.Windows.Media.Brush BGBrush
        {
            // Looks the brush up again on every read, so it always matches the current IsSelected
            // value.
            get { return (System.Windows.Media.Brush)FindResource(this.IsSelected ? "Brush_SelectedItemBack" : "Brush_ItemBackground"); }
        }

        void DeviceItem_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            border.Background = BGBrush;
        }

        

        void TimerUpdate_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping before the read makes this a one-shot tick, even though the timer would
            // otherwise repeat.
            this.timerUpdate.Stop();
            try
            {
                // Mess and Row are dependency properties, so they are read on the UI thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.Mess != null)
                    {
                        this.Mess.ReadDev(Row);
                    }
                }));
            }
            catch { }
        }

        /// <summary>
        /// Exceptions from the dispatched call, including a dispatcher that has already shut down,
        /// are swallowed so the pool thread does not fault.
        /// </summary>
        void TimerOnLine_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() => SetState()));
            }
            catch { }
        }

        void DeviceItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the polling, then queues the link reset for devices that take one.
            this.timerOnLine.Start();
            ResetLinkData();
        }

        public void SetState()
        {
            // Does nothing until Mess is set and the item sits inside a MonitorApp.
            if (this.Mess == null) return;
            MonitorApp apps = this.FindParent<MonitorApp>();
            if (apps == null) return;

            bool? online = null;
            // A Blank_Dante device counts as online as soon as it has a NetDev entry; any other
            // device uses its main link status.
            if (Mess.Info.DevInterface == DevInterface.Blank_Dante)
            {
                online = this.NetDevics != null;
            }
            else
            {
                online = Mess.MainLinkStatus;
            }

            if (online != null)
            {
                // Example: with OldOnline false and online true, the read timer starts; while the
                // device stays online, later polls do not restart it.
                if (!OldOnline && online.Value)
                {
                    this.timerUpdate.Start();
                }

                this.OldOnline = online.Value;
                // The brush follows MainLinkStatus even for Blank_Dante devices, whose online
                // value came from NetDevics.
                this.OnlineBrush = FindResource(this.Mess.MainLinkStatus ? "Brush_Online" : "Brush_Offline") as Brush;
            }

            // The item stays enabled only for users with full rights, and then only when the
            // device is not locked out or CommonFunction.GetPassWircessStatus returns true for it.
            this.IsEnabled = (Mess.UserRight == Info.Right.All &&
                          (Mess.IsOutLock() == false ||
                          CommonFunction.GetPassWircessStatus(Mess)));
        }

        /// <summary>
        /// Without a parent MonitorApp it falls back to Mess.IsOutLock(), so Mess must be set.
        /// </summary>
        private bool GetIsOutLock()
        { //获取当状态锁定时的功能是否生效
            MonitorApp app = this.FindParent<MonitorApp>();
            if (app == null)
                return Mess.IsOutLock();
            // Only the first lock parameter marked IsThrough is considered; if its Name is the
            // numeric text of the ChannelStatus option, the main link status is used as the lock
            // result.
            LockStatusParam param = app.AppRightControl.ParamsDefine.OfType<LockStatusParam>().FirstOrDefault(d => d.IsThrough == true);
            if (param != null)
            {
                if (param.Name == ((int)Info.ParamOptions.ChannelStatus).ToString())
                    return Mess.MainLinkStatus;
            }
            return Mess.IsOutLock();
        }

        public void ResetGGain(bool ggain)
        {
            if (Mess != null)
            {
                // The flag is set before ResetGGain, so the reset sees the new value.
                Mess.IfReadGain = ggain;
                Mess.ResetGGain();
            }
        }

        public void ResetLinkData()
        {
            if (Mess != null)
            {
                // Blank_Dante devices and devices without a NetDev entry skip the reset entirely.
                if (Mess.Info.DevInterface == DevInterface.Blank_Dante)
                    return;

                if (this.NetDevics != null)
                {
                    // The row is captured before the asynchronous call so the queued call gets the
                    // row current at this moment. It runs on the item's own thread, since it reads
                    // the item's Mess and Index.
                    DataRow temp = this.Row;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Inst_ReadDevFinished(temp);
                    }));
                }
            }
        }

        /// <summary>
        /// Restarts the device's reconnect logic for this item's Index, then starts its signal
        /// timer and asks for signal-alive data in one batch. The order is kept as written.
        /// </summary>
        private void Inst_ReadDevFinished(DataRow obj)
        {
            if (Mess != null)
            {
                this.Mess.ResetReconnect(this.Index);
                this.Mess.StartSignalTimer();
                this.Mess.Pro_GetSignalAliveBatch();
            }
        }

        public void StartSignalTimer()
        {
            if (Mess != null)
                Mess.StartSignalTimer();
        }

        public void miIP_Click(object sender, RoutedEventArgs e)
        {
            // A Dev_6C (on any link) opens the dialog only when it raises NetSettingEvent; any
            // other device is treated as a D6_Rx Dante device.
            if (Mess is Dev_6C)
                (Mess as Dev_6C).NetSettingEvent += OpenNetSetting;
            else
            {
                // This cast expects a D6_Rx. The callback is subscribed after
                // DisableDanteCallbackEvnet runs, and the dialog is also opened straight away.
                DanteOpr danteOpr = (Mess as Devices.Dante.D6_Rx).DanteOpr;
                danteOpr.DisableDanteCallbackEvnet();
                danteOpr.DanteCallbackEvnet += DanteOpr_DanteCallbackEvnet;
                OpenNetSetting();
            }
        }

        private void DanteOpr_DanteCallbackEvnet()
        {
            // Mess is read on the item's own thread, as the callback comes from the Dante host's.
            this.Dispatcher.Invoke(new Action(() =>
            {
                (Mess as Devices.Dante.Dev_Dante).DanteOpr.DanteCallbackEvnet -= DanteOpr_DanteCallbackEvnet;
                this.OpenNetSetting();
            }));
        }

        /// <summary>
        /// Invoke keeps the dialog creation on the item's thread whichever thread calls this.
        /// </summary>
        private void OpenNetSetting()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                WndDanteNetSettings wnd = new WndDanteNetSettings(Mess);
                wnd.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                // Searches every nested child for the network selector. While the device reports
                // GetIsLockOut, the selector stays disabled.
                System.Windows.Forms.Control ctl = wnd.Controls.Find("cmbNetworkSel", true)[0];
                if (ctl != null)
                {
                    ctl.Enabled = !Mess.GetIsLockOut();
                }
                // ShowDialog is modal, so the dispatched call does not return until the dialog
                // closes.
                wnd.ShowDialog();
            }));
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (Mess != null)
            {
                Mess.GetLoopGain();
            }
        }

        public void btnMute_Click(object sender, RoutedEventArgs e)
        {
            if (Mess != null)
            {
                // When IsAllMute is true, AllSpeakersOff is called; otherwise AllSpeakersOn is
                // called.
                if (this.Mess.IsAllMute)
                    this.Mess.AllSpeakersOff();
                else this.Mess.AllSpeakersOn();
            }
        }

        

        /// <summary>
        /// 在线状态切换
        /// </summary>
        public void SetLinkState()
        {
            // No null check here: Mess must be set before this is called.
            iconOnline.Fill = FindResource(this.Mess.MainLinkStatus ? "Brush_Connected" : "Brush_NoLink") as Brush;
        }

        public void SetLanguage()
        {
            if (Mess != null)
            {
                // GetText returns an empty string for every key, so the tooltip is set to empty.
                this.btnOpenGain.ToolTip = GetText("LinkSetting");
            }
        }

        #region ILanguage 成员

        public string GetText(string key)
        {
            return "";
        }

        #endregion

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            MonitorApp app = this.FindParent<MonitorApp>();
            // No null check here: the item must be inside a MonitorApp.
            app.DeleteDevice(this);
        }

        public bool AskSave()
        {
            // Always returns true.
            return true;
        }

        /// <summary>
        /// Flips the popup and copies the new open state to the button. Example: closing an open
        /// popup leaves the button disabled until popGain_Closed sets it back.
        /// </summary>
        private void btnOpenGain_Click(object sender, RoutedEventArgs e)
        {
            // The popup's closing (popGain_Closed) enables the open button again.
            btnOpenGain.IsEnabled = mainGain.popGain.IsOpen = !mainGain.popGain.IsOpen;
        }

        private void popGain_Closed(object sender, EventArgs e)
        {
            btnOpenGain.IsEnabled = true;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each mouse press toggles the selection; the constructor's IsSelectedChanged handler
            // then repaints the background from BGBrush.
            this.IsSelected = !this.IsSelected;
        }

        private void btnLock_Click(object sender, RoutedEventArgs e)
        {
            // Only refreshes the lock picture from Mess.IsOutLock(); the click itself does not
            // change the lock state.
            btnLock.Content = this.FindResource(Mess.IsOutLock() ? "Pic_ConnectLock_On" : "Pic_ConnectLock_Off");
        }

        public void DeviceLockStatusChange()
        {
            // Uses GetIsLockOut, the configuration lock, which is a separate check from the
            // IsOutLock used by the connection-lock button.
            this.btnDeviceLock.Content = this.FindResource(Mess.GetIsLockOut() ? "Pic_Configuration_Lock" : "Pic_Configuration_Unlock");
        }
    }
}
