using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace DevOperate
{
    public static class CollectionExtend
    {
        public static void ForEach<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Action<KeyValuePair<TKey, TValue>> action)
        {
            foreach (KeyValuePair<TKey, TValue> pair in new List<KeyValuePair<TKey, TValue>>(dictionary))
                action(pair);
        }

        private static readonly FieldInfo CurrentRow = typeof(DataTableReader).GetField("_currentDataRow", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>The table row the reader stands on (the row itself, not a copy).</summary>
        public static DataRow GetDataRow(this DataTableReader reader)
        {
            return (DataRow)CurrentRow.GetValue(reader);
        }

        /// <summary>A copy of the array: the same bytes in a new array, so clearing it leaves the original as it was.</summary>
        public static byte[] ByteArrayClone(this byte[] bytes)
        {
            return (byte[])bytes?.Clone();
        }

        /// <summary>Runs the action on each row of the table, in order (an empty table runs it on none).</summary>
        public static void ForEach(this DataTable table, Action<DataRow> action)
        {
            foreach (DataRow row in table.Select())
                action(row);
        }
    }
}
