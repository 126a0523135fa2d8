using System.Globalization;

namespace DevOperate
{
    /// <summary>Writes a parameter to a device from the text a control gives for it.</summary>
    public static class ParameterOp
    {
        /// <summary>
        /// Writes value under key (a whole number as an int, another number as a double, else the
        /// text); 1 when the device kept it, else 0 (also when there is no device or key).
        /// </summary>
        public static int ChangeHardwareMode(DevMess dm, string key, string value)
        {
            if (dm == null || string.IsNullOrEmpty(key))
                return 0;
            return dm.Write(key, ToValue(value)) ? 1 : 0;
        }

        /// <summary>Writes value under the parameter's key, as ChangeHardwareMode(dm, key, value).</summary>
        public static int ChangeHardwareMode(DevMess dm, ParamsDefine p, string value)
        {
            return p == null ? 0 : ChangeHardwareMode(dm, p.sAddressName, value);
        }

        private static object ToValue(string text)
        {
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                return i;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                return d;
            return text;
        }
    }
}
