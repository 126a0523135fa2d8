/*
 * Shows and edits the delay of every analog input and output channel, each held by an
 * ALDelayControl in inMap or outMap under its channel key. A full reload (Connected or
 * ParameterAll) reads delay values from the Dante, DSP or input pages or from stored parameters
 * and pushes them into the controls. On Connected it also refreshes the related Dante, input,
 * digital and DSP-output pages. A single remote parameter adjusts one control, while a user edit
 * raises DelayChanged, which writes the value back in the page unit and copies it to the Dante
 * page. Controls hold their delays in ms; the ms, cm or ft choice is converted at 34 cm per ms and
 * 30.48 cm per ft and is shared through FrmCommon.TimeUnit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevOperate;
using System.Data;
using AppControl;
using WpfApp.Control;
namespace WpfApp.Form
{
    /// <summary>
    /// FrmALDelay.xaml 的交互逻辑
    /// </summary>
    public partial class FrmALDelay : FrmBase
    {
        private byte defInBypass;
        private float defInTime;
        private byte defOutBypass;
        private float defOutTime;
        /// <summary>
        /// Delay controls keyed by channel name, built once in the constructor from the AlInDelay
        /// and AlOutDelay plugs; remote parameters, DelayChanged and the button handlers all find
        /// controls through these keys, and Dictionary.Add throws if two plugs share a chan.
        /// </summary>
        Dictionary<string, ALDelayControl> inMap, outMap;

        /// <summary>
        /// Read-only aliases for the XAML-named elements of this page.
        /// </summary>
        private MyGrid myGrid { get { return _myGrid; } }
        private Grid grd { get { return _grd; } }
        private Grid grdDelay { get { return _grdDelay; } }
        private MyBothScrollViewer msvDelay { get { return _msvDelay; } }
        private SelectableButton btnMs { get { return _btnMs; } }
        private SelectableButton btnCm { get { return _btnCm; } }
        private SelectableButton btnFt { get { return _btnFt; } }
        private SelectableButton btnRefreshInAll { get { return _btnRefreshInAll; } }
        private SelectableButton btnRefreshOutAll { get { return _btnRefreshOutAll; } }
        private SelectableButton btnMuteInAll { get { return _btnMuteInAll; } }
        private SelectableButton btnMuteOutAll { get { return _btnMuteOutAll; } }

        /// <summary>
        /// Public aliases for the sixteen input (0 to 15) and sixteen output (0 to 15) delay
        /// controls declared in the XAML.
        /// </summary>
        public ALDelayControl alIn0 { get { return _alIn0; } }
        public ALDelayControl alIn1 { get { return _alIn1; } }
        public ALDelayControl alIn2 { get { return _alIn2; } }
        public ALDelayControl alIn3 { get { return _alIn3; } }
        public ALDelayControl alIn4 { get { return _alIn4; } }
        public ALDelayControl alIn5 { get { return _alIn5; } }
        public ALDelayControl alIn6 { get { return _alIn6; } }
        public ALDelayControl alIn7 { get { return _alIn7; } }
        public ALDelayControl alIn8 { get { return _alIn8; } }
        public ALDelayControl alIn9 { get { return _alIn9; } }
        public ALDelayControl alIn10 { get { return _alIn10; } }
        public ALDelayControl alIn11 { get { return _alIn11; } }
        public ALDelayControl alIn12 { get { return _alIn12; } }
        public ALDelayControl alIn13 { get { return _alIn13; } }
        public ALDelayControl alIn14 { get { return _alIn14; } }
        public ALDelayControl alIn15 { get { return _alIn15; } }
        public ALDelayControl alOut0 { get { return _alOut0; } }
        public ALDelayControl alOut1 { get { return _alOut1; } }
        public ALDelayControl alOut2 { get { return _alOut2; } }
        public ALDelayControl alOut3 { get { return _alOut3; } }
        public ALDelayControl alOut4 { get { return _alOut4; } }
        public ALDelayControl alOut5 { get { return _alOut5; } }
        public ALDelayControl alOut6 { get { return _alOut6; } }
        public ALDelayControl alOut7 { get { return _alOut7; } }
        public ALDelayControl alOut8 { get { return _alOut8; } }
        public ALDelayControl alOut9 { get { return _alOut9; } }
        public ALDelayControl alOut10 { get { return _alOut10; } }
        public ALDelayControl alOut11 { get { return _alOut11; } }
        public ALDelayControl alOut12 { get { return _alOut12; } }
        public ALDelayControl alOut13 { get { return _alOut13; } }
        public ALDelayControl alOut14 { get { return _alOut14; } }
        public ALDelayControl alOut15 { get { return _alOut15; } }

        /// <summary>
        /// InitializeComponent has to run before the loops, because each new control receives Unit,
        /// which reads the checked state of btnMs and btnCm. Every control is subscribed to
        /// DelayChanged, so an edit in any of them is written back through that one handler with
        /// its channel key.
        /// </summary>
        public FrmALDelay()
        {
            InitializeComponent();
            _cHost = new PageHost<ClassModelDevice>(this);
            inMap = new Dictionary<string, ALDelayControl>();
            outMap = new Dictionary<string, ALDelayControl>();
            foreach (ParamsDefine d in JsonDevice.AlInDelay.Plugs)
            {
                ALDelayControl contorl = new ALDelayControl(DELAY_PROL.ALINDELAY, d, Unit);
                contorl.DelayChanged += DelayChanged;
                inMap.Add(d.chan, contorl);
            }
            foreach (ParamsDefine d in JsonDevice.AlOutDelay.Plugs)
            {
                ALDelayControl contorl = new ALDelayControl(DELAY_PROL.ALOUTDELAY, d, Unit);
                contorl.DelayChanged += DelayChanged;
                outMap.Add(d.chan, contorl);
            }
        }
        /// <summary>
        /// Chooses by button order: ms when btnMs is checked, otherwise cm when btnCm is checked,
        /// otherwise ft, which is also the result when no button is checked.
        /// </summary>
        public String Unit
        {
            get { return btnMs.IsChecked == true ? "ms" : (btnCm.IsChecked == true ? "cm" : "ft"); }
        }
        public event Action<FrmALDelay> PopWindow;
        /// <summary>
        /// Starts true, is set to false at the start of the full reload below and back to true
        /// after the waiting indicator closes, so it is false only while that reload runs.
        /// </summary>
        public bool IsMax { get; set; } = true;
        /// <summary>
        /// Handles two kinds of message. Connected and ParameterAll rebuild every delay and, on
        /// Connected only, refresh related pages; ParamRemote updates one delay control from a
        /// single parameter. Other messages are ignored.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            if (mess == DevMess.ParameterAll || mess == DevMess.Connected)
            {
                bool hasDanteVirtual = false, hasDsp = false;
                // Without a registered unit for this device the handler stops here, before IsMax
                // is cleared and before the waiting indicator is closed.
                if (!CUnitList.Exist(JsonDevice.ProtDeviceData.GUID, out CUnit unit))
                    return;
                // Every unit recomputes the enabled and disabled channel lists. Units with a top
                // Dante board, or user-class units without DSP firmware, take their delays from
                // ResetSlider; every other unit only reapplies the shared unit.
                EnChannels = Json.EnableNum(JsonDevice.NProt_AlIn);
                DeChannels = Json.DisableNum(JsonDevice.NProt_AlIn);
                EnDChannels = ChanHelper.DNameList(EnChannels);
                DeDChannels = ChanHelper.DNameList(DeChannels);
                if (unit.TopDante != ChanField.TOP_DANTE_N || (unit.Clas == ClassMode.USER && unit.HasDspFw == false))
                    ResetSlider(dr, mess, Unit);
                else
                    ResetSmallDelay();

                #region 初始化界面

                IsMax = false;
                // Both flags stay false when Houses_Source is null; otherwise they tell whether
                // any house GUID starts with the Dante-virtual or the DSP prefix.
                if (JsonDevice.Houses_Source != null)
                    hasDanteVirtual = JsonDevice.Houses_Source.Find(x => x.GUID.StartsWith(HouseMark.HouseDanteVirtual)) != null;
                if (JsonDevice.Houses_Source != null)
                    hasDsp = JsonDevice.Houses_Source.Find(x => x.GUID.StartsWith(HouseMark.HouseDsp)) != null;
                // Only Connected has a case, so a ParameterAll message reloads the delays above
                // but skips the page refreshes below and goes straight to closing the waiting
                // indicator.
                switch (mess)
                {
                    case DevMess.Connected:
                        //-------------------------AL IN=============================================
                        if (hasDanteVirtual == true)
                        {
                            // For each Dante page, alIn0 is reset with a fixed channel list, then
                            // fields channel12 to channel31 and avb1 to avb8 are fetched by
                            // reflection and reset. GetField without binding flags finds only
                            // public instance fields, so these names must exist as public fields
                            // on FrmDante.
                            Device.FindDevicePages<FrmDante>()
                            .ForEach(page =>
                            {
                                page.alIn0.UIWindow_Resets("1,2,3,4,AVB1,AVB2,AVB3,AVB4,AVB5,AVB6,AVB7,AVB8,AVB9,AVB10,AVB11,AVB12", true, true, true);
                                for (int i = 12; i < 32; i++)
                                    (page.GetType().GetField("channel" + i).GetValue(page) as Channel).DoPageRestUI();
                                for (int i = 0; i < 8; i++)
                                    (page.GetType().GetField("avb" + (i + 1)).GetValue(page) as Channel).DoPageRestUI();
                            });
                        }
                        // Input/output houses and user-class units without DSP firmware get every
                        // input channel's gain, compressor and noise-gate settings pushed again
                        // into the FrmALInput controls, the same sequence FrmALInput runs in its
                        // own reload.
                        if (unit.HouseType == ModelType.InputOutput || (unit.Clas == ClassMode.USER && unit.HasDspFw == false))
                        {
                            // Looks up the public property named alIn plus the channel string on
                            // the FrmALInput page; GetProperty returns null when no such property
                            // exists.
                            ALInputControl SetAlControl(string chan)
                            {
                                return Device.FindDevicePage<FrmALInput>().GetType().GetProperty("alIn" + chan).GetValue(Device.FindDevicePage<FrmALInput>(), null) as ALInputControl;
                            }
                            foreach (string chan in JsonDevice.NProt_AlIn)
                            {
                                ALInputControl con = SetAlControl(chan);
                                ParamsDefine define = JsonDevice.PROT_AlIn.Find(d => d.chan == chan);
                                ParamsDefine gDefine = JsonDevice.PROT_AlOut.Find(d => d.chan == chan);
                                con.ResetSlider(JsonDevice.FAL_Gain[define.chan], mess);
                                con.SetSoftKnee(define.softKnee);
                                con.SetCompresion(define.ratio);
                                con.SetAttack(define.attack);
                                con.SetRelease(define.release);
                                con.SetAtttack(define.threshold);
                                con.SetSoftCompression(define.enable);
                                con.SetSoftGateExpander(define.gateEnable);
                                con.SetThreshold(define.threshold);
                                double unityGain = JsonDevice.FAL_GainRange["UnityGain"];
                                con.SetGain((double)JsonDevice.FAL_Gain[define.chan], unityGain);
                                // The noise gate takes five strings in this order: threshold,
                                // attack, hold, decay, range.
                                string[] noisegates = new string[] { define.threshold, define.attack, define.hold, define.decay, define.range };
                                con.SetNoiseGate(define.gateEnable, noisegates);

                                // Every Dante page resets its analog-input defaults, once for each
                                // input channel in the loop.
                                Device.FindDevicePages<FrmDante>().ForEach(frm =>
                                    frm.SetAlInDefault());
                            }
                            // The input page's mute buttons are refreshed once, after all channels
                            // have been set.
                            Device.FindDevicePage<FrmALInput>().ResetButton();
                        }
                        // For every input channel the Fal_Source value is sent and the combo box
                        // is matched to it. The output setting is then disabled when the channel
                        // is in DeChannels or is flagged true in the first FrmDigital page's
                        // OsGateMap. That map is read by reflection, so the first FrmDigital page
                        // must expose a public OsGateMap property of type Dictionary<string,
                        // bool>; First() throws when there is no FrmDigital page.
                        foreach (string curChan in JsonDevice.NProt_AlIn)
                        {
                            Device.FindDevicePage<FrmALInput>().SetSource(curChan, Convert.ToUInt32(JsonDevice.Fal_Source[curChan]));
                            Device.FindDevicePage<FrmALInput>().FindComboItem(curChan, Device.FindDevicePage<FrmALInput>().GainControlMap[curChan].inputSource);
                            if (DeChannels.Contains(curChan) || Device.FindDevicePages<FrmDigital>().First().GetType().GetProperty("OsGateMap").GetValue(Device.FindDevicePages<FrmDigital>().First(), null)
                                as Dictionary<string, bool> != null &&
                                (Device.FindDevicePages<FrmDigital>().First().GetType().GetProperty("OsGateMap")
                                .GetValue(Device.FindDevicePages<FrmDigital>().First(), null) as Dictionary<string, bool>).Where(o => o.Value == true).Select(o => o.Key).ToList().Contains(curChan))
                                Device.FindDevicePage<FrmALInput>().GainControlMap[curChan].outSet.IsEnabled = false;
                        }

                        // With a DSP house present, every DSP-output page is reset with the
                        // enabled channels joined by commas; for example, channels 1, 2 and 5 give
                        // "1,2,5".
                        if (hasDsp == true)
                        {
                            if (Device.FindDevicePage<FrmDSPout>() != null)
                            {
                                Device.FindDevicePages<FrmDSPout>().ForEach(x =>
                                {
                                    x.UIWindow_Resets(string.Join(",", EnChannels), true, true, true);
                                });
                            }
                        }
                        // When the selected tab is a ModelPlugins tab, BtnWindows_Click is called
                        // directly with a fresh RoutedEventArgs, as if its button had been
                        // pressed.
                        if (Local.SelectedTab is ModelPlugins)
                            BtnWindows_Click(this, new RoutedEventArgs());

                        ResetButton();
                        break;

                }
                #endregion

                // Reached for both Connected and ParameterAll, so the waiting indicator closes
                // whichever message started the reload.
                Device.CloseWaiting();
                IsMax = true;
            }
            else if (mess == DevMess.ParamRemote)
            {
                // Guids that are not parameter names are ignored.
                if (PString.IsParameter(guid) == false)
                    return;
                ParameterGroup paramGroup = ParameterGroup.Parse(guid);

                ALDelayControl delay;
                string upChannel;
                switch (paramGroup.Prot)
                {
                    case ParamProt.ALInDelay:
                        // A DName with no input delay control is ignored; the outer break leaves
                        // the switch.
                        if (inMap.TryGetValue(paramGroup.DName, out delay) == false)
                            break;
                        switch (paramGroup.Code)
                        {
                            case ParamCode.Select:
                                // Device values arrive in the control's current unit and are
                                // converted to ms before they are stored. For example, 340 cm
                                // gives 340/34 = 10 ms.
                                delay.SelectedDelay = this.OtherToMs(Convert.ToDouble(dr[guid]), delay.Unit);
                                break;
                            case ParamCode.Unit:
                                // Stores the unit string as received; OtherToMs treats any string
                                // other than cm or ft as ms.
                                delay.Unit = dr[guid].ToString();
                                break;
                            case ParamCode.Bypass:
                                // Bypass value 1 marks the plug's delay as disabled and every
                                // other value enables it; Value messages below are dropped while a
                                // plug is disabled.
                                if (Convert.ToByte(dr[guid]) == 1)
                                    JsonDevice.AlInDelay.Plugs.Find(d => d.chan == paramGroup.DName).delayEnable = false;
                                else
                                    JsonDevice.AlInDelay.Plugs.Find(d => d.chan == paramGroup.DName).delayEnable = true;
                                break;
                            case ParamCode.Value:
                                // While the delay is disabled, the value is dropped by returning
                                // from the whole handler, not just the switch.
                                if (JsonDevice.AlInDelay.Plugs.Find(d => d.chan == paramGroup.DName).delayEnable == false)
                                {
                                    return;
                                }
                                delay.DelayVal = OtherToMs(Convert.ToDouble(dr[guid]), delay.Unit);
                                break;
                        }
                        break;
                    case ParamProt.ALOutDelay:
                        if (outMap.TryGetValue(paramGroup.DName, out delay) == false)
                            break;
                        switch (paramGroup.Code)
                        {
                            case ParamCode.Select:
                                delay.SelectedDelay = this.OtherToMs(Convert.ToDouble(dr[guid]), delay.Unit);
                                break;
                            case ParamCode.Unit:
                                delay.Unit = dr[guid].ToString();
                                break;
                            case ParamCode.Bypass:
                                if (Convert.ToByte(dr[guid]) == 1)
                                    JsonDevice.AlOutDelay.Plugs.Find(d => d.chan == paramGroup.DName).delayEnable = false;
                                else
                                    JsonDevice.AlOutDelay.Plugs.Find(d => d.chan == paramGroup.DName).delayEnable = true;
                                break;
                            case ParamCode.Value:
                                // An output value also feeds the input control whose PROT_AlIn
                                // entry has a DStatusName equal to this output's DName. This
                                // happens before the bypass check, so that input control is
                                // updated even when the output delay is disabled.
                                upChannel = JsonDevice.PROT_AlIn.Find(x => x.DStatusName == paramGroup.DName)?.chan;
                                if (upChannel != null && inMap.TryGetValue(upChannel, out ALDelayControl c))
                                {
                                    c.DelayVal = OtherToMs(Convert.ToDouble(dr[guid]), c.Unit);
                                }
                                if (JsonDevice.AlOutDelay.Plugs.Find(d => d.chan == paramGroup.DName).delayEnable == false)
                                {
                                    return;
                                }
                                delay.DelayVal = OtherToMs(Convert.ToDouble(dr[guid]), delay.Unit);
                                break;
                        }
                        break;
                }

            }
        }
        /// <summary>
        /// Reloads every delay control from the source that holds its value for this unit, then
        /// reapplies the shared time unit. On Connected or ParameterAll every key is processed; for
        /// other messages only purely numeric keys such as "3" are. Keys containing MIX take their
        /// definition from PROT_AlOut and all others from PROT_AlIn. The unit argument is the unit
        /// the source values are in: they are divided by 100 and converted to ms before being
        /// stored in define.delayValue.
        /// </summary>
        public void ResetSlider(DataRow dr, DevMess mess, string unit = "ms")
        {
            #region value
            //这里用时间数组，在寻找顶部Dante，如果存在，将顶部Dante中的参数赋值到AlDelayMap/AlDelayMap中。先屏蔽AlOutDelayValueChanged，再屏蔽AlInDelayValueChanged
            //由于btnMs等改变大小时，会触发UIWindow，存储的数组默认以ms计算，传过来的值如果按照ms计算，则会冲掉你存储的while
            CUnit unitCUnit = CUnitList.FindUnitByID(CurrentSelectID);
            uint[] value = null;
            if (JsonDevice != null)
            {
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    if (mess == DevMess.ParameterAll || mess == DevMess.Connected || int.TryParse(kv.Key, out int a))
                    {
                        ParamsDefine define = (kv.Key.Contains("MIX") == true) ?
                            JsonDevice.PROT_AlOut.Find(d => d.chan == kv.Key) :
                            JsonDevice.PROT_AlIn.Find(d => d.chan == kv.Key);
                        // Top-Dante units and user-class units read from the Dante device tables
                        // when a Dante page is open; when none is open they fall through to the
                        // shared store step at the end of the loop.
                        if (topDante || unitCUnit.Clas == ClassMode.USER)
                        {
                            IEnumerable<FrmDante> frm = Device.FindDevicePages<FrmDante>();
                            DataRow[] pdr; object obj;
                            if (frm.Count() != 0)
                            {
                                // Defaults to a single zero, so a channel absent from the Dante
                                // page, or a table with no active row, resets to a delay of 0.
                                value = new uint[] { 0 };
                                if (kv.Key.Contains("MIX"))
                                {
                                    // MIX keys read the output-gain array of the first active
                                    // Dante device row. The column suffix is the lowercase
                                    // character whose code point is the matching PROT_AlOut chan;
                                    // for example, a chan of "98" gives Output_gain_b.
                                    pdr = dr.Table.DataSet.Tables[HouseMark.HouseDanteDevice].Select("active=1");
                                    obj = JsonDevice.PROT_AlOut.Find(x => x.DStatusName == define.chan)?.chan;

                                    if (frm.First().channelList.ToList().Find(l => l.DName == define.chan) != null && pdr.Length != 0)
                                        value = pdr[0][$"Output_gain_{char.ConvertFromUtf32(Convert.ToInt32(obj)).ToLower()}"] as uint[];
                                }
                                else
                                {
                                    // Other keys read the input-gain array of the first active
                                    // Dante row, with the suffix built the same way from the
                                    // matching PROT_AlIn chan.
                                    pdr = dr.Table.DataSet.Tables[HouseMark.HouseDante].Select("active=1");
                                    obj = JsonDevice.PROT_AlIn.Find(x => x.DStatusName == define.chan)?.chan;
                                    if (frm.First().channelList.ToList().Find(l => l.DName == define.chan) != null && pdr.Length != 0)
                                        value = pdr[0][$"Input_gain_{char.ConvertFromUtf32(Convert.ToInt32(obj)).ToLower()}"] as uint[];
                                }
                                // For example, a stored 1250 becomes 12.5 in the given unit: with
                                // cm that is 12.5 / 34 ≈ 0.368 ms, and with ms it stays 12.5. When
                                // the result equals the stored delayValue, the control reset is
                                // skipped.
                                float delayValue = (float)OtherToMs(Convert.ToDouble(value[0]) / 100, unit);
                                if (define.delayValue == delayValue) continue;
                                define.delayValue = delayValue;
                                kv.Value.ResetSlider(define, mess);
                                continue;
                            }
                        }
                        else
                        {
                            //DanteVirtual 要取2进制
                            value = null;
                            // Other units try these sources in order: the DSP page for keys whose
                            // first three characters equal dsp, the DSP-output page for keys
                            // matching dspout, the Dante page, and finally the input page or the
                            // stored parameter. Keys of three characters or fewer never match the
                            // DSP prefixes.
                            IEnumerable<FrmDSP> frdsp = Device.FindDevicePages<FrmDSP>();
                            IEnumerable<FrmDSPout> frdspout = Device.FindDevicePages<FrmDSPout>();
                            if (frdsp.Count() != 0 && kv.Key.Length > 3 && kv.Key.Substring(0, 3) == dsp)
                            {
                                // The page's value is the public uint[] field named after the
                                // channel; a channel not listed on that page leaves value
                                // unassigned here.
                                if (frdsp.First().channelList.ToList().Find(l => l.DName == define.chan) != null)
                                    value = frdsp.First().GetType().GetField(define.chan)?.GetValue(frdsp.First()) as uint[];
                            }
                            else if (frdspout.Count() != 0 && kv.Key.Length > 3 && kv.Key.Substring(0, 3) == dspout)
                            {
                                if (frdspout.First().channelList.ToList().Find(l => l.DName == define.chan) != null)
                                    value = frdspout.First().GetType().GetField(define.chan)?.GetValue(frdspout.First()) as uint[];
                            }
                            else
                            {
                                IEnumerable<FrmDante> frm2 = Device.FindDevicePages<FrmDante>();
                                if (frm2.Count() != 0)
                                {
                                    if (frm2.First().channelList.ToList().Find(l => l.DName == define.chan) != null)
                                        value = frm2.First().GetType().GetField(define.chan)?.GetValue(frm2.First()) as uint[];
                                    else if (unitCUnit.Dante_Is2024 == false)
                                    {
                                        // For channels the Dante page does not list, units that
                                        // are not Dante_Is2024 read one shared field, and only for
                                        // AVB1. Every other such channel, and every unlisted
                                        // channel on Dante_Is2024 units, is skipped without a
                                        // control reset.
                                        frm2 = Device.FindDevicePages<FrmDante>();
                                        if (frm2.Count() != 0 && define.chan == "AVB1")
                                            value = frm2.First().GetType().GetField("avb1,avb2,avb3,avb4,avb5,avb6,avb7,avb8")?.GetValue(frm2.First()) as uint[];
                                        else continue;
                                    }
                                    else continue;
                                }
                                else
                                {
                                    // Without a Dante page, user-class IN channels of units
                                    // lacking DSP firmware take the delay selected on the matching
                                    // input control; for example, IN3 reads the FAL_Delay
                                    // selection of property alIn3.
                                    IEnumerable<FrmALInput> frmALInput = Device.FindDevicePages<FrmALInput>();
                                    if (frmALInput.Count() != 0 && define.chan.StartsWith("IN") && unitCUnit.Clas == ClassMode.USER && unitCUnit.HasDspFw == false)
                                    {
                                        if (frmALInput.First().GetType().GetProperty($"alIn{define.chan.Substring(2)}").GetValue(frmALInput.First(), null) is ALInputControl)
                                            value = (frmALInput.First().GetType().GetProperty($"alIn{define.chan.Substring(2)}").GetValue(frmALInput.First(), null) as ALInputControl).FAL_Delay.SelectedValue as uint[];
                                    }
                                    else if (mess == DevMess.ParameterAll || mess == DevMess.Connected)
                                    {
                                        // On a full reload, channels without a DelayName are
                                        // skipped and the rest read the stored parameter; for
                                        // other messages the channel is skipped.
                                        if (define.DelayName == null) continue;
                                        value = Json.GetParamData(define.DelayName) as uint[];
                                    }
                                    else
                                        continue;
                                }
                            }
                        }
                        // The value read in this branch, when found, is stored in the definition
                        // before the control is reset from it.
                        if (value != null)
                            define.delayValue = (float)OtherToMs(Convert.ToDouble(value[0]) / 100, unit);
                        // The control is reset even when no value was found, using the
                        // definition's existing delayValue.
                        kv.Value.ResetSlider(define, mess);
                    }
                }
                // Runs after every control has been reset, so all of them end up in the unit saved
                // in FrmCommon.TimeUnit.
                ResetSmallDelay();
            }
            #endregion
        }
        /// <summary>
        /// Restores the three unit buttons and every control's unit from FrmCommon.TimeUnit. Any
        /// value other than cm or ms, null included, ends with ft selected: the three equality
        /// tests leave all buttons false, and then btnFt is checked.
        /// </summary>
        public void ResetSmallDelay()
        {
            string _unit = FrmCommon.TimeUnit;
            btnCm.IsChecked = (_unit == "cm");
            btnMs.IsChecked = (_unit == "ms");
            btnFt.IsChecked = (_unit == "ft");
            if (_unit == "cm")
            {
                btnCm.IsChecked = true;
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "cm";
                }
            }
            else if (_unit == "ms")
            {
                btnMs.IsChecked = true;
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "ms";
                }
            }
            else
            {
                btnFt.IsChecked = true;
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "ft";
                }
            }
        }

        /// <summary>
        /// Both mute-all buttons share one decision. They stay checked unless any input or output
        /// definition has delayEnable true, in which case both are unchecked; with no definitions
        /// at all both stay checked.
        /// </summary>
        public void ResetButton()
        {
            btnMuteInAll.IsChecked = true;
            btnMuteOutAll.IsChecked = true;
            foreach (ParamsDefine define in JsonDevice.PROT_AlIn.Concat(JsonDevice.PROT_AlOut))
            {
                if (define.delayEnable == true)
                {
                    btnMuteInAll.IsChecked = false;
                    btnMuteOutAll.IsChecked = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Writes a control's delay back after a user change. The ms value is converted into the
        /// page unit and rounded to a uint, stored either in the SQL row (top-Dante units) or
        /// through SetData, and the JSON file is saved. The value read back from SetData, divided
        /// by 100, is then pushed to the matching Dante page channel; for example, 1250 becomes
        /// 12.5. Channels in neither map are ignored.
        /// </summary>
        void DelayChanged(string channel)
        {
            ALDelayControl delay;
            string param;
            CUnit unitCUnit = CUnitList.FindUnitByID(CurrentSelectID);
            if (inMap.TryGetValue(channel, out delay))
            {

                param = ParameterGroup.CreateDeleye(DeviceID, channel);
                ParameterGroup paramGroup = ParameterGroup.Parse(param);
                if (topDante)
                {
                    DataRow dr = JsonDevice.SQL_GetRow(param, -1, paramGroup.DName);
                    // Convert.ToUInt32 rounds to the nearest integer and throws on negative
                    // values. For example, 12.4 ms in cm is 421.6, which is stored as 422.
                    dr["Default Value"] = Convert.ToUInt32(MsToOther(delay.DelayVal, Unit));
                    JsonDevice.SQL_Update(dr);
                }
                else
                {
                    // Convert.ToUInt32 rounds halves to even, so 4.5 becomes 4 and 5.5 becomes 6.
                    JsonDevice.SetData(param)[0] = Convert.ToUInt32(MsToOther(delay.DelayVal, Unit));
                }
                Json.SerializeFile();
                // The Dante copy goes to the first Dante page. It uses the field named after the
                // plug's PortDefine.chan when that channel is listed there, and otherwise, on
                // units that are not Dante_Is2024, the shared AVB field. Missing fields are passed
                // over by the null-conditional calls.
                IEnumerable<FrmDante> frm = Device.FindDevicePages<FrmDante>();
                if (frm.Count() != 0)
                {
                    ParamsDefine define = JsonDevice.AlInDelay.Plugs.Find(item => item.chan == channel);
                    if (frm.First().channelList.ToList().Find(x => x.DName == define.PortDefine.chan) != null)
                        (frm.First().GetType().GetField(define.PortDefine.chan)?.GetValue(frm.First()) as Channel)?.SetValue(
                            (float)JsonDevice.SetData(param)[0] / 100);
                    else if (unitCUnit.Dante_Is2024 == false)
                        (frm.First().GetType().GetField("avb1,avb2,avb3,avb4,avb5,avb6,avb7,avb8")?.GetValue(frm.First()) as Channel)?.SetValue(
                            (float)JsonDevice.SetData(param)[0] / 100);
                }
                return;
            }
            else if (outMap.TryGetValue(channel, out delay)) //Output
            {
                param = ParameterGroup.CreateDeleye(DeviceID, channel);
                ParameterGroup paramGroup = ParameterGroup.Parse(param);
                if (topDante)
                {
                    DataRow dr = JsonDevice.SQL_GetRow(param, -1, paramGroup.DName);
                    dr["Default Value"] = Convert.ToUInt32(MsToOther(delay.DelayVal, Unit));
                    JsonDevice.SQL_Update(dr);
                }
                else
                {
                    JsonDevice.SetData(param)[0] = Convert.ToUInt32(MsToOther(delay.DelayVal, Unit));
                }
                Json.SerializeFile();

                IEnumerable<FrmDante> frm = Device.FindDevicePages<FrmDante>();
                if (frm.Count() != 0)
                {
                    // TopDante value 2 addresses the Dante field named exactly as the output
                    // channel key; other units use the PortDefine.chan of the PROT_AlOut entry
                    // whose DStatusName equals the parsed DName.
                    if (unitCUnit.TopDante == 2)
                    {
                        (frm.First().GetType().GetField(channel)?.GetValue(frm.First()) as Channel)?.SetValue(
                            (float)JsonDevice.SetData(param)[0] / 100);
                    }
                    else
                    {
                        (frm.First().GetType().GetField(JsonDevice.PROT_AlOut.Find(item => item.DStatusName == paramGroup.DName).PortDefine.chan)?.GetValue(frm.First()) as Channel)?.SetValue(
                            (float)JsonDevice.SetData(param)[0] / 100);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Unchecks itself, then toggles through DelayChecked every input delay whose definition is
        /// currently disabled. It then checks itself and lets ResetButton set the final state of
        /// both mute-all buttons from the definitions. Channels without a PROT_AlIn definition are
        /// left alone.
        /// </summary>
        private void btnMuteInAll_Click(object sender, RoutedEventArgs e)
        {
            btnMuteInAll.IsChecked = false;
            foreach (KeyValuePair<string, ALDelayControl> kv in inMap)
            {
                ParamsDefine defin = JsonDevice.PROT_AlIn.Find(d => d.chan == kv.Key);
                if (defin != null)
                {
                    if (defin.delayEnable == false)
                        kv.Value.DelayChecked();
                }
            }
            btnMuteInAll.IsChecked = true;
            ResetButton();
        }

        /// <summary>
        /// Requests each defined input delay from the device; nothing is written to the controls
        /// here. On top-Dante units the alIn0 control of every Dante page is also reset.
        /// </summary>
        private void btnRefreshInAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (KeyValuePair<string, ALDelayControl> kv in inMap)
            {
                ParamsDefine defin = JsonDevice.PROT_AlIn.Find(d => d.chan == kv.Key);
                if (defin != null)
                {
                    string param = ParameterGroup.CreateDeleye(DeviceID, kv.Key);
                    DevClient.GetParamValue(param);
                }
            }
            if (topDante)
            {
                Device.FindDevicePages<FrmDante>()
                .ForEach(page => page.alIn0.ResetControlUI());
            }
        }

        /// <summary>
        /// Same sequence as btnMuteInAll_Click, applied to output channels and PROT_AlOut
        /// definitions; ResetButton still updates both buttons together.
        /// </summary>
        private void btnMuteOutAll_Click(object sender, RoutedEventArgs e)
        {
            btnMuteOutAll.IsChecked = false;
            foreach (KeyValuePair<string, ALDelayControl> kv in outMap)
            {
                ParamsDefine defin = JsonDevice.PROT_AlOut.Find(d => d.chan == kv.Key);
                if (defin != null)
                {
                    if (defin.delayEnable == false)
                        kv.Value.DelayChecked();
                }
            }
            btnMuteOutAll.IsChecked = true;
            ResetButton();
        }

        /// <summary>
        /// Output counterpart of btnRefreshInAll_Click; on top-Dante units it resets alIn0 on each
        /// Dante page, the same control the input refresh resets.
        /// </summary>
        private void btnRefreshOutAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (KeyValuePair<string, ALDelayControl> kv in outMap)
            {
                ParamsDefine defin = JsonDevice.PROT_AlOut.Find(d => d.chan == kv.Key);
                if (defin != null)
                {
                    string param = ParameterGroup.CreateDeleye(DeviceID, kv.Key);
                    DevClient.GetParamValue(param);
                }
            }
            if (topDante)
            {
                Device.FindDevicePages<FrmDante>()
                .ForEach(page => page.alIn0.ResetControlUI());
            }
        }

        /// <summary>
        /// The three unit buttons act as a group in which one stays selected. Checking ms switches
        /// every control to ms, clears the other buttons and saves ms globally; unchecking ms falls
        /// back to cm.
        /// </summary>
        private void btnMs_Click(object sender, RoutedEventArgs e)
        {
            if (btnMs.IsChecked == true)
            {
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "ms";
                }
                btnCm.IsChecked = false; btnFt.IsChecked = false;
                FrmCommon.TimeUnit = "ms";
            }
            else
            {
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "cm";
                }
                btnCm.IsChecked = true; btnFt.IsChecked = false;
                FrmCommon.TimeUnit = "cm";
            }
        }

        /// <summary>
        /// Unchecking cm falls back to ms, so one unit stays selected.
        /// </summary>
        private void btnCm_Click(object sender, RoutedEventArgs e)
        {
            if (btnCm.IsChecked == true)
            {
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "cm";
                }
                btnMs.IsChecked = false; btnFt.IsChecked = false;
                FrmCommon.TimeUnit = "cm";
            }
            else
            {
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "ms";
                }
                btnMs.IsChecked = true; btnFt.IsChecked = false;
                FrmCommon.TimeUnit = "ms";
            }
        }

        /// <summary>
        /// Unchecking ft also falls back to ms; the choice is saved in FrmCommon.TimeUnit, which
        /// ResetSmallDelay reads on the next reload.
        /// </summary>
        private void btnFt_Click(object sender, RoutedEventArgs e)
        {
            if (btnFt.IsChecked == true)
            {
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "ft";
                }
                btnMs.IsChecked = false; btnCm.IsChecked = false;
                FrmCommon.TimeUnit = "ft";
            }
            else
            {
                foreach (KeyValuePair<string, ALDelayControl> kv in inMap.Concat(outMap))
                {
                    kv.Value.Unit = "ms";
                }
                btnMs.IsChecked = true; btnCm.IsChecked = false;
                FrmCommon.TimeUnit = "ms";
            }
        }

        //ms->cm
        private double MsToCm(double val)
        {
            // Sound travels 34 cm per ms. For example, 1 ms gives 34 cm.
            return val * 34;
        }
        /// <summary>
        /// Goes through cm: 3 ms is 102 cm, and 102 / 30.48 ≈ 3.35 ft.
        /// </summary>
        private double MsToFt(double val)
        {
            return MsToCm(val) / 30.48;
        }
        //cm->ms
        private double CmToMs(double val)
        {
            // Inverse of MsToCm: 68 cm gives 2 ms.
            return val / 34;
        }
        private double FtToMs(double val)
        {
            // 10 ft is 304.8 cm, which gives 304.8 / 34 ≈ 8.96 ms.
            return (val * 30.48) / 34;
        }
        /// <summary>
        /// Converts a value in the named unit to ms; ms, null and any other unit string return the
        /// value unchanged.
        /// </summary>
        public double OtherToMs(double currentV, string unit)
        {
            switch (unit)
            {
                case "cm":
                    return CmToMs(currentV);
                case "ft":
                    return FtToMs(currentV);
            }
            return currentV;
        }
        /// <summary>
        /// Inverse of OtherToMs, so converting to a unit and back returns the starting value apart
        /// from floating-point rounding; unknown units pass through unchanged.
        /// </summary>
        public double MsToOther(double currentV, string unit)
        {
            switch (unit)
            {
                case "cm":
                    return MsToCm(currentV);
                case "ft":
                    return MsToFt(currentV);
            }
            return currentV;
        }


    }
}
