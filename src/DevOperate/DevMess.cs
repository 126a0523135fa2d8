using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using x450v3_0.Ospreyindex;

namespace DevOperate
{
    /// <summary>Raised with the device's key, row and DevMess when the current device changes.</summary>
    public delegate void CurDeviceChangedEvent(string guid, DataRow dr, DevMess dm);

    /// <summary>
    /// A device: its identity (GetProDevInf), its parameters (the values in Params, their
    /// definitions in DevParams) and its link; and which device and channels are the current ones.
    /// </summary>
    public class DevMess : BaseMode
    {
        /// <summary>Parameter keys the device's own state is kept under.</summary>
        public const string AllMuteKey = "ALL_MUTE", OutLockKey = "OUT_LOCK", LockOutKey = "LOCK_OUT", GainKey = "MAIN_GAIN", WorkModeKey = "WORK_MODE";

        private static DevMess _curDevMess;
        private Timer _signalTimer;

        public DevMess(DevInterface link) : base(link)
        {
            link.Received += Link_Received;
            MonitorList = new ParamMonitor(this);
            DM = new DevChannels();
        }

        #region The current device and channels

        /// <summary>Every device the program knows, by key.</summary>
        public static Dictionary<string, DevMess> DevMessList { get; } = new Dictionary<string, DevMess>();

        /// <summary>The device with the key in DevMessList; null for none (or a null key).</summary>
        public static DevMess Find(string key)
        {
            lock (DevMessList)
                return key != null && DevMessList.TryGetValue(key, out DevMess dm) ? dm : null;
        }

        /// <summary>The first device of DevMessList whose Row is row; null when none has it.</summary>
        public static DevMess OfRow(DataRow row)
        {
            lock (DevMessList)
                return DevMessList.Values.FirstOrDefault(d => d.Row == row);
        }

        /// <summary>Raised with the new current device.</summary>
        public static event Action<DevMess> CurDevMessChanged;

        /// <summary>Raised on every device, with the new current one, when the current device changes.</summary>
        public event CurDeviceChangedEvent CurDeviceChanged;

        public static DevMess CurDevMess
        {
            get { return _curDevMess; }
            set
            {
                if (_curDevMess == value)
                    return;
                _curDevMess = value;
                CurDevMessChanged?.Invoke(value);
                List<DevMess> all;
                lock (DevMessList)
                    all = DevMessList.Values.ToList();
                foreach (DevMess dm in all)
                    dm.CurDeviceChanged?.Invoke(value?.Key, value?.Row, value);
            }
        }

        public static string CurInChannel { get; set; }

        public static string CurOutChannel { get; set; }

        /// <summary>The current (input) channel.</summary>
        public static string Channel
        {
            get { return CurInChannel; }
        }

        /// <summary>The current device's current input channel.</summary>
        public static ChannelInput Input
        {
            get { return _curDevMess == null || CurInChannel == null ? null : _curDevMess.Inputs[CurInChannel]; }
        }

        #endregion

        #region Identity and state

        public string Name { get; set; }

        public string DevName
        {
            get { return Name ?? GetProDevInf()[Information.DEVICE]; }
        }

        public DevInfo Info
        {
            get { return new DevInfo(Link); }
        }

        public DataRow CurDevRow
        {
            get { return Row; }
        }

        /// <summary>Whether the device answers.</summary>
        public bool MainLinkStatus
        {
            get { return Link.Online; }
        }

        public Info.Right UserRight { get; set; } = global::DevOperate.Info.Right.All;

        /// <summary>The DSP version the device reported (VERSIONDSP0).</summary>
        public DspVersion DspVersion
        {
            get { return new DspVersion(GetProDevInf()[Information.VERSIONDSP0]); }
        }

        /// <summary>The device as it works: its state and link.</summary>
        public DevMess SInDev
        {
            get { return this; }
        }

        public DevMess WorkDev
        {
            get { return this; }
        }

        public DevMess CurDevFuc
        {
            get { return this; }
        }

        public DevMess Dev
        {
            get { return this; }
        }

        public DevMess GetDevMess
        {
            get { return this; }
        }

        /// <summary>The device's name on its bus.</summary>
        public string CANName
        {
            get { return DevName; }
        }

        public DataRow DataRow
        {
            get { return Row; }
        }

