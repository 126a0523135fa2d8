namespace DevOperate
{
    /// <summary>
    /// A camera's status report: the bus address and channel it came from, a reserved byte the
    /// acknowledgement sends back (4 once acknowledged), and the status bytes (byte 0: on/off bit 7
    /// and the channel in the high nibble; byte 1: the inputs' on/off bits; bytes 1-2: the value).
    /// </summary>
    public class ProCameraStatusRead
    {
        public byte SrcAddr { get; set; }
        public byte SrcChannel { get; set; }
        public byte SrcReserved { get; set; }
        public byte[] SrcStatus { get; set; }
    }

    /// <summary>
    /// A camera's settings report: like the status report, its bytes hold the sub-channel (high
    /// nibble of byte 0) and per sub-channel two bytes each of threshold (from 1), attack (from 9)
    /// and release (from 17).
    /// </summary>
    public class ProCameraFunctionSet
    {
        public byte SrcAddr { get; set; }
        public byte SrcChannel { get; set; }
        public byte SrcReserved { get; set; }
        public byte[] SrcStatus { get; set; }
    }
}
