/*
 * Shows and edits the settings of whichever device is currently selected in the shared _CSysMess
 * state. It reads current values from that device's DataRow and sends commands through its
 * DevMess. The constructor subscribes to language and device changes. On a device change, the
 * handler moves onto the UI thread, resets the mark timer, redraws the work-status lights and
 * selectable buttons, and hands the new device to the work-mode and single-line child controls.
 * Button handlers set the power LED, request a system reset, open a switch box for the mark value,
 * and toggle the work-status panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevOperate;
using System.Data;
using WpfApp.Operate;
using WpfApp.Operation;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// FrmDeviceSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceSetting : UserControl,ILanguage
    {
        /// <summary>
        /// Each of these read-only properties only returns its underscore-prefixed element, so
        /// other code can reach the controls by these names.
        /// </summary>
        public RowDefinition rowEnd
        {
            get { return _rowEnd; }
        }
        public RowDefinition rowWorkMode1
        {
            get { return _rowWorkMode1; }
        }
        public RowDefinition rowWorkMode2
        {
            get { return _rowWorkMode2; }
        }
        public RowDefinition rowVirtualMix
        {
            get { return _rowVirtualMix; }
        }
        public WpfApp.Control.SmallWorkMode smallWorkMode0
        {
            get { return _smallWorkMode0; }
        }
        public WpfApp.Control.SmallWorkMode smallWorkMode1
        {
            get { return _smallWorkMode1; }
        }
        public WpfApp.Control.SmallSingleLine smallSingleLine
        {
            get { return _smallSingleLine; }
        }
        public System.Windows.Controls.TextBlock txtPwrLed
        {
            get { return _txtPwrLed; }
        }
        public System.Windows.Controls.TextBlock txtCall
        {
            get { return _txtCall; }
        }
        public System.Windows.Controls.Button btnWork
        {
            get { return _btnWork; }
        }
        public WpfApp.Control.SelectableButton btnPwrLedON
        {
            get { return _btnPwrLedON; }
        }
        public WpfApp.Control.SelectableButton btnPwrLedOFF
        {
            get { return _btnPwrLedOFF; }
        }
        public WpfApp.Control.SelectableButton btnInitON
        {
            get { return _btnInitON; }
        }
        public WpfApp.Control.SelectableButton btnInitOFF
        {
            get { return _btnInitOFF; }
        }
        public System.Windows.Controls.TextBlock txtInit
        {
            get { return _txtInit; }
        }
        public System.Windows.Controls.TextBlock txtWorkOFF
        {
            get { return _txtWorkOFF; }
        }
        public System.Windows.Controls.TextBlock txtWorkON
        {
            get { return _txtWorkON; }
        }
        public WpfApp.Control.StatusLight slOFF
        {
            get { return _slOFF; }
        }
        public WpfApp.Control.StatusLight slON
        {
            get { return _slON; }
        }
        public WpfApp.Control.SelectableButton btnMark
        {
            get { return _btnMark; }
        }
        public WpfApp.Control.SelectableButton btnLink
        {
            get { return _btnLink; }
        }
        public WpfApp.Control.SelectableButton btnLinkType
        {
            get { return _btnLinkType; }
        }
        public System.Windows.Controls.Grid grdWorkStatus
        {
            get { return _grdWorkStatus; }
        }
        public WpfApp.Form.MyGrid myGrid
        {
            get { return _myGrid; }
        }
        public System.Windows.Controls.Button btnMarkElli
        {
            get { return _btnMarkElli; }
        }

        /// <summary>
        /// Timer passed to TimerUse.ResetTimer, together with TimerMark_Elapsed, each time the
        /// selected device changes.
        /// </summary>
        private System.Timers.Timer timerMark;
        /// <summary>
        /// Passed by ref to TimerUse.SetControlState, so whatever it stores carries over between
        /// timer ticks and ResetButton calls.
        /// </summary>
        private int timerCount = 0;
        private bool reseting = false;
        private bool isDeviceMark = false;
        /// <summary>
        /// Mess and Row re-read the shared state on every access, so they always follow the
        /// currently selected device and may be null when none is selected.
        /// </summary>
        private DevMess Mess { get { return _CSysMess.CurDeviceMess; } }
        private DataRow Row { get { return _CSysMess.CurDeviceRow; } }
        public FrmDeviceSetting()
        {
            InitializeComponent();

            // The language subscription goes through the _CSysMess instance, while the device
            // subscription goes through CSysMess.
            _CSysMess.CurLanguageChanged += new CSysMess.CurLanguageChangedEventHandler(CSysMess_CurLanguageChanged);
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
        }
        private void CSysMess_CurLanguageChanged()
        {
            // Passes the ThisButtonHeader style from myGrid's resources; the as cast yields null
            // if that resource is not a Style.
            MyPublicUse.ResetUnderLinePosition(this.myGrid.FindResource("ThisButtonHeader") as System.Windows.Style);
        }

        /// <summary>
        /// Each tick sets the interval to 300 ms, so after the first tick the mark button is
        /// refreshed every 300 ms whatever interval the timer started with.
        /// </summary>
        void TimerMark_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timerMark.Interval = 300;
            TimerUse.SetControlState(btnMark, ref timerCount, Row, _DisplayKeys8.DK_Mark);
        }

        private void DataReceive_OnLineState(string key)
        {
            // When called off the UI thread, the method re-enters itself through
            // Dispatcher.Invoke, which waits for the UI thread to run it. Only the background of
            // the current device's ellipsis button is cleared; other keys are ignored.
            if (this.Dispatcher.CheckAccess())
            {
                if (_CSysMess.CurDeviceGuid == key)
                {
                    btnMarkElli.Background = null;
                }
            }
            else
            {
                this.Dispatcher.Invoke(new Action<string>(DataReceive_OnLineState), key);
            }
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
            // Same dispatcher pattern as DataReceive_OnLineState. The timer is reset first, then
            // the lights and buttons are redrawn from the new Row.
            if (this.Dispatcher.CheckAccess())
            {
                TimerUse.ResetTimer(timerMark, new System.Timers.ElapsedEventHandler(TimerMark_Elapsed));
                ResetWorkStatus();
                ResetButton();
                // The work modes and the route rows show the new device's mode and channels.
                smallWorkMode0.DeviceChanged(guid, dr, dm);
                smallWorkMode1.DeviceChanged(guid, dr, dm);
                smallSingleLine.ResetMatrix();
                smallSingleLine.ResetButton();
            }
            else
            {
                this.Dispatcher.Invoke(new CSysMess.CurDeviceChangedEventHandler(CSysMess_CurDeviceChanged), new object[] { guid, dr, dm });
            }
        }


        
        #region 界面操作
        /// <summary>
        /// Each button of a pair is marked selectable only when the row value equals its constant;
        /// a missing value falls back to -1 before the comparison. The mark button shares
        /// timerCount with the timer tick.
        /// </summary>
        public void ResetButton()
        {
            btnPwrLedON.SetSelectable(Row.GetValueDefault(_DisplayKeys8.DK_sPWRled, -1) == CDevice8.PWROpen);

            btnPwrLedOFF.SetSelectable(Row.GetValueDefault(_DisplayKeys8.DK_sPWRled, -1) == CDevice8.PWROff);

            btnInitON.SetSelectable(Row.GetValueDefault(_DisplayKeys8.DK_SysStatus, -1) == CDevice8.InitOpen);

            btnInitOFF.SetSelectable(Row.GetValueDefault(_DisplayKeys8.DK_SysStatus, -1) == CDevice8.InitClose);

            TimerUse.SetControlState(btnMark, ref timerCount, Row , _DisplayKeys8.DK_Mark);
        }
        internal void ResetWorkStatus()
        {
            // With no device row, the OFF light is the selectable one and the ON light is dimmed.
            if (Row == null)
            {
                slON.SetButtonSelectable(false);
                slOFF.SetButtonSelectable(true);
                slON.SetButtonOpacity(0.5);
                slON.SetButtonOpacity(0.5);
            }
            else
            {
                int status = CDevice8.GetWorkStatus(Row).Value;
                // Status 1 lights ON and dims OFF; any other value, for example 0 or 2, lights OFF
                // and dims ON at opacity 0.5.
                switch (status)
                {
                    case 1:
                        slOFF.SetButtonSelectable(false);
                        slOFF.SetButtonOpacity(0.5);
                        slON.SetButtonSelectable(true);
                        slON.SetButtonOpacity(1);
                        break;
                    default:
                        slON.SetButtonSelectable(false);
                        slON.SetButtonOpacity(0.5);
                        slOFF.SetButtonSelectable(true);
                        slOFF.SetButtonOpacity(1);
                        break;
                }
            }
        }

        private void btnWork_Click(object sender, RoutedEventArgs e)
        {
            // Lights are refreshed only when the panel is opened, so it shows current values at
            // that moment; collapsing does no work.
            if (grdWorkStatus.Visibility == Visibility.Collapsed)
            {
                grdWorkStatus.Visibility = Visibility.Visible;
                ResetWorkStatus();
            }
            else
            {
                grdWorkStatus.Visibility = Visibility.Collapsed;
            }
        }

        private void btnInitON_Click(object sender, RoutedEventArgs e)
        {
            // The reseting flag blocks repeated reset requests while one is being sent; with no
            // device selected nothing is sent.
            if(!reseting && Mess != null)
            {
                reseting = true;
                Mess.ReSystem(true);
                // After the reset request is sent, the four buttons are redrawn from whatever the
                // current row holds.
                ResetButton();
                reseting = false;
            }
        }

        private void btnInitOFF_Click(object sender, RoutedEventArgs e)
        {
            if(!reseting && Mess != null)
            {
                reseting = true;
                // Same guard as btnInitON_Click, sending false instead of true.
                Mess.ReSystem(false);
                ResetButton();
                reseting = false;
            }
        }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        internal void ResetMatrix()
        {
        }
        #endregion
        #region 界面翻译 ILanguage
        private void btnMark_Click(object sender, RoutedEventArgs e)
        {
            // Without a device row nothing opens. The dialog gets the mark text, a title built
            // from the device guid plus MyMessBox.AddTitle(key), the clicked button, and a MyInt
            // built from 8, 12, 16, 20 and 24.
            if (_CSysMess.CurDeviceRow != null)
            {
                string key = _DisplayKeys8.DK_Mark;
                SwitchBox sb = new SwitchBox(ref ScreenData.screenData, GetText(key), _CSysMess.CurDeviceGuid + MyMessBox.AddTitle(key), sender as Button, new MyInt(8, 12, 16, 20, 24));
                // ShowDialog blocks until the switch box is closed.
                sb.ShowDialog();
            }
        }
        public void SetLanguage()
        {
            // Both language members only delegate to Operate.Language, passing this control or the
            // key unchanged.
            Operate.Language.SetLanguage(this);
        }
        public string GetText(string key)
        {
            return Operate.Language.GetText(key);
        }
        #endregion        
        #region 界面触发
        private void btnPwrLedON_Click(object sender, RoutedEventArgs e)
        {
            // Only sets pwrLed on the device; unlike the reset handlers, it does not call
            // ResetButton afterwards, so the button states are not redrawn here.
            if (Mess != null)
            {
                Mess.device.pwrLed = true;
            }
        }

        private void btnPwrLedOFF_Click(object sender, RoutedEventArgs e)
        {
            if (Mess != null)
            {
                // Same as btnPwrLedON_Click, setting pwrLed to false.
                Mess.device.pwrLed = false;
            }
        }
        #endregion
    }
}
