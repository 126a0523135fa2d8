using System.Data;
using DevOperate;

namespace WpfApp.BLL
{
    /// <summary>Resetting a device's lock.</summary>
    public static class ClearLockState_Class
    {
        /// <summary>
        /// Asks the device at the row's "address" to reset its lock; true when it then reports
        /// itself unlocked (the device decides).
        /// </summary>
        public static bool ClearLockState(DataRow dr)
        {
            DevMess dm = ScanNetWorkDev.DeviceAt(MyAPI.GetAttribute(dr, "address"));
            return dm != null && DevLock.Reset(dm);
        }
    }
}
