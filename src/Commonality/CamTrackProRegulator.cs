using System;
using DevOperate;

namespace WpfApp.Commonality
{
    /// <summary>
    /// The camera tracking of a device: the two camera ports (port, address on it, protocol), the
    /// number of microphones tracked and the default one. The settings chosen last are the
    /// statics; Send writes them to a device (CAMTRACK_… parameters). Its camera parameter
    /// (regulateParams, key CAMTRACK) holds what the device keeps and the manual moves.
    /// </summary>
    public class CamTrackProRegulator
    {
        public const string Key = "CAMTRACK";

        public CamTrackProRegulator(DevOperateUnracked device)
        {
            Device = device;
            DevMess dm = device.Device;
            Param = new ParamsDefine
            {
                sAddressName = Key,
                Channel = device.Title,
                Port = Convert.ToInt32(Read(dm, Key + "_PORT") ?? 0),
                Address = Convert.ToInt32(Read(dm, Key + "_ADDRESS") ?? 0),
                Protocol = Convert.ToInt32(Read(dm, Key + "_PROTOCOL") ?? 1),
            };
            device.m_deviceParams.regulateParams.Add(Param);
        }

        public DevOperateUnracked Device { get; }
        public ParamsDefine Param { get; }

        public string Title
        {
            get { return Device.Title; }
        }

        public static int ReguParNum
        {
            get { return CodeManage.g_CamTrackProRegulator.Count; }
        }

        public static int Port { get; set; }
        public static int Port2 { get; set; }
        public static byte Address { get; set; }
        public static byte Address2 { get; set; }
        public static byte Protocol { get; set; } = 1;
        public static byte Protocol2 { get; set; } = 1;
        public static byte MicNum { get; set; }
        public static byte DefaultMic { get; set; }

        /// <summary>
        /// Takes the settings the device keeps (those Send writes; what it has not got as Send's
        /// defaults) as the ones chosen, and keeps those of the first port in Param, under the
        /// device's title as it is now (the dialog finds Param by it, also after a rename).
        /// </summary>
        public void Load()
        {
            DevMess dm = Device.Device;
            Param.Channel = Title;
            Param.Port = Port = Convert.ToInt32(Read(dm, Key + "_PORT") ?? 0);
            Param.Address = Address = Convert.ToByte(Read(dm, Key + "_ADDRESS") ?? 0);
            Param.Protocol = Protocol = Convert.ToByte(Read(dm, Key + "_PROTOCOL") ?? 1);
            Port2 = Convert.ToInt32(Read(dm, Key + "_PORT2") ?? 0);
            Address2 = Convert.ToByte(Read(dm, Key + "_ADDRESS2") ?? 0);
            Protocol2 = Convert.ToByte(Read(dm, Key + "_PROTOCOL2") ?? 1);
            MicNum = Convert.ToByte(Read(dm, Key + "_MICNUM") ?? 0);
            DefaultMic = Convert.ToByte(Read(dm, Key + "_DEFMIC") ?? 0);
        }

        /// <summary>Writes the settings chosen to the device and keeps those of the first port in Param; true when the device kept them all.</summary>
        public bool Send()
        {
            Param.Port = Port;
            Param.Address = Address;
            Param.Protocol = Protocol;
            DevMess dm = Device.Device;
            return dm.Write(Key + "_PORT", Port) & dm.Write(Key + "_ADDRESS", (int)Address) & dm.Write(Key + "_PROTOCOL", (int)Protocol)
                & dm.Write(Key + "_PORT2", Port2) & dm.Write(Key + "_ADDRESS2", (int)Address2) & dm.Write(Key + "_PROTOCOL2", (int)Protocol2)
                & dm.Write(Key + "_MICNUM", (int)MicNum) & dm.Write(Key + "_DEFMIC", (int)DefaultMic);
        }

        private static object Read(DevMess dm, string key)
        {
            return dm.ValueOrReadLinked(key);
        }
    }
}
