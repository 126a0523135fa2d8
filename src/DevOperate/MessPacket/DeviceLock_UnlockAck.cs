namespace DevOperate.MessPacket
{
    /// <summary>A device's report of its lock state.</summary>
    public class DeviceLock_UnlockAck
    {
        /// <summary>The states: locked, unlocked.</summary>
        public const byte Locked = 0, Unlocked = 3;

        public byte status { get; set; }
    }
}
