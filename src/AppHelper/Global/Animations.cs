using System;
using System.Windows;
using System.Windows.Media.Animation;
using AppControl;

namespace AppHelper.Global
{
    /// <summary>The windows' animations.</summary>
    public static class Animations
    {
        /// <summary>
        /// Fades the element out over property.IntervalTime ms; when hide, it is then hidden and
        /// its opacity is restored, so that it shows fully when it is made visible again.
        /// </summary>
        public static void PopupFadeOutAnimation(MsgProperty property, UIElement element, bool hide)
        {
            DoubleAnimation fade = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(property.IntervalTime));
            fade.Completed += (s, e) =>
            {
                if (!hide)
                    return;
                element.Visibility = Visibility.Hidden;
                element.BeginAnimation(UIElement.OpacityProperty, null);
            };
            element.BeginAnimation(UIElement.OpacityProperty, fade);
        }
    }
}
