using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Base.AppHelper;

namespace DevOperate
{
    /// <summary>
    /// The program's data as tables: DevMess.DBName holds the rows of the devices the program
    /// knows (DevMess.DevMessList), DevMess.ParamsDefineDBName the definition rows of the current
    /// device's parameters.
    /// </summary>
    public class OdbcBase
    {
        public static OdbcBase Instance { get; } = new OdbcBase();

        /// <summary>The rows of a table, by its name; empty for a table the program does not have.</summary>
        public TableRows ListData { get; } = new TableRows();

        /// <summary>The rows of table whose columns hold the values given (in order).</summary>
        public DataRow[] Select(string table, string[] columns, params object[] values)
        {
            IEnumerable<DataRow> rows = ListData[table];
            for (int i = 0; columns != null && i < columns.Length && i < values.Length; i++)
            {
                string column = columns[i];
                string value = Convert.ToString(values[i]);
                rows = rows.Where(r => r.Table.Columns.Contains(column) && Convert.ToString(r[column]) == value);
            }
            return rows.ToArray();
        }

        /// <summary>
        /// A table as a DataTable, its rows filtered as Select's are (by up to two values). A name
        /// "@&lt;file&gt;.&lt;table&gt;" is a table of the program's data file of that name in
        /// PathHelper.DataPath (made, with the program's tables, when it is not there).
        /// </summary>
        public DataTable Select(string table, string[] columns, object value1, object value2)
        {
            object[] values = { value1, value2 };
            if (!table.StartsWith("@"))
            {
                DataRow[] rows = Select(table, columns, values);
                return rows.Length > 0 ? rows.CopyToDataTable() : new DataTable(table);
            }
            int dot = table.LastIndexOf('.');
            string path = System.IO.Path.Combine(PathHelper.DataPath, table.Substring(1, dot - 1));
            DBHelper.CreateDB(path);
            List<object> where = new List<object>();
            for (int i = 0; columns != null && i < columns.Length && i < values.Length; i++)
                where.AddRange(new[] { columns[i], values[i] });
            return SqliteHelper<DataTable>.Open(path).Select(table.Substring(dot + 1), where.ToArray());
        }

        /// <summary>
        /// Keeps the current device's EQ of channel in the data file at path (DBHelper.ParamsTable),
        /// in place of what the file kept, in the background: the channel's EQ parameters (its
        /// definitions named EQ_… and EQn_…), each as the device reads it (one it does not answer is
        /// not kept).
        /// </summary>
        public Task UpdateToDB(string path, string channel)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null)
                return Task.CompletedTask;
            List<string> keys = dm.DevParams.Values.Where(p => p.Channel == channel && Regex.IsMatch(p.Name, @"^EQ\d*_")).Select(p => p.sAddressName).ToList();
            return Task.Run(() =>
            {
                if (File.Exists(path))
                    File.Delete(path);
                DBHelper.CreateDB(path);
                SqliteHelper<DataTable> db = SqliteHelper<DataTable>.Open(path);
                DataTable dt = db.Select(DBHelper.ParamsTable);
                foreach (string key in keys)
                {
                    object value = dm.Read(key);
                    if (value != null)
                        dt.Rows.Add(key, DataFrame.EncodeParam(key, value));
                }
                db.Update(dt, dt.Columns["Key"]);
            });
        }

        /// <summary>Writes the parameters kept in the data file at path (UpdateToDB) to the current device, in the background.</summary>
        public Task UpdateFromDB(string path)
        {
            DevMess dm = DevMess.CurDevMess;
            DataTable dt = SqliteHelper<DataTable>.Open(path).Select(DBHelper.ParamsTable);
            return Task.Run(() =>
            {
                foreach (DataRow row in dt.Rows)
                {
                    string key = DataFrame.DecodeParam((byte[])row["Value"], out object value);
                    dm?.Write(key, value);
                }
            });
        }
    }

    /// <summary>The rows of the program's tables, by table name.</summary>
    public class TableRows
    {
        public List<DataRow> this[string table]
        {
            get
            {
                List<DevMess> devices;
                lock (DevMess.DevMessList)
                    devices = DevMess.DevMessList.Values.ToList();
                if (table == DevMess.DBName)
                    return devices.Where(d => d.Row != null).Select(d => d.Row).ToList();
                if (table == DevMess.ParamsDefineDBName && DevMess.CurDevMess != null)
                    return DevMess.CurDevMess.DevParams.Values.Where(p => p.Row != null).Select(p => p.Row).ToList();
                return new List<DataRow>();
            }
        }
    }
}
