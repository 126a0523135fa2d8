using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace DevOperate
{
    /// <summary>
    /// The receiving side of the device network. The device links (DevInterface) take their
    /// replies themselves, on the program's local port (DataOpr.PORT); this service holds the local
    /// address and port the replies are asked to come to, and is running once that address is one
    /// of this machine's.
    /// </summary>
    public class DataReceive
    {
        /// <summary>The local address replies come to; empty: any.</summary>
        public string IPString { get; set; } = "";

        /// <summary>The local port replies come to.</summary>
        public int IPPort { get; set; } = DataOpr.PORT;

        /// <summary>Whether any free port may be taken instead of IPPort.</summary>
        public bool IsMonitorPortRandom { get; set; }

        /// <summary>Whether the service runs (initServer found its address on this machine).</summary>
        public bool UDPServiceState { get; private set; }

        /// <summary>Starts the service at IPString and IPPort.</summary>
        public void initServer()
        {
            UDPServiceState = string.IsNullOrEmpty(IPString) || (IPAddress.TryParse(IPString, out IPAddress ip) && IsLocal(ip));
        }

        private static bool IsLocal(IPAddress ip)
        {
            return IPAddress.IsLoopback(ip) || NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Any(a => a.Address.Equals(ip));
        }
    }
}
