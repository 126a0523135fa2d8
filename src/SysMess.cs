using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DevOperate;
using WpfApp.Homepage.NPA;

namespace WpfApp
{
    /// <summary>The program's own messages and texts.</summary>
    public static class SysMess
    {
        /// <summary>The texts the pages show, by key; a key without text shows as itself.</summary>
        public static class SysResource
        {
            public const string DelayTime = "DelayTime", Dry = "Dry", EchoEffect = "EchoEffect", HighPass = "HighPass",
                LowPass = "LowPass", MAX = "MAX", MIN = "MIN", Okk = "Okk", cannel = "cannel", close = "close",
                illegal_input = "illegal_input", open = "open", power = "power", repeat = "repeat", s_switch = "s_switch",
                spre_delay = "spre_delay", sticker_volume = "sticker_volume";

            /// <summary>The text of key from the application's resources.</summary>
            public static string GetSr(string key)
            {
                return Application.Current?.TryFindResource(key) as string ?? key;
            }
        }

        /// <summary>The texts, and the current amplifier's limits as the amplifier page shows them.</summary>
        public static CsSysMess csSysMess { get; } = new CsSysMess();

        /// <summary>The program's data tables (CSysMess.CSatDB).</summary>
        public static SysDB dbSysMess { get; } = new SysDB();

        /// <summary>Ties pages' data sources to the parameters they show.</summary>
        public static InterfacePara Para { get; } = new InterfacePara();

        /// <summary>What the amplifier page reads of the system: texts, and the current amplifier's (cAMP) limits.</summary>
        public class CsSysMess
        {
            /// <summary>The text of key (SysResource.GetSr).</summary>
            public string GetText(string key)
            {
                return SysResource.GetSr(key);
            }

            /// <summary>Whether power limiting of each left channel is on.</summary>
            public bool[] CurStartLCHANLimit
            {
                get { return Enumerable.Range(0, 4).Select(i => cAMP.WholeInstance.GetPowerEnabled("L", i)).ToArray(); }
            }

            public double[] CurPowerMaxLCHAN { get { return Limits(Rs.LCHAN60); } }
            public double[] CurPowerMaxRCHAN { get { return Limits(Rs.RCHAN60); } }
            public double[] CurVoltageMaxLCHAN { get { return Limits(Rs.LCHAN110); } }
            public double[] CurVoltageMaxRCHAN { get { return Limits(Rs.RCHAN110); } }
            public double[] CurCurrentMaxLCHAN { get { return Limits(Rs.LCHAN160); } }
            public double[] CurCurrentMaxRCHAN { get { return Limits(Rs.RCHAN160); } }

            /// <summary>The four channels' limits, from the limit parameter of the first on.</summary>
            private static double[] Limits(Rs first)
            {
                return Enumerable.Range(0, 4).Select(i => cAMP.WholeInstance.GetParam(first + i)).ToArray();
            }
        }

        /// <summary>The program's data tables, by name (CSysMess.CSatDB).</summary>
        public class SysDB
        {
            /// <summary>The table name: a Key column and one true/false column for each of slots ("Slot0" …).</summary>
            public DataTable GetTable(string name, int slots)
            {
                DataTable table = CSysMess.CSatDB.GetTable(name);
                lock (table)
                {
                    if (!table.Columns.Contains("Key"))
                        table.Columns.Add("Key", typeof(string));
                    for (int i = 0; i < slots; i++)
                        if (!table.Columns.Contains("Slot" + i))
                            table.Columns.Add("Slot" + i, typeof(bool));
                }
                return table;
            }
        }

        /// <summary>
        /// A page's data source: raises DataChanged with the key when one of the parameters it
        /// watches changes on its amplifier (DevOp), which is the current device.
        /// </summary>
        public class WaveOut
        {
            private readonly HashSet<string> _keys = new HashSet<string>();
            private cAMP _devOp;

            public event Action<string> DataChanged;

            public cAMP DevOp
            {
                get { return _devOp; }
                set
                {
                    if (_devOp != null)
                        _devOp.ParamChanged -= DevOp_ParamChanged;
                    _devOp = value;
                    if (_devOp != null)
                        _devOp.ParamChanged += DevOp_ParamChanged;
                }
            }

            /// <summary>The keys of the parameters watched.</summary>
            internal void Watch(IEnumerable<string> keys)
            {
                lock (_keys)
                {
                    _keys.Clear();
                    _keys.UnionWith(keys);
                }
            }

            private void DevOp_ParamChanged(string key)
            {
                bool watched;
                lock (_keys)
                    watched = _keys.Contains(key);
                if (watched)
                    DataChanged?.Invoke(key);
            }
        }

        /// <summary>Ties a page's data source (WaveOut) to the parameters its slots accept.</summary>
        public class InterfacePara
        {
            private readonly Dictionary<DataTable, Tuple<WaveOut, CancellationTokenSource>> _tied = new Dictionary<DataTable, Tuple<WaveOut, CancellationTokenSource>>();

            /// <summary>
            /// Lists in table the amplifier's parameters (dataOut.DevOp.Keys, with the device's
            /// definitions where it has them) that any of slots accepts, a row each with the slots
            /// that accept it (null slots accept nothing); dataOut then watches them, and they are
            /// read from the current device in the background. The data source the table was tied
            /// to before watches nothing more.
            /// </summary>
            public void GetInterfacePara(DataTable table, WaveOut dataOut, params Predicate<ParamsDefine>[] slots)
            {
                DevMess dm = DevMess.CurDevMess;
                List<string> keys = new List<string>();
                lock (table)
                {
                    table.Rows.Clear();
                    foreach (string key in dataOut.DevOp.Keys)
                    {
                        ParamsDefine d = dm != null && dm.DevParams.TryGetValue(key, out ParamsDefine def) ? def : new ParamsDefine { sAddressName = key, Name = key };
                        bool[] accepted = slots.Select(p => p != null && p(d)).ToArray();
                        if (!accepted.Contains(true))
                            continue;
                        DataRow row = table.NewRow();
                        row["Key"] = key;
                        for (int i = 0; i < accepted.Length && table.Columns.Contains("Slot" + i); i++)
                            row["Slot" + i] = accepted[i];
                        table.Rows.Add(row);
                        keys.Add(key);
                    }
                }
                dataOut.Watch(keys);
                CancellationTokenSource reading = new CancellationTokenSource();
                lock (_tied)
                {
                    if (_tied.TryGetValue(table, out Tuple<WaveOut, CancellationTokenSource> before) && before.Item1 != dataOut)
                    {
                        before.Item1.Watch(Enumerable.Empty<string>());
                        before.Item1.DevOp = null;
                        before.Item2.Cancel();
                    }
                    _tied[table] = Tuple.Create(dataOut, reading);
                }
                if (dm != null)
                    Task.Run(() =>
                    {
                        foreach (string key in keys)
                        {
                            if (reading.IsCancellationRequested)
                                return;
                            dm.Read(key);
                        }
                    });
            }
        }
    }
}
