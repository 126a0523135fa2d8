namespace WpfApp
{
    /// <summary>The channel types and channel keys the EQ pages start with.</summary>
    public static class Consts
    {
        /// <summary>The output channel type, as the device's channel table names them (DevChannels "Type").</summary>
        public const string CHANTYPE_OUT = "Out";

        /// <summary>The key of the first input channel.</summary>
        public const string TYPE_INPUT1 = "In1";
    }
}
