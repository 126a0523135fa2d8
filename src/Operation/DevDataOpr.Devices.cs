using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DataBase;
using DevOperate;
using WpfApp.Control;
using x450v3_0.Ospreyindex;

namespace WpfApp.Operation
{
    /// <summary>
    /// The devices DevDataOpr works on: each has a table of its own (one row) in the device data
    /// set, a link and a DevMess, all under its guid.
    /// </summary>
    public partial class DevDataOpr
    {
        /// <summary>The device row's columns: name, type and starting value.</summary>
        private static readonly Tuple<string, Type, object>[] DeviceColumns =
        {
            Tuple.Create(ParameterField.guid, typeof(string), (object)null),
            Tuple.Create("ip", typeof(string), (object)null),
            Tuple.Create(ParameterField.Name, typeof(string), (object)""),
            Tuple.Create("model", typeof(string), (object)""),
            Tuple.Create("proid", typeof(string), (object)""),
            Tuple.Create("versionboot", typeof(string), (object)""),
            Tuple.Create("versiondsp0", typeof(string), (object)""),
            Tuple.Create("versiondsp1", typeof(string), (object)""),
            Tuple.Create("_ECODE", typeof(object), (object)ErrorCode.Initi),
            Tuple.Create(ParameterField.State, typeof(object), (object)ErrorCode.Initi),
            Tuple.Create(ParameterField.Searching, typeof(object), (object)null),
            Tuple.Create("chn", typeof(string), (object)"OUT_1"),
            Tuple.Create("port", typeof(string), (object)"1"),
            Tuple.Create("fpage", typeof(string), (object)"0"),
            Tuple.Create("ftype", typeof(string), (object)"0"),
            Tuple.Create("rate", typeof(string), (object)"48000"),
            Tuple.Create("coef", typeof(object), (object)""),
            Tuple.Create("len", typeof(int), (object)0),
        };

        /// <summary>The information items a refresh asks for.</summary>
        private static readonly Information[] RefreshItems = { Information.DEVICE, Information.VERSIONBOOT, Information.VERSIONDSP0, Information.VERSIONDSP1 };

        private readonly DataSet _devices = new DataSet("device");
        /// <summary>The items each device being refreshed has answered so far, by its key.</summary>
        private readonly Dictionary<string, HashSet<Information>> _answered = new Dictionary<string, HashSet<Information>>();
        /// <summary>The thread DevDataOpr was made on, where GetDevAction's callbacks run.</summary>
        private readonly SynchronizationContext _context;
        private readonly BackgroundWorker bWorker = new BackgroundWorker();
        private DataRow _readData;
        private DataTable _readTable;
        private string _currentKey;
        private int _totalFrameCount;
        /// <summary>Whether a read of every device's data is going on.</summary>
        internal bool _isReadAll;

        private DevDataOpr()
        {
            _context = SynchronizationContext.Current;
            _tempDic = new Queue<DataFrame>();
            _tempDicList = new Dictionary<string, Queue<DataFrame>>();
            tmTimeOut = new System.Timers.Timer(40);
            tmTimeOut.Elapsed += TmTimeOut_Elapsed;
            deviceDr = new DeviceDr(this);
        }

        /// <summary>Each device's table, by guid.</summary>
        public Dictionary<string, DataTable> deviceTables { get; } = new Dictionary<string, DataTable>();

        /// <summary>Each device's row, by address.</summary>
        public DeviceDr deviceDr { get; }

        /// <summary>The devices found on the network (or set up at start), by address.</summary>
        public Dictionary<string, NetDev> deviceNetDev { get; } = new Dictionary<string, NetDev>();

        /// <summary>The last name read from each device, by guid.</summary>
        public Dictionary<string, ProDevName> deviceReadName { get; } = new Dictionary<string, ProDevName>();

        /// <summary>Each device's DevMess, by guid.</summary>
        public Dictionary<string, BaseMode> deviceBaseMode { get; } = new Dictionary<string, BaseMode>();

