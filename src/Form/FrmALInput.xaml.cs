/*
 * Manages the eight analog-input channel controls (alIn0 to alIn7): their gain, compressor, noise
 * gate and mute state, and the source each input and output is fed from. A full reload on
 * Connected or ParameterAll first rebuilds static source-name tables that depend on the top Dante
 * board, the DSP model and the device model. On Connected it then binds every control to its
 * parameters; the reload also pushes the stored settings into the controls and wires the digital
 * output controls of the FrmDigital page. Single parameter messages update one control's source
 * selection or mute state. The remaining methods write or request source and phantom-power
 * parameters, mirroring them onto paired channels for some device models; the static tables and
 * counters are shared by every instance of the page and are overwritten on each reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using WpfApp.Control;
using DevOperate;
using AppControl;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmALInput.xaml 的交互逻辑
    /// </summary>
    public partial class FrmALInput : FrmBase
    {
        /// <summary>
        /// Channel-keyed map of input controls, set only through GainControlMap. The parameter
        /// handler returns early while it is null, and the chanChange handlers index it directly.
        /// </summary>
        Dictionary<string, ALInputControl> gainControlMap;

        /// <summary>
        /// InitializeComponent creates the eight controls; their chanChange callbacks are attached
        /// later, when the page raises Loaded.
        /// </summary>
        public FrmALInput()
        {
            InitializeComponent();
            _cHost = new PageHost<ClassModelDevice>(this);
            // Each of the eight handlers does the same thing for its own control. It copies the
            // channel index of the selected channel's control from GainControlMap (the indexer
            // throws if the key is missing), reruns the Connected reload when the unit has a top
            // Dante board, and requests the source values for that channel. The reload receives a
            // null DataRow, which the Connected path of OnDeviceChanged does not read.
            this.Loaded += delegate (object sender, RoutedEventArgs e)
            {
                this.alIn0.analogIn.chan = InName;
                this.alIn0.chanChange = (chans) =>
                {
                    this.alIn0.channelIndex = this.GainControlMap[chans].channelIndex;
                    this.alIn0.controlere.channelIndex = this.alIn0.channelIndex;
                    if (this.JsonDevice != null)
                    {
                        if (CUnitList.FindUnitByID(CurrentSelectID).TopDante != ChanField.TOP_DANTE_N)
                            OnDeviceChanged(DeviceGUID, null, DevMess.Connected);
                    }
                    this.InputSourceChange(chans, new RoutedEventArgs());
                };
                this.alIn1.analogIn.chan = this.InName;
                this.alIn1.chanChange = (chans) =>
                {
                    this.alIn1.channelIndex = this.GainControlMap[chans].channelIndex;
                    this.alIn1.controlere.channelIndex = this.alIn1.channelIndex;
                    if (this.JsonDevice != null)
                    {
                        if (CUnitList.FindUnitByID(CurrentSelectID).TopDante != ChanField.TOP_DANTE_N)
                            OnDeviceChanged(DeviceGUID, null, DevMess.Connected);
                    }
                    this.InputSourceChange(chans, new RoutedEventArgs());
                };
                this.alIn2.analogIn.chan = this.InName;
                this.alIn2.chanChange = (chans) =>
                {
                    this.alIn2.channelIndex = this.GainControlMap[chans].channelIndex;
                    this.alIn2.controlere.channelIndex = this.alIn2.channelIndex;
                    if (this.JsonDevice != null)
                    {
                        if (CUnitList.FindUnitByID(CurrentSelectID).TopDante != ChanField.TOP_DANTE_N)
                            OnDeviceChanged(DeviceGUID, null, DevMess.Connected);
                    }
                    this.InputSourceChange(chans, new RoutedEventArgs());
                };
                this.alIn3.analogIn.chan = this.InName;
                this.alIn3.chanChange = (chans) =>
                {
                    this.alIn3.channelIndex = this.GainControlMap[chans].channelIndex;
                    this.alIn3.controlere.channelIndex = this.alIn3.channelIndex;
                    if (this.JsonDevice != null)
                    {
                        if (CUnitList.FindUnitByID(CurrentSelectID).TopDante != ChanField.TOP_DANTE_N)
                            OnDeviceChanged(DeviceGUID, null, DevMess.Connected);
                    }
                    this.InputSourceChange(chans, new RoutedEventArgs());
                };
                this.alIn4.analogIn.chan = this.InName;
                this.alIn4.chanChange = (chans) =>
                {
                    this.alIn4.channelIndex = this.GainControlMap[chans].channelIndex;
                    this.alIn4.controlere.channelIndex = this.alIn4.channelIndex;
                    if (this.JsonDevice != null)
                    {
                        if (CUnitList.FindUnitByID(CurrentSelectID).TopDante != ChanField.TOP_DANTE_N)
                            OnDeviceChanged(DeviceGUID, null, DevMess.Connected);
                    }
                    this.InputSourceChange(chans, new RoutedEventArgs());
                };
                this.alIn5.analogIn.chan = this.InName;
                this.alIn5.chanChange = (chans) =>
                {
                    this.alIn5.channelIndex = this.GainControlMap[chans].channelIndex;
                    this.alIn5.controlere.channelIndex = this.alIn5.channelIndex;
                    if (this.JsonDevice != null)
                    {
                        if (CUnitList.FindUnitByID(CurrentSelectID).TopDante != ChanField.TOP_DANTE_N)
                            OnDeviceChanged(DeviceGUID, null, DevMess.Connected);
                    }
                    this.InputSourceChange(chans, new RoutedEventArgs());
                };
                this.alIn6.analogIn.chan = this.InName;
                this.alIn6.chanChange = (chans) =>
                {
                    this.alIn6.channelIndex = this.GainControlMap[chans].channelIndex;
                    this.alIn6.controlere.channelIndex = this.alIn6.channelIndex;
                    if (this.JsonDevice != null)
                    {
                        if (CUnitList.FindUnitByID(CurrentSelectID).TopDante != ChanField.TOP_DANTE_N)
                            OnDeviceChanged(DeviceGUID, null, DevMess.Connected);
                    }
                    this.InputSourceChange(chans, new RoutedEventArgs());
                };
                this.alIn7.analogIn.chan = this.InName;
                this.alIn7.chanChange = (chans) =>
                {
                    this.alIn7.channelIndex = this.GainControlMap[chans].channelIndex;
                    this.alIn7.controlere.channelIndex = this.alIn7.channelIndex;
                    if (this.JsonDevice != null)
                    {
                        if (CUnitList.FindUnitByID(CurrentSelectID).TopDante != ChanField.TOP_DANTE_N)
                            OnDeviceChanged(DeviceGUID, null, DevMess.Connected);
                    }
                    this.InputSourceChange(chans, new RoutedEventArgs());
                };
            };
        }
        ///寻源名称及数值
        public static Dictionary<uint, string> InputSourceNames = new Dictionary<uint, string>();
        /// <summary>
        /// Source labels keyed by channel name and then by source value, so each channel offers
        /// only the sources listed for it. Like InputSourceNames, it is static and shared by every
        /// FrmALInput, and each full reload clears and refills it.
        /// </summary>
        public static Dictionary<string, Dictionary<uint, string>> ChanInputSourceNames = new Dictionary<string, Dictionary<uint, string>>();
        public static Dictionary<uint, string> NoiseNames = new Dictionary<uint, string>();
        /// <summary>
        /// DANTE指定模拟输入IN1~IN12,选定为直接连接时,自动切换到DANTE输入源
        /// </summary>
        public static List<string> DanteChannel = new List<string>();
        /// <summary>
        /// Names of channels that are not on the analog card; replaced with the same fixed list on
        /// every full reload.
        /// </summary>
        public static List<string> NotAnalogChannel = new List<string>();

        public Dictionary<string, ALInputControl> GainControlMap
        {
            get { return gainControlMap; }
            set { gainControlMap = value; }
        }
        /// <summary>
        /// OUT只有CK03使用,会将第1路Input切换到SW1,第2路Input切换到SW2
        /// </summary>
        public static List<uint> _48VMap = new List<uint>();

        /// <summary>
        /// Top Dante size index: 0, 1 or 2 when TOP_DANTE matches the 12-, 32- or 64-channel
        /// constant, and -1 until the first match. It is assigned only on a match, so a later
        /// reload with no match keeps the earlier value.
        /// </summary>
        public static int danteNum = -1;
        /// <summary>
        /// DSP model index: 0 for BD and 1 for CK or KP. It stays -1 until a DSP house with one of
        /// these models is seen, and like danteNum it otherwise keeps its last value.
        /// </summary>
        public static int dsNum = -1;
        /// <summary>
        /// Property wrappers over the eight XAML input controls. The reload code finds them by
        /// reflection under the name alIn plus a channel string, so those lookups depend on these
        /// exact names.
        /// </summary>
        public ALInputControl alIn0
        {
            get { return _alIn0; }
        }

        public ALInputControl alIn1
        {
            get { return _alIn1; }
        }

        public ALInputControl alIn2
        {
            get { return _alIn2; }
        }

        public ALInputControl alIn3
        {
            get { return _alIn3; }
        }

        public ALInputControl alIn4
        {
            get { return _alIn4; }
        }

        public ALInputControl alIn5
        {
            get { return _alIn5; }
        }

        public ALInputControl alIn6
        {
            get { return _alIn6; }
        }

        public ALInputControl alIn7
        {
            get { return _alIn7; }
        }
        /// <summary>
        /// Overridden with an empty body, so a change of input channel does nothing on this page.
        /// </summary>
        protected override void OnInChannelChanged()
        {
        }
        /// <summary>
        /// Recomputes danteNum and dsNum on every message. It then treats Connected and
        /// ParameterAll as a full reload and ParamLocal or ParamRemote as a single-parameter
        /// update. Several early returns inside the reload also skip Device.CloseWaiting at its
        /// end.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            // Maps the TOP_DANTE value to danteNum by comparing it with the 12-, 32- and
            // 64-channel constants; any other value leaves danteNum unchanged.
            if (JsonDevice.ProtDeviceData[ChanField.TOP_DANTE] != null)
                if (Convert.ToInt16(JsonDevice.ProtDeviceData[ChanField.TOP_DANTE] == null ? -1 : Convert.ToInt16(JsonDevice.ProtDeviceData[ChanField.TOP_DANTE])) == ChanField.TOP_DANTE_12)
                    danteNum = 0;
                else if (Convert.ToInt16(JsonDevice.ProtDeviceData[ChanField.TOP_DANTE] == null ? -1 : Convert.ToInt16(JsonDevice.ProtDeviceData[ChanField.TOP_DANTE])) == ChanField.TOP_DANTE_32)
                    danteNum = 1;
                else if (Convert.ToInt16(JsonDevice.ProtDeviceData[ChanField.TOP_DANTE] == null ? -1 : Convert.ToInt16(JsonDevice.ProtDeviceData[ChanField.TOP_DANTE])) == ChanField.TOP_DANTE_64)
                    danteNum = 2;
            // The DSP model is examined only when some house GUID starts with the DSP prefix.
            if (JsonDevice.Houses_Source != null)
                if (JsonDevice.Houses_Source.Find(x => x.GUID.StartsWith(HouseMark.HouseDsp)) != null)
                {
                    //DspQTModel(ModelFullName)等于BD,CK,KP代表8路，16路，16+32路
                    switch (JsonDevice.ProtDeviceData["DSP_QT_MODEL"])
                    {
                        case "BD":
                            dsNum = 0;
                            break;
                        case "CK":
                        case "KP":
                            dsNum = 1;
                            break;
                    }
                }

            if (mess == DevMess.ParameterAll || mess == DevMess.Connected)
            {
                #region Page.Connected
                if (mess == DevMess.ParameterAll || mess == DevMess.Connected)
                {
                    // NotAnalogChannel is always replaced with the same fixed list, while
                    // DanteChannel depends on TOP_DANTE. A value of 12 gives INA01 to INA12, 32
                    // adds IN13 to IN24, and any other non-null value gives IN/S01 to IN/S48; a
                    // null TOP_DANTE leaves DanteChannel as it was.
                    NotAnalogChannel = new List<string>()
                    {
                        "AVB1","AVB2","AVB3","AVB4","AVB5","AVB6","AVB7","AVB8","INA01","INA02","INA03","INA04","INA05","INA06","INA07","INA08","INA09","INA10","INA11","INA12",
                        "IN13","IN14","IN15","IN16","IN17","IN18","IN19","IN20","IN21","IN22","IN23","IN24",
                        "DS01","DS02","DS03","DS04","DS05","DS06","DS07","DS08","DS09","DS10","DS11","DS12","DS13","DS14","DS15","DS16","DS17","DS18","DS19","DS20","DS21","DS22","DS23","DS24",
                        "DS25", "DS26","DS27","DS28","DS29","DS30","DS31","DS32","DS33","DS34","DS35","DS36", "DS37", "DS38", "DS39", "DS40", "DS41","DS42","DS43", "DS44","DS45","DS46","DS47","DS48"
                    }; //不是模拟卡的通道
                    //-------------------------设置模拟音频源-------------------------------
                    if (JsonDevice.ProtDeviceData[ChanField.TOP_DANTE] != null)
                        if (Convert.ToInt16(JsonDevice.ProtDeviceData[ChanField.TOP_DANTE] ?? -1) == 12)
                            DanteChannel = new List<string>()
                            {"INA01","INA02","INA03","INA04","INA05","INA06","INA07","INA08","INA09","INA10","INA11","INA12"};
                        else if (Convert.ToInt16(JsonDevice.ProtDeviceData[ChanField.TOP_DANTE] ?? -1) == 32)
                            DanteChannel = new List<string>()
                            {"INA01","INA02","INA03","INA04","INA05","INA06","INA07","INA08","INA09","INA10","INA11","INA12","IN13","IN14","IN15",
                            "IN16","IN17","IN18","IN19","IN20","IN21","IN22","IN23","IN24"};
                        else
                            DanteChannel = new List<string>()
                            {"IN/S01","IN/S02","IN/S03","IN/S04","IN/S05","IN/S06","IN/S07","IN/S08","IN/S09","IN/S10","IN/S11","IN/S12","IN/S13","IN/S14","IN/S15","IN/S16",
                                "IN/S17","IN/S18","IN/S19","IN/S20","IN/S21","IN/S22","IN/S23","IN/S24","IN/S25","IN/S26","IN/S27","IN/S28","IN/S29","IN/S30","IN/S31","IN/S32",
                                "IN/S33","IN/S34","IN/S35","IN/S36","IN/S37","IN/S38","IN/S39","IN/S40","IN/S41","IN/S42","IN/S43","IN/S44","IN/S45","IN/S46","IN/S47","IN/S48"};
                    //-------------------------设置数字音频源-------------------------------
                    if (JsonDevice.Houses_Source != null)
                        if (JsonDevice.Houses_Source.Find(x => x.GUID.StartsWith(HouseMark.HouseDsp)) != null)
                        {
                            //DspQTModel(ModelFullName)等于BD,CK,KP代表8路，16路，16+32路
                            switch (JsonDevice.ProtDeviceData["DSP_QT_MODEL"])
                            {
                                // Same DSP model mapping as at the top of the handler, recomputed
                                // here before the source tables are built.
                                case "BD":
                                    dsNum = 0;
                                    break;
                                case "CK":
                                case "KP":
                                    dsNum = 1;
                                    break;
                            }
                        }
                    // The source tables depend on the device model. CK03 gets a fixed list of
                    // twelve sources, and entries only for OUT1 and OUT2, each limited to its own
                    // analog input plus the digital sources. Every other model gives the same
                    // source set to each channel in DanteChannel and NotAnalogChannel.
                    switch (JsonDevice.ProtDeviceData["UD_MODEL_NAME"])
                    {
                        case "CK03"://OUT路专用输出48V1,OUT48V2电源，断电时将连接借口INPUT的电源输出
                            InputSourceNames.ClearAndAddRang(new Dictionary<uint, string>()
                            {{0,$"{Local.Find("Analog")}1"},{1,$"{Local.Find("Analog")}2"},
                            {2,$"{Local.Find("Analog")}3"},{3,$"{Local.Find("Analog")}4"},
                            {4,$"{Local.Find("Analog")}5"},{5,$"{Local.Find("Analog")}6"},
                            {6,$"{Local.Find("Analog")}7"},{7,$"{Local.Find("Analog")}8"},
                            {8,$"{Local.Find("Dante")}"},{9,$"AVB"},{10,Local.Find("Dsp")},
                            {11,Local.Find("AESEBU")}});
                            ChanInputSourceNames.Clear();
                            ChanInputSourceNames.Add("OUT1", new Dictionary<uint, string>()
                            {{0,$"{Local.Find("Analog")}1"},{8,$"{Local.Find("Dante")}"},{9,$"AVB"},{10,Local.Find("Dsp")},
                            {11,Local.Find("AESEBU")}});
                            ChanInputSourceNames.Add("OUT2", new Dictionary<uint, string>()
                            {{1,$"{Local.Find("Analog")}2"},{8,$"{Local.Find("Dante")}"},{9,$"AVB"},{10,Local.Find("Dsp")},
                            {11,Local.Find("AESEBU")}});
                            _48VMap = new List<uint>()
                            {5,1,0,0};  //对应输入端的48V状态
                            break;
                        // Without a DSP (dsNum -1) only sources 0 and 1 exist; with a DSP, sources
                        // 2 and 3 are added. When a top Dante board is known (danteNum not -1),
                        // Dante (4) and AVB (5) are added to the global list: DanteChannel
                        // channels get Dante but not AVB, and NotAnalogChannel channels get both.
                        default://只连接正常信号并显示48V按钮
                            _48VMap = new List<uint>() {1,1,2,2,3,3,4,4,5,5,6,6,61,62,61,62};  //对应输入端的48V状态
                            if (dsNum != -1)
                            {
                                InputSourceNames.ClearAndAddRang(new Dictionary<uint, string>()
                                {{0,AnalogMic}, {1,Bus},{2,Dsp},{3,AESEBU}});
                                ChanInputSourceNames.Clear();
                                if (danteNum == -1)
                                    foreach (string s in DanteChannel.Concat(NotAnalogChannel))
                                        ChanInputSourceNames.Add(s, new Dictionary<uint, string>() { { 0, AnalogMic }, { 1, Bus }, { 2, Dsp }, { 3, AESEBU } });
                                else
                                {
                                    InputSourceNames.Add(4, Local.Find("Dante"));
                                    InputSourceNames.Add(5, "AVB");
                                    foreach (string s in DanteChannel)
                                        ChanInputSourceNames.Add(s, new Dictionary<uint, string>() { { 0, AnalogMic }, { 1, Bus }, { 2, Dsp }, { 3, AESEBU }, { 4, Local.Find("Dante") } });
                                    foreach (string s in NotAnalogChannel)
                                        ChanInputSourceNames.Add(s, new Dictionary<uint, string>() { { 0, AnalogMic }, { 1, Bus }, { 2, Dsp }, { 3, AESEBU }, { 4, Local.Find("Dante") }, { 5, "AVB" } });
                                }
                            }
                            else
                            {
                                InputSourceNames.ClearAndAddRang(new Dictionary<uint, string>()
                                {{0,AnalogMic}, {1,Bus}});
                                ChanInputSourceNames.Clear();
                                if (danteNum == -1)
                                    foreach (string s in DanteChannel.Concat(NotAnalogChannel))
                                        ChanInputSourceNames.Add(s, new Dictionary<uint, string>() { { 0, AnalogMic }, { 1, Bus } });
                                else
                                {
                                    InputSourceNames.Add(4, "Dante");
                                    InputSourceNames.Add(5, "AVB");
                                    foreach (string s in DanteChannel)
                                        ChanInputSourceNames.Add(s, new Dictionary<uint, string>() { { 0, AnalogMic }, { 1, Bus }, { 4, "Dante" } });
                                    foreach (string s in NotAnalogChannel)
                                        ChanInputSourceNames.Add(s, new Dictionary<uint, string>() { { 0, AnalogMic }, { 1, Bus }, { 4, "Dante" }, { 5, "AVB" } });
                                }
                            }

                            break;
                    }
                    // The input delay store is created from FileAlInDelay on first use; the
                    // channel binding below reads its plugs.
                    if (JsonDevice.AlInDelay == null) JsonDevice.AlInDelay = new SQlFileObject<ParamsGroups>(JsonDevice.FileAlInDelay);

                    if (mess == DevMess.Connected)
                    {
                        // Each input channel is bound on every Connected message. The control
                        // found by reflection as alIn plus the channel string receives its name,
                        // analog-input and output names, device model and GUID, and then Binding
                        // is called. GetProperty returns null for a missing name, so every
                        // NProt_AlIn entry needs a matching alIn property.
                        foreach (string chan in JsonDevice.NProt_AlIn)
                        {
                            ParamsDefine define = JsonDevice.PROT_AlIn.Find(item => item.chan == chan);
                            ALInputControl control = this.GetType().GetProperty("alIn" + chan).GetValue(this, null) as ALInputControl;
                            control.Name = chan;
                            control.analogIn.chan = "IN" + chan;
                            control.analogIn.inName = "IN" + chan;
                            control.outputName = "OUT" + chan;
                            control.analogIn.DeviceModel = this;
                            control.analogIn.DeviceGUID = JsonDevice.ProtDeviceData.UGUID;
                            control.analogIn.Binding();
                            // The DC bypass click toggles the stored value with (v + 1) % 2, so 0
                            // becomes 1 and 1 becomes 0. It writes the result through Json.SetData
                            // before saving the row; the cast to uint requires the column to hold
                            // a boxed uint.
                            control.DC_BypassClick = () =>
                            {
                                //取反
                                DataRow hpfBy = JsonDevice.SQL_GetRow(define.PortDefine.DC_BypassName);
                                hpfBy["Default Value"] = ((uint)hpfBy["Default Value"] + 1) % 2;
                                //发送
                                Json.SetData(define.PortDefine.DC_BypassName)[0] = hpfBy["Default Value"];
                                JsonDevice.SQL_Update(hpfBy);
                            };

                            //切换室后,若切回原室,无需触发事件,只需切换单位,否则都需要重设
                            if (JsonDevice.AlInDelay.Plugs.Find(d => d.chan == chan).PortDefine.DCName == control.FAL_DC.Name)
                                continue;

                            // A missing LoShe store returns from the whole handler. That leaves
                            // the remaining channels unbound and skips the gain setup, the digital
                            // wiring and Device.CloseWaiting.
                            if (JsonDevice.LoShe == null || JsonDevice.LoShe.Plugs == null) return;

                            // Records the control's FAL_DC name on the channel's LoShe plug;
                            // FreqEmpty uses that name as the key for its system-word lookup.
                            JsonDevice.LoShe.Plugs.Find(d => d.chan == chan).PortDefine.DCName = control.FAL_DC.Name;
                            // FreqEmpty takes the channel's DC_inverted flag from the LoShe
                            // checked list, inverts it, writes it to DC_invertedName and marks the
                            // data dirty. Both branches end with the flag inverted; they differ
                            // only in whether the looked-up word equals DC_WORD_SHORT.
                            control.FreqEmpty = () =>
                            {
                                //找对应通道的Lo_Shel操作列表
                                Dictionary<string, bool> checkedList = JsonDevice.LoShe.Plugs.Find(d => d.chan == chan).GetCheckedValue<ParamsDefine>(d => d.DC_inverted, JsonDevice.PROT_AlIn);
                                // Single quotes in the stored name are doubled so the name stays
                                // one SQL string literal in the Key filter; for example, a'b
                                // becomes a''b.
                                string dcName = JsonDevice.SQL_FindOneWhere<string>(JsonDevice.FileSysWord, "Parameter", ($"Key = '{JsonDevice.LoShe.Plugs.Find(d => d.chan == chan).PortDefine.DCName?.Replace("'", "''")}'"));
                                if (dcName == ChanField.DC_WORD_SHORT)
                                {
                                    if (checkedList[chan])
                                    {
                                        //若打开开关执行此段代码(开相位EVENT)
                                        checkedList[chan] = false;
                                    }
                                    else
                                    {
                                        //若关闭开关执行此段代码
                                        checkedList[chan] = true;
                                    }
                                    JsonDevice.SetData(JsonDevice.LoShe.Plugs.Find(d => d.chan == chan).PortDefine.DC_invertedName)[0] = checkedList[chan];
                                    Json.DirectDirty();
                                }
                                else
                                {
                                    if (checkedList[chan] == true)
                                    {
                                        //若第二次点击则关闭开关
                                        checkedList[chan] = false;
                                        JsonDevice.SetData(JsonDevice.LoShe.Plugs.Find(d => d.chan == chan).PortDefine.DC_invertedName)[0] = checkedList[chan];
                                        Json.DirectDirty();
                                    }
                                    else
                                    {
                                        //若第一次点击则打开相位开关
                                        checkedList[chan] = true;
                                        JsonDevice.SetData(JsonDevice.LoShe.Plugs.Find(d => d.chan == chan).PortDefine.DC_invertedName)[0] = checkedList[chan];
                                        Json.DirectDirty();
                                    }
                                }
                            }; //FreqEmpty

                        }
                    }//mess==DevMess.Connected
                    #region 设置模拟输入gain
                    if (mess == DevMess.Connected || mess == DevMess.ParameterAll)
                    {
                        // Unregistered units stop here, skipping the settings push, the digital
                        // wiring and Device.CloseWaiting.
                        if (!CUnitList.Exist(JsonDevice.ProtDeviceData.GUID, out _))
                            return;
                        #region Page.Connected.SetControl_IN
                        ALInputControl con;
                        ParamsDefine define;
                        ParamsDefine gDefine;
                        double unityGain;

                        // Dante input data is saved before the controls are reset from the stored
                        // values.
                        DanteSaveAlInput();
                        foreach (string chan in JsonDevice.NProt_AlIn)
                        {
                            // For each input channel, the gain slider, the compressor (soft knee,
                            // ratio, attack, release, threshold, enable), the noise gate and the
                            // gain relative to UnityGain are set from the channel's PROT_AlIn
                            // definition and FAL_Gain.
                            con = this.GetType().GetProperty("alIn" + chan).GetValue(this, null) as ALInputControl;
                            define = JsonDevice.PROT_AlIn.Find(d => d.chan == chan);
                            gDefine = JsonDevice.PROT_AlOut.Find(d => d.chan == chan);
                            //reset
                            con.ResetSlider(JsonDevice.FAL_Gain[define.chan], mess);
                            con.SetSoftKnee(define.softKnee);
                            con.SetCompresion(define.ratio);
                            con.SetAttack(define.attack);
                            con.SetRelease(define.release);
                            con.SetAtttack(define.threshold);
                            con.SetSoftCompression(define.enable);                            //压缩限制器
                            con.SetSoftGateExpander(define.gateEnable);                        //噪声门
                            con.SetThreshold(define.threshold);
                            unityGain = JsonDevice.FAL_GainRange["UnityGain"];
                            con.SetGain((double)JsonDevice.FAL_Gain[define.chan], unityGain);
                            string[] noisegates = new string[] { define.threshold, define.attack, define.hold, define.decay, define.range };
                            con.SetNoiseGate(define.gateEnable, noisegates);     //噪声门控件的数值设置

                            // On top-Dante units every Dante page resets its analog-input
                            // defaults; the mute buttons are refreshed as well. Both happen once
                            // per channel.
                            if (topDante)
                                Device.FindDevicePages<FrmDante>().ForEach(frm =>
                                frm.SetAlInDefault());
                            ResetButton();
                        }

                        #region initial to gain 位置不同,分别存放 例：firware1.80 CK-02 （topDante==true） normal: gain ,topDante:output_gain and input_gain
                        // Used only for units with a top Dante board while topDante is false. Each
                        // Dante page whose analogInputGain field is still null gets this
                        // zero-filled array for both gain fields, and the setting parameters 00
                        // and 01 of bank 1 are set to 0.
                        int[] gains = new int[2];
                        CUnit connectedUnit = CUnitList.FindUnitByID(CurrentSelectID);
                        if (connectedUnit.TopDante != ChanField.TOP_DANTE_N && (topDante) == false)
                        {
                            Device.FindDevicePages<FrmDante>().ForEach(page =>
                            {
                                if (page.GetType().GetField("analogInputGain").GetValue(page) == null)
                                {
                                    page.analogInputGain = gains;//有的模式没这两个参数直接覆盖
                                    page.analogOutputGain = gains;
                                    for (int i = 0; i < gains.Length; i++)
                                    {
                                        // i.ToString("00") gives the two-digit names 00 and 01 for
                                        // the two gain entries.
                                        string paramName = PString.NormalParameter(DeviceGUID, "setting", i.ToString("00"),
                                            HouseMark.HouseDante, "banks", "1");
                                        JsonDevice.SetData(paramName)[0] = 0;
                                    }
                                }
                            });
                        }
                        #endregion
                        #endregion
                    }
                    #endregion
                    #region 设置数字信号,因为顶部DANTE需要通过数字信号来显示信息
                    // The digital outputs are wired only when a FrmDigital page exists; otherwise
                    // the handler returns before Device.CloseWaiting.
                    if (mess == DevMess.Connected || mess == DevMess.ParameterAll)
                    {
                        if (Device.FindDevicePage<FrmDigital>() == null)
                            return;
                        // Each OasOutChannels entry names a public DigitalControl field on
                        // FrmDigital. For source values, channel "1" maps to OUT1 and every other
                        // channel to OUT2.
                        foreach (string chan in JsonDevice.OasOutChannels)
                        {
                            DigitalControl channelcontrol = (Device.FindDevicePage<FrmDigital>() as FrmDigital).GetType().GetField(chan)?.GetValue(Device.FindDevicePage<FrmDigital>()) as DigitalControl;
                            channelcontrol.DeviceGUID = JsonDevice.ProtDeviceData.UGUID;
                            channelcontrol.DeviceModel = this;
                            channelcontrol.analogIn.DeviceGUID = JsonDevice.ProtDeviceData.UGUID;
                            channelcontrol.analogIn.DeviceModel = this;
                            channelcontrol.SetSource(chan, Convert.ToUInt32(JsonDevice.Fal_Source[chan == "1" ? "OUT1" : "OUT2"]));
                            channelcontrol.analogIn.chan = "OUT" + chan;
                            // Checking the paired-digital button sends SetDigital with 1, and
                            // unchecking it sends 0.
                            channelcontrol.btnPairedDigital.Click += delegate (object sender, RoutedEventArgs e)
                            {
                                if (channelcontrol.btnPairedDigital.IsChecked == true)
                                    channelcontrol.SetDigital(chan, 1);
                                else
                                    channelcontrol.SetDigital(chan, 0);
                            };
                            // When the digital control reports a new source, it is stored in
                            // FrmDigital's alIn field for this channel. The current Fal_Source
                            // value for OUT1 or OUT2 is then written again through SetSource.
                            channelcontrol.BindSource((s) =>
                            {
                                if (Device.FindDevicePage<FrmDigital>() == null)
                                    return;
                                Device.FindDevicePage<FrmDigital>().GetType().GetField("alIn" + chan)?.SetValue(Device.FindDevicePage<FrmDigital>(), s);
                                this.SetSource(chan == "1" ? "OUT1" : "OUT2", Convert.ToUInt32(JsonDevice.Fal_Source[chan == "1" ? "OUT1" : "OUT2"]));
                            });

                        }
                    }

                    #endregion
                    // Closes the waiting indicator once the reload finishes without an early
                    // return.
                    Device.CloseWaiting();
                }
                #endregion
            }
            else if (mess == DevMess.ParamLocal || mess == DevMess.ParamRemote)
            {
                if (!PString.IsParameter(guid))
                    return;
                // Parameters whose DName has no input control are ignored, and so is every
                // parameter until GainControlMap is set.
                if (gainControlMap == null || gainControlMap.TryGetValue(ParameterGroup.Parse(guid).DName, out ALInputControl gainControl) == false)
                    return;
                ParameterGroup paramGroup = ParameterGroup.Parse(guid);
                //从数组中找到第i个数，第j个值，它的格式是按照通道来的，而不是实际的数值
                ParamsPoints pointsOut, pointsIn;
                byte[] des;
                //虽然音频从字符串转换后是一个二进制的字符串。但可以使用Bytes[i]使用hex字符串指代,格式化为X2是2个16进制数,X4是4个16进制
                switch (paramGroup.Code)
                {
                    // Select messages pick the combo entry that matches the received value.
                    case ParamCode.Select:
                        gainControl.FindComboItem(dr[guid].ToString());
                        break;
                    // The three point values are placed in reverse order, so des[1] is hAll[1],
                    // and bit 0x40 of it is the mute flag. For example, hAll[1] = 0x45 gives 0x45
                    // & 0x40 = 0x40, so the channel shows muted and its gain is not updated; gain
                    // is applied only while unmuted.
                    case ParamCode.AlOutGain:   //控制按钮和数值
                        pointsIn = new ParamsPoints(CalculateType.ALOut_Gain, null, ParamCode.AlInGain);
                        uint[] hAll = JsonDevice.PointsToArray(guid, pointsIn);
                        des = new byte[] { (byte)hAll[2], (byte)hAll[1], (byte)hAll[0] };
                        gainControl.MuteButton.IsChecked = (des[1] & 64) == 64;
                        if (gainControl.MuteButton.IsChecked == false)
                        {
                            gainControl.SetGain(Convert.ToDouble(dr[guid]), JsonDevice.FAL_GainRange["UnityGain"]);
                        }
                        break;
                    // Input gain messages only update the mute button from the same 0x40 bit; the
                    // gain value itself is not applied.
                    case ParamCode.AlInGain:
                        pointsOut = new ParamsPoints(CalculateType.ALOut_Gain, null, ParamCode.AlOutGain);
                        uint[] hAll2 = JsonDevice.PointsToArray(guid, pointsOut, CalculateType.ALIn_Gain);
                        des = new byte[] { (byte)hAll2[2], (byte)hAll2[1], (byte)hAll2[0] };
                        if ((des[1] & 64) != 64)
                            gainControl.MuteButton.IsChecked = false;
                        else
                            gainControl.MuteButton.IsChecked = true;
                        break;
                    // Any other code reloads every gain slider, except on top-Dante units.
                    default:
                        if (!topDante)
                            ResetSlider();
                        break;
                }
            }
        }
        #region method
        /// <summary>
        /// Gives each of the eight controls a default DName, 01 to 08, when none is set; a name set
        /// elsewhere is kept. On units without a top Dante board it then reads mute state and lock
        /// state from the stored parameters.
        /// </summary>
        internal void ResetButton()
        {
            if (alIn0.DName == null)
                alIn0.DName = "01";
            if (alIn1.DName == null)
                alIn1.DName = "02";
            if (alIn2.DName == null)
                alIn2.DName = "03";
            if (alIn3.DName == null)
                alIn3.DName = "04";
            if (alIn4.DName == null)
                alIn4.DName = "05";
            if (alIn5.DName == null)
                alIn5.DName = "06";
            if (alIn6.DName == null)
                alIn6.DName = "07";
            if (alIn7.DName == null)
                alIn7.DName = "08";
            if (!topDante)
            {
                // For each points type, a mute button is checked when the stored value has all
                // bits of that type's Convert mask set; for example, mask 0x40 with value 0xC5
                // gives checked. Every type writes the same eight buttons, so the last entry in
                // ParamsPointsList decides their final state.
                foreach (KeyValuePair<string, ParamsPoints> kvType in ParamsPointsList)
                {
                    DataRow rowAlIn = JsonDevice.SQL_GetRow(PString.CreatePoint(DeviceGUID, kvType.Value, "1").ToString(), -1, "01");
                    alIn0.MuteButton.IsChecked = (Convert.ToUInt32(rowAlIn["Default Value"]) & kvType.Value.Convert) == kvType.Value.Convert;
                    DataRow rowAlIn1 = JsonDevice.SQL_GetRow(PString.CreatePoint(DeviceGUID, kvType.Value, "2").ToString(), -1, "02");
                    alIn1.MuteButton.IsChecked = (Convert.ToUInt32(rowAlIn1["Default Value"]) & kvType.Value.Convert) == kvType.Value.Convert;
                    DataRow rowAlIn2 = JsonDevice.SQL_GetRow(PString.CreatePoint(DeviceGUID, kvType.Value, "3").ToString(), -1, "03");
                    alIn2.MuteButton.IsChecked = (Convert.ToUInt32(rowAlIn2["Default Value"]) & kvType.Value.Convert) == kvType.Value.Convert;
                    DataRow rowAlIn3 = JsonDevice.SQL_GetRow(PString.CreatePoint(DeviceGUID, kvType.Value, "4").ToString(), -1, "04");
                    alIn3.MuteButton.IsChecked = (Convert.ToUInt32(rowAlIn3["Default Value"]) & kvType.Value.Convert) == kvType.Value.Convert;
                    DataRow rowAlIn4 = JsonDevice.SQL_GetRow(PString.CreatePoint(DeviceGUID, kvType.Value, "5").ToString(), -1, "05");
                    alIn4.MuteButton.IsChecked = (Convert.ToUInt32(rowAlIn4["Default Value"]) & kvType.Value.Convert) == kvType.Value.Convert;
                    DataRow rowAlIn5 = JsonDevice.SQL_GetRow(PString.CreatePoint(DeviceGUID, kvType.Value, "6").ToString(), -1, "06");
                    alIn5.MuteButton.IsChecked = (Convert.ToUInt32(rowAlIn5["Default Value"]) & kvType.Value.Convert) == kvType.Value.Convert;
                    DataRow rowAlIn6 = JsonDevice.SQL_GetRow(PString.CreatePoint(DeviceGUID, kvType.Value, "7").ToString(), -1, "07");
                    alIn6.MuteButton.IsChecked = (Convert.ToUInt32(rowAlIn6["Default Value"]) & kvType.Value.Convert) == kvType.Value.Convert;
                    DataRow rowAlIn7 = JsonDevice.SQL_GetRow(PString.CreatePoint(DeviceGUID, kvType.Value, "8").ToString(), -1, "08");
                    alIn7.MuteButton.IsChecked = (Convert.ToUInt32(rowAlIn7["Default Value"]) & kvType.Value.Convert) == kvType.Value.Convert;
                }
                // Each mute button is enabled according to CheckLock on the ALIn_Gain lock of its
                // channel number, 1 to 8.
                alIn0.MuteButton.IsEnabled = Json.CheckLock(PString.CreateLock(DeviceGUID, CalculateType.ALIn_Gain.ParamName, "1").ToString());
                alIn1.MuteButton.IsEnabled = Json.CheckLock(PString.CreateLock(DeviceGUID, CalculateType.ALIn_Gain.ParamName, "2").ToString());
                alIn2.MuteButton.IsEnabled = Json.CheckLock(PString.CreateLock(DeviceGUID, CalculateType.ALIn_Gain.ParamName, "3").ToString());
                alIn3.MuteButton.IsEnabled = Json.CheckLock(PString.CreateLock(DeviceGUID, CalculateType.ALIn_Gain.ParamName, "4").ToString());
                alIn4.MuteButton.IsEnabled = Json.CheckLock(PString.CreateLock(DeviceGUID, CalculateType.ALIn_Gain.ParamName, "5").ToString());
                alIn5.MuteButton.IsEnabled = Json.CheckLock(PString.CreateLock(DeviceGUID, CalculateType.ALIn_Gain.ParamName, "6").ToString());
                alIn6.MuteButton.IsEnabled = Json.CheckLock(PString.CreateLock(DeviceGUID, CalculateType.ALIn_Gain.ParamName, "7").ToString());
                alIn7.MuteButton.IsEnabled = Json.CheckLock(PString.CreateLock(DeviceGUID, CalculateType.ALIn_Gain.ParamName, "8").ToString());
            }
        }
        /// <summary>
        /// 设置灵敏度Level
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="idx"></param>
        internal void SetSenseLevel(string chan, int idx)
        {
            switch (idx)
            {
                case 1:
                    this.OnSenseChange(chan, "20");
                    break;
                case 0:
                    this.OnSenseChange(chan, "10");
                    break;
                case -1:
                    this.OnSenseChange(chan, "0");
                    break;
            }
        }
        /// <summary>
        /// 重设控制增益的滑块
        /// </summary>
        internal void ResetSlider()
        {
            foreach (ParamsDefine define in JsonDevice.PROT_AlIn)
            {
                if (!JsonDevice.NProt_AlIn.Contains(define.chan))
                    continue;

                Device.FindDevicePage<FrmALInput>().GainControlMap[define.chan].ResetSlider(JsonDevice.FAL_Gain[define.chan]);
            }
        }
        /// <summary>
        /// Selects in comSource the item whose DataContext string matches the channel's source.
        /// OUT1 and OUT2 ask the remote-device entry for the current model and IN channels ask the
        /// OTHERS entry, both passing boxChange so the matching item is picked. Other OUT names do
        /// nothing, and all remaining channels are matched against comSource.DataContext directly;
        /// with no match the selection is left unchanged.
        /// </summary>
        internal void FindComboItem(string chan, MyComboBox comSource)
        {
            SourceChange boxChange = (sql) =>
            {
                foreach (MyComboBoxItem it in comSource.Items)
                {
                    if (it.DataContext as string == sql)
                    {
                        comSource.SelectedItem = it;
                        break;
                    }
                }
            };

            // OUT is tested before IN, so OUT names never reach the IN branch.
            if (chan.StartsWith("OUT"))
            {
                switch (chan)
                {
                    case "OUT1":
                        AlRemoteDevice[JsonDevice.ProtDeviceData["UD_MODEL_NAME"]].SetSource(chan, comSource.DataContext, boxChange);
                        break;
                    case "OUT2":
                        AlRemoteDevice[JsonDevice.ProtDeviceData["UD_MODEL_NAME"]].SetSource(chan, comSource.DataContext, boxChange);
                        break;
                }
            }
            else if (chan.StartsWith("IN"))
                AlRemoteDevice["OTHERS"].SetSource(chan, comSource.DataContext, boxChange);
            else
            {
                foreach (MyComboBoxItem it in comSource.Items)
                {
                    if (it.DataContext as string == comSource.DataContext)
                    {
                        comSource.SelectedItem = it;
                        break;
                    }
                }
            }
        }
        #region 调用数据库设置
        /// <summary>
        /// Writes the control mode of the channel's digital control as its phantom-power value,
        /// then mirrors it for models that pair channels. For a null model or CK02, channel 2 is
        /// copied to 3 and any other channel to 2; for CK03, 1 is copied to 2 and 3, and 2 to 1 and
        /// 4. Other models write only the channel itself.
        /// </summary>
        internal void SetDigital(string chan, int dgt)
        {
            // The DigitalControl is a public field, named by the channel string, on the device
            // model's type.
            DigitalControl gainControl = JsonDevice.ProtDeviceData.UModel.GetField(chan).GetValue(JsonDevice.ProtDeviceData.UModel) as DigitalControl;
            string param;
            param = CreateName(chan, CalculateType.PHANTOM_POWER, DgtInit.DgtIn(dgt));
            ParameterGroup.Parse(param);
            JsonDevice.SetData(param)[0] = (uint)gainControl.ControlMode;

            switch (JsonDevice.ProtDeviceData["UD_MODEL_NAME"])
            {
                default:
                    break;
                case null:
                case "CK02":
                    JsonDevice.SetData(CreateName("2" == chan ? "3" : "2", CalculateType.PHANTOM_POWER))[0] = (uint)gainControl.ControlMode;
                    break;
                case "CK03":
                    switch (chan)
                    {
                        case "1":
                            JsonDevice.SetData(CreateName("2", CalculateType.PHANTOM_POWER))[0] = (uint)gainControl.ControlMode;
                            JsonDevice.SetData(CreateName("3", CalculateType.PHANTOM_POWER))[0] = (uint)gainControl.ControlMode;
                            break;
                        case "2":
                            JsonDevice.SetData(CreateName("1", CalculateType.PHANTOM_POWER))[0] = (uint)gainControl.ControlMode;
                            JsonDevice.SetData(CreateName("4", CalculateType.PHANTOM_POWER))[0] = (uint)gainControl.ControlMode;
                            break;
                    }

                    break;
            }
        }
        /// <summary>
        /// 设置模拟输入源(Cloud Config)
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="mode"></param>
        internal void SetSource(string chan, uint mode)
        {
            Models.ProtDevice proDevice = JsonDevice.ProtDeviceData;
            DigitalControl gainControl = proDevice.UModel.GetField(chan).GetValue(proDevice.UModel) as DigitalControl;
            string param;
            param = CreateName(chan, CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
            ParameterGroup.Parse(param);
            JsonDevice.SetData(param)[0] = mode;

            switch (proDevice["UD_MODEL_NAME"])
            {
                default:
                    break;
                case null:
                    if (mode != 0)
                        return;
                    if (chan.StartsWith("OUT"))   //OUT1不需要同步
                        return;
                    param = CreateName(InName + chan, CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                    ParameterGroup.Parse(param);
                    JsonDevice.SetData(param)[0] = 0;
                    break;
                case "CK02":
                    if (chan.StartsWith("OUT"))
                        switch (chan)
                        {
                            case "IN1":
                                JsonDevice.SetData(CreateName("2", CalculateType.AL_INPUT_SRC, DgtInit.InSrc))[0] = (uint)gainControl.ControlMode;
                                break;
                            case "IN2":
                                JsonDevice.SetData(CreateName("3", CalculateType.AL_INPUT_SRC, DgtInit.InSrc))[0] = (uint)gainControl.ControlMode;
                                break;
                        }
                    else
                    {
                        // Input channels whose PROT_AlIn DStatusName is IN1 or IN2 copy the
                        // control mode to the source of OUT1 or OUT2.
                        switch (proDevice.PROT_AlIn.Find(o => o.chan == chan).DStatusName)
                        {
                            case "IN1":
                                JsonDevice.SetData(CreateName("OUT1", CalculateType.AL_INPUT_SRC, DgtInit.InSrc))[0] = (uint)gainControl.ControlMode;
                                break;
                            case "IN2":
                                JsonDevice.SetData(CreateName("OUT2", CalculateType.AL_INPUT_SRC, DgtInit.InSrc))[0] = (uint)gainControl.ControlMode;
                                break;
                        }
                    }
                    break;
                case "CK03":
                    switch (chan)
                    {
                        // OUT1 and OUT2 return here; their own source value was already written
                        // above.
                        case "OUT1":    //OUT1不需要发送
                        case "OUT2":
                            return;
                        case "IN1":
                        case "IN2":
                        case "IN3":
                        case "IN4":
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Requests source values from the device after a channel change; nothing is written. A
        /// null device UGUID stops it immediately.
        /// </summary>
        private void InputSourceChange(string chans, RoutedEventArgs e)
        {
            if (JsonDevice.ProtDeviceData.UGUID == null)    //for test
                return;
            switch (JsonDevice.ProtDeviceData["UD_MODEL_NAME"])
            {
                default:
                    // Other models ignore chans and request the Select parameter of every input
                    // whose DStatusName starts with the analog-input or the Dante house prefix.
                    foreach (ParamsDefine define in JsonDevice.PROT_AlIn)
                    {
                        if (define.DStatusName != null && (define.DStatusName.StartsWith(HouseMark.HouseAnalogInput) || define.DStatusName.StartsWith(HouseMark.HouseDante)))
                        {
                            string param = ParameterGroup.CreateParam(DeviceID, define.DStatusName, ParamCode.Select);
                            DevClient.GetParamValue(param);
                        }
                    }
                    break;
                case null:
                case "CK02":
                    if (chans.StartsWith("OUT"))
                        switch (chans)
                        {
                            case "IN1":
                                string param1 = CreateName("OUT1", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param1);
                                param1 = CreateName("2", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param1);
                                break;
                            case "IN2":
                                string param2 = CreateName("OUT2", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param2);
                                param2 = CreateName("3", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param2);
                                break;
                        }
                    else
                    {
                        // Non-OUT channels request their InName-prefixed source, then OUT1 or OUT2
                        // when their PROT_AlIn DStatusName is IN1 or IN2.
                        string nextParam = CreateName(InName + chans, CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                        DevClient.GetParamValue(nextParam);
                        switch (JsonDevice.PROT_AlIn.Find(o => o.chan == chans).DStatusName)
                        {
                            case "IN1":
                                string param1 = CreateName("OUT1", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param1);
                                break;
                            case "IN2":
                                string param2 = CreateName("OUT2", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param2);
                                break;
                        }
                    }
                    break;
                case "CK03":   //OUT1,OUT2发送至inputgainIN24
                    if (chans.StartsWith("OUT"))
                        switch (chans)
                        {
                            case "IN1":
                                string param1 = CreateName("OUT1", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param1);
                                param1 = CreateName("IN24", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param1);
                                break;
                            case "IN2":
                                string param2 = CreateName("OUT2", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param2);
                                param2 = CreateName("IN24", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(param2);
                                break;
                        }
                    else
                    {
                        // CK03 pairs by channel string: after the channel's own source, channel 1
                        // also requests OUT1 and channel 2 requests OUT2.
                        string nextParam = CreateName(InName + chans, CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                        DevClient.GetParamValue(nextParam);
                        switch (chans)
                        {
                            case "1":
                                string nextParam1 = CreateName("OUT1", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(nextParam1);
                                break;
                            case "2":
                                string nextParam2 = CreateName("OUT2", CalculateType.AL_INPUT_SRC, DgtInit.InSrc);
                                DevClient.GetParamValue(nextParam2);
                                break;
                        }
                    }
                    break;
            }
        }

        #endregion
        #endregion
    }
}
