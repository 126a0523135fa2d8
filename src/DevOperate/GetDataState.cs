using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// The device data the channel controls work on: each device (DevMess) and its channel table by
    /// key, and a channel's parameters (key "&lt;channel name&gt;_&lt;name&gt;") written and read again
    /// through its DevMess.
    /// </summary>
    public static class GetDataState
    {
        /// <summary>Every device the program knows, by key (DevMess.DevMessList).</summary>
        public static Dictionary<string, DevMess> Device
        {
            get { return DevMess.DevMessList; }
        }

        /// <summary>Each device's channel table (its DM.Table), by the device's key.</summary>
        public static Dictionary<string, DataTable> allHardWare
        {
            get
            {
                lock (DevMess.DevMessList)
                    return DevMess.DevMessList.ToDictionary(p => p.Key, p => p.Value.DM.Table);
            }
        }

        /// <summary>Writes the parameter name of the row's channel to dm; true when the device keeps it.</summary>
        public static bool WriteCMDByRow(DataRow row, DevMess dm, string name, object value)
        {
            return row != null && dm != null && dm.Write(row["Name"] + "_" + name, value);
        }

        /// <summary>As above, with the value held to limit at most (no limit when it is null or DBNull).</summary>
        public static bool WriteCMDByRow(DataRow row, DevMess dm, string name, object limit, double value)
        {
            if (limit != null && !(limit is DBNull))
                value = Math.Min(value, Convert.ToDouble(limit));
            return WriteCMDByRow(row, dm, name, (object)value);
        }

        /// <summary>Reads the current device's parameters of the channel key again, in the background.</summary>
        public static void StartGetData(string key)
        {
            ReadChannel(DevMess.CurDevMess, key);
        }

        /// <summary>Reads the parameters of the channel numbered ch (its "Ch") on the device with the key again, in the background.</summary>
        public static void StartGetData(string guid, object ch)
        {
            DevMess dm = DevMess.Find(guid);
            DataRow row = dm?.DM.Table.Rows.Cast<DataRow>().FirstOrDefault(r => Equals(r["Ch"], ch));
            if (row != null)
                ReadChannel(dm, row["Name"] as string);
        }

        /// <summary>The device with that name (DevName); null when there is none.</summary>
        public static DevMess FindDevByName(string name)
        {
            lock (DevMess.DevMessList)
                return DevMess.DevMessList.Values.FirstOrDefault(d => d.DevName == name);
        }

        /// <summary>The key of a device; null for none.</summary>
        public static string FindDeviceGuidByDev(DevMess dm)
        {
            return dm?.Key;
        }

        private static void ReadChannel(DevMess dm, string channel)
        {
            if (dm == null || string.IsNullOrEmpty(channel))
                return;
            dm.ReadKeys(channel + "_");
        }
    }
}
