using System.Collections.Generic;
using DevOperate;

namespace Data
{
    /// <summary>
    /// The program's global values: whether a device is open, and the choices the pages keep by key
    /// (for example the channel button a page last selected) while the program runs.
    /// </summary>
    public static class GlobalVar
    {
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>Whether a device is open: there is a current device and it answers.</summary>
        public static bool IsDeviceOpen
        {
            get { return DevMess.CurDevMess != null && DevMess.CurDevMess.MainLinkStatus; }
        }

        /// <summary>Keeps value under key.</summary>
        public static void SetValue(string key, string value)
        {
            lock (_values)
                _values[key ?? ""] = value;
        }
    }
}
