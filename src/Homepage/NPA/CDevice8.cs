using System.Data;
using DevOperate;

namespace WpfApp.Homepage.NPA
{
    /// <summary>The values the amplifier reports for its device settings, and its work status.</summary>
    public static class CDevice8
    {
        /// <summary>The power LED on or off (PWR_LED).</summary>
        public const int PWROpen = 1, PWROff = 0;

        /// <summary>The system's reset going on or not (SYS_STATUS).</summary>
        public const int InitOpen = 1, InitClose = 0;

        /// <summary>The parameter of the device's work status: 1 working.</summary>
        private const string WorkStatusKey = "WORK_STATUS";

        /// <summary>The work status of the device whose row this is (0 when it has not reported one); null for no row.</summary>
        public static int? GetWorkStatus(DataRow row)
        {
            return row == null ? (int?)null : row.GetValueDefault(WorkStatusKey, 0);
        }
    }

    /// <summary>The keys of the amplifier's device settings, as the device setting page shows them.</summary>
    public static class _DisplayKeys8
    {
        /// <summary>How long the device marks itself (its LED blinks), s; 0 not marking.</summary>
        public const string DK_Mark = "MARK";
        public const string DK_sPWRled = DevMess.PwrLedKey;
        public const string DK_SysStatus = DevMess.SysStatusKey;
    }
}
