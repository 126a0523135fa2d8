using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// The GPIO settings of the devices' centre boards while they are edited: the devices as
    /// equipment rows, the pins' parameter rows of the device being edited (read from the device:
    /// GPIOn_DIR and GPIOn_ARG), and the edits waiting to be sent to it.
    /// </summary>
    public class DataMessage
    {
        /// <summary>The column of a pin's row that holds the key of its device's row.</summary>
        public const string GPIOTypeAndParamKey = "ParentTypeAndParamKey";

        /// <summary>The devices as equipment: EquipmentID, ChannelID, DeviceClassID (its DevGrade), DeviceTypeKey, EquipmentTypeAndParamKey, dk2, dk3 and Key.</summary>
        public static DataTable Equipment { get; } = NewEquipmentTable();

        /// <summary>The pins' rows of the device being edited, in pin order.</summary>
        public static List<DataRow> dataGpioParams { get; set; } = new List<DataRow>();

        /// <summary>The last key given to a new pin row that is not on the device yet.</summary>
        public static int TempKeyId;

        /// <summary>The edits waiting to be sent to the device.</summary>
        public static List<Ralleria.DeviceInfo> TempInfoList { get; } = new List<Ralleria.DeviceInfo>();

        /// <summary>The device's key of a pin parameter (pin: its 1-based code).</summary>
        public static string DirKey(int pin)
        {
            return "GPIO" + pin + "_DIR";
        }

        public static string ArgKey(int pin)
        {
            return "GPIO" + pin + "_ARG";
        }

        /// <summary>The device's equipment row, made the first time.</summary>
        public static DataRow GetParentRow(DevMess dm)
        {
            lock (Equipment)
            {
                DataRow row = Equipment.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["Key"] == dm.Key);
                if (row != null)
                    return row;
                int id = Equipment.Rows.Count + 1;
                return Equipment.Rows.Add(id, 0, dm.GetDevGrade(), 0, id, 0, 0, dm.Key);
            }
        }

        /// <summary>The device an equipment row stands for; null when it is gone.</summary>
        public static DevMess DeviceOf(DataRow equipment)
        {
            return equipment != null ? DevMess.Find((string)equipment["Key"]) : null;
        }

        /// <summary>The equipment row with the id; null when there is none.</summary>
        public static DataRow GetSelItem(int? equipmentId)
        {
            lock (Equipment)
                return Equipment.Rows.Cast<DataRow>().FirstOrDefault(r => (int)r["EquipmentID"] == equipmentId);
        }

        /// <summary>
        /// The pins' rows of the device of an equipment row, read from the device (a pin it does not
        /// answer for has the general direction and no argument); they become dataGpioParams.
        /// </summary>
        public static DataTable LoadGpioParams(DataRow equipment)
        {
            DataTable dt = new DataTable("gpio");
            dt.Columns.Add("DeviceParamKey", typeof(int));
            dt.Columns.Add(GPIOTypeAndParamKey, typeof(int));
            dt.Columns.Add("DeviceTypeKey", typeof(int));
            dt.Columns.Add("ParamCode", typeof(int));
            dt.Columns.Add("ParamValue", typeof(int));
            dt.Columns.Add("FixedArg", typeof(string));
            dt.Columns.Add("EquipmentID", typeof(int));
            dt.Columns.Add("ChannelID", typeof(int));
            DevMess dm = DeviceOf(equipment);
            for (int pin = 1; pin <= PublicDefine.GPIONameAndDefineList.Count; pin++)
            {
                object dir = Get(dm, DirKey(pin));
                object arg = Get(dm, ArgKey(pin));
                dt.Rows.Add(pin, equipment["EquipmentTypeAndParamKey"], equipment["DeviceTypeKey"], pin,
                    dir == null ? 3 : Convert.ToInt32(dir), arg == null ? (object)DBNull.Value : Convert.ToString(arg),
                    equipment["EquipmentID"], equipment["ChannelID"]);
            }
            dataGpioParams = dt.Rows.Cast<DataRow>().ToList();
            return dt;
        }

        private static object Get(DevMess dm, string key)
        {
            if (dm == null)
                return null;
            return dm.ValueOrReadLinked(key);
        }

        /// <summary>How many pins have the DSP's level-2 mode.</summary>
        public static int GetNumLimitDsp2EnableGpios()
        {
            return dataGpioParams.Count(r => Convert.ToInt32(r["ParamValue"]) == CenterBoardGpio.DspLevelMode);
        }

        /// <summary>How many of the first eight pins drive the DSP's level out (bit 2 of their direction set).</summary>
        public static int GetNumGpio4LevelDspExTout()
        {
            return dataGpioParams.Take(8).Count(r => (Convert.ToInt32(r["ParamValue"]) / 4) % 2 == 1);
        }

        /// <summary>
        /// Checks the direction (code) chosen for a pin of the parent's device: CenterBoardGpio.DspLevelMode
        /// when it is the DSP's level-2 mode and the pins that may have it are taken; 0 when it is fine.
        /// </summary>
        public int check2Err(DataRow parent, int direction)
        {
            bool level2 = direction == CenterBoardGpio.DspLevelMode;
            return level2 && GetNumLimitDsp2EnableGpios() >= MyValues.MaxDspChLevel2Enabled ? CenterBoardGpio.DspLevelMode : 0;
        }

        /// <summary>Sends the waiting edits to the device (GPIOn_DIR and GPIOn_ARG); those it kept are no longer waiting. True when it kept all.</summary>
        public static bool SendTempInfo(DevMess dm)
        {
            bool all = true;
            foreach (Ralleria.DeviceInfo info in TempInfoList.ToList())
            {
                int pin = Convert.ToInt32(info.Row["ParamCode"]);
                object arg = info.Row["FixedArg"];
                bool kept = dm.Write(DirKey(pin), Convert.ToInt32(info.Row["ParamValue"])) && dm.Write(ArgKey(pin), arg is DBNull ? null : arg);
                if (kept)
                    TempInfoList.Remove(info);
                all &= kept;
            }
            return all;
        }

        private static DataTable NewEquipmentTable()
        {
            DataTable dt = new DataTable("equipment");
            foreach (string c in new[] { "EquipmentID", "ChannelID", "DeviceClassID", "DeviceTypeKey", "EquipmentTypeAndParamKey", "dk2", "dk3" })
                dt.Columns.Add(c, typeof(int));
            dt.Columns.Add("Key", typeof(string));
            return dt;
        }
    }

    /// <summary>Finding rows of the equipment and GPIO tables.</summary>
    public static class DataMember
    {
        /// <summary>The equipment row of a device's channel; null when there is none.</summary>
        public static DataRow getEQAndChannelRow(int? equipmentId, int? channelId)
        {
            lock (DataMessage.Equipment)
                return DataMessage.Equipment.Rows.Cast<DataRow>().FirstOrDefault(r => (int)r["EquipmentID"] == equipmentId && (int)r["ChannelID"] == channelId);
        }

        /// <summary>The index-th row (in ParamCode order) of dt that belongs to parent (its keyColumn holds parent's EquipmentTypeAndParamKey); null when there is none.</summary>
        public static DataRow GetSubRowByParent(DataTable dt, string keyColumn, DataRow parent, int index)
        {
            if (dt == null || index < 0)
                return null;
            return dt.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && Equals(r[keyColumn], parent["EquipmentTypeAndParamKey"]))
                .OrderBy(r => Convert.ToInt32(r["ParamCode"])).ElementAtOrDefault(index);
        }

        /// <summary>The equipment row of parent's device when the device has a channel table; null when it has none.</summary>
        public static DataRow getBeanRow(DataRow parent)
        {
            DataRow row = DataMessage.GetSelItem(parent.Field<int?>("EquipmentID"));
            DevMess dm = DataMessage.DeviceOf(row);
            return dm != null && dm.DM.Table.Rows.Count > 0 ? row : null;
        }
    }

    /// <summary>The kinds of a device's parameters and its channels, as tables.</summary>
    public static class AcmMyDataMessage
    {
        /// <summary>The values an enumerated parameter can take: DeviceTypeKey, ParamCode, Name.</summary>
        public static DataTable dtEnumParam { get; } = NewEnumTable();

        /// <summary>The rows of dt that belong to the device type.</summary>
        public static DataTable getParamDafaultType(DataTable dt, int deviceTypeKey)
        {
            DataTable result = dt.Clone();
            foreach (DataRow r in dt.Rows.Cast<DataRow>().Where(r => Convert.ToInt32(r["DeviceTypeKey"]) == deviceTypeKey))
                result.ImportRow(r);
            return result;
        }

        /// <summary>
        /// The channels of the equipment's device (its DM table): ChannelID, ChannelName and
        /// ChannelTypeEnum (1 an input, 9 an output, 0 any other).
        /// </summary>
        public static DataTable getEqWithProcessorInstanceAllRows(DataRow equipment)
        {
            DataTable dt = new DataTable("channels");
            dt.Columns.Add("ChannelID", typeof(int));
            dt.Columns.Add("ChannelName", typeof(string));
            dt.Columns.Add("ChannelTypeEnum", typeof(int));
            DevMess dm = DataMessage.DeviceOf(equipment);
            if (dm != null)
                foreach (DataRow c in dm.DM.Table.Rows)
                    dt.Rows.Add(c["Index"], c["Name"], (string)c["Type"] == "In" ? 1 : (string)c["Type"] == "Out" ? 9 : 0);
            return dt;
        }

        private static DataTable NewEnumTable()
        {
            DataTable dt = new DataTable("enumparam");
            dt.Columns.Add("DeviceTypeKey", typeof(int));
            dt.Columns.Add("ParamCode", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            return dt;
        }
    }

    /// <summary>Edits of device parameter rows that wait to be sent.</summary>
    public static class Ralleria
    {
        public enum Operator
        {
            AddOper,
            UpdateOper,
        }

        /// <summary>An edit: the row, its key (DeviceParamKey) and whether it adds or updates.</summary>
        public class DeviceInfo
        {
            public DeviceInfo(DataRow row, Operator operation)
            {
                Row = row;
                DeviceTypeKey = Convert.ToInt32(row["DeviceParamKey"]);
                Operation = operation;
            }

            public DataRow Row { get; }
            public int DeviceTypeKey { get; }
            public Operator Operation { get; set; }
        }
    }
}
