/*
 * A WPF panel for one FIR filter on an input channel of the current device. A left-button release
 * makes it the one selected panel through the static SelectedControl. A release on a button whose
 * content is a TextBlock also picks a tool display and builds a popup grid that forwards to this
 * panel's event handlers. Import and bypass only raise events, while export and store fill the
 * current device row through FirRow and hand it to DevDataOpr. Channel, FirRow and ResetButton all
 * read DevMess.CurDevMess, so they give null or false while no device is current.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// LeftFirControl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftFirControl : UserControl
    {
        #region 私有字段
        public SelectableButton btnBypass => _btnBypass;
        public SelectableButton btnStore => _btnStore;
        public TextBlock txtDelay => _txtDelay;
        public TextBlock txtName => _txtName;
        public TextBlock txtB => _txtB;
        /// <summary>
        /// Shared by every panel, so at most one panel is selected at a time.
        /// </summary>
        private static LeftFirControl _selectedControl;
        #endregion

        #region 自定义事件
        public event Action<LeftFirControl> ImportBtnClick;
        public event Action<LeftFirControl> BtnClick;
        public event Action<LeftFirControl> SelectedChanged;
        #endregion

        #region 自定义属性
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty("IsSelected", typeof(bool), typeof(LeftFirControl), false);
        public static readonly DependencyProperty TitleProperty = ControlExtend.RegisterProperty("Title", typeof(string), typeof(LeftFirControl), "Left Fir");
        public static readonly DependencyProperty TitleBrushProperty = ControlExtend.RegisterProperty("TitleBrush", typeof(Brush), typeof(LeftFirControl), null);
        #endregion
        #region 构造函数

        static LeftFirControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LeftFirControl), new FrameworkPropertyMetadata(typeof(LeftFirControl)));
        }

        public LeftFirControl()
        {
            InitializeComponent();

            // Loaded is subscribed only after Initialized fires, and it stays subscribed, so each
            // later load copies the DataContext again.
            this.Initialized += (s, e) => { this.Loaded += LeftFirControl_Loaded; };
        }

        private void LeftFirControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The selection changes before the source is checked, so a release anywhere in the
            // panel selects it, even when it misses a button.
            LeftFirControl.SelectedControl = this;
             Button element = e.OriginalSource as Button ;
            if (element == null || element.Content == null)
                return;
            Type type = element.Content.GetType();
            // The check is on the exact type name, so content of any other type, a TextBlock
            // subclass included, returns here without opening a popup.
            if (type.Name == "TextBlock")
            {
                string str = (element.Content as TextBlock).Text;
                if (!string.IsNullOrEmpty(str))
                {
                    // The comparison ignores case: "Left Fir" picks display 0, and any other
                    // non-empty text picks display 1.
                    if (str.ToLower().Equals("left fir"))
                        ToolWin.Display(0);
                    else
                        ToolWin.Display(1);
                }
            }
            else
                return;
            // 实例化WINPGC
            WindowsPopGridControl WINPGC = new WindowsPopGridControl((TextBlock)element.Content, txtDelay);
            WINPGC.SetChoiceControl(this);
            // Adding the panel's event here copies the handlers it has at this moment. Handlers
            // added to the panel later are not forwarded, and a null event adds nothing.
            WINPGC.BtnClick += BtnClick;
            WINPGC.ImportBtnClick += ImportBtnClick;
        }

        private void LeftFirControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtDelay.DataContext = this.DataContext;
        }

        /// <summary>
        /// 设置左FIR控件SelectedControl属性
        /// </summary>
        public static LeftFirControl SelectedControl
        {
            get { return LeftFirControl._selectedControl; }
            set
            {
                // Assigning the panel that is already selected does nothing and raises no event.
                if (value != LeftFirControl._selectedControl)
                {
                    if (LeftFirControl._selectedControl != null)
                        LeftFirControl._selectedControl.IsSelected = false;
                    LeftFirControl._selectedControl = value;
                    if (LeftFirControl._selectedControl != null)
                        LeftFirControl._selectedControl.IsSelected = true;
                    // Only the newly selected panel raises SelectedChanged, so clearing the
                    // selection to null raises nothing.
                    if (LeftFirControl._selectedControl != null && LeftFirControl._selectedControl.SelectedChanged != null)
                        LeftFirControl._selectedControl.SelectedChanged(LeftFirControl._selectedControl);
                }
            }
        }
        #endregion
        #region 自定义属性
        /// <summary>
        /// 设置左FIR控件IsSelected属性
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)base.GetValue(LeftFirControl.IsSelectedProperty); }
            set { base.SetValue(LeftFirControl.IsSelectedProperty, value); }
        }
        /// <summary>
        /// 设置左FIR控件Title属性
        /// </summary>
        public string Title
        {
            get { return (string)base.GetValue(LeftFirControl.TitleProperty); }
            set { base.SetValue(LeftFirControl.TitleProperty, value); }
        }

        public Brush TitleBrush
        {
            get { return (Brush)base.GetValue(LeftFirControl.TitleBrushProperty); }
            set { base.SetValue(LeftFirControl.TitleBrushProperty, value); }
        }
        #endregion

        #region 按钮处理
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            ImportBtnClick?.Invoke(this);
        }

        /// <summary>Saves the FIR's coefficients to a file the user chooses (DevDataOpr.OutputFir).</summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = FirRow();
            // Export quietly does nothing without a device, a channel or coefficients. Errors from
            // OutputFir are shown in a message box rather than thrown.
            if (dr != null && Coef != null)
                try
                {
                    WpfApp.Operation.DevDataOpr.OutputFir(dr, "*", null);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
        }
        private void btnBypass_Click(object sender, RoutedEventArgs e)
        {
            BtnClick?.Invoke(this);
        }
        #endregion
        #region 所有命令
        /// <summary>
        /// 根据设备消息重设编程延迟
        /// </summary>
        internal void ResetDelay(DevMess dm)
        {
            // The delay is the reply length less 22: a CmdRepLen of 150 shows 128.
            this.txtDelay.Text = (dm.CmdRepLen - 22).ToString();
        }
        /// <summary>
        /// 重设编程延迟时间
        /// </summary>
        internal void ResetDelay()
        {
            int delay = 0;
            // Sums the third column of every row in cmdWin.dt, so an empty table shows 0.
            cmdWin.dt.ForEach(p => delay += Convert.ToInt32(p[2]));
            this.txtDelay.Text = delay.ToString();
        }
        /// <summary>
        /// 重置按钮
        /// </summary>
        internal void ResetButton()
        {
            DevMess dm = DevMess.CurDevMess;
            // The button is selected only when the parameter "<channel>_FirBypass" reads as the
            // bool true, for example "In1_FirBypass" for channel "In1". A null or non-bool value
            // unselects it.
            btnBypass.IsSelected = dm != null && Channel != null && dm.ValueOrReadLinked(Channel + BypassName) as bool? == true;
        }
        #endregion

        #region 命令按钮
        private void btnStore_Click(object sender, RoutedEventArgs e)
        {
            Store();
        }

        /// <summary>Writes the FIR to its channel of the current device (DevDataOpr.WriteFir).</summary>
        internal void Store()
        {
            DataRow dr = FirRow();
            // Unlike export, store catches nothing, so errors from WriteFir reach the caller.
            if (dr != null && Coef != null)
                WpfApp.Operation.DevDataOpr.WriteFir(dr);
        }
        #endregion
        internal void ClearButtonValue()
        {
            // Blanks the delay and shows "-" in txtB.
            this.txtDelay.Text = "";
            this.txtB.Text = "-";
        }

        #region The FIR this panel stands for (FrmNewFIR)
        public static readonly DependencyProperty NrOfTapsProperty = ControlExtend.RegisterProperty("NrOfTaps", typeof(int), typeof(LeftFirControl), 0);

        /// <summary>The FIR's number of taps (0: none loaded).</summary>
        public int NrOfTaps
        {
            get { return (int)GetValue(NrOfTapsProperty); }
            set { SetValue(NrOfTapsProperty, value); }
        }

        /// <summary>The FIR's id, its channel type and number ("InChannel3").</summary>
        public string FIRID { get; set; }

        /// <summary>The number at the end of FIRID (3 for "InChannel3"); 0 when it has none.</summary>
        public int FIRIndex
        {
            get
            {
                // For "InChannel3" this gives 3. A null FIRID is read as empty text, and any
                // digits int.TryParse rejects give 0.
                string digits = (FIRID ?? "").TrailingNumber();
                return int.TryParse(digits, out int n) ? n : 0;
            }
        }

        /// <summary>The FIR's .FIR file.</summary>
        public string Path { get; set; }

        /// <summary>The height of the FIR's row in the panel.</summary>
        public double RowDefinitionHeight { get; set; }

        /// <summary>The FIR's coefficients; null while it has none.</summary>
        public float[] Coef { get; set; }

        /// <summary>The ending of the parameter that bypasses a channel's FIR ("&lt;channel&gt;_FirBypass").</summary>
        public const string BypassName = "_FirBypass";

        /// <summary>The current device's input the FIR is on: the one at FIRIndex; null when there is none.</summary>
        public string Channel
        {
            // Reads the "Name" of the "In" row at FIRIndex. It is null when there is no device, no
            // such row, or a name that is not a string.
            get { return DevMess.CurDevMess?.DM.GetCurrentRow("In", FIRIndex)?["Name"] as string; }
        }

        /// <summary>
        /// The current device's row, made to hold the FIR: its channel (chn), the channel's number as
        /// its set (port), its coefficients and their count (none while it has none); null without a
        /// device or channel.
        /// </summary>
        internal DataRow FirRow()
        {
            // The device's own row is returned and written in place, so these fields stay changed
            // on the current device's row after the call.
            DataRow dr = DevMess.CurDevMess?.Row;
            string chn = Channel;
            if (dr == null || chn == null)
                return null;
            dr["chn"] = chn;
            // port is the second item of the channel's frame lookup, stored as text.
            dr["port"] = DataBase.ParameterField.LookupFrame(chn).Item2.ToString();
            dr["coef"] = Coef == null ? "" : new FirCoef(Coef).ToString();
            // No coefficients store "" and 0, while 257 coefficients store their text and 257.
            dr["len"] = Coef == null ? 0 : Coef.Length;
            return dr;
        }
        #endregion
    }
}
