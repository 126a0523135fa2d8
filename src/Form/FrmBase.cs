using DevOperate;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form
{
    /// <summary>
    /// Base for the forms: shared title, brush and visibility dependency properties, language
    /// refresh on load, and the current device and channel state.
    /// </summary>
    public class FrmBase : UserControl, ILanguage
    {

        public static readonly DependencyProperty MainBrushProperty;
        public static readonly DependencyProperty FocusedBrushProperty;
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty ShowTitleProperty;
        public static readonly DependencyProperty ShowMaxProperty;
        public static readonly DependencyProperty LineBrushProperty;
        public Brush MainBrush { get { return (Brush)GetValue(MainBrushProperty); } set { SetValue(MainBrushProperty, value); } }
        public Brush FocusedBrush { get { return (Brush)GetValue(FocusedBrushProperty); } set { SetValue(FocusedBrushProperty, value); } }
        public string Title { get { return (string)base.GetValue(TitleProperty); } set { base.SetValue(TitleProperty, value); } }
        public bool ShowTitle { get { return (bool)GetValue(ShowTitleProperty); } set { SetValue(ShowTitleProperty, value); } }
        public bool ShowMax { get { return (bool)GetValue(ShowMaxProperty); } set { SetValue(ShowMaxProperty, value); } }
        public Brush LineBrush { get { return (Brush)GetValue(LineBrushProperty); } set { SetValue(LineBrushProperty, value); } }
        public DevMess CurMess { get { return DevMess.CurDevMess; } }
        /// <summary>
        /// The channels are static and come from DevMess, so every form sees the same current input
        /// and output.
        /// </summary>
        public static string InChannel { get { return DevMess.CurInChannel; } }
        public static string OutChannel { get { return DevMess.CurOutChannel; } }
        /// <summary>
        /// Null when no device is current.
        /// </summary>
        public DataRow CurRow { get { return CurMess == null ? null : CurMess.CurDevRow; } }
        static FrmBase()
        {
            TitleProperty = ControlExtend.RegisterProperty("Title", typeof(string), typeof(FrmBase), "");
            MainBrushProperty = ControlExtend.RegisterProperty("MainBrush", typeof(Brush), typeof(FrmBase), System.Windows.Media.Brushes.Transparent);
            FocusedBrushProperty = ControlExtend.RegisterProperty("FocusedBrush", typeof(Brush), typeof(FrmBase), System.Windows.Media.Brushes.Transparent);
            ShowTitleProperty = ControlExtend.RegisterProperty("ShowTitle", typeof(bool), typeof(FrmBase), true);
            ShowMaxProperty = ControlExtend.RegisterProperty("ShowMax", typeof(bool), typeof(FrmBase), false);
            LineBrushProperty = ControlExtend.RegisterProperty("LineBrush", typeof(Brush), typeof(FrmBase), System.Windows.Media.Brushes.Orange);
            // Ties the default style to FrmBase; a subclass has to override this again to get its
            // own style.
            System.Windows.Controls.Control.DefaultStyleKeyProperty.OverrideMetadata(typeof(FrmBase), new FrameworkPropertyMetadata(typeof(FrmBase)));
        }

        public FrmBase()
        {
            IsEnabled = true;
            Loaded += FrmBase_Loaded;
        }

        private void FrmBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Labels are refreshed on every Loaded, so a form removed and shown again picks up a
            // changed language.
            SetLanguage();
        }
        public virtual void SetLanguage()
        {

        }
        public override void OnApplyTemplate()
        {
            // Subscribes only to devices already in the list, and since nothing unsubscribes, a
            // second template apply adds a second subscription.
            foreach (var mess in DevMess.DevMessList.Values)
                mess.CurDeviceChanged += OnDeviceChanged;
        }

        protected virtual void OnOutChannelChanged()
        {

        }
        protected virtual void OnInChannelChanged()
        {

        }
        protected virtual void OnDeviceChanged(string guid,DataRow dr,DevMess mess)
        {

        }
        public virtual string GetText(string key)
        {
            // A missing resource key yields an empty string instead of null, so callers can
            // compare or show the result without a null check.
            var res = this.TryFindResource(key);
            return res == null ? "" : res.ToString();
        }

        #region For the module pages (limiter, noise gate, AFC, extender, DIF440)

        /// <summary>
        /// The device a window's pages show (attached to the window, read from the page's Owner); a
        /// window that sets none shows the current device.
        /// </summary>
        public static readonly DependencyProperty MessProperty = DependencyProperty.RegisterAttached("Mess", typeof(MessViewer), typeof(FrmBase), new PropertyMetadata(new MessViewer()));

        /// <summary>The models' specs (their parameter definitions), by model.</summary>
        public static DevSpecs devSpecs { get; } = new DevSpecs();

        /// <summary>The window the page is shown in; the main window while it is in none.</summary>
        public Window Owner
        {
            get { return Window.GetWindow(this) ?? Application.Current?.MainWindow; }
        }

        /// <summary>Makes the page follow a device: it is enabled only while there is one.</summary>
        public void Reset(string guid, DataRow dr, DevMess mess)
        {
            IsEnabled = mess != null;
        }

        /// <summary>Makes channel the current input channel and tells the page.</summary>
        protected void CurrentInChanged(string channel)
        {
            DevMess.CurInChannel = channel;
            OnInChannelChanged();
        }

        /// <summary>Makes channel the current output channel and tells the page.</summary>
        protected void CurrentOutChanged(string channel)
        {
            DevMess.CurOutChannel = channel;
            OnOutChannelChanged();
        }

        /// <summary>The number (Index) of the current input channel in the current device's channel table; 0 when it has none.</summary>
        protected static int InChannelIndex
        {
            get
            {
                DataRow row = DevMess.CurDevMess?.DM.GetCurrentRow("In");
                return row == null ? 0 : (int)row["Index"];
            }
        }

        #endregion

        /// <summary>Whether the page is shown maximised.</summary>
        public bool IsMax { get; set; }
    }
}
