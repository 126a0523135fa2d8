using System.Globalization;

namespace DevOperate
{
    /// <summary>
    /// Finds a device's monitored parameters (its DevParams, whose values MonitorList holds by
    /// position) and reads their values as numbers.
    /// </summary>
    public static class ParameterMonitorHelper
    {
        /// <summary>The position of key among the device's monitored values; -1 when it has no such parameter.</summary>
        public static int FindPMIndex(DevMess dm, string key)
        {
            return dm == null ? -1 : dm.MonitorList.IndexOf(key);
        }

        /// <summary>The definition of the monitored parameter key; null when the device has none.</summary>
        public static ParamsDefine FindPM(DevMess dm, string key)
        {
            return dm != null && key != null && dm.DevParams.TryGetValue(key, out ParamsDefine p) ? p : null;
        }

        /// <summary>The value the device holds under key, as a number (true 1, false 0); 0 when none is known.</summary>
        public static double GetValue(DevMess dm, string key)
        {
            return key == null ? 0 : ToNumber(dm?.Value(key));
        }

        /// <summary>The value the device holds under the parameter's key, as GetValue(dm, key).</summary>
        public static double GetValue(DevMess dm, ParamsDefine p)
        {
            return p == null ? 0 : GetValue(dm, p.sAddressName);
        }

        /// <summary>A parameter value as a number: true 1, false 0, a number or its text as it is, anything else 0.</summary>
        internal static double ToNumber(object value)
        {
            if (value is bool b)
                return b ? 1 : 0;
            string text = value as string ?? (value as System.IConvertible)?.ToString(CultureInfo.InvariantCulture);
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        }
    }
}