        public DevInterface ThisCom
        {
            get { return Link; }
        }

        public int WorkMode
        {
            get { return Convert.ToInt32(Value(WorkModeKey) ?? 0); }
        }

        public bool IsAllMute
        {
            get { return Value(AllMuteKey) as bool? == true; }
        }

        public bool IsOutLock()
        {
            return Value(OutLockKey) as bool? == true;
        }

        public bool GetIsLockOut()
        {
            return Value(LockOutKey) as bool? == true;
        }

        /// <summary>The length of the data of the last reply the device sent.</summary>
        public int CmdRepLen { get; private set; }

        #endregion

        #region Parameters

        /// <summary>The parameters read from or written to the device, by key.</summary>
        public Dictionary<string, object> Params { get; } = new Dictionary<string, object>();

        /// <summary>The parameters the device is known to have, by key (sAddressName).</summary>
        public Dictionary<string, ParamsDefine> DevParams { get; } = new Dictionary<string, ParamsDefine>();

        public IEnumerable<ParamsDefine> ParamsTable
        {
            get { return DevParams.Values; }
        }

        /// <summary>The values of DevParams' parameters, in their order.</summary>
        public ParamMonitor MonitorList { get; }

        /// <summary>Parameters to be written at once by WriteRealTime.</summary>
        public Dictionary<string, object> CommandParam { get; } = new Dictionary<string, object>();

        /// <summary>The device's channels.</summary>
        public DevChannels DM { get; }

        /// <summary>The inputs' states, by channel.</summary>
        public ChannelInputs Inputs { get; } = new ChannelInputs();

        /// <summary>Raised with the device and the key when a parameter's value changes.</summary>
        public event Action<DevMess, string> ParamChanged;

        /// <summary>The value last read or written under key; null when there is none.</summary>
        public object Value(string key)
        {
            lock (Params)
                return Params.TryGetValue(key, out object value) ? value : null;
        }

        /// <summary>Reads a parameter from the device; null when it does not answer or has no such parameter.</summary>
        public object Read(string key)
        {
            DataFrame reply = Link.Request(new DataFrame(FrameCmd.Read, 0, DataFrame.EncodeParam(key, null)));
            if (reply == null || reply.Code != DataFrame.Ok)
                return null;
            DataFrame.DecodeParam(reply.Data, out object value);
            return value;
        }

        /// <summary>Writes a parameter to the device; true when the device keeps it.</summary>
        public bool Write(string key, object value)
        {
            DataFrame reply = Link.Request(new DataFrame(FrameCmd.Write, 0, DataFrame.EncodeParam(key, value)));
            if (reply == null || reply.Code != DataFrame.Ok)
                return false;
            Set(key, value);
            return true;
        }

        /// <summary>Writes the value a parameter was given (SetPara) under its key.</summary>
        public bool ControlParam(ParamsDefine p)
        {
            return Write(p.sAddressName, p.Value);
        }

        /// <summary>Writes a channel's parameter: the key is the channel and the name joined by "_".</summary>
        public bool ControlParam(string name, uint value, string channel)
        {
            return Write(channel + "_" + name, value);
        }

        /// <summary>Writes every parameter value the program holds back to the device.</summary>
        public void WriteAll()
        {
            List<KeyValuePair<string, object>> all;
            lock (Params)
                all = Params.ToList();
            foreach (KeyValuePair<string, object> p in all)
                Write(p.Key, p.Value);
        }

        /// <summary>Reads every parameter the program knows of the device, in the background.</summary>
        public void ReadDev(DataRow row)
        {
            ReadKeys("");
        }

        /// <summary>Reads every parameter the program knows of the device whose key starts with prefix, in the background.</summary>
        public void ReadKeys(string prefix)
        {
            List<string> keys;
            lock (Params)
                keys = Params.Keys.Union(DevParams.Keys).Where(k => k.StartsWith(prefix)).ToList();
            Task.Run(() => keys.ForEach(k => Read(k)));
        }

        /// <summary>The largest value the parameter a definition row describes may take ("MaxValue").</summary>
        public double DevParamValueMax(DataRow row)
        {
            return row != null && row.Table.Columns.Contains("MaxValue") ? Convert.ToDouble(row["MaxValue"]) : double.MaxValue;
        }

