/*
 * A WPF user control for one channel's gain, made of a slider clamped to -120..36 and a mute
 * button (btnGainMute). Mess and Row resolve the device and hardware row from Channel and
 * ChannelType, with ChannelType first translated through the language table. Slider moves write
 * GGain in device units, the slider value divided by Modulus, along with the row's Limit. Mute
 * clicks write GMute to this channel and to the rows chosen in the channel selection view.
 * GetGGain reads gain and mute from CSysMess, scales the gain by Modulus for display and keeps
 * oldGGain for unmuting. Once loaded, the control re-reads whenever CSysMess raises
 * CurDeviceChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// ALGainControl.xaml 的交互逻辑
    /// </summary>
    public partial class ALGainControl : UserControl
    {
        private float oldGGain;
        /// <summary>
        /// Set to this control after each slider-driven write.
        /// </summary>
        internal ALGainControl alGainControl;
        /// <summary>
        /// Slider bounds in display units, which are device gain times Modulus. Both slider
        /// handlers clamp to them.
        /// </summary>
        private double min = -120;
        double max = 36;
        /// <summary>"&lt;device key&gt;.&lt;suffix&gt;", as on ALDelayControl; ChannelType names the channel's row.</summary>
        public string Channel { get; set; } = "";
        public string ChannelType { get; set; } = "";
        /// <summary>The key the channel's values are kept under on the current device, as GetGGain reads them.</summary>
        private string CurKey
        {
            get { return Channel.IndexOf('.') == -1 ? "" : Channel.Substring(0, Channel.IndexOf('.')) + "_IV"; }
        }
        /// <summary>
        /// Plain aliases for Mess and Row, so each access repeats the lookup.
        /// </summary>
        private DevMess CurMess { get { return Mess; } }
        private DataRow CurRow { get { return Row; } }

        public ALGainControl()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(ALGainControl_Loaded);
        }
        /// <summary>
        /// The static CurDeviceChanged subscription is made on Loaded, so the control only follows
        /// device changes from its first load onward.
        /// </summary>
        private void ALGainControl_Loaded(object sender, RoutedEventArgs e)
        {
            CSysMess.CurDeviceChanged += new CurDeviceChangedEvent(CSysMess_CurDeviceChanged);

        }

        /// <summary>
        /// Exceptions from GetGGain are discarded so a failed read does not escape the event.
        /// </summary>
        private void CSysMess_CurDeviceChanged(string guid, System.Data.DataRow dr, DevMess dm)
        {
            try
            {
                GetGGain();
            }
            catch (Exception e)
            {

            }

        }

        private void SlMainGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.slider.Value < this.min)
            {
                this.slider.Value = this.min;
            }
            else
                if (this.slider.Value > this.max)
                {
                    this.slider.Value = this.max;
                }
            // When IsChecked is null, !IsChecked is null and not true, so the move is not
            // forwarded either.
            if (!btnGainMute.IsChecked == true)
            {
                SlMainGain_SliderValueChanged(sender, e);
            }
        }
        /// <summary>
        /// Clears the mute button first without writing GMute. It then clamps the slider and writes
        /// the gain. Example: a slider value of 6 with a Modulus of 2 writes 3.
        /// </summary>
        private void SlMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if ((bool)btnGainMute.IsChecked)
                btnGainMute.IsChecked = false;
            if (this.slider.Value < this.min)
            {
                this.slider.Value = this.min;
            }
            else
                if (this.slider.Value > this.max)
                {
                    this.slider.Value = this.max;
                }

            if (Row != null && Mess != null)
            {
                // The slider shows the gain times Modulus (GetGGain); it is written back in device
                // units, as when unmuting.
                double value = this.slider.Value / (double)Row["Modulus"];
                GetDataState.WriteCMDByRow(Row, Mess, "GGain", Row["Limit"], value);
                GetDataState.StartGetData(CurKey);
            }
            alGainControl = this;
        }
        /// <summary>
        /// Muting hides the slider, leaving the mute button to unmute again. Unmuting writes back
        /// oldGGain scaled by Modulus, then clears GMute on the other selected channels.
        /// </summary>
        private void btnGainMute_Click(object sender, RoutedEventArgs e)
        {

            SelectableButton btn = (SelectableButton)sender;
            List<DataRow> Rows = new List<DataRow>();
            if ((bool)btn.IsChecked)
            {
                this.slider.Visibility = Visibility.Hidden;
                btn.ToolTip = btn.Content + " ON";

                if (Row != null && Mess != null)
                {
                    GetDataState.WriteCMDByRow(Row, Mess, "GMute", 1);
                    GetDataState.StartGetData(CurKey);
                    // Without the selection view Rows stays empty, and the message is still shown
                    // with a count of 0.
                    if (MainWindow.pageStatusControl.CSysMess != null && MainWindow.pageStatusControl.CSysMess.zn != null)
                    {
                        WpfChannelSelectionControl channelSel = MainWindow.pageStatusControl.CSysMess.Page.CurrentView as WpfChannelSelectionControl;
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
                        }
                        int row_cnt = Rows.Count;
                        // The message shows the device, Annotation and caption with a localized
                        // text and the number of selected rows. It is posted before those rows are
                        // written.
                        Core.Common.ShowMessageForSelChannel(CurMess.DevName + " " + CurRow["Annotation"] + ": " + btn.Content, WpfHelper.GetLanguageValue("WPF_Controls:ConfigViewLanguage:Main007"), DevOperate.InfoType.Tip, row_cnt);
                        if (row_cnt > 0)
                        {
                            for (int i = 0; i < row_cnt; i++)
                            {
                                if (Rows[i] != null)
                                {
                                    DevMess rowDev = GetDataState.FindDevByName((string)Rows[i]["DevType"]);
                                    GetDataState.WriteCMDByRow(Rows[i], rowDev, "GMute", 1);
                                    GetDataState.StartGetData(GetDataState.FindDeviceGuidByDev(rowDev), (object)(int)Rows[i]["Ch"]);
                                }
                            }

                        }
                    }
                }
            }
            else
            {
                this.slider.Visibility = Visibility.Visible;
                btn.ToolTip = btn.Content + " OFF";
                this.slider.Value = this.oldGGain;
                if (Row != null && Mess != null)
                {
                    // Example: an oldGGain of 6 with a Modulus of 2 writes 3. On unmute this
                    // channel gets a GGain write, while the other selected rows get GMute = 0.
                    float value = (float)this.slider.Value;
                    if ((double)Row["Modulus"] != 1)
                        value = value / (float)(double)Row["Modulus"];
                    GetDataState.WriteCMDByRow(Row, Mess, "GGain", Row["Limit"], value);
                    GetDataState.StartGetData(CurKey);
                    if (MainWindow.pageStatusControl.CSysMess != null && MainWindow.pageStatusControl.CSysMess.zn != null)
                    {
                        WpfChannelSelectionControl channelSel = MainWindow.pageStatusControl.CSysMess.Page.CurrentView as WpfChannelSelectionControl;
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
                        }
                        int row_cnt = Rows.Count;
                        Core.Common.ShowMessageForSelChannel(CurMess.DevName + " " + CurRow["Annotation"] + ": " + btn.Content, WpfHelper.GetLanguageValue("WPF_Controls:ConfigViewLanguage:Main007"), DevOperate.InfoType.Tip, row_cnt);
                        if (row_cnt > 0)
                        {
                            for (int i = 0; i < row_cnt; i++)
                            {
                                if (Rows[i] != null)
                                {
                                    DevMess rowDev = GetDataState.FindDevByName((string)Rows[i]["DevType"]);
                                    GetDataState.WriteCMDByRow(Rows[i], rowDev, "GMute", 0);
                                    GetDataState.StartGetData(GetDataState.FindDeviceGuidByDev(rowDev), (object)(int)Rows[i]["Ch"]);
                                }
                            }

                        }
                    }
                }
                else
                {
                    // Shown only on the unmute path, when Row or Mess did not resolve.
                    MessageBox.Show("该设备未连接，无法操作！");
                }

            }

        }
        /// <summary>
        /// 恢复按钮
        /// </summary>
        public void ResetButton()
        {
            // Reloads the stored messages first so GetGGain reads current values.
            CSysMess.LoadMess();
            GetGGain();
        }

        /// <summary>
        /// Device for the part of Channel before the dot. It is null when the preconditions fail,
        /// the key is missing or the lookup throws.
        /// </summary>
        private DevMess Mess
        {
            get
            {
                if (this.Channel.IndexOf('.') != -1 && this.ChannelType != "")
                {
                    string key = this.Channel.Substring(0, this.Channel.IndexOf('.'));
                    try
                    {
                        if (GetDataState.Device.ContainsKey(key))
                        {
                            return GetDataState.Device[key];
                        }
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// ChannelType is first translated through the language table and put into the filter
        /// quoted; any exception results in null.
        /// </summary>
        private DataRow Row
        {
            // Only the first matching row is used.
            get
            {
                if (this.Channel.IndexOf('.') != -1 && this.ChannelType != "")
                {
                    string key = this.Channel.Substring(0, this.Channel.IndexOf('.'));
                    try
                    {
                        if (GetDataState.allHardWare.ContainsKey(key))
                        {
                            DataRow[] datarows = GetDataState.allHardWare[key].Select(string.Format("Name='{0}'", WpfHelper.GetLanguageValueByKey(this.ChannelType).Replace("'", "''")));
                            if (datarows.Length != 0)
                                return datarows[0];
                        }
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 响应ALGainControl数据下发的事件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="err"></param>
        private void DataReceive_ReadGGainEvents(string key, uint err)
        {
            // Re-reads the gain; any exception is discarded.
            try
            {
                GetGGain();
            }
            catch (Exception e)
            {
            }

        }
        /// <summary>
        /// 获取数据
        /// </summary>
        public void GetGGain()
        {
            // Example: a stored gain of 3 with a Modulus of 2 shows 6.0 on the slider; without a
            // Row, no scaling is done. Mute codes follow the delay control: "0" and "300" mean
            // unmuted, and "1" and "301" mean muted.
            if (Channel.IndexOf('.') == -1 || this.ChannelType == "")
                return;
            string key = Channel.Substring(0, Channel.IndexOf('.')) + "_IV";
            //增益的计算
            double GGain = Convert.ToDouble(CSysMess.GetGGain(key));
            if (Row != null)
                GGain *= (double)Row["Modulus"];
            string mute = CSysMess.GetValue(key, "GMute");


            if (mute == "0" || mute == "300")
            {
                btnGainMute.IsChecked = false;
                this.slider.Visibility = Visibility.Visible;
                this.slider.Value = Math.Round(GGain, 1);
            }
            else if (mute == "1" || mute == "301")
            {
                // While muted, the slider is hidden and keeps its previous position; only oldGGain
                // takes the new gain.
                btnGainMute.IsChecked = true;
                this.slider.Visibility = Visibility.Hidden;
            }

            // Updated for every mute code, including unrecognised ones, so unmuting restores the
            // latest value read.
            oldGGain = (float)Math.Round(GGain, 1);
        }
    }
}
