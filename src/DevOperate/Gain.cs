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
    }

    /// <summary>How an amplifier's channel pair works.</summary>
    public enum ProWorkMode
    {
        Dual,
        Split,
    }
}