        private void Set(string key, object value)
        {
            lock (Params)
                Params[key] = value;
            ParamChanged?.Invoke(this, key);
        }

        /// <summary>Keeps the values that read replies and the device's own reports carry; a report of LockOutKey raises UnLockAckEvents after.</summary>
        private void Link_Received(DevInterface link, DataFrame frame)
        {
            if (frame.IsReply)
                CmdRepLen = frame.Data.Length;
            bool readReply = frame.Command == FrameCmd.Read && frame.IsReply && frame.Code == DataFrame.Ok;
            bool report = frame.Command == FrameCmd.Write && !frame.IsReply;
            if (readReply || report)
            {
                string key = DataFrame.DecodeParam(frame.Data, out object value);
                Set(key, value);
                if (report && key == LockOutKey)
                    RaiseUnLockAck(link, value);
            }
        }

        #endregion

        #region Gain, mute and link checks

        /// <summary>Whether ResetGGain reads the main gain again.</summary>
        public bool IfReadGain { get; set; }

        public void ResetGGain()
        {
            if (IfReadGain)
                GetLoopGain();
        }

        /// <summary>Reads the main gain again, in the background.</summary>
        public void GetLoopGain()
        {
            Task.Run(() => Read(GainKey));
        }

        /// <summary>Mutes every output.</summary>
        public void AllSpeakersOn()
        {
            Task.Run(() => Write(AllMuteKey, true));
        }

        /// <summary>Ends the muting of every output.</summary>
        public void AllSpeakersOff()
        {
            Task.Run(() => Write(AllMuteKey, false));
        }

        /// <summary>Told the index of the device in the list it was (re)connected from; nothing keeps it.</summary>
        public void ResetReconnect(string index)
        {
        }

        /// <summary>Asks the device every two seconds whether it is there, so MainLinkStatus follows it.</summary>
        public void StartSignalTimer()
        {
            if (_signalTimer == null)
                _signalTimer = new Timer(_ => Pro_GetSignalAliveBatch(), null, 2000, 2000);
        }

        /// <summary>Asks the device for its identity in the background; its answer, or none, sets MainLinkStatus.</summary>
        public void Pro_GetSignalAliveBatch()
        {
            Task.Run(() =>
            {
                DataFrame reply = Link.Request(new DataFrame(FrameCmd.Info, (ushort)Information.DEVICE));
                if (reply != null && reply.Code == DataFrame.Ok)
                    IdentityAnswered();
            });
        }

        /// <summary>Called, off the link's receive thread, when the device has answered its identity question.</summary>
        protected virtual void IdentityAnswered()
        {
        }

        #endregion

        #region What the PA dialogs read of a device (FrmCamera, FrmChannelCopy)

        /// <summary>The data set the program's device rows are kept in, and the table of the parameter definitions.</summary>
        public const string DBName = "device", ParamsDefineDBName = "paramsdefine";

        /// <summary>Parameter keys of the device's bus address and of its LED (channel lock) word.</summary>
        public const string AddressKey = "ADDRESS", LedKey = "LED";

        /// <summary>The current device.</summary>
        public static DevMess GetCurInfo()
        {
            return CurDevMess;
        }

        /// <summary>The device's name (DevName).</summary>
        public string name
        {
            get { return DevName; }
        }

        /// <summary>The device's model (its row's "model"); null when it has no row, or its row none.</summary>
        public string Model
        {
            get { return Row != null && Row.Table.Columns.Contains("model") ? Row["model"] as string : null; }
        }

        /// <summary>The family (DevGrade) the device's model belongs to, as a number; 0 when it is none of them.</summary>
        public int GetDevGrade()
        {
            return Enum.TryParse(Model, true, out DevGrade g) ? (int)g : (int)DevGrade.None;
        }

        /// <summary>The user's class on the device (UserRight): 0 may do everything, 0xFE only read, 0xFF nothing.</summary>
        public int UserClass
        {
            get { return UserRight == global::DevOperate.Info.Right.All ? 0 : UserRight == global::DevOperate.Info.Right.Read ? 0xFE : 0xFF; }
        }

        /// <summary>The device's address on its bus (parameter ADDRESS; 1 when it was not read).</summary>
        public int Address
        {
            get { return Convert.ToInt32(Value(AddressKey) ?? 1); }
        }

