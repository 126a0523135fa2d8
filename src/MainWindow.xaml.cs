using System.Windows;
using WpfApp.Operation;

namespace WpfApp
{
    public partial class MainWindow : Window
    {
        public static MainWindow Ins;

        public MainWindow()
        {
            Ins = this;
            InitializeComponent();
            AppCfg.CurrentAppConfig = AppCfg.GetAppConfig(AppCommon.ProName);
            Title = AppCfg.CurrentAppConfig.Programname + " " + AppCfg.CurrentAppConfig.Ver;
        }
    }
}
