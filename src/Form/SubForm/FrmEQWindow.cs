/*
 * Builds the window from its XAML through InitializeComponent and otherwise relies only on what it
 * inherits from FrmWinBase.
 */
using AppHelper;
using AppControl;
using DevOperate;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmEQWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FrmEQWindow : FrmWinBase
    {
        #region public FrmEQWindow()
        public FrmEQWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
