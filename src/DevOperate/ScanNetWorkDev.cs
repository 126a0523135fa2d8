using System;
using System.Linq;
using System.Threading;
using x450v3_0.Ospreyindex;

namespace DevOperate
{
    /// <summary>
    /// The network set-up of the devices found on the network: their settings are parameters of
    /// each device, read and written through its DevMess. Each write is answered, as a device's
    /// set-up replies are, with NetDeviceSaveParaCallBackEvents: [0, reply type, the command's
    /// number (LastSendMsg[2]), 1 when the device kept it].
    /// </summary>
    public class ScanNetWorkDev
    {
        /// <summary>Told, with the device's key, how a lock password setting went (1: kept).</summary>
        public delegate void LockSetCallBackHandle(string key, byte result);

        /// <summary>The device parameters the settings are kept under.</summary>
        public const string IPKey = "NET_IP", MaskKey = "NET_MASK", GatewayKey = "NET_GATEWAY", MACKey = "NET_MAC",
            ModeKey = "NET_MODE", PortKey = "NET_PORT", NameKey = "devName", GroupKey = "GroupName",
            FactoryNameKey = "factoryName", HDateKey = "HDATE", RDateKey = "RDATE";

        /// <summary>Reply types: the standard settings, the port (channel) settings, the function mode.</summary>
        public const byte StandPara = 2, PortPara = 3, ModePara = 4;

        /// <summary>
        /// What SendNetDeviceSetPara's values are, by position: mode, IP, subnet mask, gateway,
        /// port, name, four places no window fills, group, factory name.
        /// </summary>
        private static readonly string[] SetParaKeys = { ModeKey, IPKey, MaskKey, GatewayKey, PortKey, NameKey, null, null, null, null, GroupKey, FactoryNameKey };

        private static int _number;

        /// <summary>The last set-up command sent: [0, reply type, its number].</summary>
        public static byte[] LastSendMsg { get; private set; } = new byte[3];

        /// <summary>Raised with the reply to each set-up command.</summary>
        public static event Action<byte[]> NetDeviceSaveParaCallBackEvents;

        /// <summary>Raised with the device's key and the result (1: kept) of each lock password setting.</summary>
        public static event LockSetCallBackHandle LockSetEvents;

        /// <summary>
        /// The device the program reaches at address (an IP address, an IP address and port
        /// "ip:port", or a serial port); null when none.
        /// </summary>
        public static DevMess DeviceAt(string address)
        {
            if (address == null)
                return null;
            lock (DevMess.DevMessList)
                return DevMess.DevMessList.Values.FirstOrDefault(d =>
                {
                    DevInterface link = d.GetAskMode();
                    return link.IPEndPoint?.Address.ToString() == address || link.IPEndPoint?.ToString() == address || link.PortName == address;
                });
        }

        /// <summary>
        /// Writes settings to the device: values by position (see SetParaKeys); null leaves a
        /// setting as it is, and so does mode 0 (modes start at 1). What the device keeps is also
        /// taken into dev, but its address: the device is reached where it was found until it is
        /// found again.
        /// </summary>
        public void SendNetDeviceSetPara(NetDev dev, params object[] values)
        {
            DevMess dm = DeviceAt(dev.Address);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i];
                if (value == null)
                    continue;
                string key = i < SetParaKeys.Length ? SetParaKeys[i] : null;
                if (key == null)
                {
                    System.Diagnostics.Trace.TraceWarning("SendNetDeviceSetPara: no setting at place " + (i + 2) + "; not sent.");
                    continue;
                }
                if (key == ModeKey && Convert.ToInt32(value) == 0)
                    continue;
                bool kept = dm != null && dm.Write(key, value);
                if (kept)
                    Take(dev, key, value);
                Answer(key == ModeKey ? ModePara : key == PortKey ? PortPara : StandPara, kept);
            }
        }

        /// <summary>
        /// Fills dev with the device's settings and versions; false when the device is not known
        /// or does not answer (dev is then left as it is).
        /// </summary>
        public bool ReadNetDevicePara(NetDev dev)
        {
            DevMess dm = DeviceAt(dev.Address);
            if (dm == null)
                return false;
            object mask = dm.Read(MaskKey);
            if (!dm.MainLinkStatus)
                return false;
            dev.Subnetmask = mask as string ?? "";
            dev.Gateway = dm.Read(GatewayKey) as string ?? "";
            dev.MAC = dm.Read(MACKey) as string ?? "";
            dev.Mode = (ushort)Convert.ToInt32(dm.Read(ModeKey) ?? 0);
            dev.Port = Convert.ToInt32(dm.Read(PortKey) ?? Const.SocketPort);
            dev.Name = dm.Read(NameKey) as string ?? dev.Name ?? dm.Row?[DataBase.ParameterField.Name] as string ?? "";
            dev.Group = dm.Read(GroupKey) as string ?? "";
            dev.FactoryName = dm.Read(FactoryNameKey) as string ?? "";
            dev.HDate = dm.Read(HDateKey) as string ?? "";
            dev.RDate = dm.Read(RDateKey) as string ?? "";
            ProDevInf inf = dm.GetProDevInf();
            dev.HVer = inf[Information.VERSIONBOOT] ?? "";
            dev.RVer = inf[Information.VERSIONDSP0] ?? "";
            dev.HExpVersion = inf[Information.VERSIONDSP1] ?? "";
            return true;
        }

        /// <summary>Sets the device's lock password ("" clears it) and tells LockSetEvents how it went.</summary>
        internal void SendDevicePassword(NetDev dev, string password)
        {
            DevMess dm = DeviceAt(dev.Address);
            bool kept = dm != null && DevLock.SetPassword(dm, password);
            LockSetEvents?.Invoke(dev.Key, kept ? (byte)1 : (byte)0);
        }

        private static void Take(NetDev dev, string key, object value)
        {
            switch (key)
            {
                case MaskKey: dev.Subnetmask = (string)value; break;
                case GatewayKey: dev.Gateway = (string)value; break;
                case ModeKey: dev.Mode = Convert.ToUInt16(value); break;
                case PortKey: dev.Port = Convert.ToInt32(value); break;
                case NameKey: dev.Name = (string)value; break;
                case GroupKey: dev.Group = (string)value; break;
                case FactoryNameKey: dev.FactoryName = (string)value; break;
            }
        }

        private static void Answer(byte type, bool kept)
        {
            byte number = (byte)Interlocked.Increment(ref _number);
            LastSendMsg = new byte[] { 0, type, number };
            NetDeviceSaveParaCallBackEvents?.Invoke(new byte[] { 0, type, number, kept ? (byte)1 : (byte)0 });
        }
    }

    /// <summary>A device's lock password setting, sent through the network set-up.</summary>
    public class ProDeviceLockSet
    {
        private readonly ScanNetWorkDev _scan;

        public ProDeviceLockSet(ScanNetWorkDev scan)
        {
            _scan = scan;
        }

        /// <summary>Sets the device's lock password ("" clears it); ScanNetWorkDev.LockSetEvents tells the result.</summary>
        public void SetDevicePassword(NetDev dev, string password)
        {
            _scan.SendDevicePassword(dev, password);
        }
    }
}
