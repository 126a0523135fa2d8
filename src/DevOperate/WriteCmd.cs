namespace DevOperate
{
    /// <summary>One command of a series (CmdHelper.SendParamCommandContinue): its message, watch number and value.</summary>
    public class WriteCmd
    {
        public ushort msgID { get; set; }
        public int WatchID { get; set; }
        public uint val { get; set; }
    }
}
