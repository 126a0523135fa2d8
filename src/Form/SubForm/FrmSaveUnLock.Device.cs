using System;
using System.Windows;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>Unlocking a preset or a channel of the current device with its password.</summary>
    public partial class FrmSaveUnLock
    {
        /// <summary>
        /// Checks the password entered against the one the device keeps for the lock; only when
        /// they match is the lock lifted on the device. The dialog closes with whether it was.
        /// </summary>
        private void SetPassW()
        {
            DevMess dm = DevMess.CurDevMess;
            string pwdKey = PresetLock != null ? ProPresetLockParam.PasswordKey(PresetLock.Index)
                : ChannelLock != null ? ChannelLock.PasswordKey : null;
            object stored = dm == null || pwdKey == null ? null : dm.Read(pwdKey);
            if (stored == null || !string.Equals(Convert.ToString(stored), tbxPwd.Password, StringComparison.Ordinal))
            {
                MessageBox.Show(this, (string)GetResourceStr("PasswordError"));
                DialogResult = false;
                return;
            }
            if (PresetLock != null)
            {
                PresetLock.IsIDInput = PresetLock.IsIDOutput = false;
                DialogResult = dm.Write(ProPresetLockParam.LockKey(PresetLock.Index), 0);
            }
            else
            {
                ChannelLock.IsLock = false;
                ChannelLock.Mode = 0;
                DialogResult = ChannelLock.Write(dm);
            }
        }
    }
}
