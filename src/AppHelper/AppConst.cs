namespace AppHelper
{
    /// <summary>The column names of the channel link tables, and the channel types they hold.</summary>
    public static class AppConst
    {
        public const string Channel = "Channel", ChannelType = "ChannelType", Index = "Index", InputChannelType = "InputChannelType", InputChn = "InputChn";

        /// <summary>The channel types (as the device's channel table names them).</summary>
        public const string Input = "In", Out = "Out";
    }
}
