using AppHelper;
using DevOperate;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Homepage
{
    /// <summary>
    /// Homepage.xaml 的交互逻辑
    /// </summary>
    public partial class Homepage : UserControl
    {
        public Homepage()
        {
            InitializeComponent();
        }

        private Dictionary<string, AutoMixControl> AutoControlMap;

        private Dictionary<string, InputControl> InputControlMap;

        private Dictionary<string, GPAControl> GPAControlMap;

        private Dictionary<string, OutputControl> OutputControlMap;

        /// <summary>
        /// Fired when the current device changes; a null row leaves the page as it is.
        /// </summary>
        public void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
            if (dr == null)
            {
                return;
            }
            this.ResetHomePage();
            // Home page icons are reset before the channel header changes for the new device.
            this.ResetChannel(dm);
        }

        public void ResetChannel(DevMess dm)
        {
            // DspCount picks the resource key, so each count needs a "DSP_" entry in the Device
            // resources.
            this.btnDsp.IconText = ResourceStr.GetString(ResourceType.Device, "DSP_" + dm.DspCount);
        }



        /// <summary>
        /// 通道初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Homepage_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        public void SetLock(bool islock)
        {
        }


        private static bool GetIsLock()
        {
            // Always true, so any code relying on it behaves as locked.
            return true;
        }

        /// <summary>
        /// 设备首页初始化首页图标
        /// </summary>
        public void ResetHomePage()
        {
        }

        /// <summary>
        /// 通道名称初始化
        /// </summary>
        public void ResetChannelName()
        {
           
        }


        
        protected override void OnRender(DrawingContext drawingContext)
        {
        }

        #region 各个功能页面刷新

        public void ResetNGLine(string chan, double value, double min, double max, bool enabled)
        {
         }

        public void ResetInputOutput(string chan, double gain)
        {
            
        }

        public void ResetDelay(string chan, bool enabled, double delay)
        {
           
        }

        public void ResetLockIcon()
        {
            
        }

        public void ResetAFC(string chan,bool enabled,uint level)
        {
           
        }

        public void ResetEQ(string chan)
        {
           
        }

        ////Extend	
        public void ResetExtendLine(string chan, double ratio, double value, double knee, double min, double max, bool enabled)
        {
         
        }

        ////Comp
        public void ResetCompLine(string chan, double ratio, double value, double knee, double min, double max, bool enabled)
        {

        }

        ////Limit
        public void ResetLimitLine(string chan, double ratio, double comp, double knee, double clip, double min, double max, bool compEnabled, bool clipEnable)
        {
        }


        #region ResetAutoMix 自动混音

        public void ResetAutoMix()
        {
          
        }

        public void ResetAutoMix(string chan)
        {
          
        }

        #endregion

        #region NewFIR

        public void ResetNewFIR(string chan)
        {

        }

        #endregion

        #region FIR

        public void ResetFIR(string chan,bool bypass)
        {
           
        }

        #endregion

        #region  Limit

        public void ResetLimitLine(string chan,double value,double min,double max,bool enabled)
        {
            
        }


        #endregion



        #endregion




        #region 矩阵初始化

        /// <summary>
        /// 矩阵初始化
        /// </summary>
        public void ResetMatrix()
        {
           
        }

        //横向板卡连线
        private void DrawBridgeOrPrallel(Grid mainGrid,FrameworkElement middleCtrl,FrameworkElement rightCtrl,DevMess mess,int rowcnt,List<List<string>> list,int i1,string out0)
        {
             
        }

    
        public static void DrawMatrix(Grid grd,DevMess mess, int rowcnt, List<string> chanlist, Dictionary<string, ProMixer> mixerList, int matrixIndex)
        {
            
        }

        #endregion

        private void grdMatrix_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MainWindow.Ins.ShowPage<WpfApp.Form.FrmGPAMatrixMix>("Matrix").Init();
        }

        

        internal void ResetInputOutput()
        {
            
        }

        private void grdLock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DevMess dm = CSysMess.CurDeviceMess;
            DeviceItem item = dm == null ? null : MainWindow.Ins.monitor.Items.FirstOrDefault(i => i.Guid == dm.Key);
            item?.LockUnLock();
        }
    }
}
