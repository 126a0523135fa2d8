using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.LinkPage
{
    /// <summary>
    /// A Grid that lays its children out one under another, as a vertical StackPanel does: the
    /// panel a group's device rows are added to (DeviceRow.SetRow takes it as a Grid).
    /// </summary>
    public class StackGrid : Grid
    {
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(constraint.Width, double.PositiveInfinity));
                size.Width = Math.Max(size.Width, child.DesiredSize.Width);
                size.Height += child.DesiredSize.Height;
            }
            return size;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double top = 0;
            foreach (UIElement child in InternalChildren)
            {
                double height = child.DesiredSize.Height;
                child.Arrange(new Rect(0, top, Math.Max(arrangeSize.Width, child.DesiredSize.Width), height));
                top += height;
            }
            return arrangeSize;
        }
    }
}
