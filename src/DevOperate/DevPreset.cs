using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace DevOperate
{
    /// <summary>
    /// Moves a device's parameters between the device and preset files; each write the device
    /// answers is reported to recAckEvent with the device's key and the reply code (0: kept).
    /// </summary>
    public class DevPreset
    {
        /// <summary>Writes the parameters of a preset file (from the start-th on; with input, only the input channels') to the device.</summary>
        public static Task LoadFactory(DevMess dm, string path, int start, bool input = false, Action<string, uint> recAckEvent = null)
        {
            DevFactory fac = DevFactory.Load(path);
            IEnumerable<KeyValuePair<string, object>> items = fac.Params.Skip(start);
            if (input)
                items = items.Where(p => p.Key.StartsWith("in", StringComparison.OrdinalIgnoreCase));
            return Write(dm, items.ToList(), recAckEvent);
        }

        /// <summary>Writes a device's whole factory settings to it.</summary>
        public static Task LoadFile(DevMess dm, DevFactory fac, Action<string, uint> recAckEvent = null)
        {
            return Write(dm, fac.Params.ToList(), recAckEvent);
        }

        /// <summary>Reads the device's parameters that the program knows (held or defined; from the start-th on) and saves them to a preset file.</summary>
        public static Task SaveFactory(DevMess dm, string path, int start, Action<string, uint> recAckEvent = null)
        {
            List<string> keys;
            lock (dm.Params)
                keys = dm.Params.Keys.Union(dm.DevParams.Keys).Skip(start).ToList();
            return Task.Run(() =>
            {
                DevFactory fac = new DevFactory();
                foreach (string key in keys)
                {
                    object value = dm.Read(key);
                    recAckEvent?.Invoke(dm.Key, value == null ? DataFrame.Unknown : DataFrame.Ok);
                    if (value != null)
                        fac.Params[key] = value;
                }
                fac.Save(path);
            });
        }

        private static Task Write(DevMess dm, List<KeyValuePair<string, object>> items, Action<string, uint> recAckEvent)
        {
            return Task.Run(() =>
            {
                foreach (KeyValuePair<string, object> p in items)
                {
                    bool kept = dm.Write(p.Key, p.Value);
                    recAckEvent?.Invoke(dm.Key, kept ? DataFrame.Ok : DataFrame.Unknown);
                }
            });
        }
    }

    /// <summary>A device's factory settings: its parameters by key, as kept in a preset file.</summary>
    public class DevFactory
    {
        public Dictionary<string, object> Params { get; } = new Dictionary<string, object>();

        public static DevFactory Load(string path)
        {
            DevFactory fac = new DevFactory();
            foreach (XElement p in XElement.Load(path).Elements("Param"))
            {
                string key = DataFrame.DecodeParam(Convert.FromBase64String(p.Value), out object value);
                fac.Params[key] = value;
            }
            return fac;
        }

        public void Save(string path)
        {
            new XElement("Factory", Params.Select(p =>
                new XElement("Param", new XAttribute("Key", p.Key), Convert.ToBase64String(DataFrame.EncodeParam(p.Key, p.Value))))).Save(path);
        }
    }

    /// <summary>A device's archive: its identity and presets.</summary>
    public class DevArchive
    {
    }

    /// <summary>One channel's settings, as copied between channels or saved to a file.</summary>
    public class ChannelPreset
    {
    }

    /// <summary>The program's own settings saved with a PC file.</summary>
    public class SysPreset
    {
    }

    /// <summary>Which function block of a device a read asks for.</summary>
    public enum CFunIndex
    {
    }
}