        /// <summary>The bus address as the one byte frames carry it.</summary>
        public byte Address1
        {
            get { return (byte)Address; }
        }

        /// <summary>
        /// The camera channel of the current input: its 0-based index (the digits of CurInChannel, less 1)
        /// within the camera's four channels (those its settings report holds, ProCameraFunctionSet);
        /// 0 when it has none.
        /// </summary>
        public int ChannelNo
        {
            get
            {
                string digits = new string((CurInChannel ?? "").Where(char.IsDigit).ToArray());
                return digits.Length == 0 ? 0 : (int.Parse(digits) - 1) % 4;
            }
        }

        /// <summary>The device's LED words (parameter LED): bit n of the first is set while channel n is locked.</summary>
        public int[] Led
        {
            get { return new[] { Convert.ToInt32(Value(LedKey) ?? 0) }; }
        }

        /// <summary>How many channels of each kind the device has (rows of DM by Type).</summary>
        public int InputNum
        {
            get { return ChannelCount("In"); }
        }

        public int Aux
        {
            get { return ChannelCount("Aux"); }
        }

        public int Bluetooth
        {
            get { return ChannelCount("Bluetooth"); }
        }

        public int LinkNo
        {
            get { return ChannelCount("Link"); }
        }

        public int Out
        {
            get { return ChannelCount("Out"); }
        }

        public int Zone
        {
            get { return ChannelCount("Zone"); }
        }

        private int ChannelCount(string type)
        {
            return DM.Table.Rows.Cast<DataRow>().Count(r => (string)r["Type"] == type);
        }

        #endregion

        #region For the module pages (limiter, noise gate, AFC, extender, DIF440)

        /// <summary>
        /// The kinds of change a page's OnDeviceChanged is told of, compared with its mess. A page
        /// is told that the current device changed, with the new current device: the device
        /// opening, (re)starting and changing state, which is the current device itself; the
        /// device closing, when there is none (null).
        /// </summary>
        public static DevMess DevOpen
        {
            get { return CurDevMess; }
        }

        public static DevMess DevInit
        {
            get { return CurDevMess; }
        }

        public static DevMess DevStateChange
        {
            get { return CurDevMess; }
        }

        public static DevMess DevClose
        {
            get { return null; }
        }

        /// <summary>The device's key, as the pages name it.</summary>
        public string PGuid
        {
            get { return Key; }
        }

        /// <summary>The chip group (of a multi-chip device) the pages show.</summary>
        public byte FGroup { get; set; }

        /// <summary>The value held under key, else read from the device; null when it has none.</summary>
        public object ValueOrRead(string key)
        {
            return Value(key) ?? Read(key);
        }

        /// <summary>The value held under key, else read from the device while it answers (MainLinkStatus); null when there is neither.</summary>
        public object ValueOrReadLinked(string key)
        {
            return Value(key) ?? (MainLinkStatus ? Read(key) : null);
        }

        /// <summary>A parameter as a byte (its low 8 bits); 0 when the device has none.</summary>
        public byte ReadUByte(string key)
        {
            return unchecked((byte)Convert.ToInt64(ValueOrRead(key) ?? 0));
        }

        /// <summary>A parameter as text; empty when the device has none.</summary>
        public string ReadNote(string key)
        {
            return ValueOrRead(key)?.ToString() ?? "";
        }

        /// <summary>A channel's parameter ("&lt;channel&gt;_&lt;name&gt;") as held; null when not held.</summary>
        public object AccessParamValue(string name, string channel)
        {
            return Value(channel + "_" + name);
        }

        /// <summary>The ending of the parameters that tell whether a channel has signal ("&lt;channel&gt;_SignalPresence").</summary>
        public const string SignalPresenceName = "_SignalPresence";

        private Action<string> _readSignalPresence;

        /// <summary>
        /// Raised with the channel when the device's value of a channel's signal presence
        /// ("&lt;channel&gt;_SignalPresence") comes in or is written; on the thread the value came on.
        /// </summary>
        public event Action<string> ReadSignalPresenceEvent
        {
            add
            {
                if (_readSignalPresence == null)
                    ParamChanged += RaiseSignalPresence;
                _readSignalPresence += value;
            }
            remove
            {
                _readSignalPresence -= value;
                if (_readSignalPresence == null)
                    ParamChanged -= RaiseSignalPresence;
            }
        }

