using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppControl.DAUDevice;
using AppHelper;
using DevOperate;

namespace AppControl.Device
{
    /// <summary>
    /// A device as the channel dialogs work on it (a thin view of its DevMess): its hardware row,
    /// its channels' parameters and noise gates, and the writing of them to the device. A channel
    /// parameter is written under "channel_name" (a gate list as MicNoiseGate text); the gates as
    /// a whole under NG_GENERAL and NG_MIC.
    /// </summary>
    public class DevOpr
    {
        /// <summary>The channels whose parameters the dialogs set: the microphone input first, then the line input.</summary>
        public const string MicChannel = "EQPARAM4MIC", LineChannel = "EQPARAM4LINE";
        public const string GeneralGatesKey = "NG_GENERAL", MicGatesKey = "NG_MIC";

        private readonly List<Tuple<string, string>> _subscribed = new List<Tuple<string, string>>();
        private readonly List<Tuple<string, string>> _pending = new List<Tuple<string, string>>();

        public DevOpr(DevMess dm)
        {
            Mess = dm;
            string model = dm.Model;
            model = string.IsNullOrEmpty(model) ? "Device" : model;
            object proid = dm.Row != null && dm.Row.Table.Columns.Contains("proid") ? dm.Row["proid"] : null;
            ID = uint.TryParse(Convert.ToString(proid), out uint id) ? id : 0;
            Row = NewHardwareRow(dm.DevName ?? model, ID, model);
            HardWareInfo = new HardWareInfo { ScnDatPath = model };
            Directory.CreateDirectory(PathExt.joinPath(PathExt.scnInfoDir, model));
            ChannelParamsDefineCollections[ID] = new Dictionary<string, Dictionary<string, object>>
            {
                { MicChannel, new Dictionary<string, object>() },
                { LineChannel, new Dictionary<string, object>() },
            };
            foreach (string name in new[] { ParamsName.AnalogueInputAudioNoiseGateOpenThreshold, ParamsName.AnalogueInputAudioNoiseGateCloseThreshold,
                ParamsName.MicrophoneInputAudioNoiseGateOpenThreshold, ParamsName.MicrophoneInputAudioNoiseGateCloseThreshold })
                ParamsDict[name] = NoiseGateDefines(name);
            ReadChannelParams();
        }

        public DevMess Mess { get; }

        /// <summary>The device's type number (its product id).</summary>
        public uint ID { get; }

        /// <summary>The device's hardware row: DisplayName, ID, ModelName, ExpThemeFile (its files' folder) and Thm (its themes).</summary>
        public DataRow Row { get; }

        public HardWareInfo HardWareInfo { get; }

