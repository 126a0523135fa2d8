using System.Collections.Generic;
using System.Configuration;
using System.Data;
using DevOperate;
using WpfApp.Operation;

namespace AppHelper
{
    /// <summary>
    /// The configuration of the devices on the network, as the device management looks them up:
    /// a row per device found (DeviceName, DeviceGroup, and ControllerName, the key of its entry in
    /// DevDataOpr.deviceNetDev), made from those entries each time it is asked for.
    /// </summary>
    public class Config
    {
        public static Config Instance { get; } = new Config();

        public DataSet ConfigDataset
        {
            get
            {
                DataSet set = new DataSet("Config");
                DataTable table = set.Tables.Add("Device");
                table.Columns.Add("DeviceName", typeof(string));
                table.Columns.Add("DeviceGroup", typeof(string));
                table.Columns.Add("ControllerName", typeof(string));
                foreach (KeyValuePair<string, NetDev> d in new List<KeyValuePair<string, NetDev>>(DevDataOpr.Inst.deviceNetDev))
                    table.Rows.Add(d.Value.Name ?? "", d.Value.Group ?? "", d.Key);
                return set;
            }
        }
    }

    /// <summary>The program's settings (App.config appSettings).</summary>
    public class ConfigHelper
    {
        public static ConfigHelper Instance { get; } = new ConfigHelper();

        /// <summary>The setting under key; def when it is not set.</summary>
        public string GetConfigStringValue(string key, string def)
        {
            return ConfigurationManager.AppSettings[key] ?? def;
        }
    }
}
