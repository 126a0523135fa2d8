using System;

namespace WpfApp.Homepage.NPA
{
    /// <summary>
    /// The amplifier's parameter keys on the device, from the page's box keys. A box "Chanxy"
    /// (group x, channel y; odd groups the left side, even the right) shows the device's
    /// parameter "LCHANqy" or "RCHANqy", q being the quantity: 1 power, 2 current, 3 voltage,
    /// 4 impedance (groups 1/2, 3/4, 5/6 and 7). FrmAMPStatus imports this class (using static) for
    /// its Channel(key) calls: a method of its own by that name would hide the Channel enum it uses.
    /// </summary>
    public static class AmpKeys
    {
        public const int Power = 1, Current = 2, Voltage = 3, Impedance = 4;

        /// <summary>
        /// The device key of a box key ("Chan50", "CHAN50": "LCHAN30"); a device key
        /// ("LCHAN30") is itself.
        /// </summary>
        public static string Channel(string key)
        {
            return DeviceKey(key, 0);
        }

        /// <summary>
        /// The device key of a box or device key's channel with quantity q instead of its own
        /// (0 keeps it): the side and channel stay. ("Chan60", Impedance: "RCHAN40".)
        /// </summary>
        public static string DeviceKey(string key, int q)
        {
            string digits = key.Substring(key.Length - 2);
            int group = digits[0] - '0', channel = digits[1] - '0';
            string side;
            if (key.StartsWith("LCHAN", StringComparison.OrdinalIgnoreCase) || key.StartsWith("RCHAN", StringComparison.OrdinalIgnoreCase))
                side = key.Substring(0, 1).ToUpperInvariant();
            else
            {
                side = group % 2 == 1 ? "L" : "R";
                group = (group + 1) / 2;
            }
            return side + "CHAN" + (q == 0 ? group : q) + channel;
        }

        /// <summary>The page's box key ("Chan50") of a box or device key's channel with quantity q.</summary>
        public static string BoxKey(string key, int q)
        {
            string dev = DeviceKey(key, q);
            return "Chan" + (q * 2 - (dev[0] == 'L' ? 1 : 0)) + dev[dev.Length - 1];
        }

        /// <summary>The quantity (Power … Impedance) a box or device key shows.</summary>
        public static int QuantityOf(string key)
        {
            string dev = DeviceKey(key, 0);
            return dev[dev.Length - 2] - '0';
        }

        /// <summary>The device key of one of the page's channels (its number as a box key).</summary>
        public static string DeviceKey(Channel ch, int q)
        {
            return DeviceKey("Chan" + ((uint)ch % 100).ToString("00"), q);
        }
    }
}
