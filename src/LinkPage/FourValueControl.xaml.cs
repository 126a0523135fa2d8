/*
 * Shows four channel values keyed "A+", "A-", "B+" and "B-". The map from key to text block is
 * filled on Loaded, so SetText or SetR before the control loads throws KeyNotFoundException. The
 * indexer assignment lets a repeated Loaded overwrite the entries without throwing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;

namespace WpfApp.LinkPage
{
    /// <summary>
    /// FourValueControl.xaml 的交互逻辑
    /// </summary>
    public partial class FourValueControl : UserControl
    {
        public FourValueControl()
        {
            InitializeComponent();
            valList = new Dictionary<string, TextBlock>();
            Loaded += FourValueControl_Loaded;
        }

        private void FourValueControl_Loaded(object sender, RoutedEventArgs e)
        {
            valList["A+"] = this.txtVal1;
            valList["A-"] = this.txtVal2;
            valList["B+"] = this.txtVal3;
            valList["B-"] = this.txtVal4;
        }

        Dictionary<string, TextBlock> valList;

        internal void SetR(Dictionary<string, ProAMPImpedance> list)
        {
            // Colours each listed channel by its impedance state: output-B bad or short uses
            // (255,75,75), output-A bad or short uses (255,154,0), and anything else uses
            // (0,154,255). Keys outside the four throw.
            foreach (string ps in list.Keys)
            {
                if (list[ps] == ProAMPImpedance.TwoBadOutB
                            || list[ps] == ProAMPImpedance.TwoShortOutB
                            )
                {
                    valList[ps].Foreground = new SolidColorBrush(Color.FromRgb(255, 75, 75));
                }
                else if (list[ps] == ProAMPImpedance.TwoBadOutA
                            || list[ps] == ProAMPImpedance.TwoShortOutA
                            )
                {
                    valList[ps].Foreground = new SolidColorBrush(Color.FromRgb(255, 154, 0));
                }
                else
                {
                    valList[ps].Foreground = new SolidColorBrush(Color.FromRgb(0, 154, 255));
                }
            }
        }
        internal void SetText(string chan, string text)
        {
            valList[chan].Text = text;
        }
    }
}
