using System.Net.NetworkInformation;
using System.Net;
using System.Linq;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>Raised with an answer's key (DataParase) and its code (0: done).</summary>
    public delegate void RecAckEventsHandler(string key, uint err);

    /// <summary>Raised with the device's key and a camera status report.</summary>
    public delegate void ReadCameraHandler(string key, ProCameraStatusRead status);

    /// <summary>Raised with the device's key and a camera settings report.</summary>
    public delegate void ReadCameraSetHandler(string key, ProCameraFunctionSet set);

    /// <summary>
    /// The answers of the current device (DevMess.CurDevMess) to the PA dialogs' commands, and the
    /// camera reports it keeps: each command is a parameter written to the device (DevMess.Write),
    /// each report a parameter read from it (DevMess.Read), in the background. A camera behind the
    /// device is reached through the device the same way.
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

        public static DataReceive Instance { get; } = new DataReceive();

        public event RecAckEventsHandler RecAckEvents;
        public event ReadCameraHandler ReadCameraEvent;
        public event ReadCameraSetHandler ReadCameraSetEvent;

        /// <summary>The key of a camera channel's status (bytes) on the device.</summary>
        public static string CameraStatusKey(byte channel)
        {
            return "CAMERA" + channel + "_STATUS";
        }

        /// <summary>The key of a camera channel's settings (bytes) on the device.</summary>
        public static string CameraSetKey(byte channel)
        {
            return "CAMERA" + channel + "_SET";
        }

        /// <summary>
        /// Where a camera setting (by its code: threshold 0x0F, attack 0x10, release 0x08) starts in
        /// the settings bytes (ProCameraFunctionSet), after byte 0 (the channel) and before the
        /// sub-channel's two bytes are added.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<byte, int> CameraSetPlaces = new System.Collections.Generic.Dictionary<byte, int>
        {
            { 0x0F, 1 }, { 0x10, 9 }, { 0x08, 17 },
        };

        /// <summary>A copy of the bytes the current device keeps under key (read when not held), at least length long.</summary>
        private static byte[] CameraBytes(string key, int length)
        {
            byte[] held = DevMess.CurDevMess?.ValueOrReadLinked(key) as byte[] ?? new byte[0];
            byte[] bytes = new byte[System.Math.Max(length, held.Length)];
            held.CopyTo(bytes, 0);
            return bytes;
        }

        /// <summary>Asks the device again for a camera channel's status; the inputs outside mask are reported off.</summary>
        public void ResendReadCameraStatus0(int address, byte channel, byte mask)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return;
            Task.Run(() =>
            {
                byte[] status = dm.Read(CameraStatusKey(channel)) as byte[];
                if (status == null)
                    return;
                if (status.Length > 1)
                    status[1] &= mask;
                ReadCameraEvent?.Invoke(dm.Key, new ProCameraStatusRead { SrcAddr = (byte)address, SrcChannel = channel, SrcStatus = status });
            });
        }

        /// <summary>Asks the device again for a camera channel's settings.</summary>
        public void ResendReadCameraSetStatus0(int address, byte channel, byte mask)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return;
            Task.Run(() =>
            {
                byte[] set = dm.Read(CameraSetKey(channel)) as byte[];
                if (set == null)
                    return;
                // The report is the current input's channel's: byte 0 names it, as the dialog reads it.
                set[0] = (byte)((set[0] & 0x0F) | (dm.ChannelNo << 4));
                ReadCameraSetEvent?.Invoke(dm.Key, new ProCameraFunctionSet { SrcAddr = (byte)address, SrcChannel = channel, SrcStatus = set });
            });
        }

        /// <summary>Acknowledges a status report: the reserved byte and the code go back to the device.</summary>
        public void AckReadCameraStatus(byte address, byte reserved, byte err)
        {
            Send("CAMERA_STATUS_ACK", new byte[] { address, reserved, err }, 0);
        }

        /// <summary>Acknowledges a settings report.</summary>
        public void AckReadCameraSetStatus(byte address, byte reserved, byte err)
        {
            Send("CAMERA_SET_ACK", new byte[] { address, reserved, err }, 0);
        }

        /// <summary>
        /// Writes a camera setting (function func, setting code) of the sub-channel (channel &lt;&lt; 4
        /// plus its part) into the settings of camera channel 0, which the settings report reads:
        /// the value's two bytes (low first) at the setting's place for the channel, and the
        /// channel in the high nibble of byte 0.
        /// </summary>
        public void AckWaitReadCamera(byte address, byte reserved, byte subChannel, byte func, byte code, ushort value)
        {
            byte[] set = CameraBytes(CameraSetKey(0), 25);
            int at = CameraSetPlaces[code] + ((subChannel >> 4) << 1);
            set[at] = (byte)value;
            set[at + 1] = (byte)(value >> 8);
            set[0] = (byte)((set[0] & 0x0F) | (subChannel & 0xF0));
            Send(CameraSetKey(0), set, func);
        }

        /// <summary>
        /// Turns bits of a byte of a camera channel's status on or off on the device, which the
        /// status report reads (byte 0 bit 7: the camera on; byte 1: its inputs).
        /// </summary>
        public void WriteCameraStatus(byte channel, int index, byte bits, bool on)
        {
            byte[] status = CameraBytes(CameraStatusKey(channel), 3);
            status[index] = (byte)(on ? status[index] | bits : status[index] & ~bits);
            Send(CameraStatusKey(channel), status, 0);
        }

        /// <summary>
        /// Copies the settings of a source channel (of the kind the device's table column names) to
        /// a target channel of the device at dstAddress (its channel byte, the command); the answer
        /// is reported as CmdCode.CopyTarget.
        /// </summary>
        public void AckCopyTarget(byte srcKind, uint srcIndex, byte dstAddress, byte dstChannel, uint cmd)
        {
            Send("COPY_TARGET", new byte[] { srcKind, (byte)srcIndex, dstAddress, dstChannel, (byte)cmd }, CmdCode.CopyTarget);
        }

        /// <summary>
        /// Asks the device at address (0xFF: the current device, whatever its address) to check the
        /// source of a channel again, for the kind of work page; index is the check's number. The
        /// request is the channel's parameter "CHECK_SOURCE", its answer goes to RecAckEvents.
        /// </summary>
        public void AckTryCheckSource(Page page, byte address, string channel, int index)
        {
            Send(DevHelper.ParamKey(channel, "Check Source"), new byte[] { (byte)page, address, (byte)index }, 0);
        }

        /// <summary>Writes value under key to the current device in the background; the answer goes to RecAckEvents.</summary>
        private void Send(string key, object value, byte cmd)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return;
            Task.Run(() =>
            {
                bool kept = dm.Write(key, value);
                RecAckEvents?.Invoke(DataParase.MakeKey(dm.Key, FunctionKey.CmdCode, cmd), kept ? DataFrame.Ok : DataFrame.Unknown);
            });
        }
    }
}
