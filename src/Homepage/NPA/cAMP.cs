using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevOperate;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// The current device (DevMess.CurDevMess) seen as an amplifier: its readings, limits, modes
    /// and state are the device's parameters, read with Value/Read and set with Write (keys in
    /// AmpKeys and Rs). With no current device the readings are 0 and nothing is sent.
    /// </summary>
    public class cAMP
    {
        /// <summary>Parameter keys of the amplifier's state.</summary>
        public const string LeftTempKey = "LTEMP", RightTempKey = "RTEMP", LastFaultKey = "LAST_FAULT",
            OutputModeKey = "OUTPUT_MODE", OutputStatusKey = "OUTPUT_STATUS", BasicFczKey = "FCZ_BASIC", DualFczKey = "FCZ_DUAL", AmpDevIdKey = "AMP_DEV_ID";

        private DevMess _hooked;

        private cAMP()
        {
            DevMess.CurDevMessChanged += Hook;
            Hook(DevMess.CurDevMess);
        }

        /// <summary>The amplifier: always the current device.</summary>
        public static cAMP WholeInstance { get; } = new cAMP();

        /// <summary>Raised with the key when a parameter of the current device changes.</summary>
        public event Action<string> ParamChanged;

        private static DevMess Mess
        {
            get { return DevMess.CurDevMess; }
        }

        private void Hook(DevMess dm)
        {
            lock (this)
            {
                if (_hooked != null)
                    _hooked.ParamChanged -= Device_ParamChanged;
                _hooked = dm;
                if (dm != null)
                    dm.ParamChanged += Device_ParamChanged;
            }
        }

        private void Device_ParamChanged(DevMess dm, string key)
        {
            ParamChanged?.Invoke(key);
        }

        private static object Value(string key)
        {
            return Mess?.Value(key);
        }

        private static double Number(string key)
        {
            object v = Value(key);
            return v == null || v is string ? 0 : Convert.ToDouble(v);
        }

        private static bool Flag(string key)
        {
            object v = Value(key);
            return v != null && !(v is string) && Convert.ToDouble(v) != 0;
        }

        /// <summary>Writes key on the current device: at once when wait, else in the background.</summary>
        private static void Send(string key, object value, bool wait)
        {
            DevMess dm = Mess;
            if (dm == null)
                return;
            if (wait)
                dm.Write(key, value);
            else
                Task.Run(() => dm.Write(key, value));
        }

        #region Device

        /// <summary>The device's group: its model name ("" when there is none).</summary>
        public string DevG
        {
            get { return Mess?.Model ?? ""; }
        }

        /// <summary>Whether the amplifier is a basic FCZ system (two channels a side).</summary>
        public bool IsBasicFczSystem
        {
            get { return Flag(BasicFczKey); }
        }

        /// <summary>Whether the amplifier is a dual FCZ system (two channels a side).</summary>
        public bool IsDualFczSystem
        {
            get { return Flag(DualFczKey); }
        }

        /// <summary>The amplifier's id among the amplifiers of a system (0–3).</summary>
        public uint AMPDevId
        {
            get { return (uint)Number(AmpDevIdKey); }
        }

        /// <summary>The amplifier's output channels, left then right.</summary>
        public IEnumerable<AmpChannel> ch
        {
            get { return new[] { "L", "R" }.SelectMany(s => Enumerable.Range(0, 4).Select(i => new AmpChannel(s + "CHAN" + i))); }
        }

        /// <summary>The keys of the amplifier's parameters, left side then right, then its state.</summary>
        public IEnumerable<string> Keys
        {
            get
            {
                foreach (string s in new[] { "L", "R" })
                    for (int y = 0; y < 4; y++)
                    {
                        for (int q = AmpKeys.Power; q <= AmpKeys.Impedance; q++)
                            yield return s + "CHAN" + q + y;
                        yield return s + "CHAN6" + y;
                        yield return s + "CHAN11" + y;
                        yield return s + "CHAN16" + y;
                        yield return s + "CHAN" + AmpKeys.Power + y + "_LIMIT";
                        yield return s + "CHAN" + AmpKeys.Voltage + y + "_MODE";
                        yield return s + "CHAN" + y + "_INRANGE";
                    }
                foreach (string k in new[] { LeftTempKey, RightTempKey, LastFaultKey, OutputModeKey, OutputStatusKey, BasicFczKey, DualFczKey, AmpDevIdKey })
                    yield return k;
                foreach (Rs r in new[] { Rs.LCHAN39, Rs.RCHAN39 })
                    yield return r.ToString();
                foreach (Rs r in new[] { Rs.LCHAN33, Rs.RCHAN33 })
                    yield return r + "_RANGE";
            }
        }

        #endregion

        #region Readings

        /// <summary>The value of the parameter reg (a limit, a range), 0 when the device has not given it.</summary>
        public double GetParam(Rs reg)
        {
            return Number(reg.ToString());
        }

        public double GetPower(string key)
        {
            return Number(AmpKeys.DeviceKey(key, AmpKeys.Power));
        }

        public double GetCurrent(string key)
        {
            return Number(AmpKeys.DeviceKey(key, AmpKeys.Current));
        }

        public double GetVoltage(string key)
        {
            return Number(AmpKeys.DeviceKey(key, AmpKeys.Voltage));
        }

        public double GetImpedance(string key)
        {
            return Number(AmpKeys.DeviceKey(key, AmpKeys.Impedance));
        }

        /// <summary>The left side's temperature, °C.</summary>
        public double Temperater
        {
            get { return Number(LeftTempKey); }
        }

        /// <summary>The right side's temperature, °C.</summary>
        public double RTemperater
        {
            get { return Number(RightTempKey); }
        }

        /// <summary>The faults the amplifier last reported, a bit each.</summary>
        public int lastFault
        {
            get { return (int)Number(LastFaultKey); }
        }

        /// <summary>Whether the output is on.</summary>
        public bool OutputStatus
        {
            get { return Flag(OutputStatusKey); }
        }

        /// <summary>The left and right sides' high-impedance range (0 or 1).</summary>
        public int LCHAN39
        {
            get { return (int)Number(Rs.LCHAN39.ToString()); }
        }

        public int RCHAN39
        {
            get { return (int)Number(Rs.RCHAN39.ToString()); }
        }

        /// <summary>The range (0–2) the parameter numbered reg is measured in (its key with "_RANGE").</summary>
        public int GetRagRange(uint reg)
        {
            return (int)Number((Rs)reg + "_RANGE");
        }

        /// <summary>
        /// Reads the parameter numbered id (Rs) from the device in the background: its value comes
        /// in as a parameter change, a failed read is told to DataReceive. Numbers Rs does not name
        /// are not read.
        /// </summary>
        public void GetOneParams(int id)
        {
            DevMess dm = Mess;
            if (dm == null || !Enum.IsDefined(typeof(Rs), id))
                return;
            string key = ((Rs)id).ToString();
            Task.Run(() =>
            {
                if (dm.Read(key) == null)
                    DataReceive.Report(key, Ret.Failed);
            });
        }

        #endregion

        #region Settings

        /// <summary>The output mode, shared by every channel.</summary>
        public bool OutputMode
        {
            get { return Flag(OutputModeKey); }
            set { Send(OutputModeKey, value, false); }
        }

        /// <summary>Sets a channel's power, W; when wait, waits for the device's answer.</summary>
        public void SetPower(Channel ch, double value, bool wait)
        {
            Send(AmpKeys.DeviceKey(ch, AmpKeys.Power), value, wait);
        }

        public void SetVoltage(Channel ch, double value)
        {
            Send(AmpKeys.DeviceKey(ch, AmpKeys.Voltage), value, false);
        }

        public void SetCurrent(Channel ch, double value)
        {
            Send(AmpKeys.DeviceKey(ch, AmpKeys.Current), value, false);
        }

        /// <summary>A channel's work mode (its key with "_MODE"); Transparent while the device has given none.</summary>
        public Work_Mode GetWorkMode(Channel ch)
        {
            return (Work_Mode)(int)Number(AmpKeys.DeviceKey(ch, 0) + "_MODE");
        }

        /// <summary>Sets a channel's work mode (its key with "_MODE"); when wait, waits for the device's answer.</summary>
        public void SetWorkMode(bool wait, Channel ch, Work_Mode mode)
        {
            Send(AmpKeys.DeviceKey(ch, 0) + "_MODE", (int)mode, wait);
        }

        /// <summary>Turns a channel's power limiting on or off (its power key with "_LIMIT").</summary>
        public void SetPowerEnabled(Channel ch, bool enabled)
        {
            Send(AmpKeys.DeviceKey(ch, AmpKeys.Power) + "_LIMIT", enabled, false);
        }

        /// <summary>Whether power limiting of the left or right side's channel i is on.</summary>
        public bool GetPowerEnabled(string side, int i)
        {
            return Flag(side + "CHAN" + AmpKeys.Power + i + "_LIMIT");
        }

        /// <summary>Sets the high-impedance range (0 or 1) of the parameter reg, waiting for the device's answer.</summary>
        public void SetH_Impedance(Rs reg, int range)
        {
            Send(reg.ToString(), range, true);
        }

        #endregion
    }

    /// <summary>One of the amplifier's output channels ("LCHAN0" … "RCHAN3").</summary>
    public class AmpChannel
    {
        public AmpChannel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Whether the channel works within its range: false only when the device says so (its name with "_INRANGE").</summary>
        public bool isInRange
        {
            get { return DevMess.CurDevMess?.Value(Name + "_INRANGE") as bool? != false; }
        }
    }
}
