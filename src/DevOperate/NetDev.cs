namespace DevOperate
{
    /// <summary>A device found on the network.</summary>
    public class NetDev
    {
        public string Address { get; set; }
        public string Name { get; set; }
        public uint ProId { get; set; }

        /// <summary>The key the device's entry is known by: its address.</summary>
        public string Key
        {
            get { return Address; }
        }

        /// <summary>The device's IP address: the address it was found at.</summary>
        public string IP
        {
            get { return Address; }
            set { Address = value; }
        }

        // The device's network settings and identity, as read from it (ScanNetWorkDev.ReadNetDevicePara).
        public string Subnetmask { get; set; } = "";
        public string Gateway { get; set; } = "";
        public string MAC { get; set; } = "";
        /// <summary>The device's function mode; modes start at 1, 0 is none known.</summary>
        public ushort Mode { get; set; }
        /// <summary>The port the device takes its frames on.</summary>
        public int Port { get; set; }
        public string Group { get; set; } = "";
        public string FactoryName { get; set; } = "";
        /// <summary>The hardware's version and date, and its extension's version.</summary>
        public string HVer { get; set; } = "";
        public string HDate { get; set; } = "";
        public string HExpVersion { get; set; } = "";
        /// <summary>The software's (firmware's) version and date.</summary>
        public string RVer { get; set; } = "";
        public string RDate { get; set; } = "";
    }
}
