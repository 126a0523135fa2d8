using System.Collections.Generic;
using System.IO;

namespace AppHelper
{
    /// <summary>Reads the program's .ini text files: [section] headers and key=value lines.</summary>
    public static class dictHelper
    {
        /// <summary>
        /// Reads the key=value lines of the ini file at path (only those of [section] when section
        /// is given; lines starting with ';' or '#' are comments) into into, or a new dictionary
        /// when it is null; trim takes the spaces around keys and values away. IsDo tells whether
        /// the file could be read.
        /// </summary>
        public static DictResult ReadDictHelper(string path, bool trim, IDictionary<string, string> into, string section)
        {
            DictResult result = new DictResult { Dict = into ?? new Dictionary<string, string>() };
            if (!File.Exists(path))
                return result;
            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                    continue;
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = raw.IndexOf('=');
                if (eq < 0 || (section != null && current != section))
                    continue;
                string key = raw.Substring(0, eq), value = raw.Substring(eq + 1);
                result.Dict[trim ? key.Trim() : key] = trim ? value.Trim() : value;
            }
            result.IsDo = true;
            return result;
        }
    }

    /// <summary>What ReadDictHelper read.</summary>
    public class DictResult
    {
        /// <summary>Whether the file could be read.</summary>
        public bool IsDo { get; set; }

        /// <summary>The keys and values read.</summary>
        public IDictionary<string, string> Dict { get; set; }
    }
}
