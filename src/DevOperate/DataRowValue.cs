using System;
using System.Data;
using System.Linq;

namespace DevOperate
{
    /// <summary>A device's settings read through its row: the row's column, else the device's parameter.</summary>
    public static class DataRowValue
    {
        /// <summary>
        /// The value under key of the device whose row this is: the row's column of that name
        /// when it has one, else the device's parameter (DevMess.Value); defaultValue when the
        /// row is null, or neither has a value that converts to T.
        /// </summary>
        public static T GetValueDefault<T>(this DataRow row, string key, T defaultValue)
        {
            if (row == null)
                return defaultValue;
            object value;
            if (row.Table.Columns.Contains(key))
                value = row[key];
            else
            {
                DevMess dm = DevMess.CurDevMess?.Row == row ? DevMess.CurDevMess : null;
                if (dm == null)
                    dm = DevMess.OfRow(row);
                value = dm?.Value(key);
            }
            if (value == null || value is DBNull)
                return defaultValue;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return defaultValue;
            }
        }
    }
}
