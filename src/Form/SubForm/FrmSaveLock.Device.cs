using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>Locking a preset of the current device: its lock bits and password, written to the device.</summary>
    public partial class FrmSaveLock
    {
        /// <summary>The device whose preset is locked: the current one.</summary>
        private DevMess Device
        {
            get { return DevMess.CurDevMess; }
        }

        /// <summary>Shows what locking the preset does, in the program's language.</summary>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            txtText.SetResourceReference(TextBlock.TextProperty, "PreLockText");
        }

        /// <summary>The lock entries of the device's presets, by preset index.</summary>
        private PresetLocks Comp
        {
            get { return new PresetLocks(Device); }
        }

        /// <summary>
        /// Writes the preset's lock bits to the device in the background, once the two password
        /// entries match (else the user is told and nothing is written); the device's answer goes
        /// to DataReceive_LockEvents (0: kept).
        /// </summary>
        private void LockPresetMemory(int lockParam)
        {
            DevMess dm = Device;
            int index = Index;
            string password = tbxPwd.Password, confirm = tbxConfirmPwd.Password;
            Task.Run(() =>
            {
                bool? kept = dm == null ? false : ProPresetLockParam.Lock(dm, index, lockParam, password, confirm);
                if (kept == null)
                    Dispatcher.BeginInvoke(new System.Action(() => MessageBox.Show(this, (string)GetResourceStr("PasswordMismatch"))));
                else
                    DataReceive_LockEvents(dm?.Key, kept == true ? (byte)0 : (byte)1);
            });
        }

        /// <summary>
        /// Sets the preset's password (the two entries matched before the lock was written); it is
        /// written to the device and the dialog closes with the device's answer.
        /// </summary>
        private void SetPassW()
        {
            DevMess dm = Device;
            DialogResult = dm != null && dm.Write(ProPresetLockParam.PasswordKey(Index), tbxPwd.Password);
        }
    }
}