        public DeviceGuid deviceGuid
        {
            get { return MDBOpen.Inst.deviceGuid; }
        }

        /// <summary>The row of the device at address, registered with its link when it is new.</summary>
        public DataRow AddDevice(string address)
        {
            DataRow row = deviceDr[address];
            if (!IsExistKey(row[ParameterField.guid]))
            {
                deviceDr.AddDataRow(row);
                deviceNetDev[address] = new NetDev { Address = address };
                deviceTables.Add((string)row[ParameterField.guid], row.Table);
            }
            return row;
        }

        public bool IsExistKey(object key)
        {
            return key is string k && deviceTables.ContainsKey(k) && deviceBaseMode.ContainsKey(k);
        }

        /// <summary>A new device's row, in a table of its own; not registered yet.</summary>
        internal DataRow NewDeviceRow(string address)
        {
            string guid = Guid.NewGuid().ToString();
            DataTable table = new DataTable(guid);
            foreach (Tuple<string, Type, object> c in DeviceColumns)
                table.Columns.Add(c.Item1, c.Item2);
            // What the device information page shows: the device's id (its guid) and group (as it reports it).
            table.Columns.Add("deviceid", typeof(string), ParameterField.guid);
            table.Columns.Add("group", typeof(string)).DefaultValue = "";
            DataRow row = table.Rows.Add(DeviceColumns.Select(c => c.Item3).ToArray());
            row[ParameterField.guid] = guid;
            row["ip"] = address;
            return row;
        }

        /// <summary>Gives a new device's row its place in the device data, a link and a DevMess.</summary>
        internal void Register(DataRow row)
        {
            string key = (string)row[ParameterField.guid];
            _devices.Tables.Add(row.Table);
            deviceGuid.Add(row);
            DevInterface link = new DevOperate.DevOperate { Key = key, IPEndPoint = new IPEndPoint(IPAddress.Parse((string)row["ip"]), Const.SocketPort) };
            DevMess dm = new Dev_6C(link) { Row = row };
            dm.InfoAnswered += Device_InfoAnswered;
            dm.ParamChanged += (d, param) =>
            {
                if (row.Table.Columns.Contains(param))
                    lock (d.Params)
                        row[param] = d.Params[param] ?? DBNull.Value;
            };
            deviceBaseMode[key] = dm;
            lock (DevMess.DevMessList)
                DevMess.DevMessList[key] = dm;
            Describe(dm, row["model"] as string);
        }

