/*
 * A ListBoxItem that adds SelectedBackground and SelectedForeground brush dependency properties,
 * both registered through ControlExtend.RegisterProperty with null defaults, and hooks its own
 * Loaded event when constructed.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace WpfApp.Control
{
    public class MyListBoxItem : ListBoxItem
    {
        #region SelectedBackground

        /// <summary>
        /// 选中背景色
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty = ControlExtend.RegisterProperty("SelectedBackground", typeof(Brush), typeof(MyListBoxItem), null);

        public Brush SelectedBackground
        {
            get { return null; }
            set { }
        }
        #endregion

        #region SelectedForeground

        /// <summary>
        /// 选中前景色
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty = ControlExtend.RegisterProperty("SelectedForeground", typeof(Brush), typeof(MyListBoxItem), null);

        public Brush SelectedForeground
        {
            get { return null; }
            set { }
        }
        #endregion
        public MyListBoxItem()
        {
            // Loaded can fire more than once for a list item, for example when its container is
            // removed from the visual tree and added again, so the handler may run repeatedly.
            this.Loaded += new RoutedEventHandler(MyTreeViewItem_Loaded);
        }

        private void MyTreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {

        }


    }
}
