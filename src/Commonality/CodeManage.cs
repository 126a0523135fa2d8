using System;
using System.Collections.Generic;
using System.Linq;
using DevOperate;

namespace WpfApp.Commonality
{
    /// <summary>
    /// The devices the program controls and their regulators (test signal, camera tracking), one
    /// of each per device the program knows (DevMess.DevMessList), titled with the device's name;
    /// they are made the first time a device is met and kept.
    /// </summary>
    public static class CodeManage
    {
        private static readonly Dictionary<string, DevOperateUnracked> Devices = new Dictionary<string, DevOperateUnracked>();
        private static readonly DevicesControl _devicesControl = new DevicesControl();
        private static readonly List<TestSignal> _testSignals = new List<TestSignal>();
        private static readonly List<CamTrackProRegulator> _camTracks = new List<CamTrackProRegulator>();

        public static DevicesControl g_DevicesControl
        {
            get { Sync(); return _devicesControl; }
        }

        public static List<TestSignal> g_TestSignalRegulator
        {
            get { Sync(); return _testSignals; }
        }

        public static List<CamTrackProRegulator> g_CamTrackProRegulator
        {
            get { Sync(); return _camTracks; }
        }

        /// <summary>
        /// The current device's parameters and those of every regulator (regulateParams); its
        /// otherParams is left empty, as its callers read regulateParams only.
        /// </summary>
        public static DeviceParams g_DeviceParam
        {
            get
            {
                Sync();
                DeviceParams all = new DeviceParams(DevMess.CurDevMess, false);
                lock (Devices)
                    all.regulateParams.AddRange(Devices.Values.SelectMany(d => d.m_deviceParams.regulateParams));
                return all;
            }
        }

        /// <summary>The device whose regulators have the title; null when there is none.</summary>
        public static DevMess DeviceOf(string title)
        {
            Sync();
            lock (Devices)
                return Devices.Values.FirstOrDefault(d => d.Title == title)?.Device;
        }

        /// <summary>
        /// Makes the regulators of the devices not met before. Devices are only added to
        /// DevMess.DevMessList (or replaced under their key), never taken out, so as many devices
        /// there as met means none is new.
        /// </summary>
        private static void Sync()
        {
            int met;
            lock (Devices)
                met = Devices.Count;
            List<DevMess> all;
            lock (DevMess.DevMessList)
            {
                if (DevMess.DevMessList.Count == met)
                    return;
                all = DevMess.DevMessList.Values.ToList();
            }
            lock (Devices)
            {
                foreach (DevMess dm in all.Where(d => !Devices.ContainsKey(d.Key)))
                {
                    DevOperateUnracked d = new DevOperateUnracked(dm, Devices.Count);
                    Devices[dm.Key] = d;
                    _devicesControl.Add(d);
                    _testSignals.Add(new TestSignal(d));
                    _camTracks.Add(new CamTrackProRegulator(d));
                }
            }
        }
    }

    /// <summary>The devices the program controls.</summary>
    public class DevicesControl : List<DevOperateUnracked>
    {
        /// <summary>The device with the title (ignoreCase: in any case); null when there is none.</summary>
        public DevOperateUnracked Find(string title, bool ignoreCase, bool byChannel)
        {
            StringComparison cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return this.FirstOrDefault(d => string.Equals(byChannel ? d.m_deviceParams.Channel : d.Title, title, cmp));
        }
    }

    /// <summary>
    /// A device the program controls on its own (not in a rack): its title (the device's name), its
    /// number, a note of what it stands for, and its parameters; a thin view of its DevMess.
    /// </summary>
    public class DevOperateUnracked
    {
        public DevOperateUnracked(DevMess dm, int code)
        {
            Device = dm;
            this.code = code;
            m_deviceParams = new DeviceParams(dm);
        }

        public DevMess Device { get; }
        public string Title
        {
            get { return Device.DevName; }
        }
        public int code { get; }
        public string Remaind { get; set; }
        public DeviceParams m_deviceParams { get; }
    }

    /// <summary>
    /// A device's parameters as the regulator dialogs see them: its channel (title), its ports,
    /// its defined parameters (otherParams) and its regulators' parameters (regulateParams).
    /// </summary>
    public class DeviceParams
    {
        private readonly DevMess _dm;

        public DeviceParams(DevMess dm)
            : this(dm, true)
        {
        }

        /// <summary>The parameters of dm; otherParams gets its defined parameters only when withOtherParams.</summary>
        internal DeviceParams(DevMess dm, bool withOtherParams)
        {
            _dm = dm;
            if (dm != null && withOtherParams)
                otherParams.AddRange(dm.DevParams.Values);
        }

        public string Channel { get; set; }

        public int InputPortNum
        {
            get { return _dm?.InputNum ?? 0; }
        }

        public int OutputPortNum
        {
            get { return _dm?.Out ?? 0; }
        }

        public ParamsDefineList otherParams { get; } = new ParamsDefineList();
        public List<ParamsDefine> regulateParams { get; } = new List<ParamsDefine>();

        /// <summary>The regulator parameter of the formula; null when the device has none.</summary>
        public ParamsDefine GetParams(string formula)
        {
            return regulateParams.FirstOrDefault(p => p.sAddressName == formula);
        }
    }

    /// <summary>Parameter definitions, found by name.</summary>
    public class ParamsDefineList : List<ParamsDefine>
    {
        /// <summary>The definition named name (its ParamName, else its key); null when there is none.</summary>
        public ParamsDefine Find(string name)
        {
            return Find(name, false, false);
        }

        /// <summary>The definition named name (ignoreCase: in any case; withKey: its key counts as its name too).</summary>
        public ParamsDefine Find(string name, bool ignoreCase, bool withKey)
        {
            StringComparison cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return this.FirstOrDefault(p => string.Equals(p.ParamName ?? p.sAddressName, name, cmp) || (withKey && string.Equals(p.sAddressName, name, cmp)));
        }

        /// <summary>The definitions match accepts.</summary>
        public IEnumerable<ParamsDefine> FindAll(Predicate<ParamsDefine> match, bool ignoreCase, bool withKey)
        {
            return this.Where(p => match(p)).ToList();
        }
    }

    /// <summary>The formulas (commands) of the regulators.</summary>
    public static class RegulatorFormula
    {
        /// <summary>The test signal's command: its parameter's key, and what its source choices are under.</summary>
        public const string TEST_SIGNAL_CMD = "TEST_SIGNAL";
    }
}
