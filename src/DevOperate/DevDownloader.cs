using System.Diagnostics;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>
    /// Sends one parameter command, once and in the background, to the device on a link: the way
    /// out when the command queue (CommTimeManager) is idle.
    /// </summary>
    public class DevDownloader
    {
        private readonly UsbCmd _cmd;
        private readonly DevInterface _link;

        public DevDownloader(ushort msgID, int watchID, uint value, DevInterface link)
        {
            _cmd = UsbCmd.GetParamSetCommand(msgID, (uint)watchID, value);
            _link = link;
        }

        /// <summary>Sends the command to the device whose link it is (DevMess.Write); nothing when no device has that link.</summary>
        public void Start()
        {
            Task.Run(() =>
            {
                DevMess dm = _link.Device;
                if (dm == null && DevMess.CurDevMess?.ThisCom == _link)
                    dm = DevMess.CurDevMess;
                if (dm != null && !_cmd.Send(dm))
                    Trace.TraceWarning("Parameter " + _cmd.MsgID + "/" + _cmd.WatchID + " not kept by " + dm.Key);
            });
        }
    }
}
