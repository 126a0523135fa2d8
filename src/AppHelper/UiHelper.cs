using System.Windows.Controls;
using System.Windows.Media;

namespace AppHelper
{
    /// <summary>The brushes the pages' blocks are drawn with.</summary>
    public static class UiHelper
    {
        /// <summary>The background of a block that is on (the same instance every time, so it can be compared).</summary>
        public static readonly Brush BrushBlue = Freeze(new SolidColorBrush(Color.FromRgb(0x1E, 0x90, 0xFF)));

        private static Brush Freeze(Brush brush)
        {
            brush.Freeze();
            return brush;
        }
    }

    /// <summary>Shows the state of the pages' blocks.</summary>
    public static class UpdateViewManager
    {
        /// <summary>Shows a block as on (UiHelper.BrushBlue) or off (no colour).</summary>
        public static void UPdateBorder(Border border, bool on)
        {
            border.Background = on ? UiHelper.BrushBlue : Brushes.Transparent;
        }
    }
}
