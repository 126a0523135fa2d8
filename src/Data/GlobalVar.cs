using DevOperate;

namespace Data
{
    /// <summary>
    /// The program's global values: whether a device is open. Pages also tell it the choices they
    /// make by key (for example the channel button a page last selected), which nothing reads.
    /// </summary>
    public static class GlobalVar
    {
        /// <summary>Whether a device is open: there is a current device and it answers.</summary>
        public static bool IsDeviceOpen
        {
            get { return DevMess.CurDevMess != null && DevMess.CurDevMess.MainLinkStatus; }
        }

        /// <summary>Told the value a page chose under key; nothing reads such values, so none is kept.</summary>
        public static void SetValue(string key, string value)
        {
        }
    }
}
