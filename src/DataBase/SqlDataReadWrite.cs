using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Base.AppHelper;
using Microsoft.Data.Sqlite;

namespace DataBase
{
    /// <summary>
    /// One of the program's SQLite files, kept in its data folder (LocalApplicationData/WpfApp).
    /// Rows are keyed by their first column.
    /// </summary>
    public class SqlDataReadWrite
    {
        private readonly string _path;

        private SqlDataReadWrite(string file)
        {
            string folder = PathHelper.DataPath;
            Directory.CreateDirectory(folder);
            _path = Path.Combine(folder, file);
        }

        public static SqlDataReadWrite New(string file)
        {
            return new SqlDataReadWrite(file);
        }

        private SqliteConnection Open()
        {
            SqliteConnection con = new SqliteConnection("Data Source=" + _path);
            con.Open();
            return con;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The row whose key is key, as an element named after it with one child per column; null when there is none.</summary>
        public XElement GetRow(string table, string key)
        {
            using (SqliteConnection con = Open())
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name = @t";
                cmd.Parameters.AddWithValue("@t", table);
                if (cmd.ExecuteScalar() == null)
                    return null;
                cmd = con.CreateCommand();
                cmd.CommandText = "SELECT * FROM " + Quote(table) + " LIMIT 0";
                string keyColumn;
                using (SqliteDataReader r = cmd.ExecuteReader())
                    keyColumn = r.GetName(0);
                cmd = con.CreateCommand();
                cmd.CommandText = "SELECT * FROM " + Quote(table) + " WHERE " + Quote(keyColumn) + " = @key";
                cmd.Parameters.AddWithValue("@key", key);
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    if (!r.Read())
                        return null;
                    XElement row = new XElement(key);
                    for (int i = 0; i < r.FieldCount; i++)
                        row.Add(new XElement(r.GetName(i), r.IsDBNull(i) ? "" : r.GetValue(i).ToString()));
                    return row;
                }
            }
        }

        /// <summary>Writes rows (column name to value) into table, replacing those with the same key (the first column).</summary>
        public void Save(string table, IEnumerable<IDictionary<string, object>> rows)
        {
            List<IDictionary<string, object>> list = rows.ToList();
            if (list.Count == 0)
                return;
            List<string> columns = list[0].Keys.ToList();
            using (SqliteConnection con = Open())
            using (SqliteTransaction trans = con.BeginTransaction())
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS " + Quote(table) + " (" +
                    string.Join(", ", columns.Select((c, i) => Quote(c) + (i == 0 ? " PRIMARY KEY" : ""))) + ")";
                cmd.ExecuteNonQuery();
                cmd = con.CreateCommand();
                cmd.CommandText = "SELECT name FROM pragma_table_info(@t)";
                cmd.Parameters.AddWithValue("@t", table);
                HashSet<string> existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        existing.Add(r.GetString(0));
                foreach (string c in columns.Where(c => !existing.Contains(c)))
                {
                    cmd = con.CreateCommand();
                    cmd.CommandText = "ALTER TABLE " + Quote(table) + " ADD COLUMN " + Quote(c);
                    cmd.ExecuteNonQuery();
                }
                foreach (IDictionary<string, object> row in list)
                {
                    cmd = con.CreateCommand();
                    cmd.CommandText = "INSERT OR REPLACE INTO " + Quote(table) + " (" + string.Join(", ", columns.Select(Quote)) +
                        ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
                    for (int i = 0; i < columns.Count; i++)
                    {
                        object v = row.TryGetValue(columns[i], out object x) ? x : null;
                        cmd.Parameters.AddWithValue("@p" + i, v == null || v is DBNull ? (object)DBNull.Value : v.ToString());
                    }
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
        }
    }
}
