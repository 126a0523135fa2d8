using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// NewFirControl.xaml 的交互逻辑
    /// </summary>
    public partial class NewFirControl : UserControl
    {
        #region 字段
        public NumberTextBox numAlt => _numAlt;
        public NumberTextBox numLFreq => _numLFreq;
        public NumberTextBox numHFreq => _numHFreq;
        public MyComboBox comB => _comB;
        public MyComboBox comBand => _comBand;
        public MyComboBox comWN => _comWN;
        public SelectableButton btn1 => _btn1;
        public SelectableButton btnCreate => _btnCreate;
        public SelectableButton btn2 => _btn2;
        public SelectableButton btn3 => _btn3;
        public SelectableButton btn4 => _btn4;
        /// <summary>
        /// Single selected NewFirControl, kept separately from the LeftFirControl selection.
        /// </summary>
        public static NewFirControl SelectedControl
        {
            get { return NewFirControl._selectedControl; }
            set
            {
                // Setting the current instance again does nothing; unlike LeftFirControl, no
                // selection-changed event is raised here.
                if (value != NewFirControl._selectedControl)

                {
                    // The previous panel is cleared first so that only one NewFirControl reports
                    // IsSelected true.
                    if (NewFirControl._selectedControl != null)
                        NewFirControl._selectedControl.IsSelected = false;
                    NewFirControl._selectedControl = value;
                    if (NewFirControl._selectedControl != null)
                        NewFirControl._selectedControl.IsSelected = true;

                }
            }
        }
        // 左FIR和右FIR点击创建按钮时所触发的事件
        public event Action<NewFirControl> CreateButtonClick;
        /// <summary>
        /// The default title is "Left Fir", the same as LeftFirControl's default.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = ControlExtend.RegisterProperty("Title", typeof(string), typeof(NewFirControl), "Left Fir");
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty("IsSelected", typeof(bool), typeof(NewFirControl), false);
        /// <summary>
        /// MaxOrder defaults to 2048 and calls OnMaxOrderValueChanged whenever its value changes.
        /// </summary>
        public static DependencyProperty MaxOrderProperty = DependencyProperty.Register("MaxOrder", typeof(int), typeof(NewFirControl), new PropertyMetadata(2048, new PropertyChangedCallback(OnMaxOrderValueChanged)));
        private static NewFirControl _selectedControl = null;
        private SelectableButton selectedBand;
        #endregion

        #region 自定义属性

        public bool IsSelected
        {
            get { return (bool)base.GetValue(NewFirControl.IsSelectedProperty); }
            set { base.SetValue(NewFirControl.IsSelectedProperty, value); }
        }
        public string Title
        {
            get { return (string)base.GetValue(NewFirControl.TitleProperty); }
            set { base.SetValue(NewFirControl.TitleProperty, value); }
        }
        //最大阶数属性
        public int MaxOrder
        {
            get { return (int)base.GetValue(NewFirControl.MaxOrderProperty); }
            set { base.SetValue(NewFirControl.MaxOrderProperty, (int)value); }
        }
        /// <summary>
        /// Static, so one mouse-down state is shared by all instances rather than held per panel.
        /// </summary>
        public static bool IsMouseDown { get; internal set; }
        //记录鼠标左键是否按下
        public static Point MouseDownPoint { get; internal set; }
        //记录按下时的点

        #endregion

        private int oldHfreq;
        private int oldLfreq;
        private int oldAlt;
        #region 构造函数
        static NewFirControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NewFirControl), new FrameworkPropertyMetadata(typeof(NewFirControl)));
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public NewFirControl()
        {
            InitializeComponent();
            this.Loaded += NewFirControl_Loaded;
        }

        private void NewFirControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 设置控件的属性值
        /// </summary>
        public void SetRecord()
        {
        }
        #endregion

        #region 左FIR控件按钮的处理
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
        }
        private void CreateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
        }
        public void SetComboBox(string val)
        {
            // Each band item must be a ComboBoxItem with a non-null Tag, or the cast or ToString
            // call throws.
            for (int i = 0; i < this.comBand.Items.Count; i++)
            {
                string str = ((ComboBoxItem)comBand.Items[i]).Tag.ToString();
                // The match is exact and case-sensitive on the Tag text; the first match wins.
                if (str == val)
                {
                    this.comBand.SelectedIndex = i;
                    // When nothing matches, the selection is left as it was.
                    return;
                }
            }
        }
        private void btn1_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btn3_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btn4_Click(object sender, RoutedEventArgs e)
        {
        }
        private void comWN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void numHFreq_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        private void numLFreq_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        private void numAlt_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        private void numLFreq_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        private void numHFreq_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        private void numAlt_KeyDown(object sender, KeyEventArgs e)
        {
        }
        private void numFreq_KeyDown(object sender, KeyEventArgs e)
        {
        }
        private void numAlt_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        private void comB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void Grid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        private static void OnMaxOrderValueChanged(DependencyObject dpobj, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region The FIR this editor stands for (FrmNewFIR)
        public static readonly DependencyProperty NrOfTapsProperty = ControlExtend.RegisterProperty("NrOfTaps", typeof(int), typeof(NewFirControl), 0);

        /// <summary>The FIR's number of taps.</summary>
        public int NrOfTaps
        {
            get { return (int)GetValue(NrOfTapsProperty); }
            set { SetValue(NrOfTapsProperty, value); }
        }

        /// <summary>The FIR's id, its channel type and number ("InChannel3").</summary>
        public string FIRID { get; set; }

        /// <summary>The FIR's .FIR file.</summary>
        public string Path { get; set; }

        /// <summary>The height of the FIR's row in the panel.</summary>
        public double RowDefinitionHeight { get; set; }

        /// <summary>Whether the editor is the selected one (IsSelected).</summary>
        public bool Select
        {
            get { return IsSelected; }
            set { IsSelected = value; }
        }
        #endregion
    }
}
