using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// Per product ID: how its link-lock string is laid out. A product with no entry has no link
    /// lock; none of the products this program ships has one.
    /// </summary>
    public static class DevAction
    {
        /// <summary>The lock's extra fields: 1 none, 23 with the mic values.</summary>
        public static Dictionary<uint, byte> AwfulTable { get; } = new Dictionary<uint, byte>();

        /// <summary>The lock's layout: 1 line lock, 2 network, 3 and 4 the others.</summary>
        public static Dictionary<uint, byte> ProAndParams { get; } = new Dictionary<uint, byte>();

        /// <summary>The main-device index: 1 for 30 values, 3 for all.</summary>
        public static Dictionary<uint, byte> MainDevIndex { get; } = new Dictionary<uint, byte>();
    }
}
