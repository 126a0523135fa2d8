namespace DevOperate
{
    /// <summary>A gain, in dB.</summary>
    public class Gain
    {
        public double Value { get; set; }
    }

    /// <summary>An automatic mixer block of a device.</summary>
    public class ProMixer
    {
        /// <summary>The mixer's name: the channel it mixes for.</summary>
        public string Name { get; set; }

        /// <summary>The device the mixer is a block of.</summary>
        public DevMess Mess { get; set; }

        /// <summary>How many inputs the mixer takes: the device's parameter "&lt;Name&gt;_AUTOMIX_NUM" (0 while not read).</summary>
        public int Num
        {
            get { return System.Convert.ToInt32(Mess?.Value(DevHelper.ParamKey(Name, "AutoMix Num")) ?? 0); }
        }
    }

    /// <summary>How an amplifier's channel pair works.</summary>
    public enum ProWorkMode
    {
        Dual,
        Split,
    }
}
