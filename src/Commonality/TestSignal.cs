using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DevOperate;

namespace WpfApp.Commonality
{
    /// <summary>
    /// A device's test signal generator: white noise (0), pink noise (1) or a sine (2), its level
    /// for each, the sine's frequency and the sources it is fed to; each setting is a parameter of
    /// the device (TEST_SIGNAL_TYPE, TEST_SIGNAL_LEVELn, TEST_SIGNAL_FREQ, TEST_SIGNAL_SELECTED),
    /// written in the background.
    /// </summary>
    public class TestSignal
    {
        /// <summary>The sources the generators can be fed to, by name (every generator's choices).</summary>
        private static readonly Dictionary<string, uint> Sources = new Dictionary<string, uint>();

        private readonly ParamsDefine _cmd;
        private bool _selected;

        public TestSignal(DevOperateUnracked device)
        {
            Device = device;
            _cmd = new ParamsDefine { sAddressName = RegulatorFormula.TEST_SIGNAL_CMD, m_Src = Sources };
            device.m_deviceParams.regulateParams.Add(_cmd);
        }

        public DevOperateUnracked Device { get; }

        public string Title
        {
            get { return Device.Title; }
        }

        public int DevId
        {
            get { return Device.code; }
        }

        /// <summary>Whether the generator is picked out (written to the device as TEST_SIGNAL_SELECTED).</summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                Write(Title, "TEST_SIGNAL_SELECTED", value);
            }
        }

        /// <summary>How many generators there are.</summary>
        public static int ReguParNum
        {
            get { return CodeManage.g_TestSignalRegulator.Count; }
        }

        /// <summary>The generator's parameter of a formula; null for a formula it has not.</summary>
        public ParamsDefine GetParams(string formula)
        {
            return formula == RegulatorFormula.TEST_SIGNAL_CMD ? _cmd : null;
        }

        /// <summary>Adds a source the generators can be fed to.</summary>
        public static void AddSourceMap(string name, uint source)
        {
            lock (Sources)
                Sources[name] = source;
        }

        /// <summary>
        /// The sources of the device with the title (the current device when no device has it): its
        /// inputs by name, each added to the sources with its number (from 1).
        /// </summary>
        public static string[] ListSources(string title)
        {
            DataRow[] inputs = (CodeManage.DeviceOf(title) ?? DevMess.CurDevMess)?.DM.Table.Select("Type = 'In'", "Index") ?? new DataRow[0];
            foreach (DataRow input in inputs)
                AddSourceMap((string)input["Name"], (uint)((int)input["Index"] + 1));
            return inputs.Select(input => (string)input["Name"]).ToArray();
        }

        /// <summary>
        /// Sends the source (by name) chosen for an input of the device with the title: its number,
        /// in the input's source choice (&lt;input&gt;_ChosenValue), as a COMMON_CONTROL command under
        /// the title up to its first digit. Gives the choice; null when the device has none.
        /// </summary>
        public static ParamsDefine SendInputSource(string title, string input, string source)
        {
            DevMess dm = CodeManage.DeviceOf(title) ?? DevMess.CurDevMess;
            if (dm == null || !dm.DevParams.TryGetValue(input + "_ChosenValue", out ParamsDefine d))
                return null;
            d.Commd(title.Remove(title.IntIndexOf()), Sources[source]);
            Task.Run(() => TcpOperate.SendControlMessage(TcpOperate.ControlType.COMMON_CONTROL, d, title));
            return d;
        }

        /// <summary>Starts the generator of the type on the device with the title; null stops it.</summary>
        public static void StartOrStopRegulator(string title, byte? type)
        {
            Write(title, "TEST_SIGNAL_TYPE", type.HasValue ? (int)type.Value : -1);
        }

        /// <summary>Sets the level of a generator type (0 white, 1 pink, 2 sine).</summary>
        public static void SetValue(string title, double level, int type)
        {
            Write(title, "TEST_SIGNAL_LEVEL" + type, level);
        }

        public static void SetSineFrequency(string title, double frequency)
        {
            Write(title, "TEST_SIGNAL_FREQ", frequency);
        }

        private static void Write(string title, string key, object value)
        {
            DevMess dm = CodeManage.DeviceOf(title);
            if (dm != null)
                Task.Run(() => dm.Write(key, value));
        }
    }
}
