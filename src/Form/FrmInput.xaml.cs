/*
 * Drives a WPF window that sets the input mode, signal source, 48V/sensitivity, mute, phase and
 * fine gain of device input channels "Chan 1" to "Chan 4", sending each change through
 * Service.SetAck. The constructor builds static lookup tables from enums, which translate between
 * numeric device values and the names used as combo-box item IDs, and instance maps that tie each
 * channel ID to its gain, sensitivity and source controls. User actions flow from click and
 * selection handlers into SetAck calls, while device updates arrive through OnDeviceChanged and
 * OnInChannelChanged, which only set button states. The isreset flag makes OnInChannelChanged skip
 * once after OnDeviceChanged has applied a mode packet for the current channel. SetDigital,
 * SetSource and SetSenseLevel update combos with their handlers detached, and two
 * BackgroundWorkers run the 48V-off and sensitivity writes off the UI thread.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using PeakDAQ;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmInput.xaml 的交互逻辑
    /// </summary>
    public partial class FrmInput : FrmBase
    {
        public static string[] SensitivityLevelList { get; private set; }
        /// <summary>
        /// Numeric DigitalSignal value to enum name, filled by the constructor. SetSource uses it
        /// to turn a device value into a combo ID, and comSource_SelectionChanged searches it the
        /// other way, from name to value.
        /// </summary>
        public static Dictionary<uint, string> InputSourceNames = new Dictionary<uint, string>();
        public static Dictionary<string, Dictionary<uint, string>> ChanInputSourceNames = new Dictionary<string, Dictionary<uint, string>>();
        public static Dictionary<uint, string> NoiseNames = new Dictionary<uint, string>();
        /// <summary>
        /// Channel IDs, not enum names. Line-mode channels listed here also get the Dante button
        /// and a default noise gate in OnInChannelChanged.
        /// </summary>
        public static List<string> DanteChannel = new List<string>();
        /// <summary>
        /// Channel IDs that cannot take Mic mode. btnMic_Click and the Mic branch of
        /// OnInChannelChanged switch these to the Dante button instead.
        /// </summary>
        public static List<string> NotAnalogChannel = new List<string>();
        /// <summary>
        /// Numeric C139.InputSensor48V values in enum-name order, produced by the name test in the
        /// constructor.
        /// </summary>
        public static List<uint> _48VMap = new List<uint>();
        /// <summary>
        /// InputMode value to name. Mode handling switches on these names, so an undefined mode
        /// value throws KeyNotFoundException on lookup.
        /// </summary>
        public static Dictionary<int, string> InModeMap = new Dictionary<int, string>();
        /// <summary>
        /// Source ID to hardware slot 0–3. The slot picks which InModeN field and which
        /// Source1_2Select or Source3_4Select field comSource_SelectionChanged writes. Its keys are
        /// also the set of names treated as conflicts when another channel shows them.
        /// </summary>
        private Dictionary<string, int> digitalMap = new Dictionary<string, int>();
        /// <summary>
        /// Holds the DragCompleted handler last attached to each gain control's thumb. Lambdas
        /// cannot be detached without the original delegate, so it is stored here and removed
        /// before a new one is added.
        /// </summary>
        private Dictionary<MyChannelControl, System.Windows.Controls.Primitives.DragCompletedEventHandler> lineDragMap = new Dictionary<MyChannelControl, System.Windows.Controls.Primitives.DragCompletedEventHandler>();
        private Dictionary<MyChannelControl, System.Windows.Controls.Primitives.DragCompletedEventHandler> micDragMap = new Dictionary<MyChannelControl, System.Windows.Controls.Primitives.DragCompletedEventHandler>();

        /// <summary>
        /// These three maps are keyed "Chan 1" to "Chan 4" and hold the matching gain, sensitivity
        /// and source controls. Both the InChannel.ID checks and the combo Tag values rely on these
        /// exact keys.
        /// </summary>
        public Dictionary<string, MyChannelControl> GainControlMap { get; } = new Dictionary<string, MyChannelControl>();
        public Dictionary<string, MyComboBox> SensControlMap { get; } = new Dictionary<string, MyComboBox>();
        public Dictionary<string, MyComboBox> SourceControlMap { get; } = new Dictionary<string, MyComboBox>();
        /// <summary>
        /// Runs Bw48V_DoWork (SensVal set to 0). Callers other than btn48V_Click start it without
        /// an IsBusy check.
        /// </summary>
        private BackgroundWorker bw48V = new BackgroundWorker();
        private BackgroundWorker bwSensitivityLevel = new BackgroundWorker();
        private string _fixval;
        private int danteNum = 4;
        private int dsNum = 2;
        /// <summary>
        /// One-shot flag: OnDeviceChanged sets it after applying a mode packet for the current
        /// channel, and OnInChannelChanged clears it and returns early.
        /// </summary>
        private bool isreset;
        private bool reseting = false;

        /// <summary>
        /// Expose the underscore-named XAML elements under plain names. com48V, the two header text
        /// blocks and the four gain controls are public; the rest are private.
        /// </summary>
        public MyComboBox com48V { get { return _com48V; } }
        public TextBlock txtSource { get { return _txtSource; } }
        public TextBlock txtSensLv { get { return _txtSensLv; } }
        public MyChannelControl gain0 { get { return _gain0; } }
        public MyChannelControl gain1 { get { return _gain1; } }
        public MyChannelControl gain2 { get { return _gain2; } }
        public MyChannelControl gain3 { get { return _gain3; } }
        private MyComboBox comSrc { get { return _comSrc; } }
        private ListBox lstSensitivityLevel { get { return _lstSensitivityLevel; } }
        private Grid grd { get { return _grd; } }
        private Grid grdChannel { get { return _grdChannel; } }
        private Grid grdNPA { get { return _grdNPA; } }
        private Grid grdPower { get { return _grdPower; } }
        private Grid grdMain { get { return _grdMain; } }
        private Grid grdChanIco { get { return _grdChanIco; } }
        private Rectangle reLineChan { get { return _reLineChan; } }
        private Rectangle reLineIco1 { get { return _reLineIco1; } }
        private Rectangle reLineIco2 { get { return _reLineIco2; } }
        private MyGrid myGrid { get { return _myGrid; } }
        private SelectableButton btnAES { get { return _btnAES; } }
        private SelectableButton btn48V { get { return _btn48V; } }
        private SelectableButton btnMic { get { return _btnMic; } }
        private SelectableButton btnLine { get { return _btnLine; } }
        private SelectableButton btnDante { get { return _btnDante; } }
        private SelectableButton btnMute { get { return _btnMute; } }
        private SelectableButton btnPhase { get { return _btnPhase; } }
        private SelectableButton btnTest { get { return _btnTest; } }
        private TextBlock txtChan0 { get { return _txtChan0; } }
        private TextBlock txtChan1 { get { return _txtChan1; } }
        private TextBlock txtChan2 { get { return _txtChan2; } }
        private TextBlock txtChan3 { get { return _txtChan3; } }
        private TextBlock txtTest { get { return _txtTest; } }
        private TextBlock txtGain { get { return _txtGain; } }
        private TextBlock txt48V { get { return _txt48V; } }
        private TextBlock txtDigital { get { return _txtDigital; } }
        private TextBlock txtAnalog { get { return _txtAnalog; } }
        private MyComboBox cboSensitivityLevel { get { return _cboSensitivityLevel; } }
        private MyComboBox comSource0 { get { return _comSource0; } }
        private MyComboBox comSource1 { get { return _comSource1; } }
        private MyComboBox comSource2 { get { return _comSource2; } }
        private MyComboBox comSource3 { get { return _comSource3; } }
        private MyComboBox comSens0 { get { return _comSens0; } }
        private MyComboBox comSens1 { get { return _comSens1; } }
        private MyComboBox comSens2 { get { return _comSens2; } }
        private MyComboBox comSens3 { get { return _comSens3; } }

        public FrmInput()
        {
            // Must run first, because every accessor used below returns a XAML-created field that
            // is null until this call.
            InitializeComponent();

            // The static tables are filled in the constructor, so their contents depend
            // on each enum's names and numeric values. InputSourceNames maps numeric value to
            // name, and SetSource relies on that reverse lookup.
            foreach (string key in Enum.GetNames(typeof(DigitalSignal)))
            {
                DigitalSignal ds = (DigitalSignal)Enum.Parse(typeof(DigitalSignal), key);
                // When two enum names share a value, the later name in GetNames order overwrites
                // the earlier one, so the reverse lookup yields one name per value.
                InputSourceNames[(uint)ds] = key;
                // The lists hold channel IDs, by the slot each source takes (digitalMap): Source3
                // and Source4 stand for Chan 3 and Chan 4, which have no analog Mic path; Source5
                // and Source6 for Chan 1 and Chan 2, the Dante channels.
                if (ds == DigitalSignal.Source3 || ds == DigitalSignal.Source4)
                    NotAnalogChannel.Add(ds == DigitalSignal.Source3 ? "Chan 3" : "Chan 4");
                if (ds == DigitalSignal.Source5 || ds == DigitalSignal.Source6)
                    DanteChannel.Add(ds == DigitalSignal.Source5 ? "Chan 1" : "Chan 2");
            }
            foreach (string key in Enum.GetNames(typeof(NoiseGenerater)))
            {
                NoiseGenerater ds = (NoiseGenerater)Enum.Parse(typeof(NoiseGenerater), key);
                NoiseNames[(uint)ds] = key;
            }

            foreach (string key in Enum.GetNames(typeof(C139.InputSensor48V)))
            {
                // The comparison is case-sensitive: only names spelled exactly "off" or "on" map
                // to Off or On, and every other name adds Tone's value.
                C139.InputSensor48V v = key == "off" ? C139.InputSensor48V.Off : key == "on" ? C139.InputSensor48V.On : C139.InputSensor48V.Tone;
                _48VMap.Add((uint)v);
            }

            foreach (string key in Enum.GetNames(typeof(InputMode)))
            {
                InputMode im = (InputMode)Enum.Parse(typeof(InputMode), key);
                // Keyed by int, while OnDeviceChanged and OnInChannelChanged cast uint or
                // ProInputMode values to int before the lookup.
                InModeMap[(int)im] = key;
            }



            // Sources sharing a slot write the same hardware fields. For example "Source1" and
            // "Source5" both go to slot 0, and "AES" shares slot 1 with "Source2" and "Source6".
            digitalMap["Source1"] = 0;
            digitalMap["Source5"] = 0;
            digitalMap["Source2"] = 1;
            digitalMap["Source6"] = 1;
            digitalMap["AES"] = 1;
            digitalMap["Source3"] = 2;
            digitalMap["Source7"] = 2;
            digitalMap["Source4"] = 3;
            digitalMap["Source8"] = 3;

            // comSrc offers only the two Dante sources. Its selection handler sends the chosen ID
            // as a DigitalSignal on InSelect.
            CreateComboBoxItem(comSrc, "Source5", "Dante 1");
            CreateComboBoxItem(comSrc, "Source6", "Dante 2");

            // The IDs are the names comSens_SelectionChanged parses as C139.NoiseStep, and Content
            // is what is shown. comSens0 and comSens3 get two options, comSens1 three and comSens2
            // five. No Content here is "NA", so CreateComboBoxItem preselects none of them.
            CreateComboBoxItem(comSens0, "Off", "Off");
            CreateComboBoxItem(comSens0, "On", "On");

            CreateComboBoxItem(comSens1, "Off", "Off");
            CreateComboBoxItem(comSens1, "On", "On");
            CreateComboBoxItem(comSens1, "Medium", "Tone");

            CreateComboBoxItem(comSens2, "Off", "Off");
            CreateComboBoxItem(comSens2, "On", "On");
            CreateComboBoxItem(comSens2, "Medium", "Tone");
            CreateComboBoxItem(comSens2, "Low", "Linear");
            CreateComboBoxItem(comSens2, "Lowest", "DC");

            CreateComboBoxItem(comSens3, "Off", "Off");
            CreateComboBoxItem(comSens3, "On", "On");

            // The IDs must be digitalMap keys and DigitalSignal names for
            // comSource_SelectionChanged to act. For example, choosing "Analog 2" on Chan 1 gives
            // "Source3", which is slot 2, so Source3_4Select and InMode2 are written.
            CreateComboBoxItem(comSource0, "Source1", "Analog 1");
            CreateComboBoxItem(comSource0, "Source3", "Analog 2");
            CreateComboBoxItem(comSource0, "Source5", "Dante 1");
            CreateComboBoxItem(comSource1, "Source2", "Analog 3");
            CreateComboBoxItem(comSource1, "Source4", "Analog 4");
            CreateComboBoxItem(comSource1, "Source6", "Dante 2");
            CreateComboBoxItem(comSource2, "Noise", "Noise");
            CreateComboBoxItem(comSource2, "AES", "AES");
            CreateComboBoxItem(comSource2, "Source7", "Dante 3");
            CreateComboBoxItem(comSource3, "Noise", "Noise");
            CreateComboBoxItem(comSource3, "AES", "AES");
            CreateComboBoxItem(comSource3, "Source8", "Dante 4");

            // RunWorkerCompleted is raised back on the starting thread's context, which is why the
            // completed handlers can touch btn48V and Service.BtnEnabled.
            bw48V.DoWork += new DoWorkEventHandler(Bw48V_DoWork);
            bw48V.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Bw48V_RunWorkerCompleted);

            bwSensitivityLevel.DoWork += new DoWorkEventHandler(BwSensitivityLevel_DoWork);
            bwSensitivityLevel.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BwSensitivityLevel_RunWorkerCompleted);

            // Each control's Tag is later read as its channel ID, so the keys here must match the
            // Tags set in XAML.
            GainControlMap.Add("Chan 1", gain0); GainControlMap.Add("Chan 2", gain1); GainControlMap.Add("Chan 3", gain2); GainControlMap.Add("Chan 4", gain3);
            SensControlMap.Add("Chan 1", comSens0); SensControlMap.Add("Chan 2", comSens1); SensControlMap.Add("Chan 3", comSens2); SensControlMap.Add("Chan 4", comSens3);
            SourceControlMap.Add("Chan 1", comSource0); SourceControlMap.Add("Chan 2", comSource1); SourceControlMap.Add("Chan 3", comSource2); SourceControlMap.Add("Chan 4", comSource3);

            foreach (string chan in GainControlMap.Keys)
            {
                // c is declared inside the loop, so each lambda captures its own control and
                // reports the right channel.
                MyChannelControl c = GainControlMap[chan];
                c.MuteClick += (s1, e1) => gain_MuteClick(c);
                c.PhaseClick += (s1, e1) => gain_PhaseClick(c);
                c.SliderValueChanged += (s1, e1) => gain_SliderValueChanged(c, e1);
            }

            // The icon grid sits above the channel grid so the icons stay visible where the two
            // overlap.
            _myGrid.SetZIndex(grdChannel, 1);
            _myGrid.SetZIndex(grdChanIco, 2);
        }

        /// <summary>
        /// Clears the three mode buttons so that exactly the one chosen afterwards by
        /// OnDeviceChanged is lit.
        /// </summary>
        public void ResetButton()
        {
            btnMic.IsSelected = false;
            btnLine.IsSelected = false;
            btnDante.IsSelected = false;
        }

        /// <summary>
        /// Selects the first item whose ID equals chan and stops. When nothing matches, it falls
        /// back to the first item.
        /// </summary>
        public void FindComboItem(string chan, MyComboBox com)
        {
            foreach (MyComboBoxItem item in com.Items)
            {
                if (item.ID == chan)
                {
                    item.IsSelected = true;
                    return;
                }
            }
            com.SelectedIndex = 0;
        }

        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            // The as-cast assumes Info is a DeviceComputeInfo. On UCB1 devices this handler
            // ignores every packet.
            bool IsUCB1 = (Info as DeviceComputeInfo).IsUCB1;

            if (!IsUCB1)
            {
                switch (mess.PacketId)
                {
                    // Packet 942 carries a mode change. Buttons are updated only when its InChan
                    // matches the channel shown.
                    case 942:
                        uint inmode = (uint)mess.GetValue("InMode");
                        String inchan = mess.GetValue("InChan").ToString();
                        if (inchan == InChannel.ID)
                        {
                            ResetButton();
                            // Stops the InChannel change that may follow from re-deriving the
                            // buttons and prompting again.
                            isreset = true;
                            switch (InModeMap[(int)inmode])
                            {
                                case "Mic":
                                    btnMic.IsSelected = true;
                                    break;
                                case "Line":
                                    btnLine.IsSelected = true;
                                    break;
                                case "DigLvl":
                                case "DigMicInput":
                                case "AesEbu":
                                    // All three digital-style modes light the same Dante button.
                                    // Any other mode name leaves all three buttons cleared.
                                    btnDante.IsSelected = true;
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        private void showSS15Controls()
        {
            // Only the SS-15 device ID changes the layout: the test button is widened, given the
            // "Toggle Mode" caption, and the grid rows are relabelled with ten labels, the last
            // two blank.
            if (Info.ID == "SS-15")
            {
                btnTest.Width = 160;
                txtTest.Visibility = System.Windows.Visibility.Visible;
                txtTest.Text = "Toggle Mode";
                _myGrid.SetGrid(new List<string>
                    { "48V Preset", "Digital Select", "Sensitivity","Input Source",
                      "48V", "Analog Control", "Digital Control", "Analog Input Control","",""   });
            }
        }

        private void CreateComboBoxItem(MyComboBox com, string tag, string content)
        {
            // The item is preselected only when its display text is "NA".
            com.Items.Add(new MyComboBoxItem() { ID = tag, Content = content, IsSelected = content == "NA" });
        }

        #region 事件
        protected override void OnInChannelChanged()
        {
            // Consumes the flag set by OnDeviceChanged so this pass leaves those buttons as they
            // are.
            if (isreset)
            {
                isreset = false;
                return;
            }
            ProInputMode InMode = InChannel.GetValue<ProInputMode>("InMode");
            grdChannel.Visibility = Visibility.Visible;
            grdChanIco.Visibility = Visibility.Visible;
            // Cleared first and lit again only on the Mic path when the channel's SensVal is above
            // 3.
            btn48V.IsSelected = false;

            switch (InModeMap[(int)InMode.Value])
            {
                case "Mic":
                    //usb1.0 需要暂时禁用3,4
                    if (Info is DeviceV1Info)
                    {
                        //This Channel Not Support MIC
                        if (NotAnalogChannel.Contains(InChannel.ID))
                        {
                            btnDante.IsSelected = true;
                            // On DeviceV1Info these breaks leave the switch, so the 48V prompt
                            // below is never shown for those devices.
                            break;
                        }
                        else
                        {
                            btnMic.IsSelected = true;
                            break;
                        }
                    }

                    btnMic.IsSelected = true;
                    //如果Line中的48V被开启，要引导用户是否要关闭
                    if (InChannel.GetValue<byte>("SensVal") > 3)
                    {
                        btn48V.IsSelected = true;
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (MessageBox.Show(this, "MIC does not support 48V. Would you like to disable it?", this.Title, MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                                bw48V.RunWorkerAsync();
                            else
                                btnMic.IsSelected = false;
                        }));

                    }
                    break;
                case "Line":
                    btnLine.IsSelected = true;
                    // Chan 1 and Chan 2 in Line mode get a default noise gate and end with both
                    // Line and Dante lit.
                    if (DanteChannel.Contains(InChannel.ID))
                    {
                        SetDefaultNG(InChannel.ID);
                        btnDante.IsSelected = true;
                    }
                    break;
                default:
                    btnDante.IsSelected = true;
                    // Every non-Mic, non-Line mode lights Dante. Channels with an analog path also
                    // get a default noise gate.
                    if (!NotAnalogChannel.Contains(InChannel.ID))
                        SetDefaultNG(InChannel.ID);
                    break;
            }
        }
        #region 事件-48V
        private void Bw48V_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the write. It re-enables the service's buttons and
            // unlights 48V to match the zero just sent.
            Service.BtnEnabled = true;
            btn48V.IsSelected = false;
        }

        private void Bw48V_DoWork(object sender, DoWorkEventArgs e)
        {
            // Writes 0 to the current channel's SensVal. This is the common "disable 48V" action
            // used by the Mic prompts and the 48V button.
            Service.SetAck(Info, (InChannel as ProInput).GetParam("SensVal"), (byte)0x00);
        }


        private void btn48V_Click(object sender, RoutedEventArgs e)
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is busy, so
            // repeated clicks during a write are ignored.
            if (!bw48V.IsBusy)
                bw48V.RunWorkerAsync();
        }
        #endregion
        #region 事件-输入模式切换
        private void btnMic_Click(object sender, RoutedEventArgs e)
        {
            //36\37 32\33不支持MIC
            if ((Info as DeviceComputeInfo).IsUcb)
                return;

            //40,41有不支持Mic
            if (NotAnalogChannel.Contains(InChannel.ID))
            {
                btnDante.IsSelected = true;
                return;
            }
            // When 48V is on, confirming the prompt only clears 48V. Mic itself is not written on
            // that path, and Cancel unlights the Mic button.
            if (btn48V.IsSelected)
            {
                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (MessageBox.Show(this, "MIC does not support 48V. Would you like to disable it?", this.Title, MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                        bw48V.RunWorkerAsync();
                    else
                        btnMic.IsSelected = false;
                }));

            }
            else
                Service.SetAck(Info, (InChannel as ProInput).GetParam("InMode"), (byte)InputMode.Mic);
        }

        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            // Sends Line without checking 48V or channel type, unlike btnMic_Click.
            this.Service.SetAck(Info, (InChannel as ProInput).GetParam("InMode"), (byte)InputMode.Line);
        }

        /// <summary>
        /// The parameter shadows the InChannel property, so inside the lambdas it is the channel ID
        /// string passed in. SS-20 sets 1 on the matching record. SS-29 sets 11 on the matching
        /// record and 1 on any other. Other devices send nothing.
        /// </summary>
        private void SetDefaultNG(String InChannel)
        {
            if (Info.ID == "SS-20")
                this.Service.SetAck(Info, (x) =>
                {
                    if (x.InChan.ID == InChannel) x.NoiseGate = 1;
                });
            else if (Info.ID == "SS-29")
                this.Service.SetAck(Info, (x) =>
                {
                    if (x.InChan.ID == InChannel) x.NoiseGate = 11;//Use
                    else x.NoiseGate = 1;//Off
                });
        }

        private void btnDante_Click(object sender, RoutedEventArgs e)
        {
            Service.SetAck(Info, (InChannel as ProInput).GetParam("InMode"), (byte)InputMode.Dante);
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            if (Info.ID == "SS-15")
            {
                // On SS-15 the ModeToggle flag is inverted. With the IsSS15_72 setting, a second
                // SetAck made inside the first callback also sets DsActive to 1.
                this.Service.SetAck(Info, (x) =>
                {
                    x.ModeToggle = !x.ModeToggle;
                    if (this.AppSetting.IsSS15_72)
                        this.Service.SetAck(Info, (y) => { y.DsActive = 1; });
                });
            }
            else
                NumericFrm.Open("Chan 1", NumericDataType.Int, "test");
        }
        #endregion

        #region 事件-灵敏度等级
        private void BwSensitivityLevel_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Service.BtnEnabled = true;
        }

        private void BwSensitivityLevel_DoWork(object sender, DoWorkEventArgs e)
        {
            // The level is read before the FineGain write and stored back afterwards, so
            // SensitivityLevel ends at the value that was sent.
            int val = this.Service.SensitivityLevel;
            this.RetrySetAction(() => { Service.SetAck(Info, InChannel.GetParam("FineGain"), (double)val); });
            this.Service.SensitivityLevel = val;
        }


        private void lstSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cboSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion


        private void btnMic_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // Each child of the parent grid is read as a StackPanel. Only the first visible one is
            // changed: it is disabled while Mic is selected and enabled when Mic is cleared.
            foreach (UIElement ue in (Parent as Grid).Children)
            {
                if ((ue as StackPanel).Visibility == Visibility.Visible)
                {
                    ue.IsEnabled = (e.NewValue == false);
                    break;
                }
            }

            // The animations run only when both panels are showing. Mic on plays showPower and
            // noNPA; Mic off plays noPower and showNPA.
            if (grdPower.Visibility == Visibility.Visible && grdNPA.Visibility == Visibility.Visible)
            {
                grdPower.BeginStoryboard(e.NewValue == true ? "showPower" : "noPower");
                grdNPA.BeginStoryboard(e.NewValue == true ? "noNPA" : "showNPA");
            }
        }

        private void comSrc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // "NA" resets the sensitivity combos to their first item, comSens2 and comSens3 only
            // on four-channel devices, and zeroes FineGain before InSelect is sent.
            if (comSrc.SelectedValue.ToString() == "NA")
            {
                comSens0.SelectedIndex = 0;
                comSens1.SelectedIndex = 0;
                if (Info.Chans == 4)
                {
                    comSens2.SelectedIndex = 0;
                    comSens3.SelectedIndex = 0;
                }
                this.Service.SetAck(Info, InChannel.GetParam("FineGain"), 0.0);
            }
            // "NA" is sent as Source1, and any other ID is parsed as a DigitalSignal name. For
            // example, choosing "Dante 2" sends (byte)DigitalSignal.Source6.
            Service.SetAck(Info, InChannel.GetParam("InSelect"), (byte)(comSrc.SelectedValue.ToString() == "NA" ? DigitalSignal.Source1 : (DigitalSignal)Enum.Parse(typeof(DigitalSignal), comSrc.SelectedValue.ToString())));
        }

        private void comSens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var com = sender as MyComboBox;
            // The selected item's ID is parsed as a C139.NoiseStep name; this handler sends
            // nothing to the device.
            string tag = (com.SelectedItem as MyComboBoxItem).ID;
            Enum.Parse(typeof(C139.NoiseStep), tag);
            return;
        }

        public void SetDigital(string chan, int mode)
        {
            // The handler is detached around the assignment so this code-driven change does not
            // run comSource_SelectionChanged and send commands back to the device.
            this.SourceControlMap[chan].SelectionChanged -= comSource_SelectionChanged;
            this.SourceControlMap[chan].SelectedValue = InModeMap[mode];
            this.SourceControlMap[chan].SelectionChanged += comSource_SelectionChanged;

            // After the combo is updated, the mode is also stored on the channel's InMode
            // parameter as a byte.
            Info.Channels[chan].SetValue("InMode", (byte)mode);
        }

        public void SetSource(string chan, uint mode)
        {
            this.SourceControlMap[chan].SelectionChanged -= comSource_SelectionChanged;
            //0,1 3,4
            this.SourceControlMap[chan].SelectedValue = InputSourceNames[mode];//Find Name
            this.SourceControlMap[chan].SelectionChanged += comSource_SelectionChanged;
        }

        public void SetSenseLevel(string chan, int idx)
        {
            // Same detach-set-reattach pattern as SetSource, but by item index, so idx must fall
            // within that channel's sensitivity options.
            this.SensControlMap[chan].SelectionChanged -= comSens_SelectionChanged;
            this.SensControlMap[chan].SelectedIndex = idx;
            this.SensControlMap[chan].SelectionChanged += comSens_SelectionChanged;
        }

        internal void ResetSlider()
        {
            foreach (MyChannelControl cgc in GainControlMap.Values)
            {
                // Assigns 0.0 to all four gain controls.
                cgc.SliderValue = 0.0;
            }
        }

        private void comSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var Com = sender as MyComboBox;

            // The combo's Tag is the channel ID, and the selected value is normalised to its
            // DigitalSignal name before the checks below.
            String curchan = Com.Tag.ToString();
            DigitalSignal curInSelect = (DigitalSignal)Enum.Parse(typeof(DigitalSignal), (Com.SelectedValue as String));
            String select = curInSelect.ToString();
            //去清空Dante 也要把InMode切换到非Dante状态
            foreach (string name in digitalMap.Keys)
            {
                // For each digitalMap name, every other channel's combo is checked. The first
                // other channel showing any such name is changed and the method returns, so the
                // current channel's own choice is not sent in that call.
                foreach (string chan in SourceControlMap.Keys)
                    if (chan != curchan && SourceControlMap[chan].SelectedValue.ToString() == name)
                    {
                        if (select == "AES")
                        {
                            // For AES, a conflict whose slot number names the AesEbu mode is
                            // skipped. The break leaves only the inner loop, and checking
                            // continues with the next name.
                            if (InModeMap[digitalMap[name]] == "AesEbu"
                                )
                                break;
                            DevMess mess = Info.Channels[chan].GetParam("InMode").Clone() as DevMess;
                            // The other channel's InMode is set to the slot number of the name it
                            // shows. For example, a channel showing "Source3" gets InMode 2,
                            // stored locally by the callback.
                            mess.Value = digitalMap[name];
                            this.Service.SetAck(mess, (x) => { Info.Channels[chan].SetValue("InMode", (byte)digitalMap[name]); });
                        }
                        else
                        {
                            DevMess sel = Info.Channels[chan].GetParam("InSelect").Clone() as DevMess;
                            // For any non-AES selection, the other channel is moved back to
                            // Source1 both on the device and in its local InSelect value.
                            sel.Value = (byte)DigitalSignal.Source1;
                            this.Service.SetAck(sel, (x) => { Info.Channels[chan].SetValue("InSelect", (byte)DigitalSignal.Source1); });
                        }
                        return;
                    }

            }
            if (digitalMap.ContainsKey(select))
            {
                foreach (UInt32 key in InputSourceNames.Keys)
                {
                    // Reverse lookup from name to numeric DigitalSignal value. If no entry
                    // matches, nothing is sent.
                    if (InputSourceNames[key] == select)
                    {
                                this.Service.SetAck(Info, (x) =>
                                {
                                    // Slots 0 and 1 write Source1_2Select, and slots 2 and 3 write
                                    // Source3_4Select; the matching InModeN becomes MicSacling.
                                    // For example, "Source5" is slot 0 and invokes
                                    // SelectDanteSignal with the channel, while "Source7" is slot
                                    // 2 and invokes nothing.
                                    switch (digitalMap[select])
                                    {
                                        case 0:
                                            x.Source1_2Select = key;
                                            if (key == (uint)DigitalSignal.Source5 || key ==
                                                (
                                                    (uint)DigitalSignal.Source6))
                                                x.SelectDanteSignal?.Invoke(x, curchan);
                                            x.InMode0 = (uint)InputMode.MicSacling;
                                            break;
                                        case 1:
                                            x.Source1_2Select = key;
                                            if (key == (uint)DigitalSignal.Source5 || key ==
                                                (
                                                    (uint)DigitalSignal.Source6))
                                                x.SelectDanteSignal?.Invoke(x, curchan);
                                            x.InMode1 = (uint)InputMode.MicSacling;
                                            break;
                                        case 2:
                                            x.Source3_4Select = key;
                                                if (key == (uint) DigitalSignal.Source5 || key ==
                                                    (
                                                        (uint) DigitalSignal.Source6))
                                                    x.SelectDanteSignal?.Invoke(x, curchan);
                                                x.InMode2 = (uint)InputMode.MicSacling;
                                            break;
                                        case 3:
                                            x.Source3_4Select = key;
                                                if (key == (uint) DigitalSignal.Source5 || key ==
                                                    (
                                                        (uint) DigitalSignal.Source6))
                                                    x.SelectDanteSignal?.Invoke(x, curchan);
                                                x.InMode3 = (uint)InputMode.MicSacling;
                                            break;
                                    }
                                });
                        // AES also sets the current channel's InMode to AesEbu. On SS-29, any
                        // other source whose value is between 6 and 15 inclusive sets noise gate
                        // 11 on this channel.
                        if (select == "AES")
                            this.Service.SetAck(Info, InChannel.GetParam("InMode"), (x) => { x.InMode.Value = (byte)InputMode.AesEbu; });
                        else
                            if (Info.ID == "SS-29" && key > 5 && key < 16)
                            this.Service.SetAck(Info, (x) =>
                            {
                                if (x.InChan.ID == curchan)
                                    x.NoiseGate = 11;
                            });
                        return;
                    }
                }
                return;
            }
        }

        private void com48V_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            byte _48VMode;
            // Six device IDs skip the name mapping and the Mic check and always send 0.
            if (Info.ID != "SS-20" && Info.ID != "SS-29" && Info.ID != "SS-36" && Info.ID != "SS-37" && Info.ID != "SS-32" && Info.ID != "SS-33")
            {
                // The names are matched in upper case here, unlike the constructor: "OFF" gives
                // Off, "ON" gives On, and anything else gives Tone.
                _48VMode = com48V.SelectedValue.ToString() == "OFF" ? (byte)C139.InputSensor48V.Off : com48V.SelectedValue.ToString() == "ON" ? (byte)C139.InputSensor48V.On : (byte)C139.InputSensor48V.Tone;

                // In Mic mode, a value above 3 is not sent. OK lights 48V and starts bw48V, which
                // writes 0, and the method returns either way.
                if ((InModeMap[InChannel.GetValue<int>("InMode")] == "Mic") && (_48VMode > 3))
                {
                    App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (MessageBox.Show(this, "MIC does not support 48V. Would you like to disable it?", this.Title, MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                        {
                            btn48V.IsSelected = true;
                            bw48V.RunWorkerAsync();
                        }
                    }));
                    return;
                }
            }
            else
                _48VMode = 0x00;
            // The chosen 48V/sensitivity code is written as a double to the current channel's
            // SensVal.
            Service.SetAck(Info, InChannel.GetParam("SensVal"), (double)_48VMode);
        }

        private void gain_MuteClick(MyChannelControl cgc)
        {
            // btnMute_Click calls back into this method. It is detached while the current
            // channel's mute is sent, so a Click raised during the send cannot re-enter, and
            // attached again afterwards.
            if (InChannel.ID == (cgc.Tag as String))
                btnMute.Click -= btnMute_Click;
            this.MuteClick(cgc.Tag.ToString(), cgc.MuteValue ? (byte)1 : (byte)0);
            if (InChannel.ID == (cgc.Tag as String))
                btnMute.Click += btnMute_Click;
        }

        private void gain_PhaseClick(MyChannelControl cgc)
        {
            // Same guard as gain_MuteClick, applied to btnPhase_Click.
            if (InChannel.ID == (cgc.Tag as String))
                btnPhase.Click -= btnPhase_Click;

            this.PhaseClick(cgc.Tag.ToString(), cgc.PhaseValue ? (byte)1 : (byte)0);
            if (InChannel.ID == (cgc.Tag as String))
                btnPhase.Click += btnPhase_Click;
        }

        private void gain_SliderValueChanged(MyChannelControl cgc, RoutedPropertyChangedEventArgs<double> e)
        {
            if (InChannel.ID == (cgc.Tag as String))
            {
                System.Windows.Controls.Primitives.DragCompletedEventHandler oldHandler;
                // Removes the previous pair of DragCompleted handlers so each current-channel
                // thumb keeps only the pair added last.
                if (lineDragMap.TryGetValue(cgc, out oldHandler))
                    (cgc.Template.FindName("slider", cgc) as System.Windows.Controls.Primitives.Thumb).DragCompleted -= oldHandler;
                if (micDragMap.TryGetValue(cgc, out oldHandler))
                    (cgc.Template.FindName("slider", cgc) as System.Windows.Controls.Primitives.Thumb).DragCompleted -= oldHandler;
            }
            // The value is sent twice at once, once for each range pair, and SliderValueChanged
            // applies the same 0–32 clamp to both.
            SliderValueChanged(cgc.Tag.ToString(), e, cgc.LineMinValue, cgc.LineMaxValue);
            SliderValueChanged(cgc.Tag.ToString(), e, cgc.MicMinValue, cgc.MicMaxValue);
            if (InChannel.ID == (cgc.Tag as String))
            {
                // The handlers capture this event's args e, not the drag args e1. When a drag
                // completes, it resends the value from the change that attached them.
                lineDragMap[cgc] = (s, e1) => SliderValueChanged(cgc.Tag.ToString(), e, cgc.LineMinValue, cgc.LineMaxValue);
                micDragMap[cgc] = (s, e1) => SliderValueChanged(cgc.Tag.ToString(), e, cgc.MicMinValue, cgc.MicMaxValue);
                (cgc.Template.FindName("slider", cgc) as System.Windows.Controls.Primitives.Thumb).DragCompleted += lineDragMap[cgc];
                (cgc.Template.FindName("slider", cgc) as System.Windows.Controls.Primitives.Thumb).DragCompleted += micDragMap[cgc];
            }
        }

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // Maps the current channel ID to its gain control so the shared button follows the
            // same path as the control's own mute.
            gain_MuteClick(GainControlMap[InChannel.ID]);
        }

        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            gain_PhaseClick(GainControlMap[InChannel.ID]);
        }




        private void MuteClick(string chan, byte mute)
        {
            // Mute is sent as 1 or 0 in a double, while phase below is sent as a byte.
            Service.SetAck(Info.Channels[chan].GetParam("Mute"), (double)mute);
        }

        private void PhaseClick(string chan, byte phase)
        {
            Service.SetAck(Info.Channels[chan].GetParam("InPhase"), (byte)phase);
        }

        private void SliderValueChanged(string curchan, RoutedPropertyChangedEventArgs<double> e, double min, double max)
        {
            // Clamps to 0–32. For example, 40 is sent as 32, -3 as 0, and 12.5 unchanged.
            double value = e.NewValue > 32 ? 32 : e.NewValue;
            value = value < 0 ? 0 : value;
            // The FineGain message is taken from a Clone() of the channel's ProInput. Its Value is
            // replaced and the message is sent through RetrySetAction.
            DevMess mess = Info.Channels[curchan].GetValue<ProInput>().Clone().GetParam("FineGain");
            mess.Value = value;
            this.RetrySetAction(() => { Service.SetAck(mess); });
        }
        #endregion
    }
}
