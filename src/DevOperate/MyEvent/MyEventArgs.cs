using System;
using System.Collections.Generic;

namespace DevOperate.MyEvent
{
    /// <summary>Event data that carries named arguments (for example "DeviceMessage" with a DevMessArgs).</summary>
    public class MyEventArgs : EventArgs
    {
        /// <summary>The arguments, by name.</summary>
        public Dictionary<string, object> Args { get; } = new Dictionary<string, object>();

        /// <summary>Adds (or replaces) the argument name.</summary>
        public void AddArgs(string name, object value)
        {
            Args[name] = value;
        }
    }
}
