using System.Data;
using System.Linq;
using DevOperate;

namespace WpfApp
{
    /// <summary>The program's shared texts and its log of what the user did.</summary>
    public static class mAudio
    {
        /// <summary>What the log records.</summary>
        public enum LogEvents
        {
            Warning,
        }

        /// <summary>Records in the program's log that sender met the event.</summary>
        public static void InvokeEvent(object sender, LogEvents e)
        {
            MyLog.WriteLine((sender?.GetType().Name ?? "") + ": " + e);
        }

        /// <summary>The shared texts, and the device of a device row.</summary>
        public static class Fonts
        {
            /// <summary>The heading of a tip box.</summary>
            public static string TipHead
            {
                get { return SysMess.SysResource.GetSr("TipHead"); }
            }

            /// <summary>The device whose row dr is; null when no device has it.</summary>
            public static DevMess ConvertDevMessByDataRow(DataRow dr)
            {
                lock (DevMess.DevMessList)
                    return DevMess.DevMessList.Values.FirstOrDefault(d => d.Row == dr);
            }
        }
    }
}
