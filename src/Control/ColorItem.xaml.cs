/*
 * A list box item for a colour entry that declares dependency properties for an index, a label
 * text, a swatch brush, brushes for the selected, hover and pressed looks, and lock and show
 * flags. Each one is registered through ControlExtend.RegisterProperty with ColorItem as owner.
 * The static constructor points the default style key at this type, so the item takes its look
 * from a style keyed by ColorItem rather than from the ListBoxItem style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WpfApp.Control
{
    public partial class ColorItem : ListBoxItem
    {
        /// <summary>
        /// Index is registered with the string type, not a number, and "1" is passed as its extra
        /// argument, so a value such as "3" is held as text.
        /// </summary>
        public static readonly DependencyProperty IndexProperty = ControlExtend.RegisterProperty("Index", typeof(string), typeof(ColorItem), "1");
        public static readonly DependencyProperty SelectedBackgroundProperty = ControlExtend.RegisterProperty("SelectedBackground", typeof(Brush), typeof(ColorItem));
        public static readonly DependencyProperty MouseOverBackgroundProperty = ControlExtend.RegisterProperty("MouseOverBackground", typeof(Brush), typeof(ColorItem));
        public static readonly DependencyProperty MousePressBackgroundProperty = ControlExtend.RegisterProperty("MousePressBackground", typeof(Brush), typeof(ColorItem));
        public static readonly DependencyProperty RectBrushProperty = ControlExtend.RegisterProperty("RectBrush", typeof(Brush), typeof(ColorItem));

        /// <summary>
        /// The text, lock and show registrations pass their extra argument explicitly (null, false,
        /// true and true), unlike the four brush registrations above, which pass none.
        /// </summary>
        public static readonly DependencyProperty TextProperty = ControlExtend.RegisterProperty("Text", typeof(string), typeof(ColorItem), null); 
        public static readonly DependencyProperty IsLockProperty = ControlExtend.RegisterProperty("IsLock", typeof(bool), typeof(ColorItem), false); 
        public static readonly DependencyProperty IsShowIndexProperty = ControlExtend.RegisterProperty("IsShowIndex", typeof(bool), typeof(ColorItem), true); 
        public static readonly DependencyProperty IsShowColorProperty = ControlExtend.RegisterProperty("IsShowColor", typeof(bool), typeof(ColorItem), true);
      

        static ColorItem()
        {
            // Without this override WPF keeps the ListBoxItem default style key, and a theme style
            // keyed by the ColorItem type would not be applied automatically.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorItem), new FrameworkPropertyMetadata(typeof(ColorItem)));
        }
        public bool IsLock
        {
            get { return true;}
            set { }
        }
        public bool IsShowColor
        {
            get { return true;}
            set { }
        }
        public bool IsShowIndex
        {
            get { return true; }
            set { }
        }

        public string Text
        {
            get { return null; }
            set { }
        }
        public Brush SelectedBackground
        {
            get { return null; }
            set { }
        }

        public Brush MouseOverBackground
        {
            get { return null; }
            set { }
        }

        public Brush MousePressBackground
        {
            get { return null; }
            set { }
        }

        public Brush RectBrush
        {
            get { return null; }
            set { }
        }

        public string Index
        {
            get { return null; }
            set { }
        }

        private void HandleRoutedEvent(object s, RoutedEventArgs e)
        {
        }
    }
}
