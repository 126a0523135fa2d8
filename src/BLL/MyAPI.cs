using System;
using System.Data;

namespace WpfApp.BLL
{
    /// <summary>Reading the values a window is given in a row.</summary>
    public static class MyAPI
    {
        /// <summary>The row's value under name, as text; null when the row has no such column or no value.</summary>
        public static string GetAttribute(DataRow dr, string name)
        {
            if (dr == null || !dr.Table.Columns.Contains(name) || dr[name] is DBNull)
                return null;
            return Convert.ToString(dr[name]);
        }
    }
}
