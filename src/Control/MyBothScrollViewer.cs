/*
 * Pages content in two directions with a horizontal and a vertical slider around the inner
 * ScrollViewer svForm and the content grid grdContent. When the content grid's size changes, each
 * slider is shown only when its overflow exceeds four steps of that axis; overflow is content size
 * minus viewer size. AutoSet decides whether that handler also sets the slider margins. A slider's
 * value change is multiplied by the axis step and written to the target property in cargs when
 * cargs is set. SetVerticalScroll(false) hides both sliders and picks the viewer margin from the
 * horizontal step, and ResetPageBtn raises ResetPageBtnEvent.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WpfApp.Control
{
    /// <summary>
    /// 水平垂直滚动模式
    /// </summary>
    public partial class MyBothScrollViewer : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 自动调整按钮
        /// </summary>
        public bool AutoSet
        {
            // Read by GrdContent_SizeChanged: when true, the size handler also sets the margin of
            // each slider it shows.
            get { return (bool)GetValue(MyBothScrollViewer.AutoSetProperty); }
            set { SetValue(MyBothScrollViewer.AutoSetProperty, value); }
        }

        public static readonly DependencyProperty AutoSetProperty = ControlExtend.RegisterProperty("AutoSet", typeof(bool), typeof(MyBothScrollViewer), true);

        private Slider _slHorizontal;

        public Slider slHorizontal
        {
            get { return _slHorizontal; }
        }

        public static readonly DependencyProperty HorizontalPageOffsetProperty = ControlExtend.RegisterProperty("HorizontalPageOffset", typeof(double), typeof(MyBothScrollViewer), 20D);

        /// <summary>
        /// 水平移动位移单位
        /// </summary>
        public double HorizontalPageOffset
        {
            // The horizontal step scales the slider value before it is written out. A horizontal
            // slider needs more than four steps of overflow before it shows. A value of exactly 0
            // picks the other margin in SetVerticalScroll.
            get { return (double)GetValue(HorizontalPageOffsetProperty); }
            set { SetValue(HorizontalPageOffsetProperty, value); }
        }


        private Slider _slVertical;

        public Slider slVertical
        {
            get { return _slVertical; }
        }

        public static readonly DependencyProperty VerticalPageOffsetProperty = ControlExtend.RegisterProperty("VerticalPageOffset", typeof(double), typeof(MyBothScrollViewer), 20D);

        /// <summary>
        /// 垂直移动位移单位
        /// </summary>
        public double VerticalPageOffset
        {
            get { return (double)GetValue(VerticalPageOffsetProperty); }
            set { SetValue(VerticalPageOffsetProperty, value); }
        }

        private ScrollViewer _svForm;
        private Grid _grdContent;
        private bool Show;
        /// <summary>
        /// Where the sliders' moves are written; never assigned here, so it stays null.
        /// </summary>
        private ScrollTarget cargs;
        /// <summary>
        /// The control's MinWidth.
        /// </summary>
        private double minWidth { get { return MinWidth; } set { MinWidth = value; } }

        public Grid grdContent { get { return _grdContent; } }
        public ScrollViewer svForm { get { return _svForm; } }

        static MyBothScrollViewer()
        { }

        public MyBothScrollViewer()
        {
            this.PreviewMouseWheel+=MyBothScrollViewer_PreviewMouseWheel;
        }

        private void MyBothScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

        }

        /// <summary>
        /// 重置页码
        /// </summary>
        public event EventHandler ResetPageBtnEvent;
        /// <summary>
        /// 重置页码
        /// </summary>
        public void ResetPageBtn()
        {
            // Passes null as the event arguments; with no subscriber nothing happens.
            if (this.ResetPageBtnEvent != null) { ResetPageBtnEvent(this, null); }
        }

        public void SetVerticalScroll(bool show)
        {
            if (show)
            {

            }
            else
            {
                // A horizontal step of exactly 0 gives the viewer a top margin of -30 and a bottom
                // margin of -18, and sets MinWidth to 0. Any other step clears the margin and
                // leaves MinWidth as it is. Both branches hide both sliders.
                if (HorizontalPageOffset == 0)
                {
                    svForm.Margin = new Thickness(0, -30, 0, -18);
                    slVertical.Visibility = Visibility.Hidden; slHorizontal.Visibility = Visibility.Hidden;
                    minWidth = 0;
                }
                else
                {
                    svForm.Margin = new Thickness(0, 0, 0, 0);
                    slHorizontal.Visibility = Visibility.Hidden; slVertical.Visibility = Visibility.Hidden;
                }
            }
        }

        void SlHorizontal_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (cargs != null)
            {
                // The slider value counts steps: a value of 3 with HorizontalPageOffset 20 writes
                // 60 to the target property.
                cargs.Target.SetValue(cargs.Property, e.NewValue * HorizontalPageOffset);
            }
        }

        void SlVertical_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (cargs != null)
            {
                cargs.Target.SetValue(cargs.Property, e.NewValue * VerticalPageOffset);
            }
        }

        private void GrdContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Take content 300 high, a viewer 200 high and a step of 20: h is 100, which is above
            // 80. The slider shows and, with AutoSet, gets a bottom margin of 100 - 80 = 20. At h
            // of 80 or less it is hidden.
            double h = grdContent.ActualHeight - svForm.ActualHeight;
            if (h > VerticalPageOffset * 4)
            {
                slVertical.Visibility = Visibility.Visible;
                if (AutoSet)
                    slVertical.Margin = new Thickness(0, 0, 0, h - VerticalPageOffset * 4);
            }
            else
            {
                slVertical.Visibility = Visibility.Hidden;
            }
            double w = grdContent.ActualWidth - svForm.ActualWidth;
            // The same rule applies across. With AutoSet, a shown horizontal slider always gets a
            // bottom margin of -35, whatever the overflow.
            if (w > HorizontalPageOffset * 4)
            {
                slHorizontal.Visibility = Visibility.Visible;
                if (AutoSet)
                    slHorizontal.Margin = new Thickness(0, 0, 0, -35);
            }
            else
            {
                slHorizontal.Visibility = Visibility.Hidden;
                // The vertical branch runs first, so this reset overrides the margin it set. With
                // no horizontal slider, a visible vertical slider gets zero margin even when
                // AutoSet is false.
                if (slVertical.Visibility == System.Windows.Visibility.Visible)
                    slVertical.Margin = new Thickness(0);
            }
        }

        internal void ScrollToVerticalOffset(double pos)
        {

        }
        internal void ScrollToHorizontalOffset(double pos)
        {

        }

        /// <summary>Whether the viewer lets its content be scrolled.</summary>
        public bool CanScroll { get; set; } = true;
    }
}
