/*
 * A menu button built on SelectableButton that declares dependency properties for its colours
 * (background, text background, shadow, selected shadow, selected border), a content object named
 * Path and a channel type string, each registered through ControlExtend.RegisterProperty with a
 * default. A static constructor ties the type to its own default style, and the instance
 * constructor hooks the Loaded event. It overrides the double-click and click hooks with bodies of
 * its own.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace WpfApp.Control
{
    public class MenuImgButton : SelectableButton
    {
        /// <summary>
        /// 按钮背景色
        /// </summary>
        public static readonly DependencyProperty BGColorProperty = ControlExtend.RegisterProperty("BGColor", typeof(Brush), typeof(MenuImgButton), Brushes.Transparent);

        public Brush BGColor
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 按钮字体背景色
        /// </summary>
        public static readonly DependencyProperty FontBGColorProperty = ControlExtend.RegisterProperty("FontBGColor", typeof(Brush), typeof(MenuImgButton), Brushes.Transparent);

        public Brush FontBGColor
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 按钮阴影色
        /// </summary>
        public static readonly DependencyProperty ShadowColorProperty = ControlExtend.RegisterProperty("ShadowColor", typeof(Color), typeof(MenuImgButton), Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// The registered default is Color.FromArgb(0, 0, 0, 0); alpha is the first argument, so
        /// the default colour is fully transparent and a shadow drawn with it stays invisible until
        /// a colour with nonzero alpha is set.
        /// </summary>
        public Color ShadowColor
        {
            get { return default(Color); }
            set { }
        }

        /// <summary>
        /// 按钮选中色
        /// </summary>
        public static readonly DependencyProperty SelectedShadowColorProperty = ControlExtend.RegisterProperty("SelectedShadowColor", typeof(Color), typeof(MenuImgButton), Color.FromArgb(0, 0, 0, 0));

        public Color SelectedShadowColor
        {
            get { return default(Color); }
            set { }
        }

        /// <summary>
        /// 选中边框色
        /// </summary>
        public static readonly DependencyProperty SelectedBordorColorProperty = ControlExtend.RegisterProperty("SelectedBordorColor", typeof(Color), typeof(MenuImgButton), Color.FromArgb(0, 0, 0, 0));

        public Color SelectedBordorColor
        {
            get { return default(Color); }
            set { }
        }

        /// <summary>
        /// 按钮内容
        /// </summary>
        public static readonly DependencyProperty PathProperty = ControlExtend.RegisterProperty("Path", typeof(object), typeof(MenuImgButton), null);

        /// <summary>
        /// Typed as object, so the registered default of null is accepted and any value, element or
        /// geometry, can be assigned.
        /// </summary>
        public object Path
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 通道类型
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(MenuImgButton), "");

        public string ChannelType
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Runs once, before the type is first used. Overriding DefaultStyleKey metadata makes WPF
        /// look up a Style keyed by typeof(MenuImgButton) rather than reuse the one found for
        /// SelectableButton; without it the button would take the base class's template.
        /// </summary>
        static MenuImgButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuImgButton), new FrameworkPropertyMetadata(typeof(MenuImgButton)));
        }

        public MenuImgButton()
        {
            // Hooked in the constructor so the handler is in place before the button first enters
            // a visual tree; Loaded can fire again each time the button is re-added to a tree, so
            // work placed in the handler must tolerate repeats.
            this.Loaded += new RoutedEventHandler(MenuImgButton_Loaded);
        }

        private void MenuImgButton_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        protected override void OnClick()
        {
        }
    }
}
