/*
 * Shows the noise-cancelling panel. The grid's buttons are split by Tag into input and output
 * maps, and a click rebuilds the matching bitmask and installs it into AEC_INPUT_MASK or
 * AEC_OUTPUT_MASK before writing all parameters. On each current-device change, the grid is bound
 * to the NC channel table, selections are cleared, and watchers for the masks, noise level and
 * auto-mix button are registered again. The noise-level combo box writes the level and, on devices
 * listing INOUT_CTRL_LINK, copies it to linked input list parameters. The auto-mix button toggles
 * AEC_NG_SELECT for two bar codes.
 */
using System.Windows.Controls;
using System.Collections.Generic;
using System;
using System.Windows;
using System.Linq;
using System.Data;
using WpfApp.Parse;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// ANC控件
    /// </summary>
    public partial class ANCControl : UserControl
    {
        #region 字段
        private Dictionary<string, SelectableButton> inputBtnList;
        private Dictionary<string, SelectableButton> outputBtnList;
        #endregion

        #region 构造函数
        public ANCControl()
        {
            InitializeComponent();
            // The channel buttons by their Tag ("0" to "15"); the click handlers and watchers read these maps.
            inputBtnList = grdBtns.Children.OfType<SelectableButton>().GetInputList().ToDictionary(b => (string)b.Tag);
            outputBtnList = grdBtns.Children.OfType<SelectableButton>().Except(inputBtnList.Values).ToDictionary(b => (string)b.Tag);
            // Subscribes to the static device-change event, so the handler runs each time the
            // current device switches.
            CSysMess.CurDeviceChanged += CSysMess_CurDeviceChanged;
        }
        #endregion

        #region 事件处理
        internal void CSysMess_CurDeviceChanged(String guid, DataRow dr, DevOperate.DevMess dm)
        {
            // Stops unless CheckRunMess accepts this device and row; the NC table must also have
            // rows.
            if (!Param.CheckRunMess(guid, dr, dm, 1)) return;
            this.DataContext = this;
            if (CSysMess.Data_AUDIO_NC_CHANNEL != null && CSysMess.Data_AUDIO_NC_CHANNEL.Rows.Count > 0)
            {
                // The grid is bound and its input bindings are reset only the first time; later
                // device changes keep that binding.
                if (this.grdBtns.DataContext == null)
                {
                    this.grdBtns.DataContext = CSysMess.Data_AUDIO_NC_CHANNEL;
                    this.grdBtns.Children.OfType<Control.SelectableButton>().GetInputList().ResetBinding(CSysMess.Data_AUDIO_NC_CHANNEL);
                }

                if (grdBtns.Children.OfType<SelectableButton>().Any(d => d.IsSelected))
                {
                    foreach (var item in grdBtns.Children.OfType<SelectableButton>().Where(d => d.IsSelected))
                        item.IsSelected = false;
                }

                PMWatcher.DelWatcher();

                // Each button watches "AEC_" + its Tag + "_VALUE" against the input or output
                // mask; for example, Tag 3 gives AEC_3_VALUE.
                inputBtnList.ForEach(p => this.ApplyCmdWatcher(p.Value, "AEC_" + p.Key + "_VALUE", "AEC_INPUT_MASK", 1));
                outputBtnList.ForEach(p => this.ApplyCmdWatcher(p.Value, "AEC_" + p.Key + "_VALUE", "AEC_OUTPUT_MASK", 1));

                this.ApplyCmdWatcher("AEC_NOISE_LEVEL");
                // Auto mix follows the monitored noise level: its condition holds for any value
                // above -1.
                this.ApplyCmdWatcher(this.btnAutoMix, p => ParameterMonitorHelper.GetValue(this.CurMess, "AEC_NOISE_LEVEL") > -1);

                if (this.IsLoaded)
                    SetLanguage();
            }
        }
        #endregion

        #region 方法
        public virtual void SetLanguage()
        {
            grdBtns.SetLanguage("AUDIO_NC");
            // Re-lays out only the visible buttons, in reverse order.
            grdBtns.Children.OfType<Button>().Where(p => p.Visibility == Visibility.Visible).Reverse().ToList().ResetPosition(false, 16);
            this.txtInput.SetLanguage(this.txtInput == null ? "" : this.txtInput.Text);
            this.txtOutput.SetLanguage(this.txtOutput == null ? "" : this.txtOutput.Text);
            this.txtNoiseLevel.SetLanguage(this.txtNoiseLevel == null ? "" : this.txtNoiseLevel.Text);
            this.btnAutoMix.SetLanguage(this.btnAutoMix == null ? "" : this.btnAutoMix.Text);
            this.comNoiseLevel.DivideAverage(3, 145, 180, 23).SetLanguage(this.comNoiseLevel);
        }

        public DevOperate.DevMess CurMess => CSysMess.CurDeviceMess;

        public DataRow CurRow => CSysMess.CurDeviceRow;

        public string InChannel { get; set; }

        public string OutChannel { get; set; }

        internal void ResetButton()
        {
            btnAutoMix.IsChecked = false;
            btnAutoMix.IsSelected = false;
            // Fills the noise-level list from the AudioEffectANCLevel names only once, so a
            // selected index maps onto the enum's value order.
            if (comNoiseLevel.ItemsSource == null)
                comNoiseLevel.ItemsSource = Enum.GetNames(typeof(DevOperate.AudioEffectANCLevel));
        }
        #endregion

        #region 事件处理
        private void OutputBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(e.Source is SelectableButton btn))
                return;

            // Every output button sharing the clicked button's current state is flipped, so all
            // end in the opposite of that state. With A and C selected and B not, clicking A
            // clears all three, while clicking B selects all three.
            bool selected = btn.IsSelected;
            foreach (var outbtn in outputBtnList)
            {
                if (outbtn.Value.IsSelected == selected)
                {
                    outbtn.Value.IsSelected = !selected;
                }
            }

            // Returns when the device has no output mask parameter; when CurMess is null, the
            // lookup yields null as well.
            var aec = CurMess?.DevParams.Values.FirstOrDefault(p => p.sAddressName == "AEC_OUTPUT_MASK");
            if (aec == null)
                return;

            // The mask comes from BitOperator.ConvertDic over the output map, and the install is
            // followed by WriteAll.
            uint val = BitOperator.ConvertDic(btn.Name, outputBtnList);

            ProgramInstallHelper.Install(aec, val, CurMess);

            CurMess.WriteAll();
        }

        private void InputBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(e.Source is SelectableButton btn))
                return;
            // Applies the same flip and mask rules as OutputBtn_Click, using the input map and
            // AEC_INPUT_MASK.
            bool selected = btn.IsSelected;
            foreach (var inbtn in inputBtnList)
            {
                if (inbtn.Value.IsSelected == selected)
                {
                    inbtn.Value.IsSelected = !selected;
                }
            }

            var aec = CurMess?.DevParams.Values.FirstOrDefault(p => p.sAddressName == "AEC_INPUT_MASK");
            if (aec == null)
                return;

            uint val = BitOperator.ConvertDic(btn.Name, inputBtnList);

            // When the definition has a relation whose iMIN is not 32767, the input mask moves to
            // the upper 16 bits, e.g. 0x0003 becomes 0x00030000.
            if (aec.oRelationObj is DevOperate.NuControl relation && relation.iMIN != 32767)
                val <<= 16;

            ProgramInstallHelper.Install(aec, val, CurMess);

            CurMess.WriteAll();
        }

        private void btnAutoMix_Click(object sender, RoutedEventArgs e)
        {
            // Acts only for bar code "2059" or "3099" when the current user's matching support
            // flag is set.
            if (((CSysMess.CurrencyBarCode == "2059" && CSysMess.CurrentUser.Control.SupportsAudioNCAutomix2059) ||
                 (CSysMess.CurrencyBarCode == "3099" && CSysMess.CurrentUser.Control.SupportsAudioNCAutomix3099)))
            {
                var OldNoise = ParameterMonitorHelper.GetValue(CurMess, "AEC_NG_SELECT");
                ParameterOp.ChangeHardwareMode(CurMess, "AEC_NG_SELECT", btnAutoMix.IsChecked.Value ? "1" : "0");

                // Turning auto mix off after AEC_NG_SELECT read 1 scans the monitor list. If no
                // entry is above 0, such as [0, 0, -1] or an empty list, the channel-on mask is
                // sent with WatchID 15 and value 1, and special values are reset.
                if (OldNoise == 1 && !btnAutoMix.IsChecked.Value)
                {
                    var i = 0;

                    for (; i < CurMess.MonitorList.Count; i++)
                    {
                        if (CurMess.MonitorList[i] > 0)
                            break;
                    }

                    if (i == CurMess.MonitorList.Count)
                    {
                        var aec = CurMess.DevParams.Values.FirstOrDefault(p => p.sAddressName == $"AEC_Channel_ON_MASK");
                        if (aec != null)
                        {
                            CmdHelper.SendParamCommandContinue(CurMess,
                                new List<WriteCmd> { new WriteCmd() { msgID = aec.MsgID, WatchID = 15, val = 1 } },
                                new List<DevOperate.ParamsDefine>() { aec }, 100, 150, false);
                            CmdHelper.ResetSpecialValue(CurMess);
                        }
                    }
                }
            }
        }

        private void comNoiseLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as MyComboBox;
            // A result other than 1 puts the combo box back to the monitored AEC_NOISE_LEVEL,
            // which raises this handler again if the index changes.
            if (ParameterOp.ChangeHardwareMode(CurMess, comboBox.MyTag, comboBox.SelectedIndex.ToString()) != 1)
                comboBox.SelectedIndex = Convert.ToInt32(ParameterMonitorHelper.GetValue(CurMess, "AEC_NOISE_LEVEL"));

            // The link step is skipped for old bar codes and for 2060.
            if (!(Constants.OldBarCode.Contains(CSysMess.CurrencyBarCode) || CSysMess.CurrencyBarCode == "2060" || CSysMess.CurrentParse.BarCodeEnum == BarCodeEnum._2060))
            {
                byte[] unique = CurMess.DspVersion.DesDsp;
                // Runs only when the DSP lists INOUT_CTRL_LINK and a level above index 0 is
                // chosen.
                if (CSysMess.CurrentParse.CheckSpecialUItem(unique, $"INOUT_CTRL_LINK")
                    && comboBox.SelectedIndex > 0)
                {
                    ConstTable constTable = ConstTable.Instance;
                    int idx = 0;
                    // Finds the first column whose text equals that of the named column. The loop
                    // below then walks pairs from there, with idx as the input and idx + 1 as the
                    // output; a match at 4 gives (4, 5), (6, 7) and so on.
                    for (; idx < CurRow.ItemArray.Length; idx++)
                        if (CurRow.ItemArray[idx].ToString() == CurRow["貯耦"].ToString())
                            break;

                    for (; idx < CurRow.ItemArray.Length; idx += 2)
                    {
                        uint in_addr = 0, out_addr = 0;
                        // A "-" input entry skips that pair.
                        if (CurRow.ItemArray[idx].ToString() == "-")
                            continue;
                        string in_addName = CSysMess.CurrencyPars[CmdHelper.GetAddrName(CurMess, CurRow[idx].ToString(), out in_addr)].sAddressName;
                        string out_addName = CSysMess.CurrencyPars[CmdHelper.GetAddrName(CurMess, CurRow[idx + 1].ToString(), out out_addr)].sAddressName;
                        // Only an output whose name contains ANC and whose constant type is
                        // InOutLink links its input. That input, if it is a list parameter whose
                        // value differs, gets the same index written.
                        if (out_addName.Contains("ANC") && (constTable[out_addName] as DevConstData).iType == (int)DevOperate.DevConstData.ConstType.InOutLink)
                        {
                            var InLink = CSysMess.CurrencyPars.Values.FirstOrDefault(d => d.sAddressName == in_addName);
                            if (InLink != null && comboBox.SelectedIndex != ParameterMonitorHelper.GetValue(this.CurMess, InLink) && InLink.mn类型 == Param_Type.rt_List)
                            {
                                ParameterOp.ChangeHardwareMode(CurMess, InLink, comboBox.SelectedIndex.ToString());
                            }
                        }

                    }
                }
            }
        }

        #endregion
    }
}
