namespace DevOperate
{
    /// <summary>Channel names a device's channel table (DevMess.DM) uses.</summary>
    public enum DevChannelName
    {
        /// <summary>The device's control channel.</summary>
        CONTROL,
    }

    /// <summary>Builds the names and keys channels and parameters go by on a device.</summary>
    public static class DevHelper
    {
        /// <summary>A channel's name: the name, followed by the index unless the index is negative (CONTROL, -1 → "CONTROL").</summary>
        public static string EncodeChannel(DevChannelName name, int index)
        {
            return index < 0 ? name.ToString() : name.ToString() + index;
        }

        /// <summary>
        /// The key one value of a parameter is kept under: the parameter's key and the value's
        /// English name in capitals, words joined by "_" (ECHO and "Pre Delay" → ECHO_PRE_DELAY).
        /// </summary>
        public static string ParamKey(string key, string name)
        {
            string[] words = (name ?? "").Trim().ToUpperInvariant().Split(new[] { ' ', '_', '-' }, System.StringSplitOptions.RemoveEmptyEntries);
            return words.Length == 0 ? key : key + "_" + string.Join("_", words);
        }
    }
}
