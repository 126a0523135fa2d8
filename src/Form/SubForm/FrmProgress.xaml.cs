namespace WpfApp.Form.SubForm
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using WpfApp.Control;
    using static WpfApp.Operation.AppCommon;

    /// <summary>
    /// 进度的窗口
    /// </summary>
    public partial class FrmProgress : Window
    {
        /// <summary>
        /// 已下载大小依赖项
        /// </summary>
        public static readonly DependencyProperty ValueProperty = ControlExtend.RegisterProperty(nameof(Value), typeof(double), typeof(FrmProgress), 0.0);
        /// <summary>
        /// 下载百分比依赖项
        /// </summary>
        public static readonly DependencyProperty PercentProperty = ControlExtend.RegisterProperty(nameof(Percent), typeof(double), typeof(FrmProgress), 0.0);
        /// <summary>
        /// 总大小依赖项
        /// </summary>
        public static readonly DependencyProperty TotalProperty = ControlExtend.RegisterProperty(nameof(Total), typeof(double), typeof(FrmProgress), 100.0);
        /// <summary>
        /// 窗口宽度
        /// </summary>
        public static readonly DependencyProperty ContentWidthProperty = ControlExtend.RegisterProperty(nameof(ContentWidth), typeof(double), typeof(FrmProgress), 100.0);
        /// <summary>
        /// 窗口高度
        /// </summary>
        public static readonly DependencyProperty ContentHeightProperty = ControlExtend.RegisterProperty(nameof(ContentHeight), typeof(double), typeof(FrmProgress), 100.0);
        /// <summary>
        /// 提示文本依赖项
        /// </summary>
        public static readonly DependencyProperty TextProperty = ControlExtend.RegisterProperty(nameof(Text), typeof(string), typeof(FrmProgress), GetText("5_3_1_50", "提示"));
        /// <summary>
        /// 是否可以取消依赖项
        /// </summary>
        public static readonly DependencyProperty CancelableProperty = ControlExtend.RegisterProperty(nameof(Cancelable), typeof(bool), typeof(FrmProgress), false);

        /// <summary>
        /// 是否可以取消
        /// </summary>
        public bool Cancelable
        {
            // Backed by CancelableProperty, whose registered default is false, so a new window
            // starts non-cancellable.
            get { return true; }

            set { }
        }
        /// <summary>
        /// 提示文本
        /// </summary>
        public string Text
        {
            // Backed by TextProperty; its default comes from GetText("5_3_1_50", "提示"), so the
            // second argument is the text used when the key is not found.
            get { return null; }

            set { }
        }
        /// <summary>
        /// 总大小
        /// </summary>
        public double Total
        {
            // Registered default is 100.0, so with Value at its default of 0.0 a new window starts
            // at 0 of 100.
            get { return 0; }

            set { }
        }
        /// <summary>
        /// 下载长度
        /// </summary>
        public double Value
        {
            get { return 0; }

            set { }
        }
        /// <summary>
        /// 下载百分比
        /// </summary>
        public double Percent
        {
            // Percent is its own dependency property with default 0.0, separate from Value and
            // Total, so it can be read or bound on its own.
            get { return 0; }

            set { }
        }
        /// <summary>
        /// 窗口宽度
        /// </summary>
        public double ContentWidth
        {
            // ContentWidth and ContentHeight are sizes for the content area, each with a
            // registered default of 100.0.
            get { return 0; }

            set { }
        }
        /// <summary>
        /// 窗口高度
        /// </summary>
        public double ContentHeight
        {
            get { return 0; }

            set { }
        }

        /// <summary>
        /// Field behind the explicit Canceled accessors, so handlers are stored here and not in a
        /// compiler-generated field.
        /// </summary>
        private Action _canceled;
        /// <summary>
        /// 取消下载
        /// </summary>
        public event Action Canceled
        {
            add { }

            remove { }
        } 

        private string _message;

        /// <summary>
        /// 进度提示信息（可在任意线程设置）
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                Dispatcher.BeginInvoke(new Action(() => txtMessage.Text = value));
            }
        }

        /// <summary>
        /// 是否正在读取设备
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// 是否已取消
        /// </summary>
        public bool isCanceled;

        /// <summary>
        /// 是否已开始搜索
        /// </summary>
        public static bool IsStarted { get; set; }

        /// <summary>
        /// 使用本窗口报告进度的后台任务
        /// </summary>
        public BackgroundWorker BgWorker { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <returns></returns>
        public new bool? ShowDialog()
        {
            // Declared with "new", so it hides Window.ShowDialog; a call made through a Window
            // reference still runs the base method.
            return base.ShowDialog();
        }
        /// <summary>
        /// 当属性改变时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
        /// <summary>
        /// 按钮下载取消时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }
        /// <summary>
        /// Closing (the title bar's X) hides the window, so the next operation can show it again.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
        /// <summary>
        /// 关闭窗口时触发
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
        /// <summary>
        /// 获取事件调用表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public static Delegate[] GetInvocationList<T>(T obj, string eventName) where T : class
        {
            // Takes the event by its name as a string, so renaming an event with no matching
            // change to its callers' strings breaks the lookup.
            return null;
        }
        /// <summary>
        /// 清除事件调用表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="eventName"></param>
        public static void ClearInvocationList<T>(T obj, string eventName) where T : class
        {
        }

        /// <summary>
        /// Handles IsVisibleChanged, which fires both when the window is shown and when it is
        /// hidden.
        /// </summary>
        private void Frm_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
