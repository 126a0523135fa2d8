using System.Windows;
using System.Windows.Media;

namespace WpfApp.Homepage.NPA
{
    /// <summary>Layout work the pages share.</summary>
    public static class MyPublicUse
    {
        /// <summary>
        /// Lays out again every element shown with style (in the program's windows), so the
        /// underline its template draws under the text follows the text's new width.
        /// </summary>
        public static void ResetUnderLinePosition(Style style)
        {
            if (style == null || Application.Current == null)
                return;
            foreach (Window window in Application.Current.Windows)
                Relayout(window, style);
        }

        private static void Relayout(DependencyObject element, Style style)
        {
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null && fe.Style == style)
            {
                fe.InvalidateMeasure();
                fe.InvalidateVisual();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                Relayout(VisualTreeHelper.GetChild(element, i), style);
        }
    }
}
