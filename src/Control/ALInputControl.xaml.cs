/*
 * Drives one input channel strip. The pad, mute, phase, gain and 48V handlers write hardware
 * parameters named from Channel (such as Channel + "_BYPASS") through
 * ParameterOp.ChangeHardwareMode, and react when that call does not return 1. DeviceChanged and
 * ResetButton align the strip with the current device's description and its monitored values. A
 * mouse press resets gain, 48V and pad to defaults before reading back the bypass. The reseting
 * flag makes the selection handlers return without writing while code changes the combo boxes, and
 * isreset keeps the two reset paths from nesting. AFC bypass writes go through SetAFCBypass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// AL录音通路控件
    /// </summary>
    public partial class ALInputControl : UserControl
    {
        #region 属性
        #region 控件

        /// <summary>
        /// Public getters expose the named XAML parts, so owning views can read and set each button
        /// and combo box directly.
        /// </summary>
        public MyComboBox comSensitivityLevel => _comSensitivityLevel;

        public MyComboBox com48V => _com48V;

        public SelectableButton btnPhase => _btnPhase;

        public SelectableButton btnMute => _btnMute;

        public SelectableButton btnLine => _btnLine;

        public SelectableButton btnMic => _btnMic;

        public SelectableButton btnAFC => _btnAFC;

        public SelectableButton btnLv1 => _btnLv1;

        public SelectableButton btnLv2 => _btnLv2;

        public SelectableButton btnDante => _btnDante;

        public SelectableButton btnSetting => _btnSetting;

        public TextBlock lblDigital => _lblDigital;

        #endregion
        #endregion

        #region 依赖属性
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Registered through ControlExtend with a default of false, so styles and bindings can
        /// drive the selection look.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            ControlExtend.RegisterProperty(nameof(IsSelected), typeof(bool), typeof(ALInputControl), false);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Channel
        {
            get { return (string)GetValue(ChannelProperty); }
            set { SetValue(ChannelProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty =
    ControlExtend.RegisterProperty(nameof(Title), typeof(string), typeof(ALInputControl), string.Empty);

        public Brush TitleBrush
        {
            get { return (Brush)GetValue(TitleBrushProperty); }
            set { SetValue(TitleBrushProperty, value); }
        }

        public static readonly DependencyProperty TitleBrushProperty =
    ControlExtend.RegisterProperty(nameof(TitleBrush), typeof(Brush), typeof(ALInputControl), null);

        public Brush SelectedTitleBrush
        {
            get { return (Brush)GetValue(SelectedTitleBrushProperty); }
            set { SetValue(SelectedTitleBrushProperty, value); }
        }

        public static readonly DependencyProperty SelectedTitleBrushProperty =
    ControlExtend.RegisterProperty(nameof(SelectedTitleBrush), typeof(Brush), typeof(ALInputControl), null);

        /// <summary>
        /// Channel is the prefix for most parameter names this strip reads or writes; for example
        /// "MIC1_IN" gives "MIC1_IN_BYPASS". The default is empty.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty =
            ControlExtend.RegisterProperty(nameof(Channel), typeof(string), typeof(ALInputControl), string.Empty);
        #endregion

        #region 事件
        /// <summary>
        /// Raised with Channel and the routed args by the Mic, Line, Setting and Dante buttons
        /// alike, so listeners can tell the buttons apart only through the args.
        /// </summary>
        public event Action<string, RoutedEventArgs> InputSourceChanged;
        #endregion

        #region 属性
        private string _fixval;
        /// <summary>
        /// Set while ResetButton or the mouse-press reset runs, so a second call returns at once.
        /// SetAFCBypass clears it, and btnAFC_Click passes it on as chanLink.
        /// </summary>
        private bool isreset;
        /// <summary>
        /// 输入模式（根据逻辑输入模式判断）
        /// </summary>
        public static Dictionary<int, string> InModeMap = new Dictionary<int, string>();
        private Dictionary<string, int> digitalMap = new Dictionary<string, int>();
        /// <summary>
        /// 灵敏度等级
        /// </summary>
        public static string[] SensitivityLevelList { get; private set; }
        /// <summary>
        /// Both workers are created in the constructor, and the mouse-press reset waits until
        /// neither of them reports busy.
        /// </summary>
        private readonly System.ComponentModel.BackgroundWorker bwSensitivityLevel;
        private readonly System.ComponentModel.BackgroundWorker bw48V;
        /// <summary>
        /// While true, the sensitivity and 48V selection handlers return without writing, so index
        /// changes made by code are not echoed back to the device.
        /// </summary>
        private bool reseting;
        #endregion

        #region 构造函数
        static ALInputControl()
        {
            // Points the default style lookup at this type, so a theme style keyed by
            // ALInputControl applies to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ALInputControl), new FrameworkPropertyMetadata(typeof(ALInputControl)));
        }

        public ALInputControl()
        {
            InitializeComponent();
            // Each control gets its own pair of workers; their DoWork handlers sleep while busy
            // and their completion handlers do nothing.
            bwSensitivityLevel = new System.ComponentModel.BackgroundWorker();
            bwSensitivityLevel.DoWork += BwSensitivityLevel_DoWork;
            bwSensitivityLevel.RunWorkerCompleted += BwSensitivityLevel_RunWorkerCompleted;
            bw48V = new System.ComponentModel.BackgroundWorker();
            bw48V.DoWork += Bw48V_DoWork;
            bw48V.RunWorkerCompleted += Bw48V_RunWorkerCompleted;
        }
        #endregion

        /// <summary>
        /// Read from CSysMess on every access, so these follow whichever device is current rather
        /// than the one present at construction.
        /// </summary>
        private DevOperate.DevMess CurMess => CSysMess.CurDeviceMess;
        private DataRow CurRow => CSysMess.CurDeviceRow;
        public bool IsEditing { get; internal set; }

        #region 方法
        internal void DeviceChanged()
        {
            reseting = true;
            string CurrencyDev = CSysMess.CurrencyDev;
            // The strip is enabled only when a device is selected and the user permission level is
            // not -1.
            this.IsEnabled = !string.IsNullOrEmpty(CurrencyDev) && CSysMess.UserPermissions != -1;

            // Reads the device's AUDIO_LINE_IN_CHANNEL table; when it has no rows, the button
            // states are left untouched.
            DataTable dt = XmlHelper.GetXmlAsDataTable(CurrencyDev, 2, "AUDIO_LINE_IN_CHANNEL");
            if (dt?.Rows.Count > 0)
            {
                // The phase button shows only for the exact text "TRUE" in the first row, and
                // Hidden keeps its layout slot.
                this.btnPhase.Visibility = dt.Rows[0]["poIN_PHASE"].ToString() == "TRUE" ? Visibility.Visible : Visibility.Hidden;
                // Clears eight buttons; the Setting button keeps its state.
                btnPhase.IsSelected = btnMute.IsSelected = btnLine.IsSelected = btnMic.IsSelected = btnAFC.IsSelected = btnLv1.IsSelected = btnLv2.IsSelected = btnDante.IsSelected = false;
            }
            reseting = false;
        }

        internal void SetSenseLevel(int idx)
        {
            // Writes the index. If the result is not 1, the combo box is set to the same index
            // with reseting raised, so comSensitivityLevel_SelectionChanged returns at once
            // instead of writing again.
            if (ParameterOp.ChangeHardwareMode(CurMess, comSensitivityLevel.MyTag, idx.ToString()) != 1)
            {
                reseting = true;
                comSensitivityLevel.SelectedIndex = idx;
                reseting = false;
            }
        }

        /// <summary>
        /// 重置按钮状态
        /// </summary>
        internal void ResetButton()
        {
            // Returns when either flag is already set, for example from a nested call during the
            // mouse-press reset.
            if (isreset || reseting)
                return;
            reseting = true;
            isreset = true;
            this.Check48VEnabled();

            //设置AFC和20dB（遍历禁用项）
            byte[] unique = CurMess.DspVersion.DesDsp;
            if (btnAFC.Visibility == Visibility.Visible)
            {
                // Takes only the first AFC bypass button that is not in the DSP's special list.
                // Its monitor entry becomes 1, or 0 for a reversed parameter, and the AFC button
                // gives way to the two pad buttons. With no such parameter, the AFC button stays
                // visible.
                foreach (var item in CurMess.DevParams.Values.Where(d => d.sAddressName == Channel + "_AFC_BYPASS" && d.mn类型 == Param_Type.rt_Button && !CSysMess.CurrentParse.CheckSpecialUItem(unique, d.Name)))
                {
                    ushort index = (ushort)ParameterMonitorHelper.FindPMIndex(this.CurMess, this.Channel + "_AFC_BYPASS");
                    if (item != null)
                        CurMess.MonitorList[index] = !ParamsOp.IsReverse(item) ? 1 : 0;
                    this.btnAFC.Visibility = Visibility.Collapsed;
                    this.btnLv1.Visibility = btnLv2.Visibility = Visibility.Visible;
                    break;
                }
            }

            //设置Pad功能
            if (btnLv1.Visibility == Visibility.Visible && btnLv2.Visibility == Visibility.Visible)
            {
                // Acts only when the channel has more than one _PAD parameter and the item is
                // special for this DSP. A name containing "-10" makes Lv1 also run btnLv2_Click,
                // and one containing "-6" makes Lv2 also run btnLv1_Click.
                foreach (var item in CurMess.DevParams.Values.Where(p => p.sAddressName.Contains(Channel + "_PAD")))
                {
                    if (CurMess.DevParams.Values.Count(p => p.sAddressName.Contains(Channel + "_PAD")) > 1 && CSysMess.CurrentParse.CheckSpecialUItem(unique, item.Name))
                    {
                        if (item.Name.Contains("-10"))
                        {
                            // Removing the handler before adding it keeps repeated resets from
                            // attaching it twice.
                            btnLv1.ClickEvent -= (btnLv2_Click);
                            btnLv1.ClickEvent += (btnLv2_Click);
                        }
                        else if (item.Name.Contains("-6"))
                        {
                            btnLv2.ClickEvent -= (btnLv1_Click);
                            btnLv2.ClickEvent += (btnLv1_Click);
                        }
                    }
                }
            }

            // A missing _BYPASS monitor entry counts as 0. Any nonzero value marks mute on, while
            // 0 leaves the mute button as it was.
            var bypass = ParameterMonitorHelper.FindPM(this.CurMess, this.Channel + "_BYPASS");
            double _value = 0;
            if (bypass != null)
            {
                _value = ParameterMonitorHelper.GetValue(this.CurMess, bypass);
            }

            if (_value != 0)
            {
                btnMute.IsChecked = true;
                btnMute.IsSelected = true;
            }

            // Redraws all nine buttons after the visibility and selection changes above.
            _btnPhase.Invalidate();
            _btnMute.Invalidate();
            _btnLine.Invalidate();
            _btnMic.Invalidate();
            _btnAFC.Invalidate();
            _btnLv1.Invalidate();
            _btnLv2.Invalidate();
            _btnDante.Invalidate();
            _btnSetting.Invalidate();
            // Clearing both flags last re-enables the selection handlers and allows later resets.
            isreset = false;
            reseting = false;
        }
        private void SetDefaultNG(string Channel)
        {
            // Reads the channel's input-mode monitor value; when there is none, no default is
            // written.
            var tyInputMode = CmdHelper.GetPMValue(CurMess, Channel + "_TYPE_INPUT_MODE", out ushort address);

            if (tyInputMode == null) return;

            //Default选项，结构记录中该字段
            var type = Convert.ToInt32(tyInputMode);
            // Picks the INPUT_NG_SENSITIVITY entry whose iValue equals that mode; for example,
            // mode 2 selects the entry with iValue 2. Without a relation object, nothing is
            // written.
            var item = CurMess.DevParams.Values.FirstOrDefault(d => d.sAddressName == "INPUT_NG_SENSITIVITY" && d.iValue == type);
            if (item?.oRelationObj == null) return;

            // The write runs on a worker thread after a one-second pause. The strip stays disabled
            // until RunWorkerCompleted re-enables it on the thread that started the worker.
            var bw = new System.ComponentModel.BackgroundWorker();
            bw.DoWork += delegate
            {
                Thread.Sleep(1000);
                // 写参数
                item.Execute(CurMess);
            };
            bw.RunWorkerCompleted += delegate { IsEnabled = true; };
            IsEnabled = false;
            bw.RunWorkerAsync();
        }
        #endregion

        #region 事件处理
        private void BwSensitivityLevel_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

        }
        private void BwSensitivityLevel_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var bw = sender as System.ComponentModel.BackgroundWorker;
            while (bw.IsBusy)
            {
                Thread.Sleep(1000);
            }
        }

        private void Bw48V_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

        }

        private void Bw48V_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var bw = sender as System.ComponentModel.BackgroundWorker;
            while (bw.IsBusy)
            {
                Thread.Sleep(1000);
            }
        }


        //---------------------------------

        #region 按钮事件

        private void btnMic_Click(object sender, RoutedEventArgs e)
        {
            this.InputSourceChanged?.Invoke(Channel, e);
        }

        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            this.InputSourceChanged?.Invoke(Channel, e);
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            this.InputSourceChanged?.Invoke(Channel, e);
        }

        private void btnDante_Click(object sender, RoutedEventArgs e)
        {
            this.InputSourceChanged?.Invoke(Channel, e);
        }

        private void btnLv2_Click(object sender, RoutedEventArgs e)
        {
            // For bar codes "2036" and "2041", the pad buttons make no change.
            if (CSysMess.CurrencyBarCode == "2036" || CSysMess.CurrencyBarCode == "2041")
                return;

            // Writes pad 0; if that does not return 1, Lv2 is still marked checked. Lv1 is cleared
            // in every case, keeping the two pad buttons exclusive.
            if (ParameterOp.ChangeHardwareMode(CurMess, Channel + "_PAD", "0") != 1)
            {
                btnLv2.IsChecked = true;
                btnLv2.IsSelected = true;
            }

            btnLv1.IsChecked = false;
            btnLv1.IsSelected = false;
        }

        private void btnLv1_Click(object sender, RoutedEventArgs e)
        {
            if (CSysMess.CurrencyBarCode == "2036" || CSysMess.CurrencyBarCode == "2041")
                return;

            // Mirrors btnLv2_Click with pad value 1 and the two buttons' roles swapped.
            if (ParameterOp.ChangeHardwareMode(CurMess, Channel + "_PAD", "1") != 1)
            {
                btnLv1.IsChecked = true;
                btnLv1.IsSelected = true;
            }

            btnLv2.IsChecked = false;
            btnLv2.IsSelected = false;
        }

        private void btnAFC_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens for a channel without an _AFC_BYPASS parameter.
            var item = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == Channel + "_AFC_BYPASS");
            if (item == null)
                return;
            //20dB
            if (ParameterOp.ChangeHardwareMode(CurMess, item.sAddressName, ParamsOp.IsReverse(item) ? "0" : "1") == 0 && !reseting)
            {
                // The write sends 1, or 0 for a reversed parameter, and only a result of 0 outside
                // a reset toggles the button's check and selection.
                btnAFC.IsChecked = !btnAFC.IsChecked;
                btnAFC.IsSelected = !btnAFC.IsSelected;
            }

            // The monitored value then drives SetAFCBypass inverted: a reading of 0 sends 1 and
            // anything else sends 0, with isreset passed as chanLink.
            var val = ParameterMonitorHelper.GetValue(CurMess, item.sAddressName);
            this.SetAFCBypass(Channel, val == 0 ? (uint)1 : 0, isreset);
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // Writes 1 when the button is now checked. If the write does not return 1, check and
            // selection flip back to their previous state.
            if (ParameterOp.ChangeHardwareMode(CurMess, Channel + "_BYPASS", btnMute.IsChecked.Value ? "1" : "0") != 1)
            {
                btnMute.IsChecked = !btnMute.IsChecked;
                btnMute.IsSelected = !btnMute.IsSelected;
            }
        }

        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            DevOperate.ParamsDefine item;
            // Prefers the channel's own _OUT_PHASE address. Otherwise it falls back to MIC1, MIC2
            // or MIC3_OUT_PHASE when Channel contains the matching MIC name, and returns for any
            // other channel.
            var Id = DevDescription.GetAddrID(Channel + "_OUT_PHASE");
            if (Id != -1)
            {
                item = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == Channel + "_OUT_PHASE");
            }
            else if (Channel.Contains("MIC1_IN"))
            {
                item = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == "MIC1_OUT_PHASE");
            }
            else if (Channel.Contains("MIC2_IN"))
            {
                item = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == "MIC2_OUT_PHASE");
            }
            else if (Channel.Contains("MIC3_IN"))
            {
                item = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == "MIC3_OUT_PHASE");
            }
            else return;

            // A result other than 1 undoes the toggle and skips the 48V check below.
            if (ParameterOp.ChangeHardwareMode(CurMess, item.sAddressName, btnPhase.IsChecked.Value ? "1" : "0") != 1)
            {
                btnPhase.IsChecked = !btnPhase.IsChecked;
                btnPhase.IsSelected = !btnPhase.IsSelected;
                return;
            }

            // After a successful phase write, waits half a second and then re-runs
            // Check48VEnabled.
            Thread.Sleep(500);

            Check48VEnabled();
        }

        private void comSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (reseting)
                return;
            var comboBox = sender as MyComboBox;

            // A result other than 1 goes to SetSenseLevel, which writes the index once more. If
            // that also fails, it reapplies the index under reseting, so this handler does not run
            // again.
            if (ParameterOp.ChangeHardwareMode(CurMess, comboBox.MyTag, comboBox.SelectedIndex.ToString()) != 1)
                SetSenseLevel(comSensitivityLevel.SelectedIndex);
        }

        private void com48V_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (reseting)
                return;
            var comboBox = sender as MyComboBox;
            // On a result other than 1, the phantom-power monitor entry gets the current value
            // from CmdHelper.GetPMIndex; the combo box itself is left as chosen.
            if (ParameterOp.ChangeHardwareMode(CurMess, comboBox.MyTag, comboBox.SelectedIndex.ToString()) != 1)
            {
                var idx = CmdHelper.GetPMIndex(CurMess, Channel + "_PHANTOM_POWER", out var pow);
                if (idx.HasValue)
                    CurMess.MonitorList[idx.Value] = pow;
            }
        }
        #endregion
        #endregion

        #region AFC staic
        public void ResetSmallAFC()
        {
            // Runs only while App.NextTime is false. Only the first AFC hold button is handled: in
            // work mode 0 its monitor entry is zeroed, and the method returns after it whatever
            // the mode.
            if (!((App)Application.Current).NextTime)
            {
                foreach (var item in CurMess.DevParams.Values.Where(d => d.sAddressName.EndsWith("_AFC_HOLD") && d.mn类型 == Param_Type.rt_Button))
                {
                    if (CurMess.SInDev.WorkMode == 0)
                    {
                        var idx = CmdHelper.GetPMIndex(CurMess, item.sAddressName, out var pow);
                        if (idx.HasValue)
                            CurMess.MonitorList[idx.Value] = 0;
                    }
                    return;
                }

                // Reached only when no AFC hold button exists. The first AFC bypass button's
                // monitor entry takes the value GetPMIndex reports, again returning after one
                // item.
                foreach (var item in CurMess.DevParams.Values.Where(d => d.sAddressName.EndsWith("_AFC_BYPASS") && d.mn类型 == Param_Type.rt_Button))
                {
                    if (CurMess.SInDev.WorkMode == 0)
                    {
                        var idx = CmdHelper.GetPMIndex(CurMess, item.sAddressName, out var pow);
                        if (idx.HasValue)
                            CurMess.MonitorList[idx.Value] = pow;
                    }
                    return;
                }

                // With neither kind present, whichever of AIN_CH0_AFC_HOLD to AIN_CH15_AFC_HOLD
                // have monitor entries are zeroed.
                for (int i = 0; i < 16; i++)
                {
                    var idx = CmdHelper.GetPMIndex(CurMess, "AIN_CH" + i + "_AFC_HOLD", out var pow);
                    if (idx.HasValue)
                        CurMess.MonitorList[idx.Value] = 0;
                }
            }
        }
        #endregion

        #region 设置AFC （AFC可能被19k映射覆盖）
        /// <summary>
        /// 设置AFC
        /// </summary>
        internal void SetAFCBypass(string channel, uint val, bool chanLink = true)
        {
            // Returns when the channel has no _AFC_BYPASS parameter.
            var item = CurMess.DevParams.Values?.FirstOrDefault(p => p.sAddressName == channel + "_AFC_BYPASS");
            if (item == null)
                return;


            // Without a Channel + "_CH" address id, the value is installed directly, and an
            // install result of 1 copies the monitored value into the monitor list.
            var Id = DevDescription.GetAddrID(channel + "_CH");
            if (Id == -1)
            {
                if (ProgramInstallHelper.Install(item, val, CurMess) == 1)
                {
                    // 写入监控数据
                    var idx = CmdHelper.GetPMIndex(CurMess, channel + "_AFC_BYPASS", out var pow);
                    if (idx.HasValue)
                        CurMess.MonitorList[idx.Value] = pow;
                }
            }
            else
            {
                // Clears isreset so that the next ResetButton or mouse-press reset is not blocked.
                if (this.isreset == true)
                    this.isreset = false;

                // Covers the channel's AFC bypass button and buttons whose name contains "_IN_AFC"
                // plus the id; id 3 matches "_IN_AFC3" and also "_IN_AFC30". A value is sent only
                // when the relation's cpAddressName is the channel's own AFC bypass.
                foreach (var paraNu in CurMess.DevParams.Values.Where(p => (p.sAddressName == channel + "_AFC_BYPASS" || p.sAddressName.Contains("_IN_AFC" + Id)) && p.mn类型 == Param_Type.rt_Button))
                {
                    if (paraNu.oRelationObj is DevOperate.NuControl nuControl)
                    {
                        var par = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == nuControl.cpAddressName && p.sAddressName == channel + "_AFC_BYPASS");

                        if (par != null)
                        {
                            // With a non-negative current priority, the command is queued at
                            // Command priority, but it is skipped for this parameter while a
                            // priority above Command is current. A negative priority sends it at
                            // once through a DevDownloader on the device's port.
                            if (CommTimeManager.Instance.CurrentPriority >= 0)
                            {
                                if (CommTimeManager.Instance.CurrentPriority > (int)LowCommandPriority.Command)
                                {
                                    continue;
                                }
                                CommTimeManager.Instance.Enqueue(UsbCmd.GetParamSetCommand(par.MsgID, (uint)nuControl.WatchID, val), (int)LowCommandPriority.Command);

                            }
                            else
                            {
                                var dw = new DevDownloader(par.MsgID, nuControl.WatchID, val, CurMess.WorkDev.ThisCom);
                                dw.Start();
                            }
                        }
                    }
                }

                // Linked channels are updated only when BRIDGE_LINK parses as true and PROGRAM_ID
                // is not 10.
                if (bool.TryParse(CSysMess.CurrentParse.ParseValue("BRIDGE_LINK"), out bool link) == false ||
                    Constants.PROGRAM_ID == 10 || link == false)
                {
                    return;
                }

                // Sends to every current-device parameter whose name contains the id plus "_AFC",
                // with the same queueing rule. When chanLink is true it sends val; when false it
                // sends each parameter's own iValue.
                foreach (var paraNu in CSysMess.CurDevicePars.Where(p => p.sAddressName.Contains(Id + "_AFC")))
                {
                    if (paraNu.oRelationObj is DevOperate.NuControl nuControl)
                    {
                        var par = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == nuControl.cpAddressName);

                        if (par != null)
                        {
                            if (CommTimeManager.Instance.CurrentPriority >= 0)
                            {
                                if (CommTimeManager.Instance.CurrentPriority > (int)LowCommandPriority.Command)
                                {
                                    continue;
                                }
                                CommTimeManager.Instance.Enqueue(UsbCmd.GetParamSetCommand(par.MsgID, (uint)nuControl.WatchID, chanLink ? val : paraNu.iValue), (int)LowCommandPriority.Command);

                            }
                            else
                            {
                                var dw = new DevDownloader(par.MsgID, nuControl.WatchID, chanLink ? val : paraNu.iValue, CurMess.WorkDev.ThisCom);
                                dw.Start();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 凸显输入诵道（状态改变）
        private void UserControl_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The press is ignored without permission, while the strip is disabled, or during
            // another reset.
            if (CSysMess.UserPermissions == -1 || IsEnabled == false)
                return;
            if (isreset || reseting)
                return;
            reseting = true;
            isreset = true;
            // Both combo boxes return to index 0 while reseting is raised, so their selection
            // handlers return without writing.
            comSensitivityLevel.SelectedIndex = default;
            com48V.SelectedIndex = default;

            this.CheckAFCVisible();
            // A MIC channel showing either pad button has its pad written back to 0.
            if (_btnLv1.Visibility == Visibility.Visible || _btnLv2.Visibility == Visibility.Visible)
            {
                if (Channel.Contains("MIC"))
                {
                    ParameterOp.ChangeHardwareMode(CurMess, Channel + "_PAD", "0");
                }
            }
            if (Channel.Contains("MIC"))
            {
                this.Check48VEnabled();
            }
            

            double _value = 0;
            // A LINE channel whose phantom power reads 1 has it switched off.
            if (Channel.Contains("LINE"))
            {
                var pm = ParameterMonitorHelper.FindPM(CurMess, Channel + "_PHANTOM_POWER");
                if (pm != null)
                {
                    var val = ParameterMonitorHelper.GetValue(CurMess, Channel + "_PHANTOM_POWER");
                    if (val == 1)
                    {
                        ParameterOp.ChangeHardwareMode(CurMess, Channel + "_PHANTOM_POWER", "0");
                    }
                }
            }

            // Blocks the calling thread, checking once a second, until neither worker reports
            // busy.
            while (this.bw48V.IsBusy)
            {
                Thread.Sleep(1000);
            }
            while (this.bwSensitivityLevel.IsBusy)
            {
                Thread.Sleep(1000);
            }

            // A missing _BYPASS monitor entry keeps _value at 0.
            var bypass = ParameterMonitorHelper.FindPM(CurMess, Channel + "_BYPASS");
            if (bypass != null)
            {
                _value = ParameterMonitorHelper.GetValue(CurMess, Channel + "_BYPASS");
            }

            MyLog.WriteLine("__________________________");
            MyLog.WriteLine($"MIC 1.2的哨声 start：channel {Channel} bypass {_value}");
            // MIC1_IN and MIC2_IN only: when the monitored bypass reads 0, write bypass 0
            // again and pull every matching _POST_GAIN above -30 down to -30, then re-read. The
            // loop makes a single pass, and stops at once if no post-gain parameter matches
            // the channel.
            if (_value == 0 && (Channel == "MIC1_IN" || Channel == "MIC2_IN"))
            {

                var bone = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == Channel + "_BYPASS");
                if (bone != null)
                {
                    MyLog.WriteLine($"找到母参： {bone.sAddressName}");
                    while (_value == 0)
                    {
                        // This writes "0" to the bypass once, and the value read back
                        // afterwards is kept.
                        ParameterOp.ChangeHardwareMode(CurMess, Channel + "_BYPASS", "0");
                        _value = ParameterMonitorHelper.GetValue(CurMess, Channel + "_BYPASS");

                        var ls = CurMess.DevParams.Values.Where(p => p.sAddressName.Contains("_POST_GAIN") && p.sAddressName.Contains(Channel));
                        MyLog.WriteLine($"此时增益列表 {ls.Count()}");
                        if (ls != null && ls.Count() != 0)
                        {
                            MyLog.WriteLine($"找到{Channel}增益");
                            foreach (var item in ls)
                            {
                                var addressName = item.sAddressName;
                                var val = ParameterMonitorHelper.GetValue(CurMess, addressName);
                                MyLog.WriteLine($"此时增益 {addressName} 数值 {val}");
                                // Convert.ToSByte rounds the reading. So -29.6 becomes -30 and is
                                // left as is, while -29.4 becomes -29 and is written down to -30.
                                // A reading outside -128 to 127 throws.
                                if (Convert.ToSByte(val) > -30)
                                {
                                    ParameterOp.ChangeHardwareMode(CurMess, addressName, "-30");
                                }
                            }

                            MyLog.WriteLine($"重新获取 MIC {Channel} 增益开关数值为{_value}");
                            _value = ParameterMonitorHelper.GetValue(CurMess, Channel + "_BYPASS");
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // After selection, a nonzero bypass reading shows mute on, the same reading
            // as ResetButton.
            if (_value != 0)
            {
                this.btnMute.IsChecked = true;
                this.btnMute.IsSelected = true;
            }
            else
            {
                this.btnMute.IsChecked = false;
                this.btnMute.IsSelected = false;
            }

            // Writes the channel's default noise-gate sensitivity last, which disables the strip
            // for about a second.
            this.SetDefaultNG(Channel);
            isreset = false;
            reseting = false;
        }
        #endregion
    }
}
