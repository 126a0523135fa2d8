using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace WpfApp.Control
{
    /// <summary>Reads the device descriptions (system/device/&lt;model&gt;.xml).</summary>
    public static class XmlHelper
    {
        /// <summary>The descriptions read so far, by their file: each is read once.</summary>
        private static readonly Dictionary<string, DataSet> _descriptions = new Dictionary<string, DataSet>();

        /// <summary>A table of a model's description; null when the model or its table is not described.</summary>
        public static DataTable GetXmlAsDataTable(string model, int level, string table)
        {
            string path = model == null ? null : Path.Combine(AppContext.BaseDirectory, "system", "device", model + ".xml");
            if (path == null || !File.Exists(path))
                return null;
            DataSet ds;
            lock (_descriptions)
            {
                if (!_descriptions.TryGetValue(path, out ds))
                {
                    ds = new DataSet();
                    ds.ReadXml(path);
                    _descriptions.Add(path, ds);
                }
            }
            return ds.Tables.Contains(table) ? ds.Tables[table] : null;
        }
    }
}
