/*
 * A WPF page holding three MatrixMixControl matrices, whose routes Init rebuilds in order 1, 2, 3.
 * Init runs each time the page loads, and on device close, open, init and state-change messages.
 */
using AppHelper;
using Data;
using DevOperate;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form
{
    public partial class FrmGPAMatrixMix : FrmBase
    {
        private Grid grd
        {
            get { return _grd; }
        }

        private MatrixMixControl ctrlMatrix1
        {
            get { return _ctrlMatrix1; }
        }

        private MatrixMixControl ctrlMatrix2
        {
            get { return _ctrlMatrix2; }
        }

        private MatrixMixControl ctrlMatrix3
        {
            get { return _ctrlMatrix3; }
        }

        public FrmGPAMatrixMix()
        {
            InitializeComponent();
         }

        /// <summary>Builds the three matrices' routes again for the current device.</summary>
        internal void Init()
        {
            ctrlMatrix1.InitRoute();
            ctrlMatrix2.InitRoute();
            ctrlMatrix3.InitRoute();
        }


        /// <summary>
        /// Messages other than these four are ignored, so the routes stay as they were.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevOperate.DevMess mess)
        {
            // 开/关设备
            if (mess == DevMess.DevClose || mess == DevMess.DevOpen || mess == DevMess.DevInit || mess == DevMess.DevStateChange)
            {
                this.Init();
            }
        }

        /// <summary>Each time the page is shown (its tab chosen) it shows the current device's routes.</summary>
        private void FrmGPAMatrixMix_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, and each time the routes are rebuilt.
            Init();
        }

        /// <summary>
        /// 语言设置
        /// </summary>
        public override void SetLanguage()
        {

        }
        #region 外部函数
        internal void ResetButton()
        {

        }
        internal void ResetWorkMode(string workModeKey, uint oldmode)
        {                }
        #endregion

    }
}
