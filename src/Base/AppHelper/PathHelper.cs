using System;
using System.IO;

namespace Base.AppHelper
{
    /// <summary>The program's folders.</summary>
    public static class PathHelper
    {
        /// <summary>
        /// The folder the program keeps its data in (LocalApplicationData/WpfApp, where
        /// DataBase.SqlDataReadWrite keeps its files too); presets go under it.
        /// </summary>
        public static string DataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WpfApp");
    }
}
