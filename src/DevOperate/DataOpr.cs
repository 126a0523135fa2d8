using System;
using System.Configuration;

namespace DevOperate
{
    /// <summary>
    /// Conversions of the values read from configuration and device data.
    /// </summary>
    public static class DataOpr
    {
        /// <summary>
        /// The local UDP port the program talks to devices from (App.config "LocalPort"; 0: any free port).
        /// </summary>
        public static int PORT = int.Parse(ConfigurationManager.AppSettings["LocalPort"] ?? "0");

        /// <summary>
        /// "True"/"False" in any case, or a number (non-zero is true); anything else gives def.
        /// </summary>
        public static bool ToBoolean(string value, bool def)
        {
            if (value == null) return def;
            if (bool.TryParse(value.Trim(), out bool b)) return b;
            if (long.TryParse(value.Trim(), out long n)) return n != 0;
            return def;
        }
    }
}
