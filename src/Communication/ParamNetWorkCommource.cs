using System.Net;

namespace WpfApp.Communication
{
    /// <summary>A device's network settings, as written to its parameter NET_IP.</summary>
    public class ParamNetWorkCommource
    {
        /// <summary>The parameter a device keeps its address under.</summary>
        public const string IPKey = "NET_IP";

        /// <summary>The address, as dotted text.</summary>
        public string IP { get; private set; }

        /// <summary>The settings for an address given as text (IPv4, dotted).</summary>
        public static ParamNetWorkCommource GetStrIP(string ip)
        {
            return new ParamNetWorkCommource { IP = IPAddress.Parse(ip.Trim()).ToString() };
        }
    }
}
