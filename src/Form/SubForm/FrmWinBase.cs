namespace WpfApp.Form.SubForm
{
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DevOperate;
    using WpfApp.Control;
    using WpfApp.Operation;
    using static WpfApp.Operation.AppCommon;

    /// <summary>
    /// Base for the dialog windows; as an ILanguage it exposes SetLanguage so open windows can
    /// switch language.
    /// </summary>
    public class FrmWinBase : Window, ILanguage
    {
        /// <summary>
        /// 是否显示头部依赖项
        /// </summary>
        public static readonly DependencyProperty ShowTitleProperty = ControlExtend.RegisterProperty(nameof(ShowTitle), typeof(bool), typeof(FrmWinBase), true);
        private Button _btnClose;
        /// <summary>
        /// Static, so one count is shared by every FrmWinBase-derived window in the process and is
        /// not kept per window.
        /// </summary>
        private static int _windowCount;
        /// <summary>
        /// oriWidth and oriHeight start at 0 and _init at false; they hold the window's starting
        /// size for the SizeChanged handling.
        /// </summary>
        bool _init = false;
        double oriWidth = 0;
        double oriHeight = 0;

        /// <summary>
        /// 是否显示头部
        /// </summary>
        public bool ShowTitle
        {
            get { return true; }

            set { }
        }

        /// <summary>
        /// Wraps _btnClose, the close button taken from the control template and not from XAML
        /// names.
        /// </summary>
        private Button btnClose
        {
            get { return null; }
        }

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static FrmWinBase()
        {
            // Overrides DefaultStyleKey so WPF looks up the style keyed by the FrmWinBase type;
            // without it the window gets the plain Window template and loses the shared title bar.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FrmWinBase),
                new FrameworkPropertyMetadata(typeof(FrmWinBase)));
        }
        /// <summary>
        /// 所有窗口总数
        /// </summary>
        public static int WindowCount
        {
            get { return 0; }

            set { }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmWinBase()
        {
        }

        protected DataRow Row
        {
            get { return null; }
        }

        protected DevMess Mess
        {
            get { return null; }
        }

        protected DevDataOpr DeviceHelper
        {
            get { return null; }
        }

        /// <summary>
        /// Hides Window.ShowDialog with "new"; calls made through a Window-typed reference bypass
        /// it.
        /// </summary>
        public new bool? ShowDialog()
        {
            return base.ShowDialog();
        }

        /// <summary>
        /// 窗口大小发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
        /// <summary>
        /// 切换语言
        /// </summary>
        public virtual void SetLanguage()
        {
        }
        /// <summary>
        /// 加载资源文件字符串
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual string GetText(string key)
        {
            // Virtual, so a derived window can change how a key is mapped to its string.
            return null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Template parts such as the close button only exist after the template is applied, so
        /// they can't be looked up in the constructor.
        /// </summary>
        private void ApplyTemplateParts()
        {
        }

        /// <summary>A window of the given kind.</summary>
        public FrmWinBase(Base.AppHelper.FrmType type)
            : this()
        {
            FormType = type;
        }

        /// <summary>What kind of window this is.</summary>
        public Base.AppHelper.FrmType FormType { get; }

        /// <summary>
        /// How many dialog levels the dialog accepted last asks to close: 1 is itself.
        /// </summary>
        public static int PopAccCountNumber { get; set; }

        /// <summary>Tells the user of an error in what was entered, under the window's title.</summary>
        public void ErrorMess(string message)
        {
            FrmMessageBox.Show(message, Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        #region Members the sub windows use (dialogs brought into the build)

        /// <summary>
        /// The title shown in the window's title bar (its Title), as a text element.
        /// </summary>
        public WindowTitle txtTitle
        {
            get { return new WindowTitle(this); }
        }

        /// <summary>
        /// The language the program shows, e.g. "en-US" or "zh-CN".
        /// </summary>
        protected string currLanguage
        {
            get { return System.Globalization.CultureInfo.CurrentUICulture.Name; }
        }

        /// <summary>
        /// The parameter row a window edits: the one it found (old) and the one it made (new).
        /// </summary>
        protected DataRow oldParamRow;
        protected DataRow newParamRow;

        /// <summary>
        /// The text of a resource key; a key without text gives the key itself.
        /// </summary>
        public object GetResourceStr(string key)
        {
            return TryFindResource(key) ?? key;
        }

        /// <summary>
        /// Runs the method on the window's UI thread, later, with the arguments (a method of one
        /// parameter, such as a DispatcherOperationCallback, gets the first, or null).
        /// </summary>
        public void BeginInvoke(Delegate method, params object[] args)
        {
            if (method.Method.GetParameters().Length == 1)
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, method, args != null && args.Length > 0 ? args[0] : null);
            else
                Dispatcher.BeginInvoke(method, args ?? new object[0]);
        }

        /// <summary>
        /// The device a channel dialog works on: the one given by its opener, else the current one.
        /// </summary>
        public global::AppControl.Device.DevOpr DevOpr
        {
            get { return _devOpr ?? global::DevOperate.DevOprMain.CurDevOpr; }
            set { _devOpr = value; }
        }

        private global::AppControl.Device.DevOpr _devOpr;

        /// <summary>
        /// The hardware row of the device a channel dialog works on (DevOpr.Row).
        /// </summary>
        protected DataRow DevRow
        {
            get { return DevOpr?.Row; }
        }

        #endregion
    }
}
