using System;
using System.Globalization;

namespace AppHelper
{
    /// <summary>Checks and conversions of plain values the pages use.</summary>
    public static class ValueExtend
    {
        /// <summary>Whether the object is null or a database null.</summary>
        public static bool IsNull(this object obj)
        {
            return obj == null || obj is DBNull;
        }

        /// <summary>Reads the text as a whole number; false (and 0) when it is not one.</summary>
        public static bool ToLong(this string text, out long value)
        {
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>The decimal as a double.</summary>
        public static double ToDouble(this decimal value)
        {
            return (double)value;
        }
    }
}