        /// <summary>
        /// Gives a device that has none yet its model's channels (DM) and parameter definitions
        /// (DevParams), from the model's description (system/device/&lt;model&gt;.xml); a model with
        /// no description gives none. A definition whose key holds "{In}" or "{Out}" is made for each
        /// channel of that type, with the channel's name in the key.
        /// </summary>
        internal static void Describe(DevMess dm, string model)
        {
            DataTable channels = XmlHelper.GetXmlAsDataTable(model, 0, "channel");
            if (channels == null || dm.DM.Table.Rows.Count > 0)
                return;
            foreach (DataRow c in channels.Rows)
                dm.DM.Table.Rows.Add(c["Type"], int.Parse((string)c["Index"]), c["Name"], c["Annotation"], double.Parse((string)c["Modulus"], System.Globalization.CultureInfo.InvariantCulture),
                    double.Parse((string)c["Limit"], System.Globalization.CultureInfo.InvariantCulture), c["DevType"]);
            DataTable defines = XmlHelper.GetXmlAsDataTable(model, 0, "define");
            foreach (DataRow p in XmlHelper.GetXmlAsDataTable(model, 0, "param")?.Rows.Cast<DataRow>() ?? Enumerable.Empty<DataRow>())
            {
                string key = (string)p["key"];
                string type = new[] { "In", "Out" }.FirstOrDefault(t => key.Contains("{" + t + "}"));
                IEnumerable<string> names = type == null ? new string[] { null } : dm.DM.Table.Rows.Cast<DataRow>().Where(c => (string)c["Type"] == type).Select(c => (string)c["Name"]);
                foreach (string channel in names)
                {
                    ParamsDefine d = new ParamsDefine
                    {
                        sAddressName = type == null ? key : key.Replace("{" + type + "}", channel),
                        Name = Text(p, "name"),
                        Channel = channel,
                        mn类型 = Enum.TryParse(Text(p, "type"), out Param_Type t) ? t : Param_Type.rt_Button,
                        iValue = uint.TryParse(Text(p, "value"), out uint v) ? v : 0,
                        code = ushort.TryParse(Text(p, "code"), out ushort code) ? code : (ushort)0,
                        attribute = Text(p, "attribute"),
                        ctrllevel = Text(p, "ctrllevel") == "" ? "0" : Text(p, "ctrllevel"),
                        paramtype = Text(p, "paramtype"),
                        Function = int.TryParse(Text(p, "function"), out int function) ? function : 0,
                        Row = p,
                    };
                    d.defines.AddRange(defines?.Rows.Cast<DataRow>().Where(r => Text(r, "param") == key)
                        .Select(r => new Define { Name = Text(r, "name"), dType = Text(r, "type"), Value = Text(r, "value") }) ?? Enumerable.Empty<Define>());
                    // A function's values, numbered in order: each a part, by its name, kept under the key
                    // and its name (DevHelper.ParamKey, which its frame data names), moved by its step (the
                    // part's value).
                    if (d.Function != 0)
                        d.Set = d.defines.Select((df, i) => new KeyValuePair<long, ParamSet>(i, new ParamSet { CanWrite = true, NameEN = df.Name, NameCN = df.Name,
                            SendStrMIDI = DataFrame.EncodeParam(DevHelper.ParamKey(d.sAddressName, df.Name), null), Step = decimal.Parse(df.Value, System.Globalization.CultureInfo.InvariantCulture) }))
                            .ToDictionary(kv => kv.Key, kv => kv.Value);
                    dm.DevParams[d.sAddressName] = d;
                }
            }
        }

        /// <summary>A description row's text in a column; empty when it has no such column or value.</summary>
        private static string Text(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? row[column] as string ?? "" : "";
        }

        /// <summary>From now on the answers of key's device complete a refresh.</summary>
        private void knowRefresh(string key)
        {
            _currentKey = key;
            lock (_answered)
                _answered[key] = new HashSet<Information>();
        }

        /// <summary>
        /// Puts an answer into the device's row ("name=…;proid=…;model=…" for DEVICE); when a
        /// device being refreshed has answered every item, its row is Normal and Refrshed raised.
        /// </summary>
        private void Device_InfoAnswered(string key, Information item, string text)
        {
            DataRow row = deviceGuid[key];
            lock (_answered)
            {
                if (item == Information.DEVICE)
                {
                    foreach (string[] kv in text.Split(';').Select(p => p.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2))
                        if (row.Table.Columns.Contains(kv[0]))
                            row[kv[0]] = kv[1];
                    // The device goes by the name it reports (DevMess.DevName), not by the whole answer,
                    // and, once its model is known, has the model's channels and definitions.
                    if (deviceBaseMode.TryGetValue(key, out BaseMode mode) && mode is DevMess dm)
                    {
                        if (row[ParameterField.Name] is string name && name.Length > 0)
                            dm.Name = name;
                        Describe(dm, row["model"] as string);
                    }
                }
                else
                    row[item.ToString().ToLowerInvariant()] = text;
                if (!_answered.TryGetValue(key, out HashSet<Information> answered))
                    return;
                answered.Add(item);
                if (!RefreshItems.All(answered.Contains))
                    return;
                _answered.Remove(key);
                if (_answered.Count == 0)
                    tmTimeOut.Stop();
                row["_ECODE"] = ErrorCode.Normal;
            }
            Refrshed?.Invoke(row);
        }

