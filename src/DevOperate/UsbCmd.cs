using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// A command that sets a parameter the way the device's monitor addresses it: by its message
    /// (MsgID) and watch number (WatchID). It is sent as a write of the parameter it stands for.
    /// </summary>
    public class UsbCmd
    {
        private UsbCmd(ushort msgID, int watchID, uint value)
        {
            MsgID = msgID;
            WatchID = watchID;
            Value = value;
        }

        public ushort MsgID { get; }
        public int WatchID { get; }
        public uint Value { get; }

        /// <summary>The command that sets the parameter (msgID, watchID) to value.</summary>
        public static UsbCmd GetParamSetCommand(ushort msgID, uint watchID, uint value)
        {
            return new UsbCmd(msgID, (int)watchID, value);
        }

        /// <summary>
        /// Writes the value, as the 32 bits of an int, under the key the command stands for on dm
        /// (CmdHelper.KeyOf); true when the device kept it.
        /// </summary>
        public bool Send(DevMess dm)
        {
            return dm != null && Send(dm, dm.DevParams.Values);
        }

        /// <summary>As Send(dm), the key's fallback looked for among defs.</summary>
        internal bool Send(DevMess dm, IEnumerable<ParamsDefine> defs)
        {
            string key = CmdHelper.KeyOf(dm, defs, MsgID, WatchID);
            return key != null && dm.Write(key, unchecked((int)Value));
        }
    }
}
