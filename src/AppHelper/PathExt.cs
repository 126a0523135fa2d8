using System;
using System.IO;

namespace AppHelper
{
    /// <summary>The program's folders.</summary>
    public static class PathExt
    {
        /// <summary>The folder the program runs from, without a trailing separator.</summary>
        public static string appDir
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }
    }
}
