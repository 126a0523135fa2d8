using System;

namespace WpfApp
{
    /// <summary>Searches in texts the windows make.</summary>
    public static class StringExtend
    {
        /// <summary>Where value first occurs in text, ignoring case; -1 when it does not.</summary>
        public static int CInd(this string text, string value)
        {
            return text.IndexOf(value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Where the first digit of text is; the text's length when it has none.</summary>
        public static int IntIndexOf(this string text)
        {
            for (int i = 0; i < text.Length; i++)
                if (char.IsDigit(text[i]))
                    return i;
            return text.Length;
        }

        /// <summary>
        /// The digits text ends with, as they stand ("InChannel12": "12", "OUT_2": "2"); empty when
        /// it ends with none. Each caller reads them as a number its own way.
        /// </summary>
        public static string TrailingNumber(this string text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            int start = text.Length;
            while (start > 0 && char.IsDigit(text[start - 1]))
                start--;
            return text.Substring(start);
        }

        /// <summary>The number the text shows (in the user's notation); 0 when it shows none.</summary>
        public static double ToDouble(this string text)
        {
            return double.TryParse(text, out double value) ? value : 0;
        }

        /// <summary>The number the text shows, as a float; 0 when it shows none.</summary>
        public static float ToSingle(this string text)
        {
            return (float)text.ToDouble();
        }
    }
}
