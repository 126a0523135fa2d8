namespace WpfApp.Form.SubForm
{
    using DevOperate;
    using System.Windows;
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
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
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
        }
        /// <summary>
        /// 粉红噪音按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 白噪音按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 白噪音数据发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        /// <summary>
        /// 粉红噪音数据发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        /// <summary>
        /// 正弦波数据发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        /// <summary>
        /// 频率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        /// <summary>
        /// 左侧控制的触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputSourceChannel_SelectedChanged(object sender, System.EventArgs e)
        {
        }
    }
}
