using System;
using System.Data;
using System.Linq;
using System.Text;

namespace WpfApp.Operation
{
    public static class StrHelper
    {
        /// <summary>A device row's state as text.</summary>
        public static string ErrorCodeToString(DataRow dr)
        {
            return dr["_ECODE"].ToString();
        }

        /// <summary>Binary digits to hex digits, four to a hex digit (padded on the left): "10100001" gives "A1".</summary>
        public static string GetStrFromBinChDw(string bin)
        {
            bin = bin.PadLeft((bin.Length + 3) / 4 * 4, '0');
            StringBuilder hex = new StringBuilder();
            for (int i = 0; i < bin.Length; i += 4)
                hex.Append(Convert.ToInt32(bin.Substring(i, 4), 2).ToString("X"));
            return hex.ToString();
        }

        /// <summary>A hex pair to four binary digits, the low two bits of each digit: "12" gives "0110".</summary>
        public static string GetStrFromHex2(string hexPair)
        {
            return string.Concat(hexPair.Select(c => Convert.ToString(Convert.ToInt32(c.ToString(), 16) & 3, 2).PadLeft(2, '0')));
        }

        /// <summary>Splits text where the first character that isSplit accepts begins: ("IN12", digit) gives "IN" and "12".</summary>
        public static string[] Split2(string text, Func<char, bool> isSplit)
        {
            int i = 0;
            while (i < text.Length && !isSplit(text[i]))
                i++;
            return new[] { text.Substring(0, i), text.Substring(i) };
        }
    }
}
