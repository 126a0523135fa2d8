using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// The background-music presets the EQ preset dialog registers: their names by device, and how
    /// many preset slots are in use.
    /// </summary>
    public static class Bgm
    {
        private static readonly Dictionary<string, List<string>> _presets = new Dictionary<string, List<string>>();

        /// <summary>How many preset slots are in use.</summary>
        public static int BgmCount { get; set; }

        /// <summary>Registers a preset of a device (by the device's name).</summary>
        public static void Add(string device, string preset)
        {
            lock (_presets)
            {
                if (!_presets.TryGetValue(device ?? "", out List<string> list))
                    _presets[device ?? ""] = list = new List<string>();
                if (!list.Contains(preset))
                    list.Add(preset);
            }
        }
    }
}
