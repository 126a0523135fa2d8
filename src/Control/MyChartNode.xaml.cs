/*
 * Code-behind for a XAML user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// MyChartNode.xaml 的交互逻辑
    /// </summary>
    public partial class MyChartNode : UserControl
    {
        public MyChartNode()
        {
            InitializeComponent();
        }
    }
}
