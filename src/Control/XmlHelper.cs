using System;
using System.Data;
using System.IO;

namespace WpfApp.Control
{
    /// <summary>Reads the device descriptions (system/device/&lt;model&gt;.xml).</summary>
    public static class XmlHelper
    {
        /// <summary>A table of a model's description; null when the model or its table is not described.</summary>
        public static DataTable GetXmlAsDataTable(string model, int level, string table)
        {
            string path = model == null ? null : Path.Combine(AppContext.BaseDirectory, "system", "device", model + ".xml");
            if (path == null || !File.Exists(path))
                return null;
            DataSet ds = new DataSet();
            ds.ReadXml(path);
            return ds.Tables.Contains(table) ? ds.Tables[table] : null;
        }
    }
}
