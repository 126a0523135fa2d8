/*
 * Drives the input page for up to four channels: a gain box, sensitivity and source lists, mute
 * and phase buttons and a status light per channel, plus a master gain slider and an all-input
 * mute button. The per-channel controls sit in dictionaries keyed "00" to "03", and itemCount
 * limits which of them are used to the inputs the current device reports. On Loaded the page
 * subscribes to device and language changes. A device change runs ResetButton, which rebuilds
 * ranges, list items and states from the device's function description while the reseting flag is
 * set, and then reads the master gain back. User edits are turned into commands by
 * AnalysisInputOffset and written through COperationManager, and the master gain is read again
 * after gain changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using WpfApp.Communication;
using WpfApp.Form;
using WpfApp.Operation;
using WpfApp.Com;
using WpfApp.Form.SubForm;
using WpfApp.Doc;
using System.Data;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// FrmInputSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmInputSetting : UserControl,ILanguage
    {
        /// <summary>
        /// Maps each channel key to its control. Through Channel2idx, a key gives the index
        /// compared with itemCount and, plus one, the number shown on its light.
        /// </summary>
        private Dictionary<string, NumberTextBox> GainMap;
        private Dictionary<string, MyComboBox> SensMap;
        private Dictionary<string, MyComboBox> SourceMap;

        /// <summary>
        /// Delay timer for the master gain slider. It is closed and replaced on each value change,
        /// so only a value held for one second is sent.
        /// </summary>
        private System.Timers.Timer timerGGain;
        /// <summary>
        /// Master gain as last read back from the device.
        /// </summary>
        private Single oldGGain = 0;
        /// <summary>
        /// Last value seen by the slider or a gain box. The slider and the four boxes share it to
        /// tell a real change from a repeat.
        /// </summary>
        private double oldval;
        private double min;
        private double max;
        private string overloadThrdStr;

        private DataRow Row { get { return CSysMess.GetRow(); } }
        private DevMess Mess { get { return CSysMess.GetMess(); } }

        /// <summary>
        /// Number of input channels the current device reports, as many as the page has columns
        /// for. It is looked up again on every access, so it follows device switches.
        /// </summary>
        private int itemCount
        {
            get
            {
                CsDevInfo info;
                CsInfo1 Info1;
                CsDeviceFunction func;
                CsExtendFunction exfunc;
                GetCurInfo(out info, out Info1, out func, out exfunc);
                // For example, a device reporting 8 inputs on this four-column page gives 4, and
                // one reporting 2 gives 2.
                return Math.Min(func.bMICNum, GainMap.Count);
            }
        }

        private Dictionary<string, StatusLight> ellList;
        #region Set Language
        public void SetLanguage()
        {
        }

        public string GetText(string key)
        {
            return UILanguage.GetLanguageText(key);
        }
        #endregion

        public FrmInputSetting()
        {
            InitializeComponent();
            // Not enabled here; the slider handler closes it and creates the timer that runs.
            timerGGain = new System.Timers.Timer(1000);
            // Status lights by channel key, also used to find the light of a clicked mute button.
            ellList = new Dictionary<string, StatusLight>() { { "00", ellIn0 }, { "01", ellIn1 }, { "02", ellIn2 }, { "03", ellIn3 } };
            GainMap = new Dictionary<string, NumberTextBox>()
            {
                {"00",tbxGain0},
                {"01",tbxGain1},
                {"02",tbxGain2},
                {"03",tbxGain3}
            };
            SensMap = new Dictionary<string, MyComboBox>()
            {
                {"00",comSens0},
                {"01",comSens1},
                {"02",comSens2},
                {"03",comSens3}
            };
            SourceMap = new Dictionary<string, MyComboBox>()
            {
                {"00",comSource0},
                {"01",comSource1},
                {"02",comSource2},
                {"03",comSource3}
            };
            this.Loaded += FrmInputSetting_Loaded;
            this.Unloaded += FrmInputSetting_Unloaded;
        }

        private void DataReceive_ReadGGainEvents(string key, uint err)
        {
            switch (err)
            {
                case (int)ErrCode.SUCCESS:
                    {
                        // The reply is looked up by the request key. The first argument of the
                        // first entry holds the gain, and its last three characters are dropped
                        // before parsing. If parsing fails, the slider keeps its value.
                        var d = CommonMethod.GetBuffData(key);
                        if (d != null)
                        {
                            string s = d[0].Args[0];
                            double g = 0;
                            if (Double.TryParse(s.Substring(0, s.Length - 3), out g))
                            {
                                slider.Value = g;
                                oldGGain = (float)g;
                            }
                        }
                    }
                    break;
                // Any error code other than SUCCESS leaves the slider and oldGGain unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取总增益
        /// </summary>
        public void GetGGain()
        {
            // The master gain lies at its own offset (GGAIN), past every channel's parameters.
            CommonMethod.Read(Str16.GetCmd(Mess.AlgorithmID, Mess.BoardID, InOutBoundFlag.enuInBoundFlag_Line, 0, Mess.Index, Str16.EAI_ALG_CMD_MISC3, 0, (int)AnalysisInputOffset.ParamName.GGAIN, AppendType.Value)
                , (o, e) => DataReceive_ReadGGainEvents(e.Key, e.Err));
        }

        /// <summary>
        /// Labels each light within itemCount "INPUT 1", "INPUT 2" and so on in the current
        /// language, and collapses the rest. It never makes a light visible again; ResetButton does
        /// that.
        /// </summary>
        public void ResetChannelName()
        {
            foreach (KeyValuePair<string, StatusLight> sl in ellList)
            {
                if (Channel2idx(sl.Key) < itemCount)
                    sl.Value.Content = String.Format(UILanguage.GetLanguageText("INPUT")+" {0}", Channel2idx(sl.Key) + 1);
                else
                {
                    sl.Value.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// While the thumb is dragged, only the tooltip text is updated; nothing is sent to the
        /// device. sender is the inner slider; the tooltip is the page's slider's.
        /// </summary>
        private void SlMainGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The sender only has to be a Slider; the text goes to the page slider's tooltip, for
            // example 3.5dB.
            Slider sl = sender as Slider;
            ToolTip tip;
            if (sl != null)
            {
                tip = slider.ToolTip as ToolTip;
                if (tip != null)
                {
                    tip.Content = e.NewValue + "dB";
                }
            }
        }

        private void SlMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ToolTip tip;
            Slider sl = sender as Slider;
            if (sl != null)
            {
                tip = slider.ToolTip as ToolTip;
                // Nothing is sent while ResetButton is setting up the slider, or when the value
                // equals the last one seen.
                if (oldval != e.NewValue && !reseting)
                {
                    oldval = e.NewValue;
                    tip.IsOpen = true;
                    tip.Content = e.NewValue + "dB";
                    // Closing the running timer and starting a new one restarts the one-second
                    // wait, so dragging from 0 to 3 to 5 within a second sends only 5.
                    if (timerGGain != null)
                        timerGGain.Close();
                    timerGGain = new System.Timers.Timer(1000);
                    timerGGain.AutoReset = false;
                    timerGGain.Elapsed += (object sndr, System.Timers.ElapsedEventArgs evt) =>
                    {
                        // Elapsed is raised on a thread-pool thread, so the tooltip change and the
                        // writes are marshalled to the UI thread.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            tip.IsOpen = false;
                            // The GGAIN commands are written only when SetCommand succeeds. The
                            // master gain is read afterwards either way, so the slider shows the
                            // device's value.
                            JudgeOpr joprGain = AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.GGAIN, e.NewValue.ToString());
                            if (joprGain.IsSucceed)
                            {
                                foreach (var j in joprGain.CmdList)
                                {
                                    COperationManager.GetInstance().Write(j);
                                }
                            }
                            GetGGain();
                        }));

                    };
                    timerGGain.Enabled = true;
                }
            }
        }

        #region Event

        private void CSysMess_CurLanguageChanged()
        {
            ResetChannelName();
        }

        /// <summary>
        /// 设备切换事件
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="dr"></param>
        /// <param name="dm"></param>
        private void CSysMess_CurDeviceChanged(String guid, DataRow dr, DevMess dm)
        {
            // Controls are rebuilt for the new device before its master gain is read.
            ResetButton();
            GetGGain();
        }

        private void CreateComboBoxItem(MyComboBox com, string tag, string content)
        {
            ComboBoxItem cbi = new ComboBoxItem();
            cbi.Tag = tag;
            cbi.Content = content;
            // The item's Tag holds the option key that the selection handlers send and compare
            // with the list's Tag.
            cbi.Style = Resources["ComboBoxItemTypeStyle"] as Style;
            com.Items.Add(cbi);
        }

        /// <summary>
        /// 重置按钮状态
        /// </summary>
        public void ResetButton()
        {
            CsDevInfo info;
            CsInfo1 Info1;
            CsDeviceFunction func;
            CsExtendFunction exfunc;
            GetCurInfo(out info, out Info1, out func, out exfunc);
            // Set for the whole rebuild, so the slider handler sends nothing while ranges and
            // values are being set.
            reseting = true;
            foreach (var v in GainMap)
            {
                v.Value.Content = "0";
                // Starts from the device's inner gain range. max and min are passed by ref so
                // GetSetDescriptor can replace them with the channel's own bounds before widening.
                double max = func.dbInnerGainMax, min = func.dbInnerGainMin;
                AnalysisInputOffset.GetSetDescriptor(InOutBoundFlag.enuInBoundFlag_Line, StrEAIParaID.PID_0420, (int)AnalysisInputOffset.ParamName.INPUT_GAIN, Channel2idx(v.Key), ref max, ref min);
                // The range is widened by 10% of each bound: min -60 becomes -66 and max 12
                // becomes 13.2.
                v.Value.Init(min - Math.Abs(min) * 0.1, max + max * 0.1);
            }
            foreach (var v in SensMap)
            {
                // All sensitivity lists are hidden first and shown again only for a voltage
                // device.
                v.Value.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (func.bIsVoltage == 1)
            {
                foreach (var v in SensMap)
                {
                    v.Value.Visibility = System.Windows.Visibility.Visible;
                    v.Value.Items.Clear();
                    // Option i is listed when all bits of getFlag(i) are set in dwInputSensMask.
                    // Its tag comes from the INPUTVOLTAGE map, and its text is that tag looked up
                    // in the current language.
                    for (int i = 0; i < 256; i++)
                    {
                        if ((func.dwInputSensMask & getFlag(i)) == getFlag(i))
                        {
                            CreateComboBoxItem(v.Value, DES.GetMapValue(INPUTVOLTAGE.inputChanged, i), UILanguage.GetLanguageText(DES.GetMapValue(INPUTVOLTAGE.inputChanged, i)));
                        }
                    }
                }
            }

            double maxg = func.dbInnerGainMax, ming = func.dbInnerGainMin;
            AnalysisInputOffset.GetSetDescriptor(InOutBoundFlag.enuInBoundFlag_Line, StrEAIParaID.PID_0420, (int)AnalysisInputOffset.ParamName.GGAIN, 0, ref maxg, ref ming);
            // The master slider gets the GGAIN range, widened the same way as the gain boxes.
            slider.Init(ming - Math.Abs(ming) * 0.1, maxg + maxg * 0.1);


            // Lights are switched off and shown again for channels within itemCount, which undoes
            // any collapse left by ResetChannelName.
            foreach (var v in ellList)
            {
                v.Value.Status = AppControl.Status.OFF;
                if (Channel2idx(v.Key) < itemCount)
                    v.Value.Visibility = System.Windows.Visibility.Visible;
                else
                    v.Value.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Unnamed entries and channels beyond itemCount are skipped. INMUTE and INX_MUTE both
            // go to the mute buttons, and INPHASE and INX_PHASE to the phase buttons.
            foreach (DevOperate.ParamsDefine d in func.MuteBtns.FindAll(p => p.strName != ParamsDefine.None))
            {
                if (Channel2idx(d.strChannel) >= itemCount)
                    continue;
                switch (d.strName)
                {
                    case "INMUTE":
                        SetCheck(d, btnMute0, btnMute1, btnMute2, btnMute3);
                        break;
                    case "INX_MUTE":
                        SetCheck(d, btnMute0, btnMute1, btnMute2, btnMute3);
                        break;
                    case "INPHASE":
                        SetCheck(d, btnPhase0, btnPhase1, btnPhase2, btnPhase3);
                        break;
                    case "INX_PHASE":
                        SetCheck(d, btnPhase0, btnPhase1, btnPhase2, btnPhase3);
                        break;
                }
            }
            // The all-input mute button appears only when the device lists at least one ALLMUTE
            // entry.
            if (func.ALLMUTEs.Count != 0)
            {
                btnGainMute.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btnGainMute.Visibility = System.Windows.Visibility.Collapsed;
            }

            //获取Gain反馈值
            foreach (DevOperate.ParamsDefine d in func.SetOutGain)
            {
                // Channels beyond itemCount are skipped inside the callback. The float overload of
                // UpdateGainValue then rewrites the box with one decimal place.
                SetGainMask(d, (bit, value) =>
                {
                    if (Channel2idx(d.strChannel) >= itemCount)
                        return;
                    GainMap[d.strChannel].Content = GT(value, 6);
                    // The device's own value (a float): shown, neither asked for nor sent back.
                    UpdateGainValue(GainMap[d.strChannel], d.strChannel, GainMap[d.strChannel].Content.ToSingle(), GainMap[d.strChannel].Content.ToSingle());
                });
            }

            // Sensitivity and source feedback. Each list's Tag is set before SelectItem, because
            // the selection handlers send only when the chosen item's Tag differs from the list's
            // Tag.
            foreach (DevOperate.ParamsDefine d in func.INSENS.FindAll(p => p.strName != ParamsDefine.None))
            {
                if (Channel2idx(d.strChannel) >= itemCount)
                    continue;
                switch (d.strName)
                {
                    case "INSENS":
                        SetMask(d, (bit, value) =>
                        {
                            SensMap[d.strChannel].Tag = value;
                            SensMap[d.strChannel].SelectItem(value);
                        });
                        break;
                    case "INX_SENS":
                        SetMask(d, (bit, value) =>
                        {
                            SensMap[d.strChannel].Tag = value;
                            SensMap[d.strChannel].SelectItem(value);
                        });
                        break;
                    case "INUSE":
                        // The source list's items are rebuilt from this entry before its value is
                        // selected.
                        SetItems(SourceMap[d.strChannel], d);
                        SetMask(d, (bit, value) =>
                        {
                            SourceMap[d.strChannel].Tag = value;
                            SourceMap[d.strChannel].SelectItem(value);
                        });
                        break;
                    case "INX_USE":
                        SetItems(SourceMap[d.strChannel], d);
                        SetMask(d, (bit, value) =>
                        {
                            SourceMap[d.strChannel].Tag = value;
                            SourceMap[d.strChannel].SelectItem(value);
                        });
                        break;
                }
            }

            // From here on, slider changes are sent again.
            reseting = false;
        }

        bool reseting = false;

        private void FrmInputSetting_Loaded(object sender, RoutedEventArgs e)
        {
            // Device and language events are subscribed on Loaded and dropped on Unloaded. If a
            // device is already current, the screen is filled at once.
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
            if (Mess != null)
            {
                CSysMess_CurDeviceChanged("", Row, Mess);
            }
        }

        private void FrmInputSetting_Unloaded(object sender, RoutedEventArgs e)
        {
            CSysMess.CurDeviceChanged -= CSysMess_CurDeviceChanged;
            CSysMess.CurLanguageChanged -= CSysMess_CurLanguageChanged;
        }
        #endregion

        #region 输入增益

        private void tbxGain_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void tbxGain_GotFocus(object sender, RoutedEventArgs e)
        {
            NumberTextBox tb = sender as NumberTextBox;
            if (tb != null)
            {
                // The value before editing, shared with the slider through oldval.
                oldval = tb.Content.ToDouble();
            }
        }

        private void tbxGain_LostFocus(object sender, RoutedEventArgs e)
        {
            NumberTextBox tb = sender as NumberTextBox;
            // Sent only when the value differs from the one recorded on focus.
            if (tb != null && oldval != tb.Content.ToDouble())
            {
                // The box's channel key in GainMap, for example "00" for tbxGain0.
                UpdateGainValue(tb, GainMap.First(p => p.Value == tb).Key, oldval, tb.Content.ToDouble());
                oldval = tb.Content.ToDouble();
            }
        }

        /// <summary>
        /// Logs the change and asks for confirmation. Only on OK are the gain commands written; on
        /// cancel the old value is restored. The gain is re-read either way.
        /// </summary>
        /// <summary>Shows a gain the device reported (its feedback) in the channel's box, with one decimal place; nothing is asked or sent.</summary>
        private void UpdateGainValue(NumberTextBox tbx, String Channel, float old, float newval)
        {
            tbx.tbxNumber.Content = newval.ToString("F1");
        }

        /// <summary>
        /// Double overload, used for edits in the boxes, while ResetButton's float calls only
        /// display feedback. The log records tbx.Content as the old value, and the confirmation
        /// text shows the box's number and the channel key. The read after the dialog is of the
        /// master gain.
        /// </summary>
        private void UpdateGainValue(NumberTextBox tbx, String Channel, double old, double newval)
        {
            FrmMessageBox fmb;
            CLogManager.GetInstance().RecordLog(COperationManager.GetInstance().curGUIDName, LogType.SETTING, String.Format("INPUT {0} {1} {2}-->{3}", Channel, this.GetText("D_INPUT_GAIN"), tbx.Content, newval), DateTime.UtcNow.ToLocalTime());
            fmb = new FrmMessageBox(String.Format(GetText("UPDATE_INPUT_GAIN"), tbx.tbxNumber.Content, Channel));
            // ShowDialog returns a nullable bool; only true sends the SetGainCommand list.
            if ((bool)fmb.ShowDialog())
            {
                foreach (var item in AnalysisInputOffset.SetGainCommand(newval, Channel, AppendType.Value))
                {
                    COperationManager.GetInstance().Write(item);
                }
            }
            else
            {
                tbx.tbxNumber.Content = old.ToString("F1");
            }
            GetGGain();
        }

        private void tbxGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                NumberTextBox tb = sender as NumberTextBox;
                if (tb != null)
                {
                    // Enter sends even when the value is unchanged. oldval takes the new value
                    // before focus moves to the slider, so the LostFocus that follows finds no
                    // change and does not send again.
                    UpdateGainValue(tb, GainMap.First(p => p.Value == tb).Key, oldval, tb.Content.ToDouble());
                    oldval = tb.Content.ToDouble();
                    Keyboard.Focus(this);
                    this.slider.Focus();
                }
            }
        }

        private void slOutGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }
        #endregion

        #region 输入峰值显示
        /// <summary>
        /// 输出VU和CLip
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="val"></param>
        public void SetInputVUClip(string channel, double val)
        {
            StatusLight sll;
            if (ellList.TryGetValue(channel, out sll))
            {
                // val is truncated to an int. Only statuses strictly between OFF and Red are
                // shown; anything else turns the light off.
                if ((int)val > (int)AppControl.Status.OFF && (int)val < (int)AppControl.Status.Red)
                {
                    sll.Status = (AppControl.Status)(int)val;
                }
                else
                {
                    sll.Status = AppControl.Status.OFF;
                }
            }
        }
        #endregion

        #region 静音
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton btn = sender as SelectableButton;
            string strBtnName;
            if (btn != null)
            {
                // The button's Tag is its channel key, for example "01", used both to find the
                // light and as the command's channel.
                strBtnName = btn.Tag.ToString();
                // The button flips its state as it is clicked (IsToggle), so the requested state
                // is its new one, the inverse of the state before the click.
                bool istrue = btn.IsCheck;
                StatusLight sll;
                if (ellList.TryGetValue(strBtnName, out sll))
                {
                    // The light turns yellow while the channel is muted and goes off otherwise; it
                    // is set before the command is written.
                    sll.Status = istrue ? AppControl.Status.Yellow : AppControl.Status.OFF;
                }
                // INMUTE with ON or OFF; the commands are written only if SetCommand succeeds.
                JudgeOpr joprInmute = AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.INMUTE, istrue ? "ON" : "OFF", strBtnName);
                if (joprInmute.IsSucceed)
                {
                    foreach (var j in joprInmute.CmdList)
                    {
                        COperationManager.GetInstance().Write(j);
                    }
                }
            }
        }

        /// <summary>
        /// 按键处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGainMute_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton btn = sender as SelectableButton;
            if (btn != null)
            {
                // Same toggle reading as the channel mute buttons; ALLINMUTE carries no channel.
                bool istrue = btn.IsCheck;
                JudgeOpr joprAllInmute = AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.ALLINMUTE, istrue ? "ON" : "OFF");
                if (joprAllInmute.IsSucceed)
                {
                    foreach (var j in joprAllInmute.CmdList)
                    {
                        COperationManager.GetInstance().Write(j);
                    }
                }
            }
        }

        #endregion

        #region 相位
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton btn = sender as SelectableButton;
            string strBtnName;
            if (btn != null)
            {
                strBtnName = btn.Tag.ToString();
                // Same toggle reading as the mute buttons; no light is changed for phase.
                bool istrue = btn.IsCheck;
                JudgeOpr jopr = AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.INPHASE, istrue ? "ON" : "OFF", strBtnName);
                if (jopr.IsSucceed)
                {
                    foreach (var j in jopr.CmdList)
                    {
                        COperationManager.GetInstance().Write(j);
                    }
                }
            }
        }
        #endregion

        #region 输入源设置
        private void comSens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MyComboBox cb = sender as MyComboBox;
            // Ignored while the list's events are disabled or nothing is selected.
            if (cb != null && cb.isEnableEvent && cb.SelectedItem != null)
            {
                ComboBoxItem itm = cb.SelectedItem as ComboBoxItem;
                if (itm.Tag != cb.Tag)
                {
                    // The payload is the box's input as two digits and the option tag, for example
                    // "02," followed by the tag; the box's name ("comSens2") gives its input.
                    JudgeOpr jopr = AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.INX_SENS, Channel2idx(cb.Name).ToString("00") + "," + itm.Tag.ToString(), cb.Name);
                    if (jopr.IsSucceed)
                    {
                        foreach (var j in jopr.CmdList)
                        {
                            COperationManager.GetInstance().Write(j);
                        }

                    }
                }
            }

        }

        private void comSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MyComboBox cb = sender as MyComboBox;
            if (cb != null && cb.isEnableEvent && cb.SelectedItem != null)
            {
                ComboBoxItem itm = cb.SelectedItem as ComboBoxItem;
                if (itm.Tag != cb.Tag)
                {
                    // Opl supplies isReset and the Append value passed with the command. When
                    // isReset is set, a warning window opens with Show, which does not wait, so
                    // the command is sent right after.
                    var r = Opl;
                    if (r.isReset)
                        GetWarnWindow().Show();
                    // The payload is built as for sensitivity: the two-digit index, a comma and
                    // the option tag.
                    JudgeOpr jopr = AnalysisInputOffset.SetCommand(AnalysisInputOffset.ParamName.INX_USE, Channel2idx(cb.Name).ToString("00") + "," + itm.Tag, cb.Name, 0, r.Append);
                    if (jopr.IsSucceed)
                    {
                        jopr.CmdList.ForEach(j =>
                        {
                            COperationManager.GetInstance().Write(j);
                        });
                    }
                }

            }

        }
        #endregion
    }
}
