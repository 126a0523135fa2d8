using System.Data;
using DevOperate;

namespace WpfApp.Homepage.NPA
{
    /// <summary>The system messenger as the device setting page names it: hands on to CSysMess.</summary>
    public static class _CSysMess
    {
        public static DevMess CurDeviceMess
        {
            get { return CSysMess.CurDeviceMess; }
        }

        public static DataRow CurDeviceRow
        {
            get { return CSysMess.CurDeviceRow; }
        }

        /// <summary>The current device's key; null when there is none.</summary>
        public static string CurDeviceGuid
        {
            get { return CSysMess.CurDeviceMess?.Key; }
        }

        public static event CSysMess.CurLanguageChangedEventHandler CurLanguageChanged
        {
            add { CSysMess.CurLanguageChanged += value; }
            remove { CSysMess.CurLanguageChanged -= value; }
        }
    }
}
