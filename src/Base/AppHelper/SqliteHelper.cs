using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace Base.AppHelper
{
    /// <summary>
    /// A table-at-a-time view of one SQLite file: Select gives a table's rows as a DataTable,
    /// Update writes a DataTable's added and changed rows back. T is what the caller shows the
    /// rows as; the helper gives DataTables either way.
    /// </summary>
    public class SqliteHelper<T>
    {
        private readonly string _path;

        private SqliteHelper(string path)
        {
            _path = path;
        }

        public static SqliteHelper<T> Open(string path)
        {
            return new SqliteHelper<T>(path);
        }

        /// <summary>An open connection to the file at path (not pooled, so the file is let go when it is closed).</summary>
        internal static SqliteConnection Connect(string path)
        {
            SqliteConnection con = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            con.Open();
            return con;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// The rows of table whose columns hold the values given, as pairs (column, value, column,
        /// value …); every row for none. The DataTable has the table's columns even when no row
        /// matches.
        /// </summary>
        public DataTable Select(string table, params object[] where)
        {
            using (SqliteConnection con = Connect(_path))
            {
                SqliteCommand cmd = con.CreateCommand();
                List<string> tests = new List<string>();
                for (int i = 0; i + 1 < where.Length; i += 2)
                {
                    tests.Add(Quote(Convert.ToString(where[i])) + " = @w" + i);
                    cmd.Parameters.AddWithValue("@w" + i, where[i + 1] ?? DBNull.Value);
                }
                cmd.CommandText = "SELECT * FROM " + Quote(table) + (tests.Count > 0 ? " WHERE " + string.Join(" AND ", tests) : "");
                DataTable dt = new DataTable(table);
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    for (int i = 0; i < r.FieldCount; i++)
                        dt.Columns.Add(r.GetName(i), TypeOf(r.GetDataTypeName(i)));
                    while (r.Read())
                    {
                        object[] values = new object[r.FieldCount];
                        r.GetValues(values);
                        dt.Rows.Add(values);
                    }
                }
                dt.AcceptChanges();
                return dt;
            }
        }

        /// <summary>The column type of a declared SQLite type.</summary>
        private static Type TypeOf(string declared)
        {
            switch ((declared ?? "").ToUpperInvariant())
            {
                case "INTEGER":
                    return typeof(long);
                case "REAL":
                    return typeof(double);
                case "BLOB":
                    return typeof(byte[]);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Writes the table's added rows into the file's table of its name, and its changed rows
        /// over the rows whose key columns hold the same values; then accepts the changes.
        /// </summary>
        public void Update(DataTable dt, params DataColumn[] keys)
        {
            List<DataColumn> columns = dt.Columns.Cast<DataColumn>().ToList();
            using (SqliteConnection con = Connect(_path))
            using (SqliteTransaction trans = con.BeginTransaction())
            {
                foreach (DataRow row in dt.Rows.Cast<DataRow>().ToList())
                {
                    SqliteCommand cmd = con.CreateCommand();
                    if (row.RowState == DataRowState.Added)
                        cmd.CommandText = "INSERT INTO " + Quote(dt.TableName) + " (" + string.Join(", ", columns.Select(c => Quote(c.ColumnName))) +
                            ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@c" + i)) + ")";
                    else if (row.RowState == DataRowState.Modified)
                        cmd.CommandText = "UPDATE " + Quote(dt.TableName) + " SET " + string.Join(", ", columns.Select((c, i) => Quote(c.ColumnName) + " = @c" + i)) +
                            " WHERE " + string.Join(" AND ", keys.Select((k, i) => Quote(k.ColumnName) + " = @k" + i));
                    else
                        continue;
                    for (int i = 0; i < columns.Count; i++)
                        cmd.Parameters.AddWithValue("@c" + i, row[columns[i]]);
                    for (int i = 0; row.RowState == DataRowState.Modified && i < keys.Length; i++)
                        cmd.Parameters.AddWithValue("@k" + i, row[keys[i], DataRowVersion.Original]);
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
            dt.AcceptChanges();
        }
    }
}
