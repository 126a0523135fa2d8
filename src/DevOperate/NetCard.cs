using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DevOperate
{
    /// <summary>This machine's network cards, and the rules the device addresses keep to.</summary>
    public class NetCard
    {
        /// <summary>The IPv4 address of the first working network card (not loopback); "" when there is none.</summary>
        public string GetNetCardIP()
        {
            IPAddress ip = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return ip == null ? "" : ip.ToString();
        }

        /// <summary>The local address used by default: the first working card's.</summary>
        public string NetIPDefault
        {
            get { return GetNetCardIP(); }
        }

        /// <summary>
        /// The highest of the devices' IPv4 addresses with step added to its last part (kept at
        /// most 254): the next free address after them. "" when no device has one.
        /// </summary>
        public string GetMaxIP(NetDev[] devs, int step)
        {
            byte[] max = devs.Select(d => IPAddress.TryParse(d.IP ?? "", out IPAddress ip) && ip.AddressFamily == AddressFamily.InterNetwork ? ip.GetAddressBytes() : null)
                .Where(b => b != null)
                .OrderByDescending(b => (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]))
                .FirstOrDefault();
            if (max == null)
                return "";
            max[3] = (byte)Math.Min(254, max[3] + step);
            return new IPAddress(max).ToString();
        }

        /// <summary>
        /// Whether text is a dotted IPv4 value of the kind: 4 a host address (first part 0-223, not
        /// 127.0.0.1; when required, last part 1-254), 2 a subnet mask (its ones first). All zeros
        /// passes only when it is not required.
        /// </summary>
        public static bool IsValidAddress(string text, int required, int kind)
        {
            string[] parts = (text ?? "").Split('.');
            if (parts.Length != 4)
                return false;
            int[] p = new int[4];
            for (int i = 0; i < 4; i++)
                if (!int.TryParse(parts[i], out p[i]) || p[i] < 0 || p[i] > 255)
                    return false;
            if (p.All(x => x == 0))
                return required == 0;
            if (kind == 2)
            {
                uint mask = (uint)(p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]);
                return (~mask & (~mask + 1)) == 0;
            }
            if (p[0] > 223 || text.Trim() == "127.0.0.1")
                return false;
            return required == 0 || (p[3] >= 1 && p[3] <= 254);
        }
    }
}
