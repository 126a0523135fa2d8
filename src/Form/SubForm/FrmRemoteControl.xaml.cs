using DevOperate;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmRemoteControl.xaml 的交互逻辑
    /// </summary>
    public partial class FrmRemoteControl : FrmWinBase
    {
        /// <summary>The current device's parameter of its power: true on, false off.</summary>
        public const string PowerKey = "POWER";

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmRemoteControl()
        {
            InitializeComponent();
            // The button of the power the device keeps is lit (none when it keeps none).
            this.Loaded += (s, e) =>
            {
                object power = DevMess.CurDevMess?.ValueOrReadLinked(PowerKey);
                if (power != null)
                    (System.Convert.ToBoolean(power) ? this.btnOn : this.btnOff).IsButtonSelected = true;
            };
        }
        private void ResetButton()
        {
            this.btnOn.IsButtonSelected = false;
            this.btnOff.IsButtonSelected = false;
        }

        /// <summary>Turns the current device on or off, in the background.</summary>
        private void SendPower(bool on)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm != null)
                Task.Run(() => dm.Write(PowerKey, on));
        }
        #region 

        private void btnOn_Click(object sender, RoutedEventArgs e)
        {
            // ResetButton must run before the flag is set, so that nothing it resets can clear the
            // button just chosen.
            ResetButton();
            this.btnOn.IsButtonSelected = true;
            SendPower(true);
        }

        private void btnOff_Click(object sender, RoutedEventArgs e)
        {
            ResetButton();
            // The same order as btnOn applies here, so only the last pressed of On and Off stays
            // selected.
            this.btnOff.IsButtonSelected = true;
            SendPower(false);
        }
    
       #endregion

    }
}
