using AppControl;
using AppHelper;
using DevOperate;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using WpfApp.Operation;
using x450v3_0.Ospreyindex;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmAbout.xaml 的交互逻辑
    /// </summary>
    public partial class FrmAbout : FrmWinBase
    {
        public FrmAbout()
        {
            InitializeComponent();
        }

        #region 窗体加载
        /// <summary>
        /// 窗体加载
        /// </summary>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The window shrinks by 30 units once it is loaded.
            this.Width = this.Width - 30;
            // The program's version, date, copyright and title, and the current device's versions
            // (none without a device).
            AppCfg cfg = AppCfg.CurrentAppConfig;
            this.Title = cfg.AssemblyTitle;
            this.txtSoftwareStr.Text = cfg.Ver;
            this.txtSoftwareDateStr.Text = cfg.VerDate;
            this.txtCopyright.Text = cfg.Copyright;
            DevMess dm = DevMess.CurDevMess;
            if (dm != null)
            {
                ProDevInf inf = dm.GetProDevInf();
                this.txtHardwareStr.Text = inf[Information.VERSIONBOOT];
                this.txtHardwareDateStr.Text = dm.ValueOrReadLinked(ScanNetWorkDev.HDateKey) as string;
                this.txtHardwareVerStr.Text = inf[Information.VERSIONDSP1];
            }
        }

        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the link's URI to the shell, so the system's default handler opens it (on .NET
            // only with UseShellExecute, which Process.Start(string) leaves off).
            Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }

    }
}
