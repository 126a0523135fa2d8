using System;
using System.Diagnostics;

namespace AppHelper
{
    /// <summary>Takes the exceptions the pages catch, so they are traced instead of lost.</summary>
    public static class SysException
    {
        /// <summary>Traces an exception raised while a page refreshed what it shows.</summary>
        public static void InitColorException(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}
