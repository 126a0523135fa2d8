/*
 * Pages content sideways with previous and next buttons that move the inner ScrollViewer by
 * PageOffset. When the content grid's size changes, both buttons show only if the horizontal
 * overflow (content width minus viewer width) is more than four steps; otherwise both are hidden.
 * Each click keeps the offset between 0 and ScrollableWidth.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace WpfApp.Control
{
    /// <summary>
    /// 水平滚动模式
    /// </summary>
    public class MyScrollViewer : System.Windows.Controls.UserControl
    {

        public static readonly DependencyProperty PageOffsetProperty = ControlExtend.RegisterProperty("PageOffset", typeof(double), typeof(MyScrollViewer), 20D);

        /// <summary>
        /// The horizontal step for each click; the overflow must exceed four of these before the
        /// buttons appear.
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

        static MyScrollViewer()
        { }

        public MyScrollViewer()
        { }

        private void GrdContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double w = grdContent.ActualWidth - svForm.ActualWidth;
            // Take content 500 wide, a viewer 300 wide and a step of 20: w is 200, which is above
            // 80. Both buttons show, the previous button gets a fixed left margin of 110, and the
            // next button gets a right margin of 200 - 80 = 120.
            if (w > PageOffset * 4)
            {
                btnNextPage.Visibility = Visibility.Visible; btnPrePage.Visibility = Visibility.Visible;
                btnPrePage.Margin = new Thickness(110, 0, 0, 0);
                btnNextPage.Margin = new Thickness(0, 0, w - PageOffset * 4, 0);
            }
            else
            {
                btnNextPage.Visibility = Visibility.Hidden; btnPrePage.Visibility = Visibility.Hidden;
            }
        }



        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            // Moves left one step, stopping at the start when less than a whole step remains; the
            // Next button below likewise stops at the end.
            if (svForm.ContentHorizontalOffset > 0)
            {
                svForm.ScrollToHorizontalOffset(System.Math.Max(0, svForm.ContentHorizontalOffset - PageOffset));
            }
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // At offset 190 with ScrollableWidth 200 and a step of 20, the target is Min(200, 210)
            // = 200. A click at 200 does nothing.
            if (svForm.ContentHorizontalOffset < svForm.ScrollableWidth)
            {
                svForm.ScrollToHorizontalOffset(System.Math.Min(svForm.ScrollableWidth, svForm.ContentHorizontalOffset + PageOffset));
            }
        }

        internal void ScrollToHorizontalOffset(double pos)
        {

        }
    }
}
