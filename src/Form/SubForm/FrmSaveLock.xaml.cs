/*
 * Sets which ID changes a preset lock covers and passes them as a bit mask to LockPresetMemory. A
 * device answer through DataReceive_LockEvents closes the window on a nonzero result and goes on
 * to SetPassW on zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevOperate;


namespace WpfApp.Form.SubForm
{
    public partial class FrmSaveLock : FrmWinBase
    {
        ProPresetLockParam PresetLock;
        int Index;
        public FrmSaveLock()
        {
            InitializeComponent();
        }
        public FrmSaveLock(DevMess dm, int index)
        {
            InitializeComponent();
            this.Index = index;
            this.Loaded += new RoutedEventHandler(FrmWinBase_Loaded);
            PresetLock = new ProPresetLockParam();
            // With no entry for index, both input and output IDs start locked and Index is 1.
            // Otherwise bit 0 of LockParam gives the input flag and bit 1 the output flag, so
            // LockParam 2 ticks only output.
            if (Comp[index] == null)
            {
                PresetLock.Index = 1; this.PresetLock.IsIDInput = true; this.PresetLock.IsIDOutput = true;
            }
            else
            {
                this.PresetLock.IsIDInput = Convert.ToBoolean((Comp[index].LockParam & 1));
                this.PresetLock.IsIDOutput = Convert.ToBoolean(((Comp[index].LockParam &2))); 
            }
            this.DataContext = this.PresetLock;
            this.txtPwd.SetResourceReference(TextBlock.TextProperty, "Password1");
            this.txtConfirmPwd.SetResourceReference(TextBlock.TextProperty, "ConfirmPassword");
            this.txtInLock.SetResourceReference(TextBlock.TextProperty, "PreLockInIdChange");
            this.txtOutLock.SetResourceReference(TextBlock.TextProperty, "PreLockOutIdChange");
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The mask uses the same bits: both ticked gives 3, and input alone gives 1.
            LockPresetMemory((this.PresetLock.IsIDInput ? 1 : 0) + (this.PresetLock.IsIDOutput ? 2 : 0));
        }

        private void DataReceive_LockEvents(string key, byte result)
        {
            Action method = () =>
            {
                if (result != 0x00)
                {
                    this.DialogResult = null;
                    this.Close();
                }
                else
                {
                    this.SetPassW();
                }
            };
            // The answer is handled through the window's Dispatcher, so the window is only touched
            // on its own thread, whichever thread raises the event. A nonzero result closes the
            // window with DialogResult null.
            base.Dispatcher.BeginInvoke(method);
        }
    }
}
