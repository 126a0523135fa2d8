using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using x450v3_0.Ospreyindex;

namespace DevOperate
{
    /// <summary>The kinds of link the program can reach a device over.</summary>
    public enum UComType
    {
        Serial,
        USB,
        TCP,
        UDP,
    }

    /// <summary>A link choice: its kind; a serial port and baud rate, or the local network cards (8-digit hex addresses) and the device port.</summary>
    public class UComProperty
    {
        public UComType ComType { get; set; }
        /// <summary>The serial port's name, or the device's network port.</summary>
        public string Port { get; set; }
        public uint Baut { get; set; }
        /// <summary>The primary and secondary network cards' addresses (USockAddr hex).</summary>
        public string ServerAddr { get; set; }
        public string ClientAddr { get; set; }
    }

    /// <summary>
    /// The link the program reaches the devices over, as chosen in the connection window, and
    /// taken into use on a device's link (DevInterface).
    /// </summary>
    public static class UCom
    {
        /// <summary>The link chosen last; null until one is chosen.</summary>
        public static UComProperty Property { get; set; }

        /// <summary>Whether serial links can be had (COM, and USB devices, which show as serial ports): this machine has a serial port.</summary>
        public static bool Serial
        {
            get { return SerialPort.GetPortNames().Length > 0; }
        }

        /// <summary>The link options in use: the chosen ones, else the network at the device port.</summary>
        public static UComProperty GetOptionPTY()
        {
            return Property ?? new UComProperty { ComType = UComType.UDP, Port = Const.SocketPort.ToString() };
        }

        /// <summary>
        /// Takes the chosen link into use on the device's link: a serial port (for USB, the first
        /// serial port), or the network at the chosen port, frames going out from the primary card
        /// chosen (ServerAddr; from any card when none is).
        /// </summary>
        public static void Apply(DevMess dm)
        {
            UComProperty pty = Property;
            if (dm == null || pty == null)
                return;
            DevInterface link = dm.GetAskMode();
            link.Dispose();
            switch (pty.ComType)
            {
                case UComType.Serial:
                case UComType.USB:
                    link.PortName = pty.ComType == UComType.USB ? SerialPort.GetPortNames().FirstOrDefault() : pty.Port;
                    if (pty.Baut > 0)
                        link.BaudRate = (int)pty.Baut;
                    break;
                default:
                    link.PortName = null;
                    USockAddr card = new USockAddr();
                    card.PutAddr(pty.ServerAddr);
                    link.LocalAddress = card.Addr == 0 ? IPAddress.Any : new IPAddress(new[] { (byte)(card.Addr >> 24), (byte)(card.Addr >> 16), (byte)(card.Addr >> 8), (byte)card.Addr });
                    if (link.IPEndPoint != null && int.TryParse(pty.Port, out int port))
                        link.IPEndPoint = new IPEndPoint(link.IPEndPoint.Address, port);
                    break;
            }
        }
    }

    /// <summary>A network card's IPv4 address as a number (the first part highest).</summary>
    public class USockAddr
    {
        /// <summary>The address; 0 when there is none.</summary>
        public uint Addr { get; set; }

        /// <summary>Takes the card's first IPv4 address.</summary>
        public void GetSMAddr(NetworkInterface network)
        {
            IPAddress ip = network.GetIPProperties().UnicastAddresses.Select(a => a.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            byte[] b = ip?.GetAddressBytes();
            Addr = b == null ? 0 : (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        /// <summary>Takes an address written as 8 hex digits (as Addr.ToString("X8")); 0 when it is not one.</summary>
        public void PutAddr(string hex)
        {
            Addr = uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint addr) ? addr : 0;
        }
    }
}
