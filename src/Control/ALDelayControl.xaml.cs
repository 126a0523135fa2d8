/*
 * A WPF user control for one channel's delay, made of a numeric box (numDelay) and a mute button
 * (btnMute). Channel is split at its first dot to find a device in GetDataState.Device and a
 * hardware table in GetDataState.allHardWare, and ChannelType picks the row whose Name matches it.
 * No device write is attempted unless both the row and the device resolve. The mute button writes
 * DelayMute, or on unmute writes Delay, to this channel and then to every row in the channel
 * selection view. Box edits and focus raise DelayChanged with the channel key. LoadDelay reads
 * mute state and delay from CSysMess, filling oldValue, which unmuting restores, and Value until
 * IsSentData is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// ALDelayControl.xaml 的交互逻辑
    /// </summary>
    public partial class ALDelayControl : UserControl
    {
        /// <summary>
        /// Runs once, before any instance exists, and fills the static readonly property fields
        /// with their defaults: Unit "%", Channel and ChannelType "", MaxValue 100, MinValue 0 and
        /// Step 0.1. It also overrides the default style key, so WPF looks up a style keyed by this
        /// control's own type.
        /// </summary>
        static ALDelayControl()
        {
            UnitProperty = ControlExtend.RegisterProperty("Unit", typeof(string), typeof(ALDelayControl), "%");
            ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(ALDelayControl), "");
            ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(ALDelayControl), "");
            MaxValueProperty = ControlExtend.RegisterProperty("MaxValue", typeof(double), typeof(ALDelayControl), (double)100);
            MinValueProperty = ControlExtend.RegisterProperty("MinValue", typeof(double), typeof(ALDelayControl), (double)0);
            StepProperty = ControlExtend.RegisterProperty("Step", typeof(double), typeof(ALDelayControl), (double)0.1);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ALDelayControl), new FrameworkPropertyMetadata(typeof(ALDelayControl)));
        }
        public ALDelayControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Plain CLR property rather than a dependency property, so setting it updates nothing on
        /// screen by itself. UpdateText copies it into the box, and UpdateValue reads it back.
        /// </summary>
        public double Value
        { get; set; }
        /// <summary>
        /// The delay as last loaded, rounded to one decimal; the unmute branch of btnMute_Click
        /// restores Value from it.
        /// </summary>
        private float oldValue;
        /// <summary>Set once this control has written to the device.</summary>
        private bool IsSentData;
        /// <summary>The key the channel's values are kept under on the current device, as LoadDelay reads them.</summary>
        private string CurKey
        {
            // Example: a Channel of "A.3" gives "A_IV". A Channel with no dot gives "".
            get { return Channel.IndexOf('.') == -1 ? "" : Channel.Substring(0, Channel.IndexOf('.')) + "_IV"; }
        }
        /// <summary>
        /// First hardware row whose Name equals ChannelType, with single quotes doubled so the
        /// filter expression stays well formed. It is null if Channel has no dot, ChannelType is
        /// empty, the key is unknown or nothing matches. Each access runs a new Select.
        /// </summary>
        private DataRow CurRow
        {
            get
            {
                if (this.Channel.IndexOf('.') != -1 && this.ChannelType != "")
                {
                    string key = this.Channel.Substring(0, this.Channel.IndexOf('.'));
                    if (GetDataState.allHardWare.ContainsKey(key))
                    {
                        DataRow[] datarows = GetDataState.allHardWare[key].Select(string.Format("Name={0}", "'" + this.ChannelType.Replace("'", "''") + "'"));
                        if (datarows.Length != 0)
                            return datarows[0];
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Device for the part of Channel before the dot. It needs the same Channel and ChannelType
        /// preconditions as CurRow and is null otherwise.
        /// </summary>
        private DevMess CurMess
        {
            get
            {
                if (this.Channel.IndexOf('.') != -1 && this.ChannelType != "")
                {
                    string key = this.Channel.Substring(0, this.Channel.IndexOf('.'));
                    if (GetDataState.Device.ContainsKey(key))
                    {
                        return GetDataState.Device[key];
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Raised with CurKey after a mute click, when the box gains focus, and when an edit is
        /// committed.
        /// </summary>
        public event Action<string> DelayChanged;
        public NewSlider.ValueConvert TextToSlider;
        public NewSlider.ValueConvert SliderToText;
        /// <summary>
        /// Muting sets Unit to "Off" and writes DelayMute = 1. Unmuting restores oldValue and
        /// writes it as Delay. In both branches the selected rows are written only after this
        /// channel's own write reports success.
        /// </summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton btn = (SelectableButton)sender;
            // This is null unless the current page is the channel selection view. In that case
            // only this channel is written and no alarm is posted.
            WpfChannelSelectionControl channelSel = WpfApp.MainWindow.pageStatusControl.CSysMess.Page.CurrentView as WpfChannelSelectionControl;
            List<DataRow> Rows = new List<DataRow>();
            if ((bool)btn.IsChecked)
            {
                this.Unit = "Off";
                btn.ToolTip = btn.Content + " ON";
                if (CurRow != null && CurMess != null)
                {
                    if (GetDataState.WriteCMDByRow(CurRow, CurMess, "DelayMute", 1))
                    {
                        IsSentData = true;
                        GetDataState.StartGetData(CurKey);
                        if (channelSel != null)
                        {
                            if (channelSel.btnSelectAll.IsChecked == true)
                            {
                                // With Select All checked, every row is written; otherwise only
                                // the selected rows are. The static list is used directly, not
                                // copied.
                                Rows = WpfChannelSelectionControl.AllRows;
                            }
                            else
                            {
                                Rows = WpfChannelSelectionControl.selRows;
                            }
                            // Alarm text is the device name, the row's Annotation and the button
                            // caption.
                            AlarmInfo info = new AlarmInfo(CurMess.DevName + " " + CurRow["Annotation"] + ": " + btn.Content, "", DateTime.Now, DevOperate.InfoType.Tip);
                            int row_cnt = Rows.Count;
                            if (row_cnt > 0)
                            {
                                for (int i = 0; i < row_cnt; i++)
                                {
                                    // Selected rows may hold null entries, which are skipped; each
                                    // remaining row is written and refreshed through its own
                                    // device, found by DevType and Ch.
                                    if (Rows[i] != null)
                                    {
                                        DevMess rowDev = GetDataState.FindDevByName((string)Rows[i]["DevType"]);
                                        GetDataState.WriteCMDByRow(Rows[i], rowDev, "DelayMute", 1);
                                        GetDataState.StartGetData(GetDataState.FindDeviceGuidByDev(rowDev), (object)(int)Rows[i]["Ch"]);
                                    }
                                }
                                // Equip is replaced with the device name plus the count of rows
                                // the change was copied to.
                                info.Equip = CurMess.DevName + ",你还选择了" + row_cnt + "路设备通道";
                            }

                            WpfApp.MainWindow.pageStatusControl.CSysMess.zn.UpdateAlarms(info);
                        }
                    }
                }
            }
            else
            {//非静音状态
                this.Value = oldValue;
                this.ResetUnit();
                if (CurRow != null && CurMess != null)
                {
                    // The value is converted to device units. Example: a Value of 12.5 with a
                    // Modulus of 2 writes 6.25, and a Modulus of 1 writes it unchanged.
                    float value = (float)this.Value;
                    if ((double)CurRow["Modulus"] != 1)
                        value = value / (float)(double)CurRow["Modulus"];
                    if (GetDataState.WriteCMDByRow(CurRow, CurMess, "Delay", value))
                    {
                        GetDataState.StartGetData(CurKey);
                        IsSentData = true;
                        if (channelSel != null)
                        {
                            if (channelSel.btnSelectAll.IsChecked == true)
                            {
                                Rows = WpfChannelSelectionControl.AllRows;
                            }
                            else
                            {
                                Rows = WpfChannelSelectionControl.selRows;
                            }
                            AlarmInfo info = new AlarmInfo(CurMess.DevName + " " + CurRow["Annotation"] + ": " + btn.Content, "", DateTime.Now, DevOperate.InfoType.Tip);
                            int row_cnt = Rows.Count;
                            if (row_cnt > 0)
                            {
                                for (int i = 0; i < row_cnt; i++)
                                {
                                    if (Rows[i] != null)
                                    {
                                        DevMess rowDev = GetDataState.FindDevByName((string)Rows[i]["DevType"]);
                                        // On unmute the selected rows get DelayMute = 0, while
                                        // this channel itself got a Delay write above.
                                        GetDataState.WriteCMDByRow(Rows[i], rowDev, "DelayMute", 0);
                                        GetDataState.StartGetData(GetDataState.FindDeviceGuidByDev(rowDev), (object)(int)Rows[i]["Ch"]);
                                    }
                                }
                                info.Equip = CurMess.DevName + ",你还选择了" + row_cnt + "路设备通道";
                            }
                            WpfApp.MainWindow.pageStatusControl.CSysMess.zn.UpdateAlarms(info);
                        }
                    }
                    else
                    {
                        // Shown only on the unmute path, when the Delay write reports failure.
                        MessageBox.Show("该设备已断开连接，无法操作");
                    }
                }

                btn.ToolTip = btn.Content + " OFF";
                this.Value = oldValue;
                this.ResetUnit();
            }
            // Raised in both branches, even when CurRow or CurMess was null and nothing was
            // written.
            if (DelayChanged != null)
                DelayChanged(CurKey);
        }
        /// <summary>
        /// Only switches Unit to "ms" when the button is unchecked; while muted, Unit is left as it
        /// is, normally "Off".
        /// </summary>
        public void ResetUnit()
        {
            if (!(bool)this.btnMute.IsChecked)
                this.Unit = "ms";
        }
        /// <summary>
        /// UpdateText must run before UpdateValue. Value then ends as the number parsed back from
        /// the box, which holds the freshly loaded delay.
        /// </summary>
        public void ResetButton()
        {
            this.Value = (double)CSysMess.GetDelay(CurKey);
            this.UpdateText();
            this.UpdateValue();
            this.ResetUnit();
        }
        /// <summary>
        /// Mute codes "0" and "300" mean unmuted, and "1" and "301" mean muted; any other code
        /// leaves the button unchanged. Unit is set at the end from the button's final state.
        /// </summary>
        private void LoadDelay()
        {
            if (Channel.IndexOf('.') == -1 || this.ChannelType == "")
                return;
            string key = Channel.Substring(0, Channel.IndexOf('.')) + "_IV";

            double GGain = Convert.ToDouble(CSysMess.GetGGain(key));
            string mute = CSysMess.GetValue(key, "DelayMute");

            if (mute == "0" || mute == "300")
                btnMute.IsChecked = false;
            else if (mute == "1" || mute == "301")
            {
                btnMute.IsChecked = true;
                Unit = "Off";
            }

            // Rounded to one decimal place, so 12.36 becomes 12.4.
            oldValue = (float)Math.Round(Convert.ToDouble(CSysMess.GetDelay(CurKey)), 1);

            // Once this control has written to the device, Value is kept as the user left it
            // instead of being reloaded.
            if (!IsSentData)
                this.Value = Math.Round(Convert.ToDouble(CSysMess.GetDelay(CurKey)), 1);

            if ((bool)btnMute.IsChecked)
            {
                this.Unit = "Off";
            }
            else
                this.Unit = "ms";
        }

        /// <summary>
        /// Does nothing if the box holds non-numeric text. A Step of zero or less exits
        /// early, which avoids dividing by zero.
        /// </summary>
        private void numDelay_LostFocus(object sender, RoutedEventArgs e)
        {

            double delay;
            if (!double.TryParse(numDelay.Text, out delay)) return;
            double delayStrp = Convert.ToDouble(numDelay.Step);
            if (delayStrp <= 0) return;
            if (this != null)
            {
                // Value is set to the typed number divided by numDelay.Step, that is, times
                // 1/Step. UpdateValue then sets Value again from the box's text.
                this.Value = delay * (1 / delayStrp);
                this.UpdateValue();
            }
            if (DelayChanged != null)
                DelayChanged(CurKey);
        }

        /// <summary>
        /// Tells the status display which hardware and parameter has focus, using the box's
        /// HardwareName and its ToolTip as a string. It then selects all the text so typing
        /// replaces it.
        /// </summary>
        private void numDelay_GotFocus(object sender, RoutedEventArgs e)
        {
            WpfApp.MainWindow.pageStatusControl.CSysMess.zn.Display.channel = numDelay.HardwareName;
            WpfApp.MainWindow.pageStatusControl.CSysMess.zn.Display.parameterName = (string)numDelay.ToolTip;
            WpfApp.MainWindow.pageStatusControl.CSysMess.zn.ChannelFocus(true);
            numDelay.SelectAll();
            if (DelayChanged != null)
                DelayChanged(CurKey);
        }

        private void numDelay_KeyDown(object sender, KeyEventArgs e)
        {
            double typed = 0;
            // Text is parsed only when Enter is pressed, so every other key leaves parsed false
            // and does nothing.
            bool parsed = e.Key == Key.Enter && double.TryParse(numDelay.Text, out typed);
            // The range warnings do not stop the commit below; an out-of-range number is still
            // applied after the message box closes.
            if (e.Key == Key.Enter && parsed && typed < this.MinValue)
            {
                MessageBox.Show("不能比最小延时还小！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            if (e.Key == Key.Enter && parsed && typed > this.MaxValue)
            {
                MessageBox.Show("不能比最大延时还大！", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            if (e.Key == Key.Enter)
            {
                if (!parsed) return;
                double delay = typed;
                double delayStrp = Convert.ToDouble(numDelay.Step);
                if (delayStrp <= 0) return;
                if (this != null)
                {
                    this.Value = delay * (1 / delayStrp);
                    this.UpdateValue();
                }
                if (DelayChanged != null)
                    DelayChanged(CurKey);
            }
        }
        private void numDelay_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The current Value in Step units, rounded. Example: a Value of 0.3 with a Step of 0.1
            // gives 3.
            double delay = Math.Round((this.Value * (1 / (Convert.ToDouble(numDelay.Step)))), 0);
            if (e.Key == Key.Up)
            {

                if (delay < 0 || delay > 5000)
                {
                    // Marking the key handled in the preview stage keeps the box from stepping up
                    // outside 0 to 5000.
                    e.Handled = true;
                }
            }
            if (e.Key == Key.Down)
            {
                // Down is blocked at 0, not just below it, so the box cannot step to a negative
                // delay.
                if (delay <= 0 || delay > 5000)
                {
                    e.Handled = true;
                }
            }
        }

        public void UpdateText()
        {
            // Formatted with the current culture's default double format.
            this.numDelay.Text = this.Value.ToString();
        }
        public void UpdateValue()
        {
            // Parsed with the current culture; non-numeric text throws FormatException.
            this.Value = Convert.ToDouble(numDelay.Text);
        }
        private string GetFormatString()
        {
            // Builds "F" plus the number of digits after the '.' in Step. Example: 0.1 gives "F1"
            // and 0.25 gives "F2". A whole-number Step has no '.', so its whole length counts, and
            // 1 gives "F1".
            string s = "F" + this.Step.ToString().Split('.').Last().Length;
            return s;
        }
        #region 属性
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }


        /// <summary>
        /// 通道类型
        /// </summary>
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }


        /// <summary>
        /// 通道号
        /// </summary>
        public string Channel
        {
            get { return (string)GetValue(ChannelProperty); }
            set { SetValue(ChannelProperty, value); }
        }


        /// <summary>
        /// 滑块最大值
        /// </summary>
        public double MaxValue
        {
            // The stored value goes through ToString and double.Parse, so any boxed value that
            // prints as a number is accepted. This is the control's range, used by the Enter
            // warnings, not numDelay's.
            get { return double.Parse(GetValue(MaxValueProperty).ToString()); }
            set { SetValue(MaxValueProperty, value); }
        }


        /// <summary>
        /// 滑块最小值
        /// </summary>
        public double MinValue
        {
            get { return double.Parse(GetValue(MinValueProperty).ToString()); }
            set { SetValue(MinValueProperty, value); }
        }


        /// <summary>
        /// 延时步级
        /// </summary>
        public double Step
        {
            // This is the control's own Step; the edit handlers divide by numDelay.Step instead.
            get { return double.Parse(GetValue(StepProperty).ToString()); }
            set { SetValue(StepProperty, value); }
        }

        /// <summary>
        /// Assigned in the static constructor rather than here.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty;
        public static readonly DependencyProperty MinValueProperty;
        public static readonly DependencyProperty StepProperty;

        public static readonly DependencyProperty ChannelProperty;
        public static readonly DependencyProperty ChannelTypeProperty;
        public static readonly DependencyProperty UnitProperty;
        #endregion

    }
}
