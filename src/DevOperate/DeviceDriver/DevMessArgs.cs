namespace DevOperate.DeviceDriver
{
    /// <summary>Which part of a device a question about its details is for: its address on the device and the channel type.</summary>
    public class DevMessArgs
    {
        public int Address { get; set; }
        public string ChannelType { get; set; }
    }
}
