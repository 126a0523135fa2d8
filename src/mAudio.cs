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
            /// <summary>A preset was saved, deleted, or used or renamed (a new version of it).</summary>
            Save,
            Delete,
            Version,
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
                return DevMess.OfRow(dr);
            }

            /// <summary>The brushes of a pressed item: its background (the program's Brush_SelectedItemBack) and its text (textBrush).</summary>
            public static void GetBrushMouseDown(out System.Windows.Media.Brush back, out System.Windows.Media.Brush text)
            {
                back = System.Windows.Application.Current?.TryFindResource("Brush_SelectedItemBack") as System.Windows.Media.Brush;
                text = System.Windows.Application.Current?.TryFindResource("textBrush") as System.Windows.Media.Brush;
            }
        }
    }
}
