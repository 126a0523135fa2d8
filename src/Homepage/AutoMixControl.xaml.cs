using AppHelper;
using DevOperate;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Homepage
{
    /// <summary>
    /// AutoMixControl.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMixControl : UserControl
    {
        private Dictionary<string, Border> borderMap;

        private Dictionary<string, TextBlock> txtMap;

        public AutoMixControl()
        {
            InitializeComponent();
            this.borderMap = new Dictionary<string, Border>();
            this.txtMap = new Dictionary<string, TextBlock>();
            // Keys match the 16 x:Name values in the XAML; FindName returns null for a missing
            // name, so map entries may be null.
            for (int i = 0; i < 16; i++)
            {
                this.borderMap["borIn" + i] = this.FindName("borIn" + i) as Border;
                this.txtMap["txtIn" + i] = this.FindName("txtIn" + i) as TextBlock;
            }
        }

        /// <summary>Whether the current device is locked (its lock report, LOCK_OUT); a locked device's auto-mix is not changed.</summary>
        private bool GetIsLock()
        {
            return CSysMess.CurDeviceMess.GetIsLockOut();
        }


        /// <summary>Shows the device's auto-mix as on (Auto in blue) or off (Off in blue).</summary>
        private void ShowAuto(bool enable)
        {
            UpdateViewManager.UPdateBorder(borderAuto, enable);
            UpdateViewManager.UPdateBorder(bdOffAuto, !enable);
        }

        private void bdAuto_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CSysMess.CurDeviceMess != null)
            {
                if (!this.GetIsLock() && AppHelper.Login.UserPermission != UserPermission.GuestUser)
                {
                    // A blue borderAuto background is read as auto-mix on, so a click sends the
                    // opposite state.
                    bool enable = borderAuto.Background == UiHelper.BrushBlue ? false : true;
                    CSysMess.CurDeviceMess.SetAutoMix(enable, 0u);
                    // The device has one mixer, so every input's block shows its new state.
                    foreach (AutoMixControl auto in ((Panel)this.Parent).Children.OfType<AutoMixControl>())
                    {
                        auto.ShowAuto(enable);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the device's auto-mix as on (Auto) or off (Off), resets every input cell to the off
        /// look, then marks the first item.Num cells as on; returns early with nothing changed when
        /// no device or no mixer named chan.
        /// </summary>
        public void ResetAutoMix(string chan)
        {
            if (CSysMess.CurDeviceMess == null) return;

            ProMixer item = CSysMess.CurDeviceMess.LisAutoMix.Find(d => d.Name == chan);
            if (item == null) return;

            this.ShowAuto(CSysMess.CurDeviceMess.CurIMainCtr.EnableAM);

            foreach (var border in this.borderMap)
            {
                UpdateViewManager.UPdateBorder(border.Value, false);
            }

            // Indexes at 16 or more have no map entry and are skipped, so a larger Num changes
            // only the 16 shown cells.
            for (int i = 0; i < item.Num; i++)
            {
                string key = "borIn" + i;
                if (borderMap.ContainsKey(key))
                {
                    Border border1 = borderMap[key];
                    if (border1 != null)
                    {
                        UpdateViewManager.UPdateBorder(border1, true);
                    }

                    string key1 = "txtIn" + i;
                    if(txtMap.ContainsKey(key1))
                    {
                        TextBlock txt = txtMap[key1];
                        if (txt != null)
                        {
                            // Text brush is set only on active cells and never reset here, so
                            // inactive cells keep it from an earlier call.
                            txt.SetResourceReference(TextBlock.ForegroundProperty, "textBrush");
                        }
                    }
                }
            }

        }
    }
}
