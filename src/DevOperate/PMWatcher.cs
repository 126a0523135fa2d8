using System;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// Watchers of device parameters: actions run (on the thread the value came in on) when a
    /// watched key of a device changes; DelWatcher drops them all.
    /// </summary>
    public static class PMWatcher
    {
        private static readonly List<KeyValuePair<DevMess, Action<DevMess, string>>> Watchers = new List<KeyValuePair<DevMess, Action<DevMess, string>>>();

        /// <summary>Runs changed with the device and the key whenever one of keys changes on dm (any key when none is given).</summary>
        public static void AddWatcher(DevMess dm, Action<DevMess, string> changed, params string[] keys)
        {
            if (dm == null || changed == null)
                return;
            Action<DevMess, string> handler = (d, key) =>
            {
                if (keys.Length == 0 || keys.Contains(key))
                    changed(d, key);
            };
            lock (Watchers)
                Watchers.Add(new KeyValuePair<DevMess, Action<DevMess, string>>(dm, handler));
            dm.ParamChanged += handler;
        }

        /// <summary>Drops every watcher.</summary>
        public static void DelWatcher()
        {
            lock (Watchers)
            {
                foreach (KeyValuePair<DevMess, Action<DevMess, string>> w in Watchers)
                    w.Key.ParamChanged -= w.Value;
                Watchers.Clear();
            }
        }
    }
}
