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

        /// <summary>The first time: the windows (comWN), the orders (comBand, 256 chosen) and the low pass.</summary>
        private void NewFirControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (selectedBand != null)
                return;
            comWN.ItemsSource = new[] { "Rectangular", "Hann", "Hamming", "Blackman" };
            comWN.SelectedIndex = 2;
            SetOrders();
            SetComboBox("256");
            SelectBand(btn1);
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
            CreateButtonClick?.Invoke(this);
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
            SelectBand(btn1);
        }
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            SelectBand(btn2);
        }
        private void btn3_Click(object sender, RoutedEventArgs e)
        {
            SelectBand(btn3);
        }
        private void btn4_Click(object sender, RoutedEventArgs e)
        {
            SelectBand(btn4);
        }
        private void comWN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void numHFreq_GotFocus(object sender, RoutedEventArgs e)
        {
            oldHfreq = (int)numHFreq.Value;
        }
        private void numLFreq_GotFocus(object sender, RoutedEventArgs e)
        {
            oldLfreq = (int)numLFreq.Value;
        }
        private void numAlt_GotFocus(object sender, RoutedEventArgs e)
        {
            oldAlt = (int)numAlt.Value;
        }
        /// <summary>A frequency outside its box's range, or the low one not below the high one, goes back to what it was.</summary>
        private void numLFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!InRange(numLFreq) || numLFreq.Value >= numHFreq.Value)
                numLFreq.Value = oldLfreq;
        }
        private void numHFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!InRange(numHFreq) || numHFreq.Value <= numLFreq.Value)
                numHFreq.Value = oldHfreq;
        }
        /// <summary>Enter takes the number as leaving the box does.</summary>
        private void numAlt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                numAlt_LostFocus(sender, e);
        }
        private void numFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && sender == numLFreq)
                numLFreq_LostFocus(sender, e);
            else if (e.Key == Key.Enter)
                numHFreq_LostFocus(sender, e);
        }
        private void numAlt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!InRange(numAlt))
                numAlt.Value = oldAlt;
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
            ((NewFirControl)dpobj).SetOrders();
        }

        /// <summary>The orders a filter may have (comBand), doubling from 32 up to MaxOrder; each item's tag is its order.</summary>
        private void SetOrders()
        {
            comBand.Items.Clear();
            for (int order = 32; order <= MaxOrder; order *= 2)
                comBand.Items.Add(new ComboBoxItem { Content = order.ToString(), Tag = order.ToString() });
        }

        /// <summary>Makes button the type of filter chosen: btn1 low pass, btn2 high pass, btn3 band pass, btn4 band stop.</summary>
        private void SelectBand(SelectableButton button)
        {
            foreach (SelectableButton b in new[] { btn1, btn2, btn3, btn4 })
                b.IsSelected = b == button;
            selectedBand = button;
        }

        /// <summary>Whether a box's number is within its range (MinValue to MaxValue).</summary>
        private static bool InRange(NumberTextBox box)
        {
            return box.Value >= box.MinValue && box.Value <= box.MaxValue;
        }

        /// <summary>
        /// The coefficients of the filter the editor is set to, at the rate (Hz): a windowed sinc of
        /// the order chosen plus one taps, passing below the high frequency (low pass), above the low
        /// one (high pass), between them (band pass) or outside them (band stop), with the gain (dB)
        /// in numAlt. NrOfTaps becomes their count.
        /// </summary>
        public float[] Design(double rate)
        {
            int order = Convert.ToInt32((comBand.SelectedItem as ComboBoxItem)?.Tag ?? "32");
            int type = Array.IndexOf(new[] { btn1, btn2, btn3, btn4 }, selectedBand);
            double low = numLFreq.Value / rate, high = numHFreq.Value / rate, gain = Math.Pow(10, numAlt.Value / 20);
            float[] coef = new float[order + 1];
            for (int n = 0; n <= order; n++)
            {
                double t = n - order / 2.0;
                double pass;
                if (type == 1)
                    pass = Delta(t) - Sinc(low, t);
                else if (type == 2)
                    pass = Sinc(high, t) - Sinc(low, t);
                else if (type == 3)
                    pass = Delta(t) - Sinc(high, t) + Sinc(low, t);
                else
                    pass = Sinc(high, t);
                coef[n] = (float)(gain * pass * Window(comWN.SelectedIndex, n, order));
            }
            NrOfTaps = coef.Length;
            return coef;
        }

        /// <summary>The low pass at f (a part of the rate) at t samples from the middle.</summary>
        private static double Sinc(double f, double t)
        {
            return t == 0 ? 2 * f : Math.Sin(2 * Math.PI * f * t) / (Math.PI * t);
        }

        private static double Delta(double t)
        {
            return t == 0 ? 1 : 0;
        }

        /// <summary>The window's value at tap n of order + 1: 0 rectangular, 1 Hann, 2 Hamming, 3 Blackman.</summary>
        private static double Window(int window, int n, int order)
        {
            double c = Math.Cos(2 * Math.PI * n / order);
            if (window == 1)
                return 0.5 - 0.5 * c;
            if (window == 2)
                return 0.54 - 0.46 * c;
            if (window == 3)
                return 0.42 - 0.5 * c + 0.08 * Math.Cos(4 * Math.PI * n / order);
            return 1;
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
