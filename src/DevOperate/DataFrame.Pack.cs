using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataBase;

namespace DevOperate
{
    public partial class DataFrame
    {
        /// <summary>The columns of a device row that are the program's bookkeeping, not device parameters.</summary>
        private static readonly string[] Bookkeeping = { ParameterField.guid, ParameterField.State, ParameterField.Searching, "_ECODE" };

        /// <summary>The link the frame goes out on; null for the current device's.</summary>
        public DevInterface Link { get; set; }

        /// <summary>The address of the device meant, when it is not the link's own.</summary>
        public string Target { get; set; }

        /// <summary>Read frames for the row's parameters (its columns, but those in skip), a list per column.</summary>
        public static List<Tuple<List<DataFrame>, string>> PackRead(DataRow row, DevInterface link, params string[] skip)
        {
            return Pack(row, skip, c => new DataFrame(FrameCmd.Read, 0, EncodeParam(c.ColumnName, null)) { Link = link });
        }

        /// <summary>Write frames carrying the row's parameter values (but those in skip), a list per column.</summary>
        public static List<Tuple<List<DataFrame>, string>> PackWrite(DataRow row, DevInterface link, params string[] skip)
        {
            return Pack(row, skip, c => new DataFrame(FrameCmd.Write, 0, EncodeParam(c.ColumnName, row[c])) { Link = link });
        }

        private static List<Tuple<List<DataFrame>, string>> Pack(DataRow row, string[] skip, Func<DataColumn, DataFrame> make)
        {
            List<Tuple<List<DataFrame>, string>> packs = new List<Tuple<List<DataFrame>, string>>();
            foreach (DataColumn c in row.Table.Columns)
            {
                if (skip.Concat(Bookkeeping).Contains(c.ColumnName, StringComparer.OrdinalIgnoreCase))
                    continue;
                packs.Add(Tuple.Create(new List<DataFrame> { make(c) }, c.ColumnName));
            }
            return packs;
        }
    }
}
