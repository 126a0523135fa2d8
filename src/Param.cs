using System.Data;
using DevOperate;

namespace WpfApp
{
    /// <summary>Checks on the device events the pages get.</summary>
    public static class Param
    {
        /// <summary>
        /// Whether a device-changed event is one to act on: it carries a device (dm, whose key is
        /// guid and whose row is dr when dr is given), and, when onlyCurrent is not 0, that device is
        /// the current one.
        /// </summary>
        public static bool CheckRunMess(string guid, DataRow dr, DevMess dm, int onlyCurrent)
        {
            if (dm == null || dm.Key != guid || (dr != null && dr != dm.Row))
                return false;
            return onlyCurrent == 0 || dm == DevMess.CurDevMess;
        }
    }
}
