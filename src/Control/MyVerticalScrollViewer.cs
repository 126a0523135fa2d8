/*
 * Pages content vertically by PageOffset through previous and next buttons, the mouse wheel, and
 * auto-repeat while a button is held. Pressing a button sets its flag and starts one shared 100 ms
 * timer. Its ticks repeat the matching click on the UI thread until a mouse up clears both flags
 * and disposes the timer. Every step keeps the offset between 0 and ScrollableHeight, and act
 * hides the next button once the view sits at the bottom. When the content grid's size changes,
 * the buttons show only if the vertical overflow is more than four steps.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Timers;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// 垂直滚动模式
    /// </summary>
    public class MyVerticalScrollViewer : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty PageOffsetProperty = ControlExtend.RegisterProperty("PageOffset", typeof(double), typeof(MyVerticalScrollViewer), 20D);

        /// <summary>
        /// 滑动一屏的页面偏移量
        /// </summary>
        public double PageOffset
        {
            get { return (double)GetValue(PageOffsetProperty); }
            set { SetValue(PageOffsetProperty, value); }
        }

        private ScrollViewer _svForm;
        private SelectableButton _btnPrePage;
        private SelectableButton _btnNextPage;
        private Grid _grdContent;

        private Grid grdContent { get { return _grdContent; } }

        private ScrollViewer svForm { get { return _svForm; } }

        private SelectableButton btnPrePage { get { return _btnPrePage; } }

        private SelectableButton btnNextPage { get { return _btnNextPage; } }

        static MyVerticalScrollViewer()
        { }

        public MyVerticalScrollViewer()
        { }
        /// <summary>
        /// Shared by both buttons; null while no button is held.
        /// </summary>
        System.Timers.Timer tmMouseDown;
        bool isNextDown = false, isPreDown = false;

        private void TmMouseDown_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A System.Timers.Timer raises Elapsed on a thread-pool thread, so the step is queued
            // to the dispatcher before it touches the controls.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isNextDown)
                {
                    // ExtentHeight minus ViewportHeight is the bottom limit, the same bound the
                    // click handler checks as ScrollableHeight.
                    if (svForm.ContentVerticalOffset < svForm.ExtentHeight - svForm.ViewportHeight)
                    {
                        btnNextPage_Click(null, null);
                    }
                }
                if (isPreDown)
                {
                    if (svForm.ContentVerticalOffset > 0)
                    {
                        btnPrePage_Click(null, null);
                    }
                }
            }));
        }


        private void btn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Setting the field to null lets the next press start a fresh timer.
            isNextDown = false; isPreDown = false; if (tmMouseDown != null) { tmMouseDown.Stop(); tmMouseDown.Dispose(); tmMouseDown = null; }
        }

        private void btnNextPage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isNextDown = true;
            // Repeats every 100 ms while held. A second press before release stops and replaces
            // the earlier timer.
            if (tmMouseDown != null) { tmMouseDown.Stop(); tmMouseDown.Dispose(); }
            tmMouseDown = new Timer(100);
            tmMouseDown.Elapsed += TmMouseDown_Elapsed;
            tmMouseDown.Start();
        }

        private void btnPrePage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isPreDown = true;
            if (tmMouseDown != null) { tmMouseDown.Stop(); tmMouseDown.Dispose(); }
            tmMouseDown = new Timer(100);
            tmMouseDown.Elapsed += TmMouseDown_Elapsed;
            tmMouseDown.Start();
        }

        private void GrdContent_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative Delta (wheel turned toward the user) steps down, and zero does nothing.
            // Each event moves exactly one PageOffset, so a Delta of -240 still moves one step.
            if (e.Delta < 0)
            {//下
                if (svForm.ContentVerticalOffset < svForm.ExtentHeight - svForm.ViewportHeight)
                {
                    btnNextPage_Click(null, null);
                }
            }
            else if (e.Delta > 0)
            {//上
                if (svForm.ContentVerticalOffset > 0)
                {
                    btnPrePage_Click(null, null);
                }
            }
        }
        private void GrdContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Take content 400 high, a viewer 300 high and a step of 20: h is 100, which is above
            // 80. Both buttons show, the previous button gets a top margin of -20, and the next
            // button gets a bottom margin of 100 - 80 = 20.
            double h = grdContent.ActualHeight - svForm.ActualHeight;
            if (h > PageOffset * 4)
            {
                btnNextPage.Visibility = Visibility.Visible; btnPrePage.Visibility = Visibility.Visible;
                btnPrePage.Margin = new Thickness(0, -20, 0, 0);
                btnNextPage.Margin = new Thickness(0, 0, 0, h - PageOffset * 4);
            }
            else
            {
                btnNextPage.Visibility = Visibility.Hidden; btnPrePage.Visibility = Visibility.Hidden;
            }
        }
        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls up one step, stopping at the top when less than a whole step remains.
            if (svForm.ContentVerticalOffset > 0)
            {
                double d = Math.Max(0, svForm.ContentVerticalOffset - PageOffset);
                svForm.ScrollToVerticalOffset(d);
                act();
            }
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // The mirror rule at the bottom: the last partial step stops at the end.
            if (svForm.ContentVerticalOffset < svForm.ScrollableHeight)
            {
                // At offset 170 with ScrollableHeight 180 and a step of 20, d is Min(180, 190) =
                // 180.
                double d = Math.Min(svForm.ScrollableHeight, svForm.ContentVerticalOffset + PageOffset);
                svForm.ScrollToVerticalOffset(d);
                act();
            }
        }

        internal void ScrollToHorizontalOffset(double pos)
        {

        }


        void act()
        {
            // Compares doubles exactly. With extent 500, offset 200 and viewport 300, the test is
            // 300 == 300, so the button is hidden; any other result leaves its visibility
            // unchanged.
            if (svForm.ExtentHeight - svForm.ContentVerticalOffset == svForm.ViewportHeight)
            {
                btnNextPage.Visibility = Visibility.Hidden;
            }
        }


    }
}
