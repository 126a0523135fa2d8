namespace AppControl
{
    /// <summary>How a popup message or effect runs.</summary>
    public class MsgProperty
    {
        /// <summary>How long it runs, in ms.</summary>
        public int IntervalTime { get; set; }
    }
}
