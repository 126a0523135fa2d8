using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using DevOperate;

namespace WpfApp.Communication
{
    /// <summary>How a command ended.</summary>
    public enum ErrCode : uint
    {
        SUCCESS = 0,
        /// <summary>No device, or it did not answer, or it has no such parameter.</summary>
        FAILED = 1,
    }

    /// <summary>Tells how a read ended: the key its reply is kept under (CommonMethod.GetBuffData) and an ErrCode.</summary>
    public class CmdEventArgs : EventArgs
    {
        public CmdEventArgs(string key, uint err)
        {
            Key = key;
            Err = err;
        }

        public string Key { get; }
        public uint Err { get; }
    }

    /// <summary>A reply to a command: the command's key and its arguments as text, each ending in Str16.ArgEnd.</summary>
    public class BuffData
    {
        public BuffData(string cmd, params string[] args)
        {
            Cmd = cmd;
            Args = args;
        }

        public string Cmd { get; }
        public string[] Args { get; }
    }

    /// <summary>
    /// Reads of the input block's parameters from the current device: in order with the writes
    /// (COperationManager), off the caller's thread; the reply is kept until it is taken.
    /// </summary>
    public static class CommonMethod
    {
        private static readonly Dictionary<string, List<BuffData>> _buff = new Dictionary<string, List<BuffData>>();
        private static int _seq;

        /// <summary>
        /// Reads the parameter cmd names from the current device; done is told, on the caller's
        /// thread (its synchronization context, when it has one), how the read ended and the key
        /// of its reply.
        /// </summary>
        public static void Read(Str16Cmd cmd, EventHandler<CmdEventArgs> done)
        {
            DevMess dm = CSysMess.CurDeviceMess;
            SynchronizationContext context = SynchronizationContext.Current;
            string key = cmd.Key + "#" + Interlocked.Increment(ref _seq);
            COperationManager.GetInstance().Post(() =>
            {
                object value = dm?.Read(cmd.Key);
                if (value != null)
                    lock (_buff)
                        _buff[key] = new List<BuffData> { new BuffData(cmd.Key, Convert.ToString(value, CultureInfo.CurrentCulture) + Str16.ArgEnd) };
                CmdEventArgs e = new CmdEventArgs(key, (uint)(value == null ? ErrCode.FAILED : ErrCode.SUCCESS));
                if (context != null)
                    context.Post(_ => done?.Invoke(cmd, e), null);
                else
                    done?.Invoke(cmd, e);
            });
        }

        /// <summary>Takes the reply kept under key (Read's); null when there is none.</summary>
        public static List<BuffData> GetBuffData(string key)
        {
            lock (_buff)
            {
                if (!_buff.TryGetValue(key, out List<BuffData> data))
                    return null;
                _buff.Remove(key);
                return data;
            }
        }
    }
}