        /// <summary>The user's folder the device's presets are exported to and imported from.</summary>
        public string AppDataPresetDir
        {
            get { return PathExt.joinPath(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WpfApp", "Presets", HardWareInfo.ScnDatPath); }
        }

        /// <summary>The parameters set on each channel, by device type, channel and parameter name.</summary>
        public Dictionary<uint, Dictionary<string, Dictionary<string, object>>> ChannelParamsDefineCollections { get; }
            = new Dictionary<uint, Dictionary<string, Dictionary<string, object>>>();

        /// <summary>
        /// The definitions of each noise gate parameter: [0] its lower limit (SubSliderBarList[0].LowScaleVal,
        /// negated), [1] its upper limit (SubSliderBarList[1].BtwScaleVal, negated), [2]-[6] the same for the
        /// other inputs, [7] the gates as a whole. BindInfo[1] is the unit.
        /// </summary>
        public Dictionary<string, List<ParamsDefine>> ParamsDict { get; } = new Dictionary<string, List<ParamsDefine>>();

        /// <summary>The gates of the microphone input [0] and the line input [1].</summary>
        public List<MicNoiseGate> GeneralAnalogAudioNGList { get; private set; }

        /// <summary>The gates of the microphone inputs: [1] is the second microphone's.</summary>
        public List<MicNoiseGate> MicAudioNGList { get; private set; }

        /// <summary>The channel locks of the device's EQ, by channel (DevEqWindow.EqLocks).</summary>
        public Dictionary<string, EqLock> EqLocks { get; } = new Dictionary<string, EqLock>();

        /// <summary>Reads the gates and the channel locks from the device again (defaults where it keeps none).</summary>
        public void ReadChannelParams()
        {
            GeneralAnalogAudioNGList = MicNoiseGate.Parse(Convert.ToString(Get(GeneralGatesKey))) ?? new List<MicNoiseGate> { new MicNoiseGate(), new MicNoiseGate() };
            MicAudioNGList = MicNoiseGate.Parse(Convert.ToString(Get(MicGatesKey))) ?? new List<MicNoiseGate> { new MicNoiseGate(), new MicNoiseGate() };
            foreach (string channel in ChannelParamsDefineCollections[ID].Keys)
                EqLocks[channel] = new EqLock(Mess, channel);
        }

        /// <summary>
        /// Writes a channel parameter (tag: the channel; TagDefine.DEVALL: every subscribed one;
        /// DevOpr.GatesTag: the gates as a whole) to the device in the background, or, when not now,
        /// with the next write that is.
        /// </summary>
        public void WriteCmdBuffer(string cmd, string tag, string name, bool now)
        {
            List<Tuple<string, string>> items;
            lock (_pending)
            {
                if (tag == TagDefine.DEVALL)
                    _pending.AddRange(_subscribed);
                else
                    _pending.Add(Tuple.Create(tag, name));
                if (!now)
                    return;
                items = _pending.ToList();
                _pending.Clear();
            }
            List<KeyValuePair<string, object>> writes = items.SelectMany(Values).ToList();
            Task.Run(() => writes.ForEach(w => Mess.Write(w.Key, w.Value)));
        }

        /// <summary>The tag of the gates as a whole (ParamsDict entry [7]).</summary>
        public const string GatesTag = "NG";

        /// <summary>Has the definitions of the device type that match written with the next DEVALL write.</summary>
        public void SubscribeParams(object owner, uint id, Predicate<ParamsDefine> match)
        {
            lock (_pending)
                foreach (ParamsDefine d in ParamsDict.Values.SelectMany(l => l).Where(d => d.Tag != GatesTag && match(d)))
                    if (!_subscribed.Contains(Tuple.Create(d.Tag, d.ParamName)))
                        _subscribed.Add(Tuple.Create(d.Tag, d.ParamName));
        }

        /// <summary>What writing (tag, name) sends: its key and value.</summary>
        private IEnumerable<KeyValuePair<string, object>> Values(Tuple<string, string> item)
        {
            if (item.Item1 == GatesTag)
            {
                yield return new KeyValuePair<string, object>(GeneralGatesKey, MicNoiseGate.ToText(GeneralAnalogAudioNGList));
                yield return new KeyValuePair<string, object>(MicGatesKey, MicNoiseGate.ToText(MicAudioNGList));
                yield break;
            }
            if (ChannelParamsDefineCollections[ID].TryGetValue(item.Item1, out Dictionary<string, object> channel)
                && channel.TryGetValue(item.Item2, out object value))
                yield return new KeyValuePair<string, object>(item.Item1 + "_" + item.Item2, ToText(value));
        }

        /// <summary>A parameter's value as the device keeps it (a gate list as MicNoiseGate text).</summary>
        public static object ToText(object value)
        {
            return value is IEnumerable<MicNoiseGate> gates ? MicNoiseGate.ToText(gates) : value;
        }

        private object Get(string key)
        {
            return Mess.ValueOrReadLinked(key);
        }

        private static List<ParamsDefine> NoiseGateDefines(string name)
        {
            bool open = name.Contains("Open");
            string channel = name.StartsWith("Analogue") ? LineChannel : MicChannel;
            List<ParamsDefine> defines = new List<ParamsDefine>();
            for (int i = 0; i < 8; i++)
            {
                ParamsDefine d = new ParamsDefine { ParamName = name, Tag = i == 7 ? GatesTag : channel };
                d.SubSliderBarList.Add(new SubSliderBar { LowScaleVal = open ? 80 : 90, BtwScaleVal = 1 });
                d.SubSliderBarList.Add(new SubSliderBar { LowScaleVal = open ? 80 : 90, BtwScaleVal = open ? 10 : 20 });
                d.BindInfo.AddRange(new[] { name, "dB" });
                defines.Add(d);
            }
            return defines;
        }

        private static DataRow NewHardwareRow(string displayName, uint id, string model)
        {
            DataTable dt = new DataTable("hardware");
            dt.Columns.Add("DisplayName", typeof(string));
            dt.Columns.Add("ID", typeof(uint));
            dt.Columns.Add("ModelName", typeof(string));
            dt.Columns.Add("ExpThemeFile", typeof(string));
            dt.Columns.Add("Thm", typeof(uint[]));
            return dt.Rows.Add(displayName, id, model, model, new uint[] { 0 });
        }
    }

    /// <summary>Where a device's scene data are: its folder under the scene folder.</summary>
    public class HardWareInfo
    {
        public string ScnDatPath { get; set; }
    }

    /// <summary>The commands a device write is made for.</summary>
    public static class DataReadWrite
    {
        /// <summary>Writing a channel's parameters.</summary>
        public const string ReceipChannelParams = "ReceipChannelParams";
        /// <summary>Writing a channel preset (its Events) to the device.</summary>
        public const string ReceipChannelPresetParams = "ReceipChannelPresetParams";
    }

    /// <summary>The tags a write can name besides a channel.</summary>
    public static class TagDefine
    {
        /// <summary>Every subscribed parameter (DevOpr.SubscribeParams).</summary>
        public const string DEVALL = "DEVALL";
    }

    /// <summary>A parameter's value as a preset file keeps it (serialized in its Events).</summary>
    public class DataChunk
    {
        public string Type { get; set; }
        public string Data { get; set; }
    }

    /// <summary>A channel's EQ lock on a device (ProEQLock): whether it is locked, and writing that to the device.</summary>
    public class EqLock
    {
        private readonly DevMess _dm;
        private readonly ProEQLock _lock;

        public EqLock(DevMess dm, string channel)
        {
            _dm = dm;
            _lock = dm.MainLinkStatus ? ProEQLock.Read(dm, channel) : new ProEQLock { Channel = channel };
        }

        public bool LockState
        {
            get { return _lock.IsLock; }
            set
            {
                _lock.IsLock = value;
                _lock.Mode = value ? 1 : 0;
            }
        }

        /// <summary>Puts the lock's state on the device, in the background (password and place are the lock popup's; none here).</summary>
        public void ShowLockPopup(string password, int index, bool show)
        {
            Task.Run(() => _lock.Write(_dm));
        }
    }

    /// <summary>The EQ window of the current device: its channel locks.</summary>
    public static class DevEqWindow
    {
        public static Dictionary<string, EqLock> EqLocks
        {
            get { return DevOprMain.CurDevOpr?.EqLocks ?? new Dictionary<string, EqLock>(); }
        }
    }

    /// <summary>Where the scene editor is, on the screen.</summary>
    public static class DevCollections
    {
        public static System.Windows.Point CurScnEditorPoint { get; set; }
    }

    /// <summary>The lock state of channel preset files: a locked preset is a read-only file.</summary>
    public static class CusFileExtend
    {
        public static bool GetChannelParamPresetLockState(string model, string preset)
        {
            string dir = PathExt.joinPath(PathExt.appDir, model);
            if (!Directory.Exists(dir))
                return false;
            string file = Directory.GetFiles(dir, preset + ".pcs", SearchOption.AllDirectories).FirstOrDefault();
            return file != null && new FileInfo(file).IsReadOnly;
        }
    }
}
