using System;

namespace DevOperate
{
    /// <summary>
    /// A channel's EQ lock as the device keeps it: whether the EQ is locked and whether it may still
    /// be stored and recalled (the flags the lock dialog edits), and the same as the 0/1 fields
    /// written to the device (Mode, Store, Recall under "channel_EQLOCK_…").
    /// </summary>
    public class ProEQLock
    {
        /// <summary>The channel the lock belongs to.</summary>
        public string Channel { get; set; }
        public bool IsLock { get; set; }
        public bool IsChange { get; set; }
        public bool IsRecall { get; set; }
        public int Mode { get; set; }
        public int Store { get; set; }
        public int Recall { get; set; }

        /// <summary>The password a new lock is kept with (written before the lock); null to leave the device's.</summary>
        public string Password { get; set; }

        /// <summary>The key the lock's password is kept under on the device.</summary>
        public string PasswordKey
        {
            get { return Channel + "_EQLOCK_PWD"; }
        }

        /// <summary>Reads a channel's lock from the device; fields it does not answer stay 0.</summary>
        public static ProEQLock Read(DevMess dm, string channel)
        {
            ProEQLock l = new ProEQLock { Channel = channel };
            l.Mode = Convert.ToInt32(dm.Read(channel + "_EQLOCK_MODE") ?? 0);
            l.Store = Convert.ToInt32(dm.Read(channel + "_EQLOCK_STORE") ?? 0);
            l.Recall = Convert.ToInt32(dm.Read(channel + "_EQLOCK_RECALL") ?? 0);
            l.IsLock = l.Mode != 0;
            l.IsChange = l.Store != 0;
            l.IsRecall = l.Recall != 0;
            return l;
        }

        /// <summary>Writes the password (when there is one), then Mode, Store and Recall to the device; true when it kept them all.</summary>
        public bool Write(DevMess dm)
        {
            return (Password == null || dm.Write(PasswordKey, Password)) && dm.Write(Channel + "_EQLOCK_MODE", Mode) & dm.Write(Channel + "_EQLOCK_STORE", Store)
                & dm.Write(Channel + "_EQLOCK_RECALL", Recall);
        }
    }

    /// <summary>
    /// A preset's lock: which IDs it locks (bit 0 the input ID, bit 1 the output ID of the
    /// device's LockParam, kept under "PRESETn_LOCK") and the preset's index.
    /// </summary>
    public class ProPresetLockParam
    {
        public int Index { get; set; }
        public bool IsIDInput { get; set; }
        public bool IsIDOutput { get; set; }

        /// <summary>The key a preset's lock bits are kept under on the device.</summary>
        public static string LockKey(int index)
        {
            return "PRESET" + index + "_LOCK";
        }

        /// <summary>The key a preset's lock password is kept under on the device.</summary>
        public static string PasswordKey(int index)
        {
            return "PRESET" + index + "_LOCK_PWD";
        }

        /// <summary>
        /// Writes preset index's lock bits to the device, once confirm repeats password: null when
        /// it does not (nothing is written), else whether the device kept them.
        /// </summary>
        public static bool? Lock(DevMess dm, int index, int lockParam, string password, string confirm)
        {
            if (password != confirm)
                return null;
            return dm.Write(LockKey(index), lockParam);
        }
    }

    /// <summary>One preset's lock entry on the device: its lock bits (see ProPresetLockParam).</summary>
    public class PresetLockEntry
    {
        public int LockParam { get; set; }
    }

    /// <summary>The lock entries of a device's presets, by preset index; null where a preset has none.</summary>
    public class PresetLocks
    {
        private readonly DevMess _dm;

        public PresetLocks(DevMess dm)
        {
            _dm = dm;
        }

        public PresetLockEntry this[int index]
        {
            get
            {
                if (_dm == null)
                    return null;
                string key = ProPresetLockParam.LockKey(index);
                object value = _dm.ValueOrRead(key);
                return value == null ? null : new PresetLockEntry { LockParam = Convert.ToInt32(value) };
            }
        }
    }
}
