using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AppControl
{
    /// <summary>The chosen items of a list box, and finding elements inside items.</summary>
    public static class ListBoxExtend
    {
        /// <summary>The chosen items that are ListBoxItems.</summary>
        public static List<ListBoxItem> GetSelectedItem(ListBox box)
        {
            return box.SelectedItems.OfType<ListBoxItem>().ToList();
        }

        public static int GetSelectItemNum(ListBox box)
        {
            return box.SelectedItems.Count;
        }

        /// <summary>
        /// The position-th (from 1) element of type T inside obj, in the order of its logical tree,
        /// counting from the start-th; name: the element's Name, null for any. Null when there is none.
        /// </summary>
        public static T FindChildObject<T>(this DependencyObject obj, string name, int position, int start) where T : FrameworkElement
        {
            return Descendants(obj).OfType<T>().Where(e => name == null || e.Name == name).Skip(start).ElementAtOrDefault(position - 1);
        }

        private static IEnumerable<DependencyObject> Descendants(DependencyObject obj)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(obj))
            {
                if (child is DependencyObject d)
                {
                    yield return d;
                    foreach (DependencyObject dd in Descendants(d))
                        yield return dd;
                }
            }
        }
    }

    /// <summary>Elements made in code.</summary>
    public static class controlExtend
    {
        /// <summary>A text box of the size (maxLength 0: any length), colours, weight, font size and border, holding text.</summary>
        public static TextBox textBox(double minWidth, double width, double height, int maxLength, Brush background, FontWeight fontWeight,
            double fontSize, Thickness borderThickness, Brush foreground, string text)
        {
            TextBox tb = new TextBox
            {
                MinWidth = minWidth,
                Width = width,
                Height = height,
                MaxLength = maxLength,
                Background = background,
                FontWeight = fontWeight,
                FontSize = fontSize,
                BorderThickness = borderThickness,
                Text = text,
            };
            if (foreground != null)
                tb.Foreground = foreground;
            return tb;
        }
    }

    /// <summary>The styles the windows share, as Style.Striking.</summary>
    public static class StyleExtend
    {
        private static Style _striking;

        extension(Style)
        {
            /// <summary>Text that stands out: bold, in orange red.</summary>
            public static Style Striking
            {
                get
                {
                    if (_striking == null)
                    {
                        Style s = new Style(typeof(TextBlock));
                        s.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.Bold));
                        s.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brushes.OrangeRed));
                        _striking = s;
                    }
                    return _striking;
                }
            }
        }
    }
}
