using System;
using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// A device: its identity (GetProDevInf), its parameter table and its link; and which device is
    /// the current one.
    /// </summary>
    public class DevMess : BaseMode
    {
        private static DevMess _curDevMess;

        public DevMess(DevInterface link) : base(link)
        {
            link.Received += Link_Received;
        }

        /// <summary>Every device the program knows.</summary>
        public static List<DevMess> DevMessList { get; } = new List<DevMess>();

        /// <summary>Raised with the new current device.</summary>
        public static event Action<DevMess> CurDeviceChanged;

        public static DevMess CurDevMess
        {
            get { return _curDevMess; }
            set
            {
                if (_curDevMess == value)
                    return;
                _curDevMess = value;
                CurDeviceChanged?.Invoke(value);
            }
        }

        /// <summary>The parameters read from or written to the device, by key.</summary>
        public Dictionary<string, object> Params { get; } = new Dictionary<string, object>();

        /// <summary>Raised with the device and the key when a parameter's value changes.</summary>
        public event Action<DevMess, string> ParamChanged;

        /// <summary>Reads a parameter from the device; null when it does not answer or has no such parameter.</summary>
        public object Read(string key)
        {
            DataFrame reply = Link.Request(new DataFrame(FrameCmd.Read, 0, DataFrame.EncodeParam(key, null)));
            if (reply == null || reply.Code != DataFrame.Ok)
                return null;
            DataFrame.DecodeParam(reply.Data, out object value);
            return value;
        }

        /// <summary>Writes a parameter to the device; true when the device keeps it.</summary>
        public bool Write(string key, object value)
        {
            DataFrame reply = Link.Request(new DataFrame(FrameCmd.Write, 0, DataFrame.EncodeParam(key, value)));
            if (reply == null || reply.Code != DataFrame.Ok)
                return false;
            Set(key, value);
            return true;
        }

        private void Set(string key, object value)
        {
            lock (Params)
                Params[key] = value;
            ParamChanged?.Invoke(this, key);
        }

        /// <summary>Keeps the values that read replies and the device's own reports carry.</summary>
        private void Link_Received(DevInterface link, DataFrame frame)
        {
            bool readReply = frame.Command == FrameCmd.Read && frame.IsReply && frame.Code == DataFrame.Ok;
            bool report = frame.Command == FrameCmd.Write && !frame.IsReply;
            if (readReply || report)
            {
                string key = DataFrame.DecodeParam(frame.Data, out object value);
                Set(key, value);
            }
        }
    }
}
