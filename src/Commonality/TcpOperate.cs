using System.Collections.Generic;
using System.Linq;
using DevOperate;

namespace WpfApp.Commonality
{
    /// <summary>
    /// Sends a parameter's command to the device a regulator title names (CodeManage.DeviceOf; the
    /// current device when no device has the title), over the device's own link: each value the
    /// command carries (ParamsDefine.DevValues) is written as "key_type_slot".
    /// </summary>
    public static class TcpOperate
    {
        /// <summary>What a command does.</summary>
        public enum ControlType
        {
            COMMON_CONTROL,
            MODULE_OTHERPARA,
            CAMERA_PRESET,
            MANUAL_ADJUST_CONTROL,
        }

        public static void SendControlMessage(ControlType type, ParamsDefine d, string title)
        {
            SendControlMessageRetAsyncRe(type, d, title);
        }

        /// <summary>Sends the command and tells whether the device kept every value (false without a parameter or device).</summary>
        public static bool SendControlMessageRetAsyncRe(ControlType type, ParamsDefine d, string title)
        {
            DevMess dm = CodeManage.DeviceOf(title) ?? DevMess.CurDevMess;
            if (d == null || dm == null)
                return false;
            string prefix = (d.sAddressName ?? d.ParamName ?? title) + "_" + type + "_";
            List<KeyValuePair<string, object>> values;
            lock (d.DevValues)
                values = d.DevValues.ToList();
            bool all = true;
            foreach (KeyValuePair<string, object> v in values)
                all &= dm.Write(prefix + v.Key, v.Value);
            return all;
        }
    }
}
