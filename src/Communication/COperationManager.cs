using System;
using System.Threading.Tasks;
using DevOperate;

namespace WpfApp.Communication
{
    /// <summary>
    /// The operation manager: the device operations the pages ask for, handed on to the device's
    /// DevMess (the current device unless another is named).
    /// </summary>
    public class COperationManager
    {
        private static readonly COperationManager Instance = new COperationManager();

        public static COperationManager GetInstance()
        {
            return Instance;
        }

        /// <summary>The device's information (its model, from its row); false when there is no device.</summary>
        public bool GetDevInfo(DevMess dm, out CsDevInfo info)
        {
            info = new CsDevInfo();
            info.stName.strValue = dm?.Row?["model"] as string ?? "";
            return dm != null;
        }

        /// <summary>
        /// Writes the network settings to dm (the current device when null), waiting up to timeout ms
        /// for each answer and trying retries more times when none comes.
        /// </summary>
        public OperResult WriteNetWork(ParamNetWorkCommource net, int timeout, DevMess dm, int retries)
        {
            DevMess target = dm ?? CSysMess.CurDeviceMess;
            if (target == null || net == null)
                return new OperResult(false);
            DevInterface link = target.ThisCom;
            int old = link.Timeout;
            link.Timeout = timeout;
            try
            {
                bool ok = false;
                for (int i = 0; i <= retries && !ok; i++)
                    ok = target.Write(ParamNetWorkCommource.IPKey, net.IP);
                return new OperResult(ok);
            }
            finally
            {
                link.Timeout = old;
            }
        }

        /// <summary>Puts a message in the program's log.</summary>
        public void UpdateMessage(string message, LogType type)
        {
            MyLog.WriteLine(type + ": " + message);
        }

        private readonly object _queueLock = new object();
        private Task _queue = Task.CompletedTask;

        /// <summary>The current device's name, as the log records it; empty when there is none.</summary>
        public string curGUIDName
        {
            get { return CSysMess.CurDeviceMess?.DevName ?? ""; }
        }

        /// <summary>Writes a command's value to the current device, after the commands and reads before it, off the caller's thread.</summary>
        public void Write(Str16Cmd cmd)
        {
            DevMess dm = CSysMess.CurDeviceMess;
            if (dm != null && cmd != null)
                Post(() => dm.Write(cmd.Key, cmd.Value));
        }

        /// <summary>Runs work after the work posted before it, off the caller's thread.</summary>
        internal void Post(Action work)
        {
            lock (_queueLock)
                _queue = _queue.ContinueWith(_ => work(), TaskScheduler.Default);
        }
    }

    /// <summary>How an operation ended.</summary>
    public class OperResult
    {
        public OperResult(bool succ)
        {
            Succ = succ;
        }

        public bool Succ { get; }
    }

    /// <summary>The kinds of message the log keeps.</summary>
    public enum LogType
    {
        INFO,
        /// <summary>A setting the user changed.</summary>
        SETTING,
    }
}
