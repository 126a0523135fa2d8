using System.Linq;
using System.Windows;
using DevOperate;

namespace WpfApp.Control
{
    public partial class ALInputControl
    {
        /// <summary>
        /// Offers phantom power (48V) only on a channel whose device has "&lt;Channel&gt;_PHANTOM_POWER"
        /// and that is not a line input; ties com48V to that parameter and shows the value the
        /// device holds, without writing it back.
        /// </summary>
        private void Check48VEnabled()
        {
            string key = Channel + "_PHANTOM_POWER";
            bool has = ParameterMonitorHelper.FindPM(CurMess, key) != null;
            com48V.MyTag = key;
            com48V.IsEnabled = has && !Channel.Contains("LINE");
            if (!has)
                return;
            int value = (int)ParameterMonitorHelper.GetValue(CurMess, key);
            bool was = reseting;
            reseting = true;
            com48V.SelectedIndex = value >= 0 && value < com48V.Items.Count ? value : -1;
            reseting = was;
        }

        /// <summary>
        /// Shows the AFC button when the device has "&lt;Channel&gt;_AFC_BYPASS", and the pad level
        /// buttons when it has a "&lt;Channel&gt;_PAD" parameter.
        /// </summary>
        private void CheckAFCVisible()
        {
            DevMess dm = CurMess;
            bool afc = ParameterMonitorHelper.FindPM(dm, Channel + "_AFC_BYPASS") != null;
            bool pad = dm != null && dm.DevParams.Keys.ToList().Any(k => k.Contains(Channel + "_PAD"));
            btnAFC.Visibility = afc ? Visibility.Visible : Visibility.Collapsed;
            btnLv1.Visibility = btnLv2.Visibility = pad ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
