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
        /// Writes the preset's lock bits to the device in the background; its answer goes to
        /// DataReceive_LockEvents (0: kept).
        /// </summary>
        private void LockPresetMemory(int lockParam)
        {
            DevMess dm = Device;
            int index = Index;
            Task.Run(() =>
            {
                bool kept = dm != null && dm.Write(ProPresetLockParam.LockKey(index), lockParam);
                DataReceive_LockEvents(dm?.Key, kept ? (byte)0 : (byte)1);
            });
        }

        /// <summary>
        /// Sets the preset's password: the two entries must match; it is written to the device and
        /// the dialog closes with the device's answer.
        /// </summary>
        private void SetPassW()
        {
            if (tbxPwd.Password != tbxConfirmPwd.Password)
            {
                MessageBox.Show(this, (string)GetResourceStr("PasswordMismatch"));
                return;
            }
            DevMess dm = Device;
            DialogResult = dm != null && dm.Write(ProPresetLockParam.PasswordKey(Index), tbxPwd.Password);
        }
    }
}
