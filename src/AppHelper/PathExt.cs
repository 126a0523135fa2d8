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

    /// <summary>Renaming and naming files.</summary>
    public static class FileHelper
    {
        /// <summary>Renames a file unless a file of the new name is there; true when it was renamed.</summary>
        public static bool renameFileIfNotExist(string path, string newPath)
        {
            if (!File.Exists(path) || File.Exists(newPath))
                return false;
            File.Move(path, newPath);
            return true;
        }

        /// <summary>A name not taken in dir by a file with the extension: name itself, else name(2), name(3) …</summary>
        public static string GetFreeFileName(string dir, string name, string ext)
        {
            string free = name;
            for (int i = 2; File.Exists(Path.Combine(dir, free + ext)); i++)
                free = name + "(" + i + ")";
            return free;
        }
    }

    /// <summary>Deleting and copying files.</summary>
    public static class IOHelper
    {
        /// <summary>Deletes a file; true when it is gone.</summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                File.Delete(path);
                return !File.Exists(path);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether name can be used in dir: false when it is not a file name or a file of that name
        /// (any extension) is there; freeName then keeps the name proposed, else it becomes name.
        /// </summary>
        public static bool CanCreateDirectory(string dir, string name, ref string freeName)
        {
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Directory.GetFiles(dir, name + ".*").Length > 0)
                return false;
            freeName = name;
            return true;
        }

        /// <summary>Copies a file, in the background.</summary>
        public static void TCopyFile(string path, string newPath, bool overwrite)
        {
            System.Threading.Tasks.Task.Run(() => File.Copy(path, newPath, overwrite));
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