        /// <summary>
        /// Sends a group of frames in the background: each on its own link, else to the device at
        /// its target address, else to the current device. count is how many the group is meant to have.
        /// Once they are out, ReadDevFinished tells of the row _readData held at the launch.
        /// </summary>
        private void LaunchAction(ControlingGroup group, int count, Action<List<DataFrame>> fill)
        {
            List<DataFrame> frames = new List<DataFrame>();
            fill(frames);
            _totalFrameCount = count;
            if (group == ControlingGroup.START_STOP)
                _isReadAll = true;
            string currentKey = _currentKey;
            DataRow readData = _readData;
            Task.Run(() =>
            {
                foreach (DataFrame frame in frames)
                {
                    if (IsCancel)
                        break;
                    DevInterface link = frame.Link ?? LinkAt(frame.Target) ?? LinkOf(currentKey);
                    link?.Request(frame);
                }
                if (group == ControlingGroup.START_STOP)
                    _isReadAll = false;
                if (readData != null)
                    ReadFinished(readData);
            });
        }

        private DevInterface LinkOf(string key)
        {
            return key != null && deviceBaseMode.TryGetValue(key, out BaseMode mode) ? mode.GetAskMode() : null;
        }

        private DevInterface LinkAt(string address)
        {
            if (address == null)
                return null;
            return deviceDr.TryGet(address, out DataRow row) ? LinkOf(row[ParameterField.guid] as string) : null;
        }

        /// <summary>Hands each product ID among the known devices to action, on the thread DevDataOpr was made on.</summary>
        public void GetDevAction(Action<uint> action)
        {
            List<uint> ids = deviceGuid.Rows.Cast<DataRow>()
                .Select(r => uint.TryParse(r["proid"] as string, out uint id) ? id : 0)
                .Where(id => id != 0).Distinct().ToList();
            foreach (uint id in ids)
            {
                if (_context != null)
                    _context.Send(_ => action(id), null);
                else
                    action(id);
            }
        }

        /// <summary>Hands on a data set that reads the device's FIR block (its row's channel, port, page and length).</summary>
        public void GetWzHData(DevMess dm, Action<FIRDataSet> g)
        {
            DataRow row = dm.Row;
            g(new FIRDataSet(true, ParameterField.LookupFrame(row.Channel(null)).Item1, byte.Parse(row["port"].ToString()),
                byte.Parse(row["fpage"].ToString()), FilterType.FIR, new byte[Convert.ToInt32(row["len"]) * 4]) { Owner = dm });
        }

        /// <summary>Hands on the row of the device with the guid, when it is known.</summary>
        public void GetPwTable(string guid, Action<DataRow> ts)
        {
            if (deviceGuid.IsExistGuid(guid))
                ts(deviceGuid[guid]);
        }
    }

    /// <summary>The devices' rows by address.</summary>
    public class DeviceDr : IEnumerable<KeyValuePair<string, DataRow>>
    {
        private readonly Dictionary<string, DataRow> _rows = new Dictionary<string, DataRow>();
        private readonly DevDataOpr _opr;

        internal DeviceDr(DevDataOpr opr)
        {
            _opr = opr;
        }

        /// <summary>The row of the device at address; for an address not known, a new row, not added yet.</summary>
        public DataRow this[string address]
        {
            get
            {
                lock (_rows)
                    if (_rows.TryGetValue(address, out DataRow row))
                        return row;
                return _opr.NewDeviceRow(address);
            }
        }

        /// <summary>The row of the device at address, when one was added; unlike the indexer, makes none.</summary>
        public bool TryGet(string address, out DataRow row)
        {
            lock (_rows)
                return _rows.TryGetValue(address, out row);
        }

        /// <summary>Adds a new device's row: it joins the device data with its link.</summary>
        public void AddDataRow(DataRow row)
        {
            string address = (string)row["ip"];
            lock (_rows)
            {
                if (_rows.ContainsKey(address))
                    return;
                _rows[address] = row;
            }
            _opr.Register(row);
        }

        public IEnumerator<KeyValuePair<string, DataRow>> GetEnumerator()
        {
            lock (_rows)
                return new List<KeyValuePair<string, DataRow>>(_rows).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
