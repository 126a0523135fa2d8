/*
 * Shows a work mode as a label: the mode's resource text, with " A" added for Split, or the
 * CrossOver text plus " A" for Dual. ResetMode applies this to the first mode the current device
 * lists. The WorkMode setter applies it to the mode assigned and keeps that mode.
 */
using AppHelper;
using DevOperate;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Homepage
{
    /// <summary>
    /// NPAControl.xaml 的交互逻辑
    /// </summary>
    public partial class NPAControl : UserControl
    {
        private ProWorkMode workMode;

        public ProWorkMode WorkMode
        {
            get
            {
                return this.workMode;
            }
            set
            {
                this.workMode = value;
                this.txtMode.Text = ResourceStr.GetString(ResourceType.DevMess, value.ToString());
                if (this.workMode == ProWorkMode.Split)
                {
                    this.txtMode.Text += " A";
                    return;
                }
                if (this.workMode == ProWorkMode.Dual)
                {
                    this.txtMode.Text = ResourceStr.GetString(ResourceType.DevMess, "CrossOver") + " A";
                }
            }
        }

        public void ResetMode()
        {
            if (CSysMess.CurDeviceMess == null) return;
            // With no device or no mode listed, the label keeps its previous text.
            if(CSysMess.CurDeviceMess.LisProWorkMode.Count == 0) return;
            ProWorkMode value = CSysMess.CurDeviceMess.LisProWorkMode[0];
            this.txtMode.Text = ResourceStr.GetString(ResourceType.DevMess, value.ToString());
            if (value == ProWorkMode.Split)
            {
                this.txtMode.Text += " A";
                return;
            }
            if (value == ProWorkMode.Dual)
            {
                // Dual replaces the mode text rather than adding to it.
                this.txtMode.Text = ResourceStr.GetString(ResourceType.DevMess, "CrossOver") + " A";
            }
        }

        public NPAControl()
        {
            InitializeComponent();
        }
    }
}
