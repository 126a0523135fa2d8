using System;
using System.IO;
using System.Linq;

namespace AppHelper
{
    /// <summary>The program's folders, and paths made of parts.</summary>
    public static class PathExt
    {
        /// <summary>The folder the program runs from.</summary>
        public static string appDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>The folder of the devices' scene data (a folder per model).</summary>
        public static string scnInfoDir
        {
            get { return Path.Combine(appDir, "system", "scene"); }
        }

        /// <summary>The parts (as text) joined into a path.</summary>
        public static string joinPath(params object[] parts)
        {
            return Path.Combine(parts.Select(p => Convert.ToString(p)).ToArray());
        }

        public static string getFileName(string path)
        {
            return Path.GetFileName(path);
        }
    }

    /// <summary>Copying files between folders.</summary>
    public static class PathOprHelper
    {
        /// <summary>Copies a file (createDir: making the target folder when it is not there).</summary>
        public static void copyFile(string path, string newPath, bool overwrite, bool createDir)
        {
            if (createDir)
                Directory.CreateDirectory(Path.GetDirectoryName(newPath));
            File.Copy(path, newPath, overwrite);
        }
    }
}
