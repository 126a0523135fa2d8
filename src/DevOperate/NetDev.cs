namespace DevOperate
{
    /// <summary>A device found on the network.</summary>
    public class NetDev
    {
        public string Address { get; set; }
        public string Name { get; set; }
        public uint ProId { get; set; }
    }
}
