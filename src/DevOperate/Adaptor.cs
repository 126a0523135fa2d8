using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>Raised by a page with a device's key, the name of what changed, its old and new value, the channel and the device's number.</summary>
    public delegate void DeviceEventHandler(string guid, string name, string oldValue, string newValue, int channel, int id);

    /// <summary>
    /// Between the module pages and the devices (DevMess.DevMessList): a device's number, pushing
    /// its pending parameters, and the events the pages emit.
    /// </summary>
    public class Adaptor
    {
        public static Adaptor Instance { get; } = new Adaptor();

        /// <summary>Raised by EmitEvent.</summary>
        public event DeviceEventHandler DeviceEvent;

        /// <summary>The device's place among the devices the program knows; -1 when it knows none with that key.</summary>
        public int GetID(string guid)
        {
            lock (DevMess.DevMessList)
                return DevMess.DevMessList.Keys.ToList().IndexOf(guid);
        }

        /// <summary>Tells the listeners of DeviceEvent of a change a page saw.</summary>
        public void EmitEvent(string guid, string name, string oldValue, string newValue, int channel, int id)
        {
            DeviceEvent?.Invoke(guid, name, oldValue, newValue, channel, id);
        }

        /// <summary>Writes the device's pending parameters (its CommandParam) to it now, and empties them.</summary>
        public void UpdateDevice(string guid)
        {
            DevMess dm = DevMess.Find(guid);
            if (dm == null)
                return;
            List<KeyValuePair<string, object>> pending;
            lock (dm.CommandParam)
            {
                pending = dm.CommandParam.ToList();
                dm.CommandParam.Clear();
            }
            foreach (KeyValuePair<string, object> p in pending)
                dm.Write(p.Key, p.Value);
        }
    }
}
