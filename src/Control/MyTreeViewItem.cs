/*
 * Adds two brush dependency properties, SelectedBackground and SelectedForeground, to a tree view
 * item. No code in the class reads them, so they take effect only through a style or template that
 * uses them.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace WpfApp.Control
{
    /// <summary>
    /// MyTreeViewItem
    /// </summary>
    public class MyTreeViewItem : TreeViewItem
    {
        public static readonly DependencyProperty SelectedBackgroundProperty = ControlExtend.RegisterProperty("SelectedBackground", typeof(Brush), typeof(MyTreeViewItem), null);

        public static readonly DependencyProperty SelectedForegroundProperty = ControlExtend.RegisterProperty("SelectedForeground", typeof(Brush), typeof(MyTreeViewItem), null);

        static MyTreeViewItem()
        {
            // Makes WPF look for this type's own default style in the theme resources instead of
            // using TreeViewItem's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyTreeViewItem), new FrameworkPropertyMetadata(typeof(MyTreeViewItem)));
        }

        public MyTreeViewItem()
        {
            this.Loaded += MyTreeViewItem_Loaded;
        }

        private void MyTreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public System.Windows.Media.Brush SelectedBackground
        {
            get { return (System.Windows.Media.Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }

        public System.Windows.Media.Brush SelectedForeground
        {
            get { return (System.Windows.Media.Brush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }




    }
}
