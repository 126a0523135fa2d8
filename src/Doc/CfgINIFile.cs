using System;
using System.Collections.Generic;
using System.IO;

namespace WpfApp.Doc
{
    /// <summary>
    /// An INI settings file: [section] lines each followed by key=value lines. OpenIni reads it,
    /// WriteIniData changes it in memory and UpdateFile writes it back.
    /// </summary>
    public class CfgINIFile : IDisposable
    {
        private readonly List<string> _lines = new List<string>();
        private string _path;

        /// <summary>Opens the file at path (empty when it is not there yet); false when it cannot be read.</summary>
        public bool OpenIni(string path)
        {
            _lines.Clear();
            _path = null;
            try
            {
                if (File.Exists(path))
                    _lines.AddRange(File.ReadAllLines(path));
                _path = path;
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                MyLog.WriteLine("INI " + path + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Sets key in section to value: the key's line is replaced, else a line is added at the end
        /// of the section, else the section is added at the end of the file. Names match in any case.
        /// </summary>
        public void WriteIniData(string section, string key, string value)
        {
            string line = key + "=" + value;
            int start = _lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
            if (start < 0)
            {
                _lines.Add("[" + section + "]");
                _lines.Add(line);
                return;
            }
            int end = start + 1;
            while (end < _lines.Count && !_lines[end].TrimStart().StartsWith("["))
                end++;
            for (int i = start + 1; i < end; i++)
            {
                int eq = _lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(_lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    _lines[i] = line;
                    return;
                }
            }
            while (end > start + 1 && _lines[end - 1].Trim().Length == 0)
                end--;
            _lines.Insert(end, line);
        }

        /// <summary>Writes the file back, making its folder when needed; false when it cannot be written.</summary>
        public bool UpdateFile()
        {
            if (_path == null)
                return false;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                File.WriteAllLines(_path, _lines);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                MyLog.WriteLine("INI " + _path + ": " + e.Message);
                return false;
            }
        }

        public void Dispose()
        {
            _lines.Clear();
            _path = null;
        }
    }
}
