/*
 * A slider paired with a numeric text box, built on NewSlider, with dependency properties for
 * brushes, header text, unit, icon, item list and layout flags. On Loaded it copies NewSlider's
 * slider and text box into its own fields. On the first Loaded only, it hooks keys so that
 * Left/Right on the slider or Enter in the box parse the box's text as an integer into Value.
 * Going the other way, OnPropertyChanged writes each new Value back into the box once it has been
 * captured. Static converters map 0 to -18 dB onto slider positions 0 to 100.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Control
{
    public class TextSlider : NewSlider
    {
        #region Ù[Ô
        public event Action<int> ComboBoxSelectedChanaged;
        private void ComText_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        #endregion Ù[Ô

        #region p[

        /// <summary>
        /// Both parts are NewSlider's, taken on Loaded after NewSlider has looked them up; they stay
        /// null until then.
        /// </summary>
        private Slider _slider;
        protected Slider slider
        {
            get { return _slider; }
        }

        private NumberTextBox _txtValue;
        protected NumberTextBox txtValue
        {
            get { return _txtValue; }
        }

        public static readonly DependencyProperty TextBrushProperty = ControlExtend.RegisterProperty("TextBrush", typeof(SolidColorBrush), typeof(TextSlider), Brushes.White);
        public static readonly DependencyProperty MainBrushProperty = ControlExtend.RegisterProperty("MainBrush", typeof(SolidColorBrush), typeof(TextSlider), Brushes.Transparent);
        public static readonly DependencyProperty TextProperty = ControlExtend.RegisterProperty("Text", typeof(string), typeof(TextSlider), null);
        public static readonly DependencyProperty UnitProperty = ControlExtend.RegisterProperty("Unit", typeof(string), typeof(TextSlider), null);
        public static readonly DependencyProperty SingleLineProperty = ControlExtend.RegisterProperty("SingleLine", typeof(bool), typeof(TextSlider), true);
        public static readonly DependencyProperty IsTextUpProperty = ControlExtend.RegisterProperty("IsTextUp", typeof(bool), typeof(TextSlider), true);
        public static readonly DependencyProperty MiniModeProperty = ControlExtend.RegisterProperty("MiniMode", typeof(bool), typeof(TextSlider), false);
        public static readonly DependencyProperty IconProperty = ControlExtend.RegisterProperty("Icon", typeof(object), typeof(TextSlider), null);
        public static readonly DependencyProperty ItemsProperty = ControlExtend.RegisterProperty("Items", typeof(List<string>), typeof(TextSlider), null);

        public bool SingleLine
        {
            get { return (bool)GetValue(SingleLineProperty); }
            set { SetValue(SingleLineProperty, value); }
        }

        public List<string> Items
        {
            get { return (List<string>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public bool IsTextUp
        {
            get { return (bool)GetValue(IsTextUpProperty); }
            set { SetValue(IsTextUpProperty, value); }
        }

        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly DependencyProperty FocusedBrushProperty = ControlExtend.RegisterProperty("FocusedBrush", typeof(SolidColorBrush), typeof(TextSlider), Brushes.White);
        /// <summary>
        /// FocusedBrush, MainBrush and TextBrush are registered as SolidColorBrush but typed here
        /// as Brush, so giving them a gradient or other non-solid brush fails SetValue's type
        /// check.
        /// </summary>
        public Brush FocusedBrush
        {
            get { return (Brush)GetValue(FocusedBrushProperty); }
            set { SetValue(FocusedBrushProperty, value); }
        }
        public Brush MainBrush
        {
            get { return (Brush)GetValue(MainBrushProperty); }
            set { SetValue(MainBrushProperty, value); }
        }
        public Brush TextBrush
        {
            get { return (Brush)GetValue(TextBrushProperty); }
            set { SetValue(TextBrushProperty, value); }
        }
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }
        public bool MiniMode
        {
            get { return (bool)GetValue(MiniModeProperty); }
            set { SetValue(MiniModeProperty, value); }
        }
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        #endregion p[

        /// <summary>
        /// 参数设置值编号
        /// </summary>
        public static readonly DependencyProperty MinLengthProperty = ControlExtend.RegisterProperty("MinLength", typeof(object), typeof(TextSlider), null);

        /// <summary>
        /// 输入框的确定、取消、非法输入提示和最小、最大值标题
        /// </summary>
        public string OK { get; set; }
        /// <summary>
        /// These are plain CLR properties, not dependency properties, so they can be set in XAML or
        /// code but cannot be the target of a binding.
        /// </summary>
        public string Cancel { get; set; }
        public string Msg { get; set; }
        public string MiniText1 { get; set; }
        public string MiniText2 { get; set; }

        /// <summary>
        /// 主滑块
        /// </summary>
        public Slider slMainGain
        {
            // This reads NewSlider's slider directly, not the _slider field that Loaded fills in.
            get { return base.slider; }
        }

        /// <summary>
        /// 0 ~ -18dB 与滑块位置（0 ~ 100）的互相转换
        /// </summary>
        public static readonly ValueConvert v0toN18db_Convert = db => -db * 100 / 18;
        /// <summary>
        /// This is the inverse of the converter above. Forward, -9 dB gives position 50, 0 dB gives
        /// 0 and -18 dB gives 100; back, position 50 gives -9 dB.
        /// </summary>
        public static readonly ValueConvert v0toN18db_ConvertBack = pos => -pos * 18 / 100;

        static TextSlider()
        {
            // The control looks up its default style under the TextSlider type key instead of
            // NewSlider's, so its look comes from a style keyed to TextSlider.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextSlider), new FrameworkPropertyMetadata(typeof(TextSlider)));
        }

        public TextSlider()
        {
            // The template parts do not exist yet when the constructor runs, so capturing them and
            // hooking their keys waits for Loaded.
            this.Loaded += TextSlider_Loaded;

        }

        private void TextSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        #region b ZbgTebg
        private void ResetItems()
        {
        }
        #endregion b ZbgTebg
        /// <summary>
        /// This flag guards the hook-up. Loaded can fire again when the control is re-added to the
        /// visual tree, and without the flag each firing would attach another pair of key handlers.
        /// </summary>
        bool init = true;
        private void TextSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // The fields are refreshed on every Loaded. The handlers below stay attached to the
            // parts captured the first time.
            _slider = base.slider;
            _txtValue = base.txtValue;
            if (init)
            {
                // Left or Right first sets Value from the text box. e1.Handled is left false, so
                // the key is not consumed here. Up and Down do nothing.
                _slider.PreviewKeyDown += new KeyEventHandler((s1, e1) =>
                {
                    if (e1.Key == Key.Left || e1.Key == Key.Right)
                    {
                        try
                        {
                            // int.Parse takes whole numbers only. "12" sets Value to 12, but "",
                            // "2.5" or text beyond the int range throws, and the exception is
                            // swallowed, leaving Value unchanged.
                            _slider.Value = int.Parse(_txtValue.Text);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    else if (e1.Key == Key.Up || e1.Key == Key.Down)
                    {

                    }
                });
                _txtValue.PreviewKeyDown += new KeyEventHandler((s1, e1) =>
                {
                    // Enter commits the box's text to the slider with the same integer parse and
                    // silent failure as the arrow keys; other keys pass through untouched.
                    if (e1.Key == Key.Enter)
                    {
                        try
                        {
                            _slider.Value = int.Parse(_txtValue.Text);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                });
                init = false;
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == MaximumProperty)
            {
            }
            else if (e.Property == MinimumProperty)
            {
            }
            else if (e.Property == ValueProperty)
            {
                // Before the first Loaded the box is not captured, so Value changes made then are
                // not shown until initComplete runs.
                if (_txtValue != null)
                {
                    // Writing the text here does not loop back into Value, since only the key
                    // handlers push text into the slider.
                    _txtValue.Text = Value.ToString();
                }
            }
            else if (e.Property == ItemsProperty)
            {
                ResetItems();
            }
        }

        /// <summary>
        /// How finely the value goes, from its Step: 1 in whole numbers, 2 in tenths, 3 in hundredths.
        /// </summary>
        public int Scale
        {
            // Step 1 or 5 gives 1, Step 0.5 or 0.1 gives 2, and Step 0.05 gives 3. A Step of 0 or
            // below also falls through to 3.
            get { return Step >= 1 ? 1 : Step >= 0.1 ? 2 : 3; }
        }

        #region For the dynamics pages (extender, limiter, noise gate)

        /// <summary>The key of the device parameter the slider shows.</summary>
        public string ValueCode { get; set; }

        /// <summary>The slider's header: its Text.</summary>
        public string Header
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>Where the slider's handle stands, across or up: its Value.</summary>
        public double HandleX
        {
            // HandleX and HandleY are one value under two names, so setting either moves the
            // slider and changes the other.
            get { return Value; }
            set { Value = value; }
        }

        public double HandleY
        {
            get { return Value; }
            set { Value = value; }
        }

        #endregion

        #region The channel a delay slider stands for (FrmDelay)
        /// <summary>The link chain (channel) the slider stands for.</summary>
        public int ChainNo { get; set; }

        /// <summary>Ends the slider's set-up: shows its value in its text box.</summary>
        public void initComplete()
        {
            UpdateText();
        }
        #endregion
    }
}
