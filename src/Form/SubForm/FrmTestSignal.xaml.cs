namespace WpfApp.Form.SubForm
{
    using DevOperate;
    using System.Windows;
    using WpfApp.Commonality;
    using WpfApp.Control;
    using WpfApp.Operation;
    using static WpfApp.Operation.AppCommon;

    /// <summary>
    /// 输出测试的窗口
    /// </summary>
    public partial class FrmTestSignal : FrmWinBase
    {
        /// <summary>
        /// Field behind the explicit SourceSelectedChanged accessors below.
        /// </summary>
        private System.EventHandler _sourceSelectedChanged;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmTestSignal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit accessors store subscribers in _sourceSelectedChanged instead of a
        /// compiler-generated field.
        /// </summary>
        public event System.EventHandler SourceSelectedChanged
        {
            add { }

            remove { }
        }

        /// <summary>
        /// 加载完
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmTestSignal_Loaded(object sender, RoutedEventArgs e)
        {
            this.BindData();
        }
        /// <summary>
        /// 绑定数据: the window works on the current device's generator, titled with its name (as
        /// FrmTestSignal_16 is).
        /// </summary>
        private void BindData()
        {
            if (DevMess.CurDevMess != null)
            {
                this.Title = DevMess.CurDevMess.DevName;
            }
        }
        /// <summary>
        /// 按钮变为未选中的状态
        /// </summary>
        private void ResetButton()
        {
        }
        /// <summary>
        /// 正弦波按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSine_Click(object sender, RoutedEventArgs e)
        {
            FrmTestSignal_16.StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 2);
        }
        /// <summary>
        /// 粉红噪音按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
            FrmTestSignal_16.StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 1);
        }
        /// <summary>
        /// 白噪音按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            FrmTestSignal_16.StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 0);
        }
        /// <summary>
        /// 白噪音数据发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TestSignal.SetValue(this.Title, this.sliderWhite.Value, 0);
        }
        /// <summary>
        /// 粉红噪音数据发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TestSignal.SetValue(this.Title, this.sliderPink.Value, 1);
        }
        /// <summary>
        /// 正弦波数据发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TestSignal.SetValue(this.Title, this.sliderSine.Value, 2);
        }
        /// <summary>
        /// 频率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TestSignal.SetSineFrequency(this.Title, this.sliderSineFreq.Value);
        }
        /// <summary>
        /// 左侧控制的触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputSourceChannel_SelectedChanged(object sender, System.EventArgs e)
        {
            FrmTestSignal_16.SendSources(this.Title, this.inputSource.Channel1);
        }

        /// <summary>
        /// Stops the generator when the window closes.
        /// </summary>
        private void FrmTestSignal_Closed(object sender, System.EventArgs e)
        {
            TestSignal.StartOrStopRegulator(this.Title, null);
        }
    }
}
