using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using x450v3_0.Ospreyindex;

namespace DevOperate
{
    /// <summary>How a device met a question.</summary>
    public enum AskMode
    {
        Answered,
        /// <summary>One try went unanswered; another follows.</summary>
        TimeOut,
        /// <summary>Every try went unanswered.</summary>
        NoAnswer,
    }

    /// <summary>The information items a device has answered.</summary>
    public class ProDevInf
    {
        private readonly Dictionary<Information, string> _items = new Dictionary<Information, string>();

        /// <summary>Raised with the device's key when its pending questions are dropped.</summary>
        public event Action<string> ClearEvent;

        public string this[Information item]
        {
            get { lock (_items) return _items.TryGetValue(item, out string text) ? text : null; }
            internal set { lock (_items) _items[item] = value; }
        }

        internal void Clear(string key)
        {
            ClearEvent?.Invoke(key);
        }
    }

    /// <summary>The outcome of reading a device's name (Information.DEVICE).</summary>
    public class ProDevName
    {
        /// <summary>How the first try went.</summary>
        public AskMode AskMode1 { get; set; }
        /// <summary>How the question ended.</summary>
        public AskMode AskMode2 { get; set; }
        public string Name { get; set; }
        /// <summary>The device's row in the program's tables.</summary>
        public DataRow Row { get; set; }
    }

    /// <summary>Where the frames a FIR data set makes are to go.</summary>
    public class FrameMaster
    {
        public DevInterface Link { get; set; }
        /// <summary>The address of the device meant, when it is not the link's own.</summary>
        public string Address { get; set; }
        public string Port { get; set; }
        public int FrameLen { get; set; }
        public bool IsR1 { get; set; }

        public void Stamp(DataFrame frame)
        {
            frame.Link = Link;
            frame.Target = Address;
        }
    }

    /// <summary>
    /// The questions the program puts to one device over its link. DevMess is the device itself.
    /// </summary>
    public class BaseMode
    {
        private readonly ProDevInf _inf = new ProDevInf();
        private int _generation;

        public BaseMode(DevInterface link)
        {
            Link = link;
        }

        protected DevInterface Link { get; }

        public string Key
        {
            get { return Link.Key; }
        }

        /// <summary>The device's row in the program's tables.</summary>
        public DataRow Row { get; set; }

        /// <summary>Handlers told, under the device's key, how each question ended.</summary>
        public Dictionary<string, Action<string, AskMode>> NotifyMessage { get; } = new Dictionary<string, Action<string, AskMode>>();

        public event Action<string, ProDevName> ReadDevNameEvent;

        /// <summary>Raised with the key, the item and its text when an information item is answered.</summary>
        public event Action<string, Information, string> InfoAnswered;

        /// <summary>The link questions go through.</summary>
        public DevInterface GetAskMode()
        {
            return Link;
        }

        public ProDevInf GetProDevInf()
        {
            return _inf;
        }

        /// <summary>Drops the questions still waiting: their answers are no longer reported.</summary>
        public void ClearMessage()
        {
            Interlocked.Increment(ref _generation);
            _inf.Clear(Key);
        }

        /// <summary>
        /// Asks addr for an information item in the background, up to tries times; the answer is
        /// cut to maxLen bytes, kept in GetProDevInf() and reported to answered, InfoAnswered and
        /// NotifyMessage.
        /// </summary>
        public void AMBA(DevInterface addr, Information item, int maxLen, int tries, IReadOnlyDictionary<ushort, string> errors, Action<string> answered)
        {
            int generation = _generation;
            Task.Run(() =>
            {
                AskMode first = AskMode.NoAnswer, last = AskMode.NoAnswer;
                string text = null;
                for (int i = 0; i < tries && text == null; i++)
                {
                    DataFrame reply = addr.Request(new DataFrame(FrameCmd.Info, (ushort)item));
                    last = reply == null ? AskMode.NoAnswer : AskMode.Answered;
                    if (i == 0)
                        first = reply == null ? AskMode.TimeOut : AskMode.Answered;
                    if (reply == null)
                        continue;
                    if (reply.Code != DataFrame.Ok)
                    {
                        Trace.TraceWarning(item + ": " + (errors != null && errors.TryGetValue(reply.Code, out string err) ? err : reply.Code.ToString()));
                        break;
                    }
                    text = Encoding.UTF8.GetString(reply.Data, 0, Math.Min(reply.Data.Length, maxLen));
                }
                if (generation != _generation)
                    return;
                if (text != null)
                {
                    _inf[item] = text;
                    answered?.Invoke(text);
                    InfoAnswered?.Invoke(Key, item, text);
                }
                if (item == Information.DEVICE)
                    ReadDevNameEvent?.Invoke(Key, new ProDevName { AskMode1 = first, AskMode2 = last, Name = text, Row = Row });
                List<Action<string, AskMode>> handlers;
                lock (NotifyMessage)
                    handlers = new List<Action<string, AskMode>>(NotifyMessage.Values);
                handlers.ForEach(h => h(Key, last));
            });
        }

        /// <summary>Where FIR frames for this device go: its own link, or the device at address.</summary>
        public FrameMaster WQHA(object address, int frameLen, object port, bool isR1)
        {
            return new FrameMaster { Link = Link, Address = address?.ToString(), FrameLen = frameLen, Port = port?.ToString(), IsR1 = isR1 };
        }
    }
}
