/*
 * A user control whose code only loads the content defined in its XAML.
 */
using DevOperate;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// UserControl1.xaml ̑ȅ̑
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        public UserControl1()
        {
            InitializeComponent();
        }
    }
}
