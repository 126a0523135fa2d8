using System;
using System.Diagnostics;

namespace WpfApp
{
    /// <summary>The program's log: time-stamped lines to the trace listeners (the debugger's output, or those App.config adds).</summary>
    public static class MyLog
    {
        public static void WriteLine(string text)
        {
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
        }
    }
}
