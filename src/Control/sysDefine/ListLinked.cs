using System.Collections.Generic;
using System.Data;
using System.Linq;
using AppHelper;
using DevOperate;

namespace WpfApp.Control.sysDefine
{
    /// <summary>
    /// The linked channels, a row each (AppConst columns): the channel and its type, Index (the
    /// channel that leads its link group) and the input it is linked from (InputChn, InputChannelType).
    /// </summary>
    public static class ListLinked
    {
        /// <summary>The linked inputs and the linked outputs.</summary>
        public static readonly DataTable inLinkedList = NewTable("inLinked"), outLinkedList = NewTable("outLinked");

        private static DataTable NewTable(string name)
        {
            DataTable t = new DataTable(name);
            t.Columns.Add(AppConst.Channel, typeof(int));
            t.Columns.Add(AppConst.ChannelType, typeof(string));
            t.Columns.Add(AppConst.Index, typeof(int));
            t.Columns.Add(AppConst.InputChannelType, typeof(string));
            t.Columns.Add(AppConst.InputChn, typeof(int));
            return t;
        }

        /// <summary>The rows of list in the link group of channel chn (those with its Index), one for each channel and type; none when chn is not linked.</summary>
        public static DataRow[] Distinct(int chn, DataTable list)
        {
            List<DataRow> rows = list.Rows.Cast<DataRow>().ToList();
            HashSet<int> groups = new HashSet<int>(rows.Where(r => (int)r[AppConst.Channel] == chn).Select(r => (int)r[AppConst.Index]));
            return rows.Where(r => groups.Contains((int)r[AppConst.Index]))
                .GroupBy(r => new { ch = (int)r[AppConst.Channel], type = (string)r[AppConst.ChannelType] })
                .Select(g => g.First()).ToArray();
        }
    }

    /// <summary>The delays of the channels in the middle of a link: each linked output with the input it is linked from.</summary>
    public class DelayResema
    {
        public List<BaseLinkData> InMiddleData { get; } = new List<BaseLinkData>();

        /// <summary>Fills InMiddleData from the linked outputs (ListLinked.outLinkedList).</summary>
        public void InitMiddleDelay()
        {
            InMiddleData.Clear();
            foreach (DataRow r in ListLinked.outLinkedList.Rows)
                InMiddleData.Add(new BaseLinkData
                {
                    InCh = (int)r[AppConst.InputChn],
                    InType = (string)r[AppConst.InputChannelType],
                    OutCh = (int)r[AppConst.Channel],
                    OutType = (string)r[AppConst.ChannelType],
                });
        }
    }
}