        private void RaiseSignalPresence(DevMess dm, string key)
        {
            if (key != null && key.EndsWith(SignalPresenceName))
                _readSignalPresence?.Invoke(key.Substring(0, key.Length - SignalPresenceName.Length));
        }

        #endregion

        #region The amplifier's device settings

        /// <summary>Parameter keys of the power LED (1 on, 0 off) and of the system's reset state (1 on, 0 off).</summary>
        public const string PwrLedKey = "PWR_LED", SysStatusKey = "SYS_STATUS";

        /// <summary>The device whose settings the device setting page sets: this one.</summary>
        public DevMess device
        {
            get { return this; }
        }

        /// <summary>Whether the power LED is on; setting it writes PWR_LED in the background.</summary>
        public bool pwrLed
        {
            get { return Convert.ToInt32(Value(PwrLedKey) ?? 0) == 1; }
            set { Task.Run(() => Write(PwrLedKey, value ? 1 : 0)); }
        }

        /// <summary>Starts (true) or ends the reset of the device's system (SYS_STATUS); true when the device keeps it.</summary>
        public bool ReSystem(bool on)
        {
            return Write(SysStatusKey, on ? 1 : 0);
        }

        #endregion

        #region Lock reports

        /// <summary>Told, with the device's address, the lock state the device reported.</summary>
        public delegate void UnLockAck(string key, MessPacket.DeviceLock_UnlockAck unLockAck);

        private readonly List<Tuple<UnLockAck, SynchronizationContext>> _unLockAcks = new List<Tuple<UnLockAck, SynchronizationContext>>();

        /// <summary>
        /// Raised when the device reports its lock state (LockOutKey) of its own accord, on the
        /// thread (synchronization context) each handler was added on.
        /// </summary>
        public event UnLockAck UnLockAckEvents
        {
            add
            {
                lock (_unLockAcks)
                    _unLockAcks.Add(Tuple.Create(value, SynchronizationContext.Current));
            }
            remove
            {
                lock (_unLockAcks)
                {
                    int i = _unLockAcks.FindIndex(t => t.Item1 == value);
                    if (i >= 0)
                        _unLockAcks.RemoveAt(i);
                }
            }
        }

        /// <summary>Tells the handlers of UnLockAckEvents the lock state value the device on link reported.</summary>
        private void RaiseUnLockAck(DevInterface link, object value)
        {
            MessPacket.DeviceLock_UnlockAck ack = new MessPacket.DeviceLock_UnlockAck
            {
                status = value as bool? == true ? MessPacket.DeviceLock_UnlockAck.Locked : MessPacket.DeviceLock_UnlockAck.Unlocked
            };
            string address = link.IPEndPoint?.Address.ToString() ?? link.PortName;
            List<Tuple<UnLockAck, SynchronizationContext>> handlers;
            lock (_unLockAcks)
                handlers = new List<Tuple<UnLockAck, SynchronizationContext>>(_unLockAcks);
            foreach (Tuple<UnLockAck, SynchronizationContext> h in handlers)
            {
                if (h.Item2 != null)
                    h.Item2.Post(_ => h.Item1(address, ack), null);
                else
                    h.Item1(address, ack);
            }
        }

        #endregion

        #region The home page's blocks

        /// <summary>The device's id: its key.</summary>
        public string DeviceID
        {
            get { return Key; }
        }

        /// <summary>How many DSPs the device has: the DSP versions it reported (VERSIONDSP0, VERSIONDSP1).</summary>
        public int DspCount
        {
            get { return new[] { Information.VERSIONDSP0, Information.VERSIONDSP1 }.Count(i => !string.IsNullOrEmpty(GetProDevInf()[i])); }
        }

        /// <summary>The device's automatic mixers: one for each input channel (DM rows of Type "In").</summary>
        public List<ProMixer> LisAutoMix
        {
            get { return ChannelNames("In").Select(n => new ProMixer(this) { Name = n }).ToList(); }
        }

        /// <summary>
        /// Turns automatic mixer index on or off, in the background: the device's mixer (CurIMainCtr,
        /// its only one) under the key the automix page reads, "AM_ENABLE".
        /// </summary>
        public void SetAutoMix(bool enable, uint index)
        {
            Task.Run(() => CurIMainCtr.EnableAM = enable);
        }

