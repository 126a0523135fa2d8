using System.IO;
using System.Linq;

namespace AppHelper
{
    /// <summary>File removal the pages use.</summary>
    public static class FileHelper
    {
        /// <summary>
        /// Deletes the file at path; for a folder, deletes the files in it (and in its subfolders
        /// when recursive), leaving the folders.
        /// </summary>
        public static void deleteFile(string path, bool recursive)
        {
            if (File.Exists(path))
                File.Delete(path);
            else if (Directory.Exists(path))
                foreach (string file in Directory.GetFiles(path, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                    File.Delete(file);
        }
    }

    /// <summary>Folder clean-up the pages use.</summary>
    public static class DirectoryHelper
    {
        /// <summary>Deletes the empty folders under path, and path itself when it is left empty.</summary>
        public static void clearEmptyDirs(string path)
        {
            if (!Directory.Exists(path))
                return;
            foreach (string dir in Directory.GetDirectories(path))
                clearEmptyDirs(dir);
            if (!Directory.EnumerateFileSystemEntries(path).Any())
                Directory.Delete(path);
        }
    }
}
