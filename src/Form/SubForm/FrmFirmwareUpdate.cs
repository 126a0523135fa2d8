/*
 * Shows firmware upgrade progress for an UpdateOpr held in DataContext. The UpdateOpr_* handlers
 * copy its text, file path and bar values into the text blocks, the progress scale and Percent.
 * Open picks a .bin file, hands its path to the UpdateOpr and shows Start and Close. Start begins
 * the update with DevRow's ID and display name, or with nulls when the window was built without a
 * row. The Start button's Tag carries the file path from the path and failure handlers back into
 * the text box for the next start.
 */
using AppHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using AppControl;
using AppControl.Device;
using DevOperate;
using System.Windows.Controls.Primitives;
using WpfApp.Control;
using AppHelper.Global;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// 固件升级窗口
    /// </summary>
    public partial class FrmFirmwareUpdate : FrmWinBase
    {
        #region 固件升级控件额外属性
        /// <summary>
        /// 升级进度属性－即：10% 20%...
        /// </summary>
        public static readonly DependencyProperty PercentProperty = WpfApp.Control.ControlExtend.RegisterProperty("Percent", typeof(double), typeof(FrmFirmwareUpdate), 0.0);

        /// <summary>
        /// 获取或设置升级进度
        /// </summary>
        public double Percent
        {
            get { return (double)this.GetValue(FrmFirmwareUpdate.PercentProperty); }
            set { this.SetValue(FrmFirmwareUpdate.PercentProperty, value); }
        }
        #endregion

        private DataRow DevRow;
        private Dictionary<string, string> languageMap;
        #region public FrmFirmwareUpdate()
        /// <summary>
        /// 固件升级窗口
        /// </summary>
        public FrmFirmwareUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 指定固件升级的设备
        /// </summary>
        /// <param name="DevRow"></param>
        public FrmFirmwareUpdate(DataRow DevRow)
        {
            // DevRow is stored before InitializeComponent, and btnStart_Click later reads its ID
            // and DisplayName.
            this.DevRow = DevRow;
            InitializeComponent();
        }
        #endregion
        #region private void UpdateOpr_UpdateTextChanged()
        /// <summary>
        /// 固件更新信息改变后，需在UI上显示起
        /// </summary>
        private void UpdateOpr_UpdateTextChanged()
        {
            // When DataContext is not an UpdateOpr, the as cast gives null and the handler returns
            // without touching the UI.
            UpdateOpr opr = FrmHelper.NotNullObject(this.DataContext) as UpdateOpr;
            if (opr == null) return;
            this.txtInfo.Text = opr.UpdateText;
            // When the text reaches the Done text, the Start button fades out over 5000 ms and the
            // file path is cleared; after a failure Start shows again to try once more. At either
            // end Close shows again.
            if (opr.UpdateText == BtnUpdate.ButtonText[UpdateBtnState.Done])
            {
                Animations.PopupFadeOutAnimation(new AppControl.MsgProperty() { IntervalTime = 5000 }, this.btnStart, true);
                this.tbxFile.Text = "";
                this.btnClose.Visibility = Visibility.Visible;
            }
            else if (opr.UpdateText == BtnUpdate.ButtonText[UpdateBtnState.Failed])
            {
                this.btnStart.Tag = opr.FirmWareFilePath;
                this.btnStart.Visibility = Visibility.Visible;
                this.btnClose.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 固件文件路径更改后
        /// </summary>
        private void UpdateOpr_BinPathTextChanged()
        {
            UpdateOpr opr = FrmHelper.NotNullObject(this.DataContext) as UpdateOpr;
            if (opr == null) return;
            // Start puts the file text back from here.
            this.btnStart.Tag = opr.FirmWareFilePath;
        }

        /// <summary>
        /// 固件更新量更改后
        /// </summary>
        private void UpdateOpr_BarValueChanged()
        {
            UpdateOpr opr = FrmHelper.NotNullObject(this.DataContext) as UpdateOpr;
            if (opr == null) return;
            // The chunks sent of all the chunks, as a percentage and as the bar's length.
            this.Percent = opr.BarMaximum > 0 ? opr.BarValue * 100.0 / opr.BarMaximum : 0;
            this.scaleProgress.ScaleX = this.Percent / 100;
        }

        /// <summary>
        /// 固件更新量上限更改
        /// </summary>
        private void UpdateOpr_BarMaximumChanged()
        {
            // A new maximum changes the ratio, so the same calculation is run again.
            UpdateOpr_BarValueChanged();
        }

        /// <summary>
        /// 固件更新信息改变后
        /// </summary>
        private void UpdateOpr_MessTextChanged()
        {
            UpdateOpr opr = FrmHelper.NotNullObject(this.DataContext) as UpdateOpr;
            if (opr == null) return;
            // The detail line is the file name without its folder, then ' - ' and MessText. For
            // example, 'C:\fw\a.bin' gives 'a.bin - ' followed by the message.
            FileInfo info = new FileInfo(opr.FirmWareFilePath);
            this.txtDetail.Text = info.Name + " - " + opr.MessText;
        }


        #endregion
        #region private void btnOpen_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// 选择固件文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Only one .bin file can be picked. On OK, its path goes to both BindFilePath and the
            // text box, and Start and Close appear. Cancelling changes nothing.
            System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
            op.Title = "选择升级固件";
            op.Multiselect = false;
            op.Filter = "BinFile files (*.bin)|*.bin";
            if (op.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
            {
                ((UpdateOpr)this.DataContext).BindFilePath = this.tbxFile.Text = op.FileName;
                this.btnStart.Visibility = Visibility.Visible;
                this.btnClose.Visibility = Visibility.Visible;
                return;
            }
        }
        #endregion
        #region private void btnClose_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// 关闭固件升级窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The window closes first, then UpdateFirmWare is called with two nulls.
            this.Close();
            ((UpdateOpr)this.DataContext).UpdateFirmWare(null, null);
        }
        #endregion
        #region private void btnStart_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// 开启升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // The file text is restored from Tag, and Tag is cleared. Start and Close are hidden
            // until UpdateOpr_UpdateTextChanged shows them again at Done or Failed.
            this.tbxFile.Text = this.btnStart.Tag as string;
            this.btnStart.Tag = null;
            this.btnStart.Visibility = Visibility.Hidden;
            this.btnClose.Visibility = Visibility.Hidden;
            if (DevRow != null)
            {
                ((UpdateOpr)this.DataContext).UpdateFirmWare((uint)DevRow["ID"], (string)DevRow["DisplayName"]);
            }
            else ((UpdateOpr)this.DataContext).UpdateFirmWare(null, null);
        }
        #endregion
    }
}
