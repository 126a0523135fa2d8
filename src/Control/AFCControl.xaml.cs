/*
 * Switches one input channel's AFC on or off and between two modes, and shows the state in an
 * on/off button and two mode buttons. Each click handler needs InChannel set and goes through
 * SetAFCBypass. SetAFCBypass updates the buttons and sends AFC_Bypass to CurMess: uint.MaxValue
 * for off, 0 for the first mode and 2 for the second. UpdateClip works the other way: it sets the
 * buttons from the value CurMess returns for the channel and sends nothing.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// AFCControl.xaml 的交互逻辑
    /// </summary>
    public partial class AFCControl : UserControl
    {
        public AFCControl()
        {
            InitializeComponent();
        }

        #region public interfaces
        public virtual void SetLanguage()
        {

        }
        /// <summary>
        /// 重置按钮
        /// </summary>
        public void ResetButton()
        {
            btnOnOff.IsSelected = false;
            btnOnOff.Content = "OFF";
            btn1.IsSelected = false;
            btn2.IsSelected = false;
        }
        #region Interface Click
        /// <summary>
        /// 打开关闭按钮
        /// </summary>
        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(InChannel))
            {
                // Flips the on state. Turning on selects mode 0 through SetAFCBypass, and turning
                // off sends uint.MaxValue.
                btnOnOff.IsSelected = btnOnOff.IsSelected ? false : true;
                btnOnOff.Content = btnOnOff.IsSelected ? "开" : "关";    
                SetAFCBypass(InChannel, btnOnOff.IsSelected ? 0u : uint.MaxValue);
            }
            else
                MessageBox.Show("输出通道号错误，请重试！", "错误", MessageBoxButton.OK, MessageBoxImage.Warning);

        }

        /// <summary>
        /// 按钮1事件
        /// </summary>
        private void btn1_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(InChannel))
            {
                btn1.IsSelected = true;
                btn2.IsSelected = false;
                SetAFCBypass(InChannel, 0);
            }
            else
                MessageBox.Show("输出通道号错误，请重试！", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// 按钮2事件
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(InChannel))
            {
                btn2.IsSelected = true;
                btn1.IsSelected = false;
                // Passing 1 picks the Reference case in SetAFCBypass, which sends 2 to the device.
                SetAFCBypass(InChannel, 1);//Watch out, this is not 0, but 2
            }
            else
                MessageBox.Show("输出通道号错误，请重试！", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        #endregion Interface Click
      
        /// <summary>
        /// 重置小的AFC按钮
        /// </summary>
        public void ResetSmallAFC()
        {
            // Clears only the on/off button; the two mode buttons keep their state.
            btnOnOff.IsSelected = false;
            btnOnOff.Content = "OFF";
        }
        /// <summary>
        /// 获取一个设备的控制消息类
        /// </summary>
        public DevMess CurMess
        {
            get
            {
                return ParentTab.CSysMess;
            }
        }

        /// <summary>
        /// 获取设备属性
        /// </summary>
        public DataRow CurRow
        {
            get
            {
                return ParentTab.CurRow;
            }
        }

        /// <summary>
        /// 获取/设置输入通道
        /// </summary>
        public string InChannel { get; set; }
       
        #endregion public interfaces

        #region 音量显示区
        internal void SetAFCBypass(string channel, uint val, bool chanLink = true)
        {
            // Values other than uint.MaxValue, 0 and 1 match no case, so no button changes and
            // nothing is sent.
            switch (val)
            {
                case uint.MaxValue://Off
                    btnOnOff.IsSelected = false;
                    btnOnOff.Content = "关";
                    btn1.IsSelected = false;
                    btn2.IsSelected = false;
                    CurMess?.ControlParam(chanLink ? "AFC_Bypass" : "AFC_Bypass", val, channel);
                    break;
                case 0://Audio Source
                    btnOnOff.IsSelected = true;
                    btnOnOff.Content = "开";
                    btn1.IsSelected = true;
                    btn2.IsSelected = false;
                    CurMess?.ControlParam(chanLink ? "AFC_Bypass" : "AFC_Bypass", val, channel);
                    break;
                case 1://Reference
                    btnOnOff.IsSelected = true;
                    btnOnOff.Content = "开";
                    btn1.IsSelected = false;
                    btn2.IsSelected = true;                    
                    // The device value for this mode is 2, not the 1 passed in. UpdateClip reads 2
                    // back as btn2.
                    CurMess?.ControlParam(chanLink ? "AFC_Bypass" : "AFC_Bypass", 2, channel);
                    break;
            }
        }
        #endregion

        #region For the AFC page

        /// <summary>The name the AFC's parameters are kept under on the device ("&lt;ValueCode&gt;.[&lt;channel&gt;].ATT" …).</summary>
        public string ValueCode { get; set; } = "AFC";

        /// <summary>Whether the AFC's attenuation is bypassed for the channel, as the page read it.</summary>
        public bool atbyp { get; set; }

        /// <summary>Shows the AFC switch and mode of InChannel as the device holds them ("&lt;InChannel&gt;_AFC_Bypass"), without writing.</summary>
        public void UpdateClip()
        {
            object value = CurMess?.ValueOrRead(InChannel + "_AFC_Bypass");
            // Without a value the buttons stay as they are.
            if (value == null)
                return;
            long mode = System.Convert.ToInt64(value);
            // Example: a stored 2 gives on, btn1 off and btn2 on. A stored 4294967295
            // (uint.MaxValue) gives off with neither mode button selected.
            btnOnOff.IsSelected = mode != uint.MaxValue;
            btnOnOff.Content = btnOnOff.IsSelected ? "开" : "关";
            btn1.IsSelected = mode == 0;
            btn2.IsSelected = mode == 2;
        }

        #endregion
    }
}
