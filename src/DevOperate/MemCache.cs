using System.IO;
using Base.AppHelper;

namespace DevOperate
{
    /// <summary>
    /// The memory of the settings the user last sent to a device: a preset file per device
    /// (DevFactory's format, "&lt;Folder&gt;/&lt;device key&gt;.xml"), which DevPreset can load back.
    /// </summary>
    public static class MemCache
    {
        /// <summary>Where the memory files are kept.</summary>
        public static string Folder { get; set; } = Path.Combine(PathHelper.DataPath, "Memory");

        /// <summary>The memory file of a device.</summary>
        public static string PathOf(DevMess dm)
        {
            return Path.Combine(Folder, dm.Key + ".xml");
        }

        /// <summary>Saves the current device's values of the channel's parameters ("&lt;channel&gt;_&lt;name&gt;") to its memory file.</summary>
        public static void SaveMemory(string channel, params string[] names)
        {
            SaveMemory(DevMess.CurDevMess, channel, names);
        }

        /// <summary>Saves the device's values of the channel's parameters to its memory file, keeping the others there; one it does not hold is left out.</summary>
        public static void SaveMemory(DevMess dm, string channel, params string[] names)
        {
            if (dm == null || dm.Key == null)
                return;
            string path = PathOf(dm);
            DevFactory memory = File.Exists(path) ? DevFactory.Load(path) : new DevFactory();
            foreach (string name in names)
            {
                object value = dm.AccessParamValue(name, channel);
                if (value != null)
                    memory.Params[channel + "_" + name] = value;
            }
            Directory.CreateDirectory(Folder);
            memory.Save(path);
        }
    }
}
