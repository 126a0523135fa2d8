using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevOperate;
using WpfApp.Form.SubForm;

namespace WpfApp
{
    /// <summary>The main window's dialogs of the device and tools menus: they work on the current device.</summary>
    public partial class MainWindow
    {
        /// <summary>The tab of the device's page (headed with its name); a tab headed so, not shown, when there is none.</summary>
        public TabItem GetTabItemOfDevice(string name)
        {
            return tabPages.Items.OfType<TabItem>().FirstOrDefault(t => Equals(t.Header, name)) ?? new TabItem { Header = name };
        }

        /// <summary>The device the dialogs work on: the current one, else the one chosen in the list (which becomes current).</summary>
        private DevMess DialogDevice()
        {
            if (DevMess.CurDevMess == null)
                DevMess.CurDevMess = SelectedDevice;
            if (DevMess.CurDevMess == null)
                MessageBox.Show(this, "No device.");
            return DevMess.CurDevMess;
        }

        /// <summary>Shows a dialog over the main window and gives its result.</summary>
        private bool? ShowDialogOf(Window dialog)
        {
            dialog.Owner = this;
            return dialog.ShowDialog();
        }

        private void mnuChannelNames_Click(object sender, RoutedEventArgs e)
        {
            if (DialogDevice() != null)
                ShowDialogOf(new FrmChannelNames());
        }

        /// <summary>The current input channel's EQ lock, read from the device and written back when OK changed it.</summary>
        private void mnuChannelLock_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = DialogDevice();
            if (dm == null)
                return;
            ProEQLock eqLock = ProEQLock.Read(dm, DevMess.CurInChannel ?? dm.DM.GetCurrentRow("In", 0)?["Name"] as string);
            int mode = eqLock.Mode, store = eqLock.Store, recall = eqLock.Recall;
            ShowDialogOf(new FrmChannelLock(dm, eqLock));
            if (eqLock.Mode != mode || eqLock.Store != store || eqLock.Recall != recall)
                Task.Run(() => eqLock.Write(dm));
        }

        private void mnuChannelPreset_Click(object sender, RoutedEventArgs e)
        {
            if (DialogDevice() != null)
                ShowDialogOf(new FrmChannelPreset());
        }

        private void mnuNGSetting_Click(object sender, RoutedEventArgs e)
        {
            if (DialogDevice() != null)
                ShowDialogOf(new FrmNGSetting());
        }

        /// <summary>Locks the device's first preset.</summary>
        private void mnuSaveLock_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = DialogDevice();
            if (dm != null)
                ShowDialogOf(new FrmSaveLock(dm, 1));
        }

        /// <summary>Unlocks the device's first preset.</summary>
        private void mnuSaveUnLock_Click(object sender, RoutedEventArgs e)
        {
            if (DialogDevice() != null)
                ShowDialogOf(new FrmSaveUnLock(new ProPresetLockParam { Index = 1 }));
        }

        /// <summary>The device's GPIO pins; the settings submitted are sent to the device when the dialog closes.</summary>
        private void mnuGPIO_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = DialogDevice();
            if (dm == null)
                return;
            ShowDialogOf(new FrmGPIO(dm.Key) { ParentDataRow = DataMessage.GetParentRow(dm) });
            if (DataMessage.TempInfoList.Count > 0)
                Task.Run(() => DataMessage.SendTempInfo(dm));
        }

        private void mnuCenterControl_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogOf(new FrmCenterControl());
        }

        private void mnuRemoteControl_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogOf(new FrmRemoteControl());
        }

        private void mnuCamera_Click(object sender, RoutedEventArgs e)
        {
            if (DialogDevice() != null)
                ShowDialogOf(new FrmCamera());
        }

        /// <summary>The camera tracking of the current device (the dialog works on the regulator titled with its name).</summary>
        private void mnuCameraSetting_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = DialogDevice();
            if (dm != null)
                ShowDialogOf(new FrmCameraSetting { Title = dm.DevName });
        }

        private void mnuTestSignal_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogOf(new FrmTestSignal());
        }

        /// <summary>The test signal of the current device (the dialog works on the generator titled with its name).</summary>
        private void mnuTestSignal16_Click(object sender, RoutedEventArgs e)
        {
            DevMess dm = DialogDevice();
            if (dm != null)
                ShowDialogOf(new FrmTestSignal_16 { Title = dm.DevName });
        }

        private void mnuTestSignalDAP_Click(object sender, RoutedEventArgs e)
        {
            ShowDialogOf(new FrmTestSignal_DAP());
        }
    }
}
