using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DataBase
{
    public static class DataSetExtend
    {
        /// <summary>
        /// Begins keeping the data set: Commit writes its changed rows into the SQLite table named
        /// after it (in &lt;DataSetName&gt;.sqlite) and accepts them; disposing without Commit keeps nothing.
        /// </summary>
        public static SqliteDataTransaction CreateSqliteTransaction(this DataSet dataSet)
        {
            return new SqliteDataTransaction(dataSet);
        }
    }

    public sealed class SqliteDataTransaction : IDisposable
    {
        private readonly DataSet _dataSet;

        internal SqliteDataTransaction(DataSet dataSet)
        {
            _dataSet = dataSet;
        }

        public void Commit()
        {
            List<IDictionary<string, object>> rows = new List<IDictionary<string, object>>();
            foreach (DataTable t in _dataSet.Tables)
                foreach (DataRow r in t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Unchanged))
                    rows.Add(t.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => r[c]));
            SqlDataReadWrite.New(_dataSet.DataSetName + ".sqlite").Save(_dataSet.DataSetName, rows);
            _dataSet.AcceptChanges();
        }

        public void Dispose()
        {
        }
    }
}
