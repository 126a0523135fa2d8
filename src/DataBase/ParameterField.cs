using System;
using WpfApp;

namespace DataBase
{
    /// <summary>The columns of a device row that the program keeps for itself, and FIR block lookup.</summary>
    public static class ParameterField
    {
        public const string guid = "guid";
        public const string Name = "name";
        public const string State = "state";
        /// <summary>Holds the product ID of the device being searched while a refresh is reported.</summary>
        public const string Searching = "searching";

        /// <summary>
        /// The FIR block of a channel: its name (the channel without its number) and its set, the
        /// channel's number; "OUT_2" gives ("OUT_", 2).
        /// </summary>
        public static Tuple<string, byte> LookupFrame(string channel)
        {
            string digits = channel.TrailingNumber();
            return Tuple.Create(channel.Substring(0, channel.Length - digits.Length), digits.Length == 0 ? (byte)0 : byte.Parse(digits));
        }
    }
}
