using DevOperate;

namespace WpfApp.Data
{
    /// <summary>The program's state the pages share.</summary>
    public static class GlobalVar
    {
        /// <summary>Whether a device is open (there is a current device).</summary>
        public static bool IsDeviceOpen
        {
            get { return DevMess.CurDevMess != null; }
        }
    }
}
