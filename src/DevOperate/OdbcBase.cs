using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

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
