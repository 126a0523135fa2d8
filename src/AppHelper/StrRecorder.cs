using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Base.AppHelper;

namespace AppHelper
{
    /// <summary>
    /// A table of texts the pages keep between runs (for example which views a page showed), saved
    /// in the program's data folder (PathHelper.DataPath, LocalApplicationData/WpfApp: record.txt): a line a row, its
    /// cells separated by tabs.
    /// </summary>
    public class StrRecorder
    {
        private static StrRecorder _instance;
        private readonly string _path;
        private readonly List<List<string>> _rows = new List<List<string>>();

        /// <summary>A recorder kept in the file at path; what the file already holds is read first.</summary>
        public StrRecorder(string path)
        {
            _path = path;
            if (File.Exists(path))
                _rows.AddRange(File.ReadAllLines(path).Select(l => l.Split('\t').ToList()));
        }

        /// <summary>The program's recorder.</summary>
        public static StrRecorder Instance
        {
            get
            {
                if (_instance == null)
                {
                    Directory.CreateDirectory(PathHelper.DataPath);
                    _instance = new StrRecorder(Path.Combine(PathHelper.DataPath, "record.txt"));
                }
                return _instance;
            }
        }

        /// <summary>
        /// Keeps texts (null as empty) in the cells of row from column on, one a cell, and saves the
        /// table once.
        /// </summary>
        public void SetRecords2Str(int row, int column, params string[] texts)
        {
            lock (_rows)
            {
                while (_rows.Count <= row)
                    _rows.Add(new List<string>());
                List<string> cells = _rows[row];
                while (cells.Count < column + texts.Length)
                    cells.Add("");
                for (int i = 0; i < texts.Length; i++)
                    cells[column + i] = (texts[i] ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
                File.WriteAllLines(_path, _rows.Select(r => string.Join("\t", r)));
            }
        }
    }
}
