using System.Configuration;
using System.Data;
using System.Linq;
using DevOperate;

namespace Call
{
    public static class UCommon
    {
        /// <summary>A setting of the program (App.config key "section:key"); null when it is not set.</summary>
        public static string GetOption(string section, string key)
        {
            return ConfigurationManager.AppSettings[section + ":" + key];
        }

        /// <summary>The current device's channels of that name (its DM rows), as a table.</summary>
        public static DataTable ProjectChannels(string channel, string controller)
        {
            DevMess dm = DevMess.CurDevMess;
            DataTable table = dm == null ? new DevChannels().Table : dm.DM.Table;
            DataTable rows = table.Clone();
            foreach (DataRow r in table.Rows.Cast<DataRow>().Where(r => string.Equals(r["Name"] as string, channel, System.StringComparison.OrdinalIgnoreCase)))
                rows.ImportRow(r);
            return rows;
        }
    }
}
