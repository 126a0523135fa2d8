/*
 * Shows a channel's FIR setting as text built from the four bytes of its filter's SharpenWidth,
 * highest byte first, beside a fixed caption. SetFir finds the current device's filter whose data
 * names the channel, and does nothing when there is no device or no such filter.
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
    /// NewFIRControl.xaml 的交互逻辑
    /// </summary>
    public partial class NewFIRControl : UserControl
    {
        public NewFIRControl()
        {
            InitializeComponent();
        }

        public void SetFir(string chan)
        {
            if (CSysMess.CurDeviceMess == null) return;

            ProRYNFilter wrf = CSysMess.CurDeviceMess.LisProRYNFilter.Find(d => (d.Data as ProNFFilter).Name == chan);
            if (wrf == null) return;

            string s = "";
            // Takes the bytes from most to least significant: 0x12345678 gives 0x12, 0x34, 0x56
            // and 0x78.
            uint num = (wrf.Data as ProNFFilter).SharpenWidth >> 24 & 255;
            uint num2 = (wrf.Data as ProNFFilter).SharpenWidth >> 16 & 255;
            uint num3 = (wrf.Data as ProNFFilter).SharpenWidth >> 8 & 255;
            uint num4 = (wrf.Data as ProNFFilter).SharpenWidth & 255;
            // A byte adds an entry only when it is 128 or 255, valued as its low 7 bits × 0.1: 128
            // gives "0.00" and 255 gives "12.70"; any other byte is skipped.
            if (num == 128 || num == 255)
            {
                s = Math.Round((num & 127) * 0.1, 2).ToString("0.00");
            }
            if (num2 == 128 || num2 == 255)
            {
                if (s.Length > 0)
                {
                    // Entries after the first are comma-separated, for example "0.00,12.70".
                    s = s + ","+ Math.Round((num2 & 127) * 0.1, 2).ToString("0.00");
                }
                else
                {
                    s = Math.Round((num2 & 127) * 0.1, 2).ToString("0.00");
                }
            }
            if (num3 == 128 || num3 == 255)
            {
                if (s.Length > 0)
                {
                    s = s + "," + Math.Round((num3 & 127) * 0.1, 2).ToString("0.00");
                }
                else
                {
                    s = Math.Round((num3 & 127) * 0.1, 2).ToString("0.00");
                }
            }
            if (num4 == 128 || num4 == 255)
            {
                if (s.Length > 0)
                {
                    s = s + ","+ Math.Round((num4 & 127) * 0.1, 2).ToString("0.00");
                }
                else
                {
                    s = Math.Round((num4 & 127) * 0.1, 2).ToString("0.00");
                }
            }
            if (s.Length >= 40)
            {
                s = s.Substring(0, 40);
            }
            this.txtFIRName.Text = s;
            this.txtFIR.Text = ResourceStr.GetString(ResourceType.MainWindow, "NewFIRSet");
        }
    }
}
