/*
 * A WPF UserControl whose settings are all dependency properties: the static constructor registers
 * sixteen of them through ControlExtend.RegisterProperty, each with a default, and the CLR
 * wrappers below only forward to GetValue and SetValue. Overriding the default style key makes the
 * control's look come from a style keyed on the MyGrid type rather than UserControl's. Private
 * parts such as buttons, a border, paths and rows are exposed through read-only getters over their
 * fields, and a PopWindow event keeps its handlers in a hand-managed delegate. Mouse-down state
 * and two cursors are static, so every MyGrid instance shares them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// Being a UserControl, it holds a single Content element; Children further down depends on
    /// that element being a Panel.
    /// </summary>
    public class MyGrid : UserControl
    {
        /// <summary>
        /// Defaults to Brushes.Transparent, so until a style or caller sets it this brush paints
        /// nothing visible.
        /// </summary>
        public Brush MouseOverBG
        {
            get
            {
                return (Brush)base.GetValue(MyGrid.MouseOverBGProperty);
            }
            set
            {
                base.SetValue(MyGrid.MouseOverBGProperty, value);
            }
        }

        /// <summary>
        /// Defaults to false, as does MouseTrigger below.
        /// </summary>
        public bool SetMouseOver
        {
            get
            {
                return (bool)base.GetValue(MyGrid.SetMouseOverProperty);
            }
            set
            {
                base.SetValue(MyGrid.SetMouseOverProperty, value);
            }
        }

        public bool MouseTrigger
        {
            get
            {
                return (bool)base.GetValue(MyGrid.MouseTriggerProperty);
            }
            set
            {
                base.SetValue(MyGrid.MouseTriggerProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool BottomEffect
        {
            get
            {
                return (bool)base.GetValue(MyGrid.BottomEffectProperty);
            }
            set
            {
                base.SetValue(MyGrid.BottomEffectProperty, value);
            }
        }

        /// <summary>
        /// The (double) cast can only unbox a boxed double, which is why the static constructor
        /// passes 25.0 rather than 25 as this property's default.
        /// </summary>
        public double TitleHeight
        {
            get
            {
                return (double)base.GetValue(MyGrid.TitleHeightProperty);
            }
            set
            {
                base.SetValue(MyGrid.TitleHeightProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true, while ShowMax below defaults to false.
        /// </summary>
        public bool ShowTitle
        {
            get
            {
                return (bool)base.GetValue(MyGrid.ShowTitleProperty);
            }
            set
            {
                base.SetValue(MyGrid.ShowTitleProperty, value);
            }
        }

        public bool ShowMax
        {
            get
            {
                return (bool)base.GetValue(MyGrid.ShowMaxProperty);
            }
            set
            {
                base.SetValue(MyGrid.ShowMaxProperty, value);
            }
        }



        /// <summary>
        /// Defaults to Brushes.Transparent, like MouseOverBG.
        /// </summary>
        public Brush TitleBrush
        {
            get
            {
                return (Brush)base.GetValue(MyGrid.TitleBrushProperty);
            }
            set
            {
                base.SetValue(MyGrid.TitleBrushProperty, value);
            }
        }
        

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool ShowClose
        {
            get
            {
                return (bool)base.GetValue(MyGrid.ShowCloseProperty);
            }
            set
            {
                base.SetValue(MyGrid.ShowCloseProperty, value);
            }
        }

        /// <summary>
        /// Defaults to the empty string, but any caller can still set it to null.
        /// </summary>
        public string Title
        {
            get
            {
                return (string)base.GetValue(MyGrid.TitleProperty);
            }
            set
            {
                base.SetValue(MyGrid.TitleProperty, value);
            }
        }

        /// <summary>
        /// Defaults to null, so readers must allow for no value.
        /// </summary>
        public string ShortCut
        {
            get
            {
                return (string)base.GetValue(MyGrid.ShortCutProperty);
            }
            set
            {
                base.SetValue(MyGrid.ShortCutProperty, value);
            }
        }

        /// <summary>
        /// Defaults to null; Kind reads and writes this same property.
        /// </summary>
        public string Channel
        {
            get
            {
                return (string)base.GetValue(MyGrid.ChannelProperty);
            }
            set
            {
                base.SetValue(MyGrid.ChannelProperty, value);
            }
        }

        /// <summary>
        /// Defaults to new Thickness(2.0), which is 2 on each of the left, top, right and bottom
        /// sides.
        /// </summary>
        public Thickness WindowThickness
        {
            get
            {
                return (Thickness)base.GetValue(MyGrid.WindowThicknessProperty);
            }
            set
            {
                base.SetValue(MyGrid.WindowThicknessProperty, value);
            }
        }

        /// <summary>
        /// Defaults to 2.0.
        /// </summary>
        public double LineThickness
        {
            get
            {
                return (double)base.GetValue(MyGrid.LineThicknessProperty);
            }
            set
            {
                base.SetValue(MyGrid.LineThicknessProperty, value);
            }
        }

        /// <summary>
        /// Defaults to 15.0, against 11.0 for SmallTitleFontSize.
        /// </summary>
        public double TitleFontSize
        {
            get
            {
                return (double)base.GetValue(MyGrid.TitleFontSizeProperty);
            }
            set
            {
                base.SetValue(MyGrid.TitleFontSizeProperty, value);
            }
        }

        public double SmallTitleFontSize
        {
            get
            {
                return (double)base.GetValue(MyGrid.SmallTitleFontSizeProperty);
            }
            set
            {
                base.SetValue(MyGrid.SmallTitleFontSizeProperty, value);
            }
        }

        /// <summary>
        /// The property fields have no initializers and are assigned only here; the runtime runs
        /// this constructor before any instance is created or any static member is used, so no
        /// wrapper can see a null property field.
        /// </summary>
        static MyGrid()
        {
            // Arguments are the property name, its value type, the owner type and the default
            // value; each default must match the value type, which is why doubles are written as
            // 15.0, 2.0 and so on.
            MouseTriggerProperty = ControlExtend.RegisterProperty("MouseTrigger", typeof(Boolean), typeof(MyGrid), false);
            SetMouseOverProperty = ControlExtend.RegisterProperty("SetMouseOver", typeof(Boolean), typeof(MyGrid), false);
            MouseOverBGProperty = ControlExtend.RegisterProperty("MouseOverBG", typeof(Brush), typeof(MyGrid), Brushes.Transparent);
            TitleBrushProperty = ControlExtend.RegisterProperty("TitleBrush", typeof(Brush), typeof(MyGrid), Brushes.Transparent);
            TitleProperty = ControlExtend.RegisterProperty("Title", typeof(String), typeof(MyGrid), "");
            ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(String), typeof(MyGrid), null);
            TitleFontSizeProperty = ControlExtend.RegisterProperty("TitleFontSize", typeof(Double), typeof(MyGrid), 15.0);
            SmallTitleFontSizeProperty = ControlExtend.RegisterProperty("SmallTitleFontSize", typeof(Double), typeof(MyGrid), 11.0);
            TitleHeightProperty = ControlExtend.RegisterProperty("TitleHeight", typeof(Double), typeof(MyGrid), 25.0);
            ShortCutProperty = ControlExtend.RegisterProperty("ShortCut", typeof(String), typeof(MyGrid), null);
            ShowCloseProperty = ControlExtend.RegisterProperty("ShowClose", typeof(Boolean), typeof(MyGrid), true);
            BottomEffectProperty = ControlExtend.RegisterProperty("BottomEffect", typeof(Boolean), typeof(MyGrid), true);
            ShowTitleProperty = ControlExtend.RegisterProperty("ShowTitle", typeof(Boolean), typeof(MyGrid), true);
            ShowMaxProperty = ControlExtend.RegisterProperty("ShowMax", typeof(Boolean), typeof(MyGrid), false);
            LineThicknessProperty = ControlExtend.RegisterProperty("LineThickness", typeof(Double), typeof(MyGrid), 2.0);
            WindowThicknessProperty = ControlExtend.RegisterProperty("WindowThickness", typeof(Thickness), typeof(MyGrid), new Thickness(2.0));
            // Points the style lookup at typeof(MyGrid), so WPF applies the implicit style keyed
            // on this type (usually in the theme's Generic.xaml) instead of the base UserControl
            // style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MyGrid), new FrameworkPropertyMetadata(typeof(MyGrid)));
        }

        /// <summary>
        /// Public static readonly handles for binding, styling and GetValue/SetValue; their names
        /// follow WPF's "Name" + "Property" pattern, matching the string names registered above.
        /// </summary>
        public static readonly DependencyProperty TitleHeightProperty;
        public static readonly DependencyProperty TitleBrushProperty;
        public static readonly DependencyProperty TitleFontSizeProperty;
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty SmallTitleFontSizeProperty;
        public static readonly DependencyProperty ChannelProperty;
        public static readonly DependencyProperty ShortCutProperty;
        public static readonly DependencyProperty ShowCloseProperty;
        public static readonly DependencyProperty ShowTitleProperty;
        public static readonly DependencyProperty ShowMaxProperty;
        public static readonly DependencyProperty WindowThicknessProperty;
        public static readonly DependencyProperty LineThicknessProperty;
        public static readonly DependencyProperty BottomEffectProperty;
        public static readonly DependencyProperty MouseOverBGProperty;
        public static readonly DependencyProperty MouseTriggerProperty;
        public static readonly DependencyProperty SetMouseOverProperty;

        /// <summary>
        /// Reachable only through the private btnMax getter; btnClose and borderTitle below follow
        /// the same pattern.
        /// </summary>
        private SelectableButton _btnMax;

        private SelectableButton btnMax
        {
            get
            {
                return this._btnMax;
            }
        }

        private SelectableButton _btnClose;

        private SelectableButton btnClose
        {
            get
            {
                return this._btnClose;
            }
        }

        private Border _borderTitle;

        private Border borderTitle
        {
            get
            {
                return this._borderTitle;
            }
        }

        private Path _path;

        /// <summary>
        /// Public read-only access to the private field; callers cannot replace it, and pathTitle,
        /// pathContent, rowTitle and rowRect work the same way.
        /// </summary>
        public Path path
        {
            get
            {
                return this._path;
            }
        }

        private Path _pathTitle;

        public Path pathTitle
        {
            get
            {
                return this._pathTitle;
            }
        }

        private Path _pathContent;

        public Path pathContent
        {
            get
            {
                return this._pathContent;
            }
        }

        private RowDefinition _rowTitle;

        public RowDefinition rowTitle
        {
            get
            {
                return this._rowTitle;
            }
        }

        private RowDefinition _rowRect;

        public RowDefinition rowRect
        {
            get
            {
                return this._rowRect;
            }
        }

        /// <summary>
        /// Backing delegate for PopWindow. Delegate.Combine with a null first argument just returns
        /// the new handler, and Delegate.Remove returns null once the last handler is removed, so
        /// this field is null whenever nothing is subscribed.
        /// </summary>
        private Action popWindow;
        public event Action PopWindow
        {
            add
            {
                this.popWindow = (Action)Delegate.Combine(this.popWindow, value);
            }
            remove
            {
                this.popWindow = (Action)Delegate.Remove(this.popWindow, value);
            }
        }

        /// <summary>
        /// Sets no instance state of its own; every property default comes from the registrations
        /// in the static constructor.
        /// </summary>
        public MyGrid()
        {
            
        }

        /// <summary>
        /// Static, so there is a single flag for all MyGrid instances rather than one per control.
        /// </summary>
        private static bool isMouseDown = false;
        public static bool IsMouseDown
        {
            get
            {
                return isMouseDown;
            }
            set
            {
                isMouseDown = value;
            }
        }

        /// <summary>
        /// Also static and shared by all instances; it starts as the default Point (0,0) until
        /// something sets it.
        /// </summary>
        private static Point mouseDownPoint;
        public static Point MouseDownPoint
        {
            get
            {
                return mouseDownPoint;
            }
            set
            {
                mouseDownPoint = value;
            }
        }

        private void MyGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Passing the change on to the base is required, because FrameworkElement's handling (such
        /// as invalidating layout for properties that affect it) happens there.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
        private void MyGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Static and exposed only through the getter below; this class has no setter for it, and
        /// the same holds for _fistCursor.
        /// </summary>
        private static Cursor _handCursor;

        public static Cursor HandCursor
        {
            get
            {
                return MyGrid._handCursor;
            }
        }

        private static Cursor _fistCursor;

        public static Cursor FistCursor
        {
            get
            {
                return MyGrid._fistCursor;
            }
        }

        void TitleMouseDown(Object sender, RoutedEventArgs e)
        {
        }
        void TitleMouseUp(Object sender, RoutedEventArgs e)
        {
        }
        void TitleMouseMove(Object sender, MouseButtonEventArgs e)
        {
        }
        void TitleMouseClick(Object sender, MouseButtonEventArgs e)
        {
            
        }

        void TitleMouseEnter(Object sender, MouseEventArgs e)
        {
        }
        void TitleMouseLeave(Object sender, MouseEventArgs e)
        {
        }

        void PathMouseDown(Object sender, MouseButtonEventArgs e)
        {
        }
        void PathMouseUp(Object sender, MouseButtonEventArgs e)
        {
        }
        void PathMouseEnter(Object sender, MouseEventArgs e)
        {
        }
        void PathMouseLeave(Object sender, MouseEventArgs e)
        {
        }

        #region For the module pages (noise gate, AFC, extender)

        /// <summary>The elements in the grid: those of the panel it holds; null when it holds no panel.</summary>
        public UIElementCollection Children
        {
            // Only the direct Content is checked: if Content is a Grid this returns the Grid's
            // Children, but if Content is a Border wrapping a Grid, the as-cast fails and null is
            // returned.
            get { return (Content as Panel)?.Children; }
        }

        /// <summary>What the grid is for (its channel's number): its Channel.</summary>
        public string Kind
        {
            // Because this goes through Channel, setting Kind raises the same ChannelProperty
            // change, and Kind is null until a channel is assigned.
            get { return Channel; }
            set { Channel = value; }
        }

        /// <summary>The screen's pixels per inch across, at the zoom given in percent (100: as shown).</summary>
        public double PixelsPerInchX(double percent)
        {
            // GetDpi returns this element's DpiScale, whose PixelsPerInchX is 96 times the
            // horizontal scale factor. For example, at 150% system scaling that is 144, and with
            // percent 50 the result is 144 * 50 / 100 = 72; a percent of 0 gives 0.
            return VisualTreeHelper.GetDpi(this).PixelsPerInchX * percent / 100;
        }

        /// <summary>The screen's pixels per inch up, at the zoom given in percent.</summary>
        public double PixelsPerInchY(double percent)
        {
            // Same formula on the vertical axis: at 100% system scaling (96 pixels per inch) with
            // percent 200, this gives 96 * 200 / 100 = 192.
            return VisualTreeHelper.GetDpi(this).PixelsPerInchY * percent / 100;
        }

        #endregion

        /// <summary>The column (from 1) of the panel's content the user is on; 0 when none.</summary>
        public int CurrentCol { get; set; }
    }
}
