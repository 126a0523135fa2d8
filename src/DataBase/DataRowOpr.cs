using System;
using System.Data;

namespace DataBase
{
    public static class DataRowOpr
    {
        /// <summary>The product a device row is of (its model); "DEF" while it is not known.</summary>
        public static string GetProName(DataRow row)
        {
            string model = row.Table.Columns.Contains("model") ? row["model"] as string : null;
            return string.IsNullOrWhiteSpace(model) ? "DEF" : model;
        }

        /// <summary>The channel a row's FIR block is on: chn, or the row's own "chn" when chn is null.</summary>
        public static string Channel(this DataRow row, string chn)
        {
            return chn ?? row["chn"].ToString();
        }
    }
}
