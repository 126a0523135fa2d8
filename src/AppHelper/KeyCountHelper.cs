using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace AppHelper
{
    /// <summary>How often each of the user's actions was done in this session, by action; an action is counted when first done.</summary>
    public static class KeyCountHelper
    {
        public static KeyCounters KeyCounters { get; } = new KeyCounters();
    }

    /// <summary>The counters, by action; a counter is made when first asked for.</summary>
    public class KeyCounters
    {
        private readonly Dictionary<string, KeyCounter> _counters = new Dictionary<string, KeyCounter>();

        public KeyCounter this[string action]
        {
            get
            {
                lock (_counters)
                {
                    if (!_counters.TryGetValue(action, out KeyCounter c))
                        _counters[action] = c = new KeyCounter(action);
                    return c;
                }
            }
        }
    }

    /// <summary>One action's counter.</summary>
    public class KeyCounter
    {
        public KeyCounter(string action)
        {
            Action = action;
        }

        public string Action { get; }
        public int Count { get; private set; }

        /// <summary>
        /// Counts the action and does it (arg: what it was done with); false when it failed, and
        /// then, when remind, the failure is traced.
        /// </summary>
        public bool OnEvent(object arg, Action action, bool remind = true)
        {
            Count++;
            try
            {
                action();
                return true;
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                if (remind)
                    Trace.TraceWarning(Action + " (" + arg + "): " + ex.Message);
                return false;
            }
        }
    }
}
