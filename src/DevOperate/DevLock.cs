namespace DevOperate
{
    /// <summary>
    /// A device's lock, which the device itself keeps and checks: the program sets the lock and
    /// its password, and asks the device to unlock with a password (or the administrator's, or a
    /// reset); whether it did is what the device then reports (DevMess.LockOutKey).
    /// </summary>
    public static class DevLock
    {
        /// <summary>The device parameters: the lock password, and the unlock, administrator unlock and reset requests.</summary>
        public const string PasswordKey = "LOCK_PASSWORD", UnlockKey = "UNLOCK", AdminUnlockKey = "ADMIN_UNLOCK", ResetKey = "LOCK_RESET";

        /// <summary>Sets the lock password ("" clears it); true when the device keeps it.</summary>
        public static bool SetPassword(DevMess dm, string password)
        {
            return dm.Write(PasswordKey, password ?? "");
        }

        /// <summary>Locks the device with password; true when it keeps both.</summary>
        public static bool Lock(DevMess dm, string password)
        {
            return SetPassword(dm, password) && dm.Write(DevMess.LockOutKey, true);
        }

        /// <summary>Asks the device to unlock with password; true when it then reports itself unlocked.</summary>
        public static bool Unlock(DevMess dm, string password)
        {
            return Ask(dm, UnlockKey, password ?? "");
        }

        /// <summary>Asks the device to unlock with the administrator's password; true when it then reports itself unlocked.</summary>
        public static bool AdminUnlock(DevMess dm, string password)
        {
            return Ask(dm, AdminUnlockKey, password ?? "");
        }

        /// <summary>Asks the device to reset its lock; true when it then reports itself unlocked.</summary>
        public static bool Reset(DevMess dm)
        {
            return Ask(dm, ResetKey, true);
        }

        private static bool Ask(DevMess dm, string key, object value)
        {
            if (!dm.Write(key, value))
                return false;
            object locked = dm.Read(DevMess.LockOutKey);
            return dm.MainLinkStatus && !(locked is bool b && b);
        }
    }
}
