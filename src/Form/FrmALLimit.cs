/*
 * A WPF page that edits the compressor and limiter settings of the output channels through eight
 * ALLimitControl panels and a four-point chart. Slider handlers pass each new value to
 * CommandSender with its parameter key, but only while the form is visible and lockControl is
 * clear. Dragging a chart point copies its coordinate into the matching slider of all eight
 * panels, which are handled in pairs. SetCompressBypass and SetLimitBypass write the bypass state
 * into the panels with lockControl raised, so handlers reached meanwhile return early. The panels'
 * own bypass events send commands and, only when the sends succeed, update CommDevOper.OutputAL
 * and MemCache.
 */
using AppControl;
using AppHelper;
using Data;
using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmALLimit.xaml 的交互逻辑
    /// </summary>
    public partial class FrmALLimit : FrmBase
    {
        /// <summary>
        /// Static, so one value is shared by every FrmALLimit instance; it is read and written
        /// through SelectedControl.
        /// </summary>
        private static ALLimitControl _selectedControl = null;
        /// <summary>
        /// Maps a channel name to its panel. Every lookup uses the indexer, so a channel name that
        /// is not a key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, ALLimitControl> alLimitMap = new Dictionary<string, ALLimitControl>();
        private double maxA;
        private double minA;
        private double stepA;
        private double maxR;
        private double minR;
        private double stepR;
        private double maxT;
        private double minT;
        private double stepT;
        private double maxRa;
        private double minRa;
        private double stepRa;
        private double maxK;
        private double minK;
        private double stepK;
        private double maxCR;
        private double minCR;
        private double stepCR;
        private double maxCT;
        private double minCT;
        private double stepCT;
        private string unitCR;
        private string unitCT;
        private string unitR;
        private string unitT;
        private string unitA;
        private DateTime lastTime;

        private MyGrid myGrid
        {
            get { return _myGrid; }
        }

        private MyGrid border
        {
            get { return _border; }
        }

        private Grid gridComp
        {
            get { return _gridComp; }
        }

        private Grid gridLimit
        {
            get { return _gridLimit; }
        }

        public Chart chart
        {
            get { return _chart; }
        }

        /// <summary>
        /// There are eight panels, alLimit0 to alLimit7. The handlers below address them in pairs:
        /// 0/1, 2/3, 4/5 and 6/7.
        /// </summary>
        private ALLimitControl alLimit0
        {
            get { return _alLimit0; }
        }

        private ALLimitControl alLimit1
        {
            get { return _alLimit1; }
        }

        private ALLimitControl alLimit2
        {
            get { return _alLimit2; }
        }

        private ALLimitControl alLimit3
        {
            get { return _alLimit3; }
        }

        private ALLimitControl alLimit4
        {
            get { return _alLimit4; }
        }

        private ALLimitControl alLimit5
        {
            get { return _alLimit5; }
        }

        private ALLimitControl alLimit6
        {
            get { return _alLimit6; }
        }

        private ALLimitControl alLimit7
        {
            get { return _alLimit7; }
        }

        /// <summary>
        /// Static accessor over _selectedControl, so setting it on one form changes it for every
        /// instance.
        /// </summary>
        public static ALLimitControl SelectedControl
        {
            get { return _selectedControl; }
            set { _selectedControl = value; }
        }

        public FrmALLimit()
        {
            InitializeComponent();
        }

        #region 界面事件处理
        /// <summary>
        /// Knee值改变时，重新设置参数,还需修改限幅的Sitdown值
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="e"></param>
        private void SliderKnee_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            // lockControl is raised while the form itself writes control values, as in
            // SetCompressBypass, so values set by code are not sent back to the device.
            if (lockControl) return;
            if (!this.IsVisible) return;                        // 控件Visible时才有效
            // The knee value is sent as it is. Unlike attack, release, ratio and threshold, it
            // does not toggle chart.PointValidLimit.
            CommandSender(ch, ALLimitControl.CompKnee, e.NewValue);
        }

        /// <summary>
        /// Attack值改变时，重新设置参数，需修改压缩的Sitdown值
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="e"></param>
        private void SliderAttack_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            if (lockControl) return;
            if (!this.IsVisible) return;                        // 控件Visible时才有效
            CommandSender(ch, ALLimitControl.CompAttack, e.NewValue);
            // The flag is inverted rather than set to a fixed value, so each change leaves it
            // different from its previous value.
            chart.PointValidLimit = (!chart.PointValidLimit);
        }

        /// <summary>
        /// Release值改变时，重新设置参数,需修改压缩的Sitdown值
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="e"></param>
        private void SliderRelease_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            if (lockControl) return;
            if (!this.IsVisible) return;                        // 控件Visible时才有效
            CommandSender(ch, ALLimitControl.CompRelease, e.NewValue);
            chart.PointValidLimit = (!chart.PointValidLimit);
        }

        /// <summary>
        /// Ratio值改变时，重新设置参数，需修改压缩的Sitdown值
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="e"></param>
        private void SliderRatio_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            if (lockControl) return;
            if (!this.IsVisible) return;                        // 控件Visible时才有效
            CommandSender(ch, ALLimitControl.CompRatio, e.NewValue);
            chart.PointValidLimit = (!chart.PointValidLimit);
        }

        /// <summary>
        /// Threshold值改变时，重新设置参数
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="e"></param>
        private void SliderThrd_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            if (lockControl) return;
            if (!this.IsVisible) return;                        // 控件Visible时才有效
            CommandSender(ch, ALLimitControl.CompThreshold, e.NewValue);
            chart.PointValidLimit = (!chart.PointValidLimit);
        }

        /// <summary>
        /// Clip Release值改变时，重新设置参数
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="e"></param>
        private void SliderClipRelease_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            if (lockControl) return;
            if (!this.IsVisible) return;                        // 控件Visible时才有效
            // Clip release is sent under ParamsDefine.OutLimitRelease, the same key that
            // ALNGControl_ClipBypassChanged sends before switching the limiter.
            CommandSender(ch, ParamsDefine.OutLimitRelease, e.NewValue);
        }

        /// <summary>
        /// Limit值改变时，重新设置参数
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="e"></param>
        private void SliderLimit_SliderValueChanged(string ch, RoutedPropertyChangedEventArgs<double> e)
        {
            if (lockControl) return;
            if (!this.IsVisible) return;                        // 控件Visible时才有效
            // The limit level is sent under ALLimitControl.Limit.
            CommandSender(ch, ALLimitControl.Limit, e.NewValue);
        }
        #endregion


        public void SetLimitValue(DataRow dr, string channel, double old)
        {

        }

        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Returns when no device is open; else the chart follows the sliders.
            if (!Data.GlobalVar.IsDeviceOpen)
            {
                return;
            }
            ResetLine();
        }

        /// <summary>
        /// Only close, open, init and state-change messages reload the page; every other DevMess is
        /// ignored.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevOperate.DevMess mess)
        {
            // 开/关设备
            if (mess == DevMess.DevClose || mess == DevMess.DevOpen || mess == DevMess.DevInit || mess == DevMess.DevStateChange)
            {
                this.Init();
            }
        }
         
        protected override void OnOutChannelChanged()
        {
        }

        /// <summary>
        /// Uses the form's current OutChannel as the key; the overload below takes the channel
        /// explicitly.
        /// </summary>
        public void ResetButton()
        {
            alLimitMap[OutChannel].ResetButton();
        }

        public void ResetButton(string chan)
        {
            alLimitMap[chan].ResetButton();
        }

        /// <summary>
        /// Like ResetButton, this forwards to the panel of the current OutChannel.
        /// </summary>
        public void ResetSmallComp()
        {
            alLimitMap[OutChannel].ResetSmallComp();
        }

        public void ResetSmallComp(string chan)
        {
            alLimitMap[chan].ResetSmallComp();
        }

        /// <summary>
        /// Rebuilds the chart from pointModel: it reads the points, clears the chart, sets the
        /// count, loads the points, forces a re-sort and sets IsIncrease to false.
        /// </summary>
        private void ResetLine()
        {
            var pointArr = pointModel.ToDoubleArr();
            chart.ClearAll();
            // There are four points because chart_PointMoved maps each one: index 0 to limit, 1 to
            // clip release, 2 to threshold and 3 to release.
            chart.PointCount = 4;
            chart.SetPoints(pointArr);
            chart.ForceChangeSortOrder();
            chart.IsIncrease = false;
        }

        /// <summary>
        /// Copies a dragged point's coordinate into the matching slider of every panel. Point 0
        /// uses Y (the limit level); points 1 to 3 use X.
        /// </summary>
        private void chart_PointMoved(int idx, Point pos, bool update)
        {
            // Skipped while the form is writing values itself, so chart updates made by code don't
            // push values back into the sliders.
            if (lockControl) return;

            switch(idx)
            {
                case 0:
                    // Only the even member of each pair is compared, and the odd member follows
                    // it. For example, dragging point 0 to Y = -6 while alLimit0's limit is -3
                    // sets both alLimit0 and alLimit1 to -6. If alLimit0 is already -6, alLimit1
                    // is left alone even if it differs.
                    if (_alLimit0.SliderLimit.Value != pos.Y)
                    {
                        _alLimit0.SliderLimit.Value = pos.Y;
                        _alLimit1.SliderLimit.Value = pos.Y;
                    }
                    if (_alLimit2.SliderLimit.Value != pos.Y)
                    {
                        _alLimit2.SliderLimit.Value = pos.Y;
                        _alLimit3.SliderLimit.Value = pos.Y;
                    }
                    if (_alLimit4.SliderLimit.Value != pos.Y)
                    {
                        _alLimit4.SliderLimit.Value = pos.Y;
                        _alLimit5.SliderLimit.Value = pos.Y;
                    }
                    if (_alLimit6.SliderLimit.Value != pos.Y)
                    {
                        _alLimit6.SliderLimit.Value = pos.Y;
                        _alLimit7.SliderLimit.Value = pos.Y;
                    }
                    break;
                // Clip release, threshold and release take the point's X coordinate instead of Y.
                case 1:
                    if (_alLimit0.SliderClipRelease.Value != pos.X)
                    {
                        _alLimit0.SliderClipRelease.Value = pos.X;
                        _alLimit1.SliderClipRelease.Value = pos.X;
                    }
                    if (_alLimit2.SliderClipRelease.Value != pos.X)
                    {
                        _alLimit2.SliderClipRelease.Value = pos.X;
                        _alLimit3.SliderClipRelease.Value = pos.X;
                    }
                    if (_alLimit4.SliderClipRelease.Value != pos.X)
                    {
                        _alLimit4.SliderClipRelease.Value = pos.X;
                        _alLimit5.SliderClipRelease.Value = pos.X;
                    }
                    if (_alLimit6.SliderClipRelease.Value != pos.X)
                    {
                        _alLimit6.SliderClipRelease.Value = pos.X;
                        _alLimit7.SliderClipRelease.Value = pos.X;
                    }
                    break;
                case 2:
                    if (_alLimit0.SliderThrd.Value != pos.X)
                    {
                        _alLimit0.SliderThrd.Value = pos.X;
                        _alLimit1.SliderThrd.Value = pos.X;
                    }
                    if (_alLimit2.SliderThrd.Value != pos.X)
                    {
                        _alLimit2.SliderThrd.Value = pos.X;
                        _alLimit3.SliderThrd.Value = pos.X;
                    }
                    if (_alLimit4.SliderThrd.Value != pos.X)
                    {
                        _alLimit4.SliderThrd.Value = pos.X;
                        _alLimit5.SliderThrd.Value = pos.X;
                    }
                    if (_alLimit6.SliderThrd.Value != pos.X)
                    {
                        _alLimit6.SliderThrd.Value = pos.X;
                        _alLimit7.SliderThrd.Value = pos.X;
                    }
                    break;
                case 3:
                    if (_alLimit0.SliderRelease.Value != pos.X)
                    {
                        _alLimit0.SliderRelease.Value = pos.X;
                        _alLimit1.SliderRelease.Value = pos.X;
                    }
                    if (_alLimit2.SliderRelease.Value != pos.X)
                    {
                        _alLimit2.SliderRelease.Value = pos.X;
                        _alLimit3.SliderRelease.Value = pos.X;
                    }
                    if (_alLimit4.SliderRelease.Value != pos.X)
                    {
                        _alLimit4.SliderRelease.Value = pos.X;
                        _alLimit5.SliderRelease.Value = pos.X;
                    }
                    if (_alLimit6.SliderRelease.Value != pos.X)
                    {
                        _alLimit6.SliderRelease.Value = pos.X;
                        _alLimit7.SliderRelease.Value = pos.X;
                    }
                    break;
                default:
                    break;
            }
            // Toggled after every move, including when no slider value changed.
            chart.PointValidLimit = (!chart.PointValidLimit);
        }

        /// <summary>
        /// 压缩开关
        /// </summary>
        internal void SetCompressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
            // 改变执行结果
            lockControl = true;
            // With chanLink true (the default), or when the channel is the current input or output
            // channel, all eight panels get the state. Otherwise only the mapped panel does. Any
            // nonzero val counts as selected, so val = 2 behaves like 1.
            if (chanLink || channel == InChannel || channel == OutChannel)
            {
                _alLimit0.CompBypassSelect = val != 0;
                _alLimit1.CompBypassSelect = val != 0;

                _alLimit2.CompBypassSelect = val != 0;
                _alLimit3.CompBypassSelect = val != 0;

                _alLimit4.CompBypassSelect = val != 0;
                _alLimit5.CompBypassSelect = val != 0;

                _alLimit6.CompBypassSelect = val != 0;
                _alLimit7.CompBypassSelect = val != 0;
            }
            else
            {
                this.alLimitMap[channel].CompBypassSelect = val != 0;
            }
            // Lowered again so that user actions on the panels send commands once more.
            lockControl = false;
        }

        /// <summary>
        /// 压缩开关
        /// </summary>
        private void ALNGControl_CompBypassChanged(string chan, byte val)
        {
            if (lockControl) return;
            // The device takes the bypass state as the string "1" or "0"; any nonzero val gives
            // "1".
            string newMode = val != 0 ? "1" : "0";

            // If the send fails, OutputAL and the saved memory keep their old value.
            if (!CommandSender(chan, ParamsDefine.OutCompBypass, newMode)) return;

            // 设备控制中心数据刷新
            CommDevOper.OutputAL[chan].OutCompBypass = newMode;
            MemCache.SaveMemory(chan, ParamsDefine.OutCompBypass);
        }

        /// <summary>
        /// 限幅开关
        /// </summary>
        private void ALNGControl_ClipBypassChanged(string chan, byte val)
        {
            // Returns early when the bypass was set by code through SetLimitBypass.
            if (lockControl) return;
            // The release comes from the control of the channel that raised the event.
            var LimitRelease= alLimitMap[chan].SliderClipRelease.Value;

            // The release is sent first, formatted with two decimals; for example, 150 becomes
            // "150.00".
            if (!CommandSender(chan, ParamsDefine.OutLimitRelease, LimitRelease.ToString("f2")))
            {
                return;
            }

            // Any nonzero val becomes 1, and 0 stays 0.
            byte isEnabled = (byte)(val == 0 ? 0 : 1);
            // The bypass key is built by string.Format from ParamsDefine.OutLimitBypass with the
            // argument 1.
            string enableLimitCmd = string.Format(ParamsDefine.OutLimitBypass, 1);
            // If this send fails after the release was sent, the method returns, and the release
            // already on the device is not recorded in OutputAL or memory.
            if (!CommandSender(chan, enableLimitCmd, isEnabled))
            {
                return;
            }
            // The cache stores the same strings that were sent, and both keys are saved to memory
            // in one call.
            CommDevOper.OutputAL[chan].OutLimitRelease = LimitRelease.ToString("f2");
            CommDevOper.OutputAL[chan].OutLimitBypass = isEnabled.ToString();
            MemCache.SaveMemory(chan, ParamsDefine.OutLimitRelease,ParamsDefine.OutLimitBypass);
        }

        /// <summary>
        /// 输出限幅开关
        /// </summary>
        /// <param name="outchannel"></param>
        /// <param name="val"></param>
        /// <param name="chanLink"></param>
        public void SetLimitBypass(string outchannel, uint val, bool chanLink = true)
        {
            // 改变执行结果
            lockControl = true;
            // Unlike SetCompressBypass, only OutChannel is compared here, not InChannel.
            if (chanLink || outchannel == OutChannel)
            {
                _alLimit0.LimitBypassSelect = val != 0;
                _alLimit1.LimitBypassSelect = val != 0;

                _alLimit2.LimitBypassSelect = val != 0;
                _alLimit3.LimitBypassSelect = val != 0;

                _alLimit4.LimitBypassSelect = val != 0;
                _alLimit5.LimitBypassSelect = val != 0;

                _alLimit6.LimitBypassSelect = val != 0;
                _alLimit7.LimitBypassSelect = val != 0;
            }
            else
            {
                // A non-linked channel that is not a key in alLimitMap throws here, before
                // lockControl is lowered.
                var control = this.alLimitMap[outchannel];
                control.LimitBypassSelect = val != 0;
            }
            lockControl = false;
        }

        private void FrmBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                // Shown again (its tab chosen, perhaps after another device became current): the
                // page shows the current device.
                Init();
                // Init runs first, then a disabled form puts every panel into read-only mode.
                if (!this.IsEnabled)
                {
                    // 禁用的情况下，控制值不允许改变
                    ResetControlReadonly();
                }
            }
        }

        /// <summary>
        /// Calls ResetControlReadonly on each of the eight panels in turn.
        /// </summary>
        private void ResetControlReadonly()
        {
            _alLimit0.ResetControlReadonly();
            _alLimit1.ResetControlReadonly();
            _alLimit2.ResetControlReadonly();
            _alLimit3.ResetControlReadonly();
            _alLimit4.ResetControlReadonly();
            _alLimit5.ResetControlReadonly();
            _alLimit6.ResetControlReadonly();
            _alLimit7.ResetControlReadonly();
        }
    }
}
