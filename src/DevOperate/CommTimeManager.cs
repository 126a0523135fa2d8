using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>The priorities of the work the command queue (CommTimeManager) does; work above Command holds commands back.</summary>
    public enum LowCommandPriority
    {
        /// <summary>A parameter command.</summary>
        Command = 0,
    }

    /// <summary>
    /// The shared command queue: sends queued parameter commands one after another in the
    /// background, higher priorities first, each to the device that was current when it was
    /// queued (through DevMess.Write).
    /// </summary>
    public sealed class CommTimeManager
    {
        private readonly List<Entry> _queue = new List<Entry>();
        private int _current = -1;
        private bool _running;

        public static CommTimeManager Instance { get; } = new CommTimeManager();

        /// <summary>The priority of the work being done; -1 while the queue is idle.</summary>
        public int CurrentPriority
        {
            get { return Volatile.Read(ref _current); }
        }

        /// <summary>Queues the command for the current device; nothing when there is none.</summary>
        public void Enqueue(UsbCmd cmd, int priority)
        {
            DevMess dm = DevMess.CurDevMess;
            if (cmd == null || dm == null)
                return;
            lock (_queue)
            {
                int at = _queue.FindIndex(e => e.Priority < priority);
                _queue.Insert(at < 0 ? _queue.Count : at, new Entry { Cmd = cmd, Dev = dm, Priority = priority });
                if (_running)
                    return;
                _running = true;
                Volatile.Write(ref _current, priority);
            }
            Task.Run(new Action(Drain));
        }

        private void Drain()
        {
            while (true)
            {
                Entry next;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                    {
                        _running = false;
                        Volatile.Write(ref _current, -1);
                        return;
                    }
                    next = _queue[0];
                    _queue.RemoveAt(0);
                    Volatile.Write(ref _current, next.Priority);
                }
                try
                {
                    if (!next.Cmd.Send(next.Dev))
                        Trace.TraceWarning("Parameter " + next.Cmd.MsgID + "/" + next.Cmd.WatchID + " not kept by " + next.Dev.Key);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
        }

        private sealed class Entry
        {
            public UsbCmd Cmd;
            public DevMess Dev;
            public int Priority;
        }
    }
}
