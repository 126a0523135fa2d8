namespace DevOperate
{
    /// <summary>Conversions of the 16-bit values devices report (high byte, low byte) to numbers and back.</summary>
    public static class ChannelHelper
    {
        /// <summary>The signed 16-bit value of the two bytes.</summary>
        public static float IntegerToFloat(byte high, byte low)
        {
            return (short)((high << 8) | low);
        }

        /// <summary>The number as the signed 16-bit value a device takes (rounded, limited to its range).</summary>
        public static ushort FloatToIntenger(float value)
        {
            float v = value < short.MinValue ? short.MinValue : value > short.MaxValue ? short.MaxValue : value;
            return (ushort)(short)System.Math.Round(v);
        }
    }
}
