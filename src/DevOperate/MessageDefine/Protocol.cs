namespace DevOperate.MessageDefine
{
    /// <summary>
    /// A command to a device outside the parameter frames (0x71: its new name), sent on the
    /// device's link as a frame with that command byte and the data.
    /// </summary>
    public class Protocol
    {
        public Protocol(byte cmd, DevMess dm, byte[] data)
        {
            Cmd = cmd;
            Device = dm;
            Data = data ?? new byte[0];
        }

        public byte Cmd { get; }
        public DevMess Device { get; }
        public byte[] Data { get; }

        /// <summary>The device's reply code (DataFrame.Ok: done); null before Run, or when it did not answer.</summary>
        public ushort? Result { get; private set; }

        /// <summary>Sends the command and waits for the reply (a WaitCallback, for the thread pool).</summary>
        public void Run(object state)
        {
            DataFrame reply = Device?.GetAskMode().Request(new DataFrame((FrameCmd)Cmd, 0, Data));
            Result = reply?.Code;
        }
    }
}
