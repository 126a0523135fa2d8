using System;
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

        /// <summary>Copies the files of a folder and of its subfolders into another (made as needed), over the files there.</summary>
        public static void CopyAllDir(string srcDir, string desDir)
        {
            Directory.CreateDirectory(desDir);
            foreach (string file in Directory.GetFiles(srcDir))
                File.Copy(file, Path.Combine(desDir, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(srcDir))
                CopyAllDir(dir, Path.Combine(desDir, Path.GetFileName(dir)));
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
}
