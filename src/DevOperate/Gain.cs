using System;

namespace DevOperate
{
    /// <summary>A gain, in dB.</summary>
    public class Gain
    {
    }

    /// <summary>An automatic mixer block of a device.</summary>
    public class ProMixer : IAutoMix
    {
        /// <summary>The mixer's name: the channel it mixes for.</summary>
        public string Name { get; set; }

        /// <summary>The device the mixer is a block of.</summary>
        public DevMess Mess
        {
            get { return _dm; }
        }

        /// <summary>How many inputs the mixer takes: the device's parameter "&lt;Name&gt;_AUTOMIX_NUM" (0 while not read).</summary>
        public int Num
        {
            get { return System.Convert.ToInt32(Mess?.Value(DevHelper.ParamKey(Name, "AutoMix Num")) ?? 0); }
        }

        #region Its settings, the device's parameters "AM_…" (FrmAutoMix)
        /// <summary>The parameters' key prefix, and the names of the settings under it.</summary>
        public const string Key = "AM", EnableName = "ENABLE", GainName = "GAIN", MaxOpenMicsName = "MAX_OPEN_MICS", RatioName = "RATIO",
            TimeName = "TIME", OutputName = "OUTPUT", InputResetName = "INPUT_RESET", ResetName = "RESET", OutputResetName = "OUTPUT_RESET";

        private readonly DevMess _dm;

        /// <summary>The mixer of the device dm.</summary>
        public ProMixer(DevMess dm)
        {
            _dm = dm;
        }

        private object Get(string name)
        {
            return _dm.AccessParamValue(name, Key);
        }

        private void Set(string name, object value)
        {
            _dm.Write(Key + "_" + name, value);
        }

        /// <summary>Whether it mixes automatically.</summary>
        public bool EnableAM
        {
            get { return Get(EnableName) as bool? == true; }
            set { Set(EnableName, value); }
        }

        /// <summary>Its gain (dB), how many mics it opens at most, its ratio and its time (ms).</summary>
        public double Gain
        {
            get { return Convert.ToDouble(Get(GainName) ?? 0.0); }
            set { Set(GainName, value); }
        }

        public byte MaxOpenMics
        {
            get { return Convert.ToByte(Get(MaxOpenMicsName) ?? (byte)0); }
            set { Set(MaxOpenMicsName, value); }
        }

        public double Ratio
        {
            get { return Convert.ToDouble(Get(RatioName) ?? 0.0); }
            set { Set(RatioName, value); }
        }

        public int Time
        {
            get { return Convert.ToInt32(Get(TimeName) ?? 0); }
            set { Set(TimeName, value); }
        }

        /// <summary>The output channels it feeds (its OUTPUT parameter, the channels separated by commas).</summary>
        public string[] Output
        {
            get { return (Convert.ToString(Get(OutputName)) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        /// <summary>The commands that reset its inputs, and those that reset the whole mixer.</summary>
        public DevCommand[] proc_InputReset
        {
            get { return new[] { new DevCommand(_dm, Key + "_" + InputResetName, true) }; }
        }

        public DevCommand[] proc_ResetControl
        {
            get { return new[] { new DevCommand(_dm, Key + "_" + ResetName, true) }; }
        }

        /// <summary>Resets its inputs.</summary>
        public void InputReset()
        {
            foreach (DevCommand c in proc_InputReset)
                c.SendData(null);
        }

        /// <summary>Resets the whole mixer.</summary>
        public void ResetControl()
        {
            foreach (DevCommand c in proc_ResetControl)
                c.SendData(null);
        }

        /// <summary>Resets what it does for one output.</summary>
        public void OutputReset(string outChannel)
        {
            Set(OutputResetName, outChannel);
        }
        #endregion
    }

    /// <summary>What an automatic mixer is set with.</summary>
    public interface IAutoMix
    {
        bool EnableAM { get; set; }
        double Gain { get; set; }
        byte MaxOpenMics { get; set; }
        double Ratio { get; set; }
        int Time { get; set; }
    }

    /// <summary>How an amplifier's channel pair works.</summary>
    public enum ProWorkMode
    {
        Dual,
        Split,
    }
}
