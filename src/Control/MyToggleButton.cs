/*
 * A ToggleButton that takes its default template from the style keyed by its own type. It adds a
 * ShowArrow visibility property, which is Hidden unless it is set, so a template can show or hide
 * an arrow.
 */
using System.Windows.Controls.Primitives;
using System.Windows;

namespace WpfApp.Control
{
    public class MyToggleButton : ToggleButton
    {
        public static readonly DependencyProperty ShowArrowProperty = ControlExtend.RegisterProperty("ShowArrow", typeof(Visibility), typeof(MyToggleButton), Visibility.Hidden);


        public System.Windows.Visibility ShowArrow
        {
            get { return (System.Windows.Visibility)GetValue(ShowArrowProperty); }
            set { SetValue(ShowArrowProperty, value); }
        }


        static MyToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyToggleButton), new FrameworkPropertyMetadata(typeof(MyToggleButton)));
        }

        public MyToggleButton()
            : base()
        {

        }
    }
}
