using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace WpfApp.Control
{
    public partial class NewSlider : Slider
    {
        /// <summary>
        /// 数值转换：显示值与滑块位置之间
        /// </summary>
        public delegate double ValueConvert(double value);

        /// <summary>
        /// The numbers a typed text stands for, the unit and any other character left out:
        /// [0] the text without its last character, [1] the whole text; 0 where there is no number.
        /// </summary>
        public static double[] GetAllSliderValue(string text, string unit)
        {
            Func<string, double> parse = t =>
            {
                if (!string.IsNullOrEmpty(unit))
                    t = t.Replace(unit, "");
                string digits = new string(t.Where(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
                return double.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : 0;
            };
            text = text ?? "";
            return new[] { parse(text.Length > 0 ? text.Substring(0, text.Length - 1) : text), parse(text) };
        }

        #region 控件内部部件
        private NumberTextBox _txtValue;
        public NumberTextBox txtValue
        {
            get { return _txtValue; }
        }
        private Slider _slider;
        protected Slider slider
        {
            get { return _slider; }
        }
        private RepeatButton _increaseRepeatButton;
        protected RepeatButton increaseRepeatButton
        {
            get { return _increaseRepeatButton; }
        }
        private RepeatButton _decreaseRepeatButton;
        protected RepeatButton decreaseRepeatButton
        {
            get { return _decreaseRepeatButton; }
        }
        private Thumb _thumb;
        protected Thumb thumb
        {
            get { return _thumb; }
        }
        private TextBlock _chnName;
        protected TextBlock chnName
        {
            get { return _chnName; }
        }
        private MyComboBox _comText;
        protected MyComboBox comText
        {
            get { return _comText; }
        }

        #endregion


        /// <summary>
        /// Defaults to 0.1; the value is kept as a dependency property so templates and bindings
        /// can read it.
        /// </summary>
        public static readonly DependencyProperty StepProperty = ControlExtend.RegisterProperty("Step", typeof(double), typeof(NewSlider), 0.1);

        /// <summary>
        /// 放大倍数
        /// </summary>
        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        /// <summary>
        /// Floor below which the value is shown as "--" instead of a number; defaults to -10000.
        /// </summary>
        public static readonly DependencyProperty RealMinProperty = ControlExtend.RegisterProperty("RealMin", typeof(double), typeof(NewSlider), -10000d);
        /// <summary>
        /// 自定义控制的最小值
        /// </summary>
        public double RealMin
        {
            get { return (double)GetValue(RealMinProperty); }
            set { SetValue(RealMinProperty, value); }
        }



        static NewSlider()
        {         
            // Without this override the control would use the plain Slider template and the PART_
            // lookups would find nothing.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NewSlider), new FrameworkPropertyMetadata(typeof(NewSlider)));
        }

        public NewSlider()
        {
            // Template parts are looked up on Loaded rather than in OnApplyTemplate, so the part
            // properties stay null until the control has loaded.
            this.Loaded += new RoutedEventHandler(NewSlider_Loaded);
            this.ValueChanged += TextSlider_ValueChanged;
        }

        void NewSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // The parts are hooked once; a later Loaded (a tab shown again) finds them hooked.
            this.Loaded -= NewSlider_Loaded;
            // Each cast throws if the template names a part with the wrong type; a missing part
            // gives null, and the later member access on it throws.
            _slider = (Slider)GetTemplateChild("PART_Slider");

            _txtValue = (NumberTextBox)GetTemplateChild("PART_TextBox");
            _txtValue.IsCaseSensitive = false;
            // Seeds the text box with the current value before any conversion delegate has run, so
            // it shows the raw number.
            _txtValue.Text = Value.ToString();
            _txtValue.Minimum = 1;
            _txtValue.Maximum = 1000;
            _txtValue.IsUp = false;
            _txtValue.GotKeyboardFocus += TxtValue_GotKeyboardFocus;
            _txtValue.LostKeyboardFocus += TxtValue_LostKeyboardFocus;
            // Hands TextToSlider to the text box; it is read at this moment, so a converter
            // assigned after Loaded is not seen by the text box.
            _txtValue.ValueConvert += TextToSlider;

            _increaseRepeatButton = (RepeatButton)GetTemplateChild("PART_IncreaseButton");
            _increaseRepeatButton.AddHandler(Button.ClickEvent, new RoutedEventHandler(RepeatButton_Click));
            // MouseDown is attached with AddHandler because a button handles that event itself and
            // a plain += subscription would not fire.
            _increaseRepeatButton.AddHandler(Button.MouseDownEvent, new MouseButtonEventHandler(RepeatButton_MouseDown));

            _decreaseRepeatButton = (RepeatButton)GetTemplateChild("PART_DecreaseButton");
            _decreaseRepeatButton.AddHandler(Button.ClickEvent, new RoutedEventHandler(RepeatButton_Click));
            _decreaseRepeatButton.AddHandler(Button.MouseDownEvent, new MouseButtonEventHandler(RepeatButton_MouseDown));

            _thumb = (Thumb)GetTemplateChild("PART_Thumb");
            _thumb.DragStarted += this.Thumb_DragStarted;
            _thumb.DragDelta += Thumb_DragDelta;
            _thumb.DragCompleted += Thumb_DragCompleted;

            _chnName = (TextBlock)GetTemplateChild("PART_ChnName");
            _comText = (MyComboBox)GetTemplateChild("PART_ComTxt");
            // The combo box part starts hidden; nothing shown here makes it visible again.
            _comText.Visibility = Visibility.Collapsed;

            this.PreviewKeyDown += new KeyEventHandler(NewSlider_PreviewKeyDown);
        }

        /// <summary>
        /// 加减的点击事件
        /// </summary>
        private void RepeatButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 鼠标按下设置滑动开始
        /// </summary>
        private void RepeatButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks a drag so Slider_SourceUpdated does not snap the value to RealMin while the
            // button is held.
            IsDraging = true;
        }

        private void NewSlider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// 滑块位置改变更新界面可以设置RealMin
        /// </summary>
        private void Slider_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // The snap to RealMin and the "--" text are skipped while dragging, so the floor is
            // only enforced once dragging has stopped.
            if (Value < RealMin && !IsDraging)
            {
                _slider.Value = RealMin;
                txtValue.Text = "--";
            }
        }

        /// <summary>
        /// 鼠标拖动滑块结束
        /// </summary>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            UpdateValue();
        }

        /// <summary>
        /// 鼠标拖动滑块开始
        /// </summary>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            IsDraging = true;
            // Keeps the value from before the drag.
            oldval = Value;
        }

        /// <summary>
        /// 鼠标拖动滑块
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            UpdateValue();
            DateTime now = DateTime.Now;
            // Records the time at most once every 50 ms during a drag.
            if (now.Subtract(_lastUpdateThumb).TotalMilliseconds > 50)
            {
                _lastUpdateThumb = now;
            }
        }

        public bool IsEditing
        {
            // True while focus is anywhere inside the text box, including its child elements.
            get { return (_txtValue.IsKeyboardFocusWithin); }
        }

        /// <summary>
        /// 有需修改内容存在文本框点击其他地方会自动输出写入确认
        /// </summary>      
        private void TxtValue_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Commits once focus has left the text box: the number typed becomes the value
            // (through TextToSlider), and the change is told of.
            if (!IsEditing)
            {
                if (double.TryParse(txtValue.Text, out double typed))
                    Value = TextToSlider != null ? TextToSlider(typed) : typed;
                UpdateValue();
            }
        }

        /// <summary>
        /// 文本框获得焦点说明要进行修改输入
        /// </summary>   
        private void TxtValue_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Keeps the value from before typing starts.
            this.oldval = Value;
        }

        /// <summary>
        /// 值更变要同时改变文本框值数字
        /// </summary>
        public void UpdateText()
        {
            _lastUpdate = DateTime.Now;
            // Without a converter the text is left unchanged.
            if (SliderToText != null)
                txtValue.Text = SliderToText(Value).ToString();
        }


        /// <summary>
        /// 滑块移动值变化事件
        /// </summary>
        private void TextSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The hidden PART_Slider's ValueChanged bubbles up here too; only this slider's own
            // change is reported.
            if (e.OriginalSource != this)
                return;
            if (_txtValue != null)
                UpdateText();
            // While the thumb is dragged each move goes to ThumbPositionChanged, and the whole drag
            // to SliderValueChanged when it ends (UpdateValue); any other change goes there at once.
            if (_thumb != null && _thumb.IsDragging)
            {
                if (ThumbPositionChanged != null)
                    ThumbPositionChanged(this, e);
            }
            else if (SliderValueChanged != null)
                SliderValueChanged(this, e);
        }

        /// <summary>
        /// Once the thumb is let go, reports the change from the value before the drag or the
        /// typing (oldval) through SliderValueChanged.
        /// </summary>
        public void UpdateValue()
        {
            if (!_thumb.IsDragging && SliderValueChanged != null)
                SliderValueChanged(this, new RoutedPropertyChangedEventArgs<double>(oldval, Value));
        }

        #region AfterChangValue
        /// <summary>
        /// 值改变的事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> SliderValueChanged;

        /// <summary>
        /// 改变前的事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> ThumbPositionChanged;

        /// <summary>
        /// Public field rather than a dependency property, so it cannot be bound; only the
        /// drag-start and button-press handlers set it here.
        /// </summary>
        public bool IsDraging = false;
        #endregion
        
        private DateTime _lastUpdate;
        private DateTime _lastUpdateThumb;
        private double oldval;

        /// <summary>
        /// 文本框转换成滑块位置对象
        /// </summary>
        public ValueConvert TextToSlider;

        /// <summary>
        /// 滑块滑动值转换成文本框对象
        /// </summary>
        public ValueConvert SliderToText;   
    }
}