        /// <summary>
        /// Whether a home page block is on: its bypass parameter key holds 0 (read from the device
        /// while it answers, when not held); off when the device has no value for it.
        /// </summary>
        public bool BlockOn(string key)
        {
            object value = ValueOrReadLinked(key);
            return value != null && Convert.ToInt64(value) == 0;
        }

        /// <summary>The work modes of the device's amplifier: its WorkMode, once the device has reported one.</summary>
        public List<ProWorkMode> LisProWorkMode
        {
            get { return Value(WorkModeKey) == null ? new List<ProWorkMode>() : new List<ProWorkMode> { (ProWorkMode)WorkMode }; }
        }

        /// <summary>The device's FIR filters: one for each of its channels (DM rows).</summary>
        public List<ProRYNFilter> LisProRYNFilter
        {
            get { return ChannelNames(null).Select(n => new ProRYNFilter { Data = new ProNFFilter { Name = n, Mess = this } }).ToList(); }
        }

        /// <summary>The names of the device's channels of a type (all of them for null), in DM's order.</summary>
        private IEnumerable<string> ChannelNames(string type)
        {
            return DM.Table.Rows.Cast<DataRow>().Where(r => type == null || r["Type"] as string == type).Select(r => r["Name"] as string).ToList();
        }

        #endregion

        #region What a command came back with, the device's mixer

        /// <summary>A device's subnet link or its console changed: markers no device equals.</summary>
        public static readonly DevMess SubnetCommState = new DevMess(new DevInterface()), ConsoleChange = new DevMess(new DevInterface());

        /// <summary>What the last command a page sent through DevCommand came back with (the ParamsDefine of the value the device holds).</summary>
        public object Result { get; set; }

        private ProMixer _mixer;

        /// <summary>The device's automatic mixer, which the automix page sets (CurControl is the same).</summary>
        public ProMixer CurIMainCtr
        {
            get { return _mixer ?? (_mixer = new ProMixer(this)); }
        }

        public ProMixer CurControl
        {
            get { return CurIMainCtr; }
        }

        #endregion

        /// <summary>The address the device is reached at (its link's); null for a serial link.</summary>
        public string sMessIP
        {
            get { return Link.IPEndPoint?.Address.ToString(); }
        }

        #region The address of the device's input block (the input setting page's commands)

        /// <summary>Parameter keys of the device's algorithm and board ids.</summary>
        public const string AlgorithmIDKey = "ALGORITHM_ID", BoardIDKey = "BOARD_ID";

        /// <summary>The id of the algorithm the device runs (parameter ALGORITHM_ID; 0 when it was not read).</summary>
        public int AlgorithmID
        {
            get { return Convert.ToInt32(Value(AlgorithmIDKey) ?? 0); }
        }

        /// <summary>The id of the device's board (parameter BOARD_ID; 0 when it was not read).</summary>
        public int BoardID
        {
            get { return Convert.ToInt32(Value(BoardIDKey) ?? 0); }
        }

        /// <summary>The device's index on its bus: its Address.</summary>
        public int Index
        {
            get { return Address; }
        }

        #endregion
    }

    /// <summary>The version a device's DSP reported; DesDsp is its text's bytes.</summary>
    public class DspVersion
    {
        public DspVersion(string text)
        {
            DesDsp = Encoding.UTF8.GetBytes(text ?? "");
        }

        public byte[] DesDsp { get; }
    }

    /// <summary>The values of a device's defined parameters (DevParams), by their position.</summary>
    public class ParamMonitor
    {
        private readonly DevMess _dm;

        internal ParamMonitor(DevMess dm)
        {
            _dm = dm;
        }

        public int Count
        {
            get { return _dm.DevParams.Count; }
        }

        public int this[int index]
        {
            get { return Convert.ToInt32(_dm.Value(_dm.DevParams.Keys.ElementAt(index)) ?? 0); }
            set
            {
                lock (_dm.Params)
                    _dm.Params[_dm.DevParams.Keys.ElementAt(index)] = value;
            }
        }

        /// <summary>The position of a parameter; -1 when the device has no such parameter.</summary>
        public int IndexOf(string key)
        {
            return _dm.DevParams.Keys.ToList().IndexOf(key);
        }
    }
}
