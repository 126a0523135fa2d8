/*
 * Shows and edits the FIR filter of each input channel. The page pairs row controls
 * (LeftFirControl) with editor controls (NewFirControl) by position in LeftFirList and NewFirList.
 * Selecting a row shows its editor and asks the device for that channel's FIR. When DevDataOpr
 * raises ReadDevFinished, ResetFir parses the row's comma-separated "coef" into the row control,
 * and ResetButton redraws. Coefficients also arrive from a file import or from an editor's Design.
 * RedrawLine passes every non-null Coef to myFIR, and SetRecord saves the toggle buttons' states
 * through StrRecorder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Data;
using DevOperate.MyEvent;
using System.Windows.Forms;
using DevOperate;
using AppHelper;
using DevOperate.DeviceDriver;
using FirmwareUpdate;
namespace WpfApp.Form
{
    /// <summary>
    /// FrmNewFIR.xaml 的交互逻辑
    /// </summary>
    public partial class FrmNewFIR : FrmBase
    {
        /// <summary>
        /// Registers the two dependency properties once per type, with defaults false for IsMax and
        /// "InChannel" for ChannelType.
        /// </summary>
        static FrmNewFIR()
        {
            IsMaxProperty = Control.ControlExtend.RegisterProperty("IsMax", typeof(bool), typeof(FrmNewFIR), false);
            ChannelTypeProperty = Control.ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(FrmNewFIR), "InChannel");
        }
        public FrmNewFIR()
        {
            InitializeComponent();
            // Of the two Inst_ReadDevFinished overloads, the one that matches the event's delegate
            // is the handler.
            Operation.DevDataOpr.Inst.ReadDevFinished += Inst_ReadDevFinished;
        }
        public static readonly DependencyProperty IsMaxProperty;
        public static readonly DependencyProperty ChannelTypeProperty;
        public string ChannelType
        {
            get { return GetValue(ChannelTypeProperty) as string; }
            set { SetValue(ChannelTypeProperty, value); }
        }
        /// <summary>
        /// Set to true only inside each loop body of ResetList, around the changes it makes to one
        /// control.
        /// </summary>
        bool reseting = false;
        /// <summary>
        /// Renames controls in each map's enumeration order and rebuilds their file paths from
        /// NewFIR's FilePath; for example, the third value gets FIRID "InChannel2" and Path
        /// FilePath + "InChannel2.FIR".
        /// </summary>
        private void ResetList()
        {
            Old.Control.NewFIR nir = new Old.Control.NewFIR();
            nir.ChannelType = "InChannel";
            nir.NewFIRIndex = 0;
            int index = 0;
            foreach (var item in NewFirMap.Values)
            {
                reseting = true;
                item.FIRID = "InChannel" + (index++);
                item.Path = nir.FilePath + item.FIRID + ".FIR";
                item.SetValue(Control.NewFirControl.NrOfTapsProperty, item.NrOfTaps);
                reseting = false;
            }
            // The index restarts so each row control gets the same ID as the editor in the same
            // position.
            index = 0;
            foreach (var item in LeftFirMap.Values)
            {
                reseting = true;
                item.FIRID = "InChannel" + (index++);
                // Clears each row's filter, so nothing is drawn for it until coefficients are
                // read, imported or designed again.
                item.NrOfTaps = 0;
                item.Coef = null;
                item.ResetButton();
                item.Path = nir.FilePath + item.FIRID + ".FIR";
                item.SetValue(Control.LeftFirControl.NrOfTapsProperty, item.NrOfTaps);
                reseting = false;
            }
        }

        /// <summary>
        /// The lists are indexed by position: LeftFirList[i] and NewFirList[i] belong together, and
        /// ResetButton reads LeftFirList by ShowBtnList's indexes.
        /// </summary>
        List<Control.LeftFirControl> LeftFirList = null;
        Dictionary<string, Control.LeftFirControl> LeftFirMap = null;
        List<Control.NewFirControl> NewFirList = null;
        Dictionary<string, Control.NewFirControl> NewFirMap = null;
        List<Control.SelectableButton> ShowBtnList = null;
        public Dictionary<string, Control.SelectableButton> ShowBtnMap = null;
        /// <summary>Raised on the thread a FIR read or write went out on; the page shows the row's FIR on its own.</summary>
        void Inst_ReadDevFinished(DataRow obj)
        {
            // The work is queued on the UI thread because it changes controls. CurMess is read
            // when the queued action runs, not when the event fires.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ResetFir(obj, CurMess);
                ResetButton();
            }));
        }

        public event Action<FrmNewFIR> PopWindow;
        /// <summary>
        /// Builds a device-message request for address 0x1E on "InChannel" and hands it to
        /// FirmwareUpdateCommand with this page as sender.
        /// </summary>
        public  void Inst_ReadDevFinished()
        {
            MyEventArgs tmpEvent = new MyEventArgs();
            DevMessArgs dmArgs = new DevMessArgs();
            dmArgs.Address = 0x1E;
            dmArgs.ChannelType = "InChannel";
            tmpEvent.AddArgs("DeviceMessage", dmArgs);
            FirmwareUpdateCommand.GetDeviceMessage(this, tmpEvent);
        }
        public void SetRecord()
        {
            // Saves twelve states in a fixed order: Magnitude, Phase, 72 dB, 144 dB, then show
            // buttons 1 to 8. Whatever reads them back must keep this order.
            StrRecorder.Instance.SetRecords2Str(0, 1,
                btnMagnitude.IsChecked.ToString(),
                btnPhase.IsChecked.ToString(),
                btn72dB.IsChecked.ToString(),
                btn144dB.IsChecked.ToString(),
                btnShowCh1.IsChecked.ToString(),
                btnShowCh2.IsChecked.ToString(),
                btnShowCh3.IsChecked.ToString(),
                btnShowCh4.IsChecked.ToString(),
                btnShowCh5.IsChecked.ToString(),
                btnShowCh6.IsChecked.ToString(),
                btnShowCh7.IsChecked.ToString(),
                btnShowCh8.IsChecked.ToString());
        }

        #region Window event

        private void FrmNewFIR_Loaded(object sender, RoutedEventArgs e)
        {
            Update();
        }

        /// <summary>Bypasses the channel's FIR, or ends its bypass, and shows what the device keeps.</summary>
        private void LeftFir_BypassClick(Control.LeftFirControl ctrl)
        {
            // Without a device or a channel, nothing is written.
            if (CurMess == null || ctrl.Channel == null)
                return;
            // Writes the negation of the button's selection, so a selected button ends the bypass
            // and an unselected one starts it. ResetButton then refreshes the button.
            CurMess.Write(ctrl.Channel + Control.LeftFirControl.BypassName, !ctrl.btnBypass.IsSelected);
            ctrl.ResetButton();
        }

        /// <summary>The filter of a file the user chooses (DevDataOpr.InputFir) goes to the channel, and is drawn.</summary>
        private void LeftFir_ImportBtnClick(Control.LeftFirControl ctrl)
        {
            DataRow dr = ctrl.FirRow();
            // A row that is missing or an import that fails leaves the channel as it was.
            if (dr == null || !Operation.DevDataOpr.InputFir(dr, "*", null))
                return;
            // ResetFir runs first so the control already holds the imported coefficients when
            // Store and the redraw run.
            ResetFir(dr, CurMess);
            ctrl.Store();
            ResetButton();
        }

        #endregion

        #region Class event

        protected override void OnDeviceChanged(string guid, DataRow dr, DevOperate.DevMess mess)
        {
            // A device change clears all rows and editors back to their per-position IDs.
            ResetList();
        }

        protected override void OnInChannelChanged()
        {
            ResetSmallFIR();
        }

        protected override void OnOutChannelChanged()
        {
        }

        #endregion

        #region Call

        public void ResetButton()
        {
            // Indexes LeftFirList with ShowBtnList's count, so LeftFirList must be at least as
            // long. The first row with taps turns Design on and, once loaded, redraws. If every
            // row has zero taps, nothing is redrawn, but the states are still saved.
            for (int i = 0; i < ShowBtnList.Count; i++)
            {
                if (LeftFirList[i].NrOfTaps == 0)
                {
                    continue;
                }
                else
                {
                    btnDesign.IsChecked = true;
                    if (IsLoaded)
                        btnDesign_Click(btnDesign, null);
                    break;
                }
            }
            SetRecord();
        }

        /// <summary>Shows the FIR the device's row holds (coef) as the FIR of the row's channel (chn).</summary>
        public void ResetFir(DataRow dr, DevOperate.DevMess mess)
        {
            // The row must have "coef" and "chn" columns. The method returns without change when
            // there is no device, the row is not the device's row, no control has that channel, or
            // the text is empty.
            string coef = dr["coef"].ToString();
            Control.LeftFirControl left = LeftFirList.Find(l => l.Channel == dr["chn"] as string);
            if (mess == null || dr != mess.Row || left == null || coef == "")
                return;
            // "0.5,0.25,-0.1" gives Coef {0.5, 0.25, -0.1} and NrOfTaps 3. An entry that is not a
            // number makes float.Parse throw a FormatException.
            left.Coef = coef.Split(',').Select(float.Parse).ToArray();
            left.NrOfTaps = left.Coef.Length;
        }

        public void ResetSmallFIR()
        {
        }

        #endregion

        #region Others

        private void myFIR_RenderSizeChanged()
        {

            SetValue(WpfApp.Control.LeftFirControl.HeightProperty, rowFIR.ActualHeight - 2);
            foreach (var item in LeftFirList)
            {
                // Each row height scales with both heights; for example, myFIR at 300 and rowFIR
                // at 40 give (300 / 100) * 40 = 120.
                item.RowDefinitionHeight = (myFIR.ActualHeight / 100) * rowFIR.ActualHeight;
            }
            foreach (var item in NewFirList)
            {
                item.RowDefinitionHeight = (myFIR.ActualHeight / 100) * rowFIR.ActualHeight;
            }
        }

        /// <summary>
        /// Control 鼠标Up事件
        /// </summary>
        private void leftFir_SelectedChanged(Control.LeftFirControl left)
        {
            // Only one editor is visible and selected at a time. NewFirList must be indexed the
            // same way as the rows' FIRIndex.
            foreach (var item in NewFirMap.Values)
            {
                item.Select = false;
                item.Visibility = System.Windows.Visibility.Collapsed;
            }
            var fir = NewFirList[left.FIRIndex];
            fir.Visibility = System.Windows.Visibility.Visible;
            fir.Select = true;

            ResizeFir();
            // The channel's FIR is read from the device (as long as a filter may be when the page
            // has none of it); ResetFir shows it once it is in.
            DataRow dr = left.FirRow();
            if (dr != null)
            {
                // For example, an editor whose MaxOrder is 511 asks for 512 values.
                if (left.Coef == null)
                    dr["len"] = fir.MaxOrder + 1;
                // The reply comes back through ReadDevFinished, which calls ResetFir on the UI
                // thread.
                Operation.DevDataOpr.Inst.ReadFIR(dr, CurMess, dr["guid"] as string);
            }
            return;
        }

        /// <summary>
        /// 新增Fir
        /// </summary>
        private void ctrlFir_CreateButtonClick(Control.NewFirControl obj)
        {
            // At the right end, the view stays there; otherwise it moves 40 units to the right.
            if (svMain.ScrollableWidth == svMain.HorizontalOffset)
            {
                svMain.ScrollToRightEnd();
            }
            else
            {
                svMain.ScrollToHorizontalOffset(svMain.HorizontalOffset + 40);
            }
            // The filter designed goes to the channel of the editor's FIR, and is drawn.
            if (CurRow == null)
                return;
            // The row at the editor's position in NewFirList receives the design. The row's "rate"
            // text must parse as a double.
            Control.LeftFirControl left = LeftFirList[NewFirList.IndexOf(obj)];
            left.Coef = obj.Design(double.Parse(CurRow["rate"].ToString()));
            left.NrOfTaps = left.Coef.Length;
            left.Store();
            ResetButton();
        }

        internal FrmNewFIR frm;
        private System.Windows.Controls.ScrollViewer svMain;
        private Control.MyFIRPannel myFIR;
        private MyGrid myGrid;
        private System.Windows.Controls.RowDefinition rowFIR;
        private WpfApp.Control.LeftFirControl leftFir0;
        private WpfApp.Control.LeftFirControl leftFir1;
        private WpfApp.Control.LeftFirControl leftFir2;
        private WpfApp.Control.LeftFirControl leftFir3;
        private WpfApp.Control.LeftFirControl leftFir4;
        private WpfApp.Control.LeftFirControl leftFir5;
        private WpfApp.Control.LeftFirControl leftFir6;
        private WpfApp.Control.LeftFirControl leftFir7;
        private WpfApp.Control.NewFirControl ctrlFir0;
        private WpfApp.Control.NewFirControl ctrlFir1;
        private WpfApp.Control.NewFirControl ctrlFir2;
        private WpfApp.Control.NewFirControl ctrlFir3;
        private WpfApp.Control.NewFirControl ctrlFir4;
        private WpfApp.Control.NewFirControl ctrlFir5;
        private WpfApp.Control.NewFirControl ctrlFir6;
        private WpfApp.Control.NewFirControl ctrlFir7;
        public WpfApp.Control.SelectableButton btn72dB;
        public WpfApp.Control.SelectableButton btnDesign;
        public WpfApp.Control.SelectableButton btn144dB;
        public WpfApp.Control.SelectableButton btnMagnitude;
        public WpfApp.Control.SelectableButton btnPhase;
        private WpfApp.Control.SelectableButton btnShowCh1;
        private WpfApp.Control.SelectableButton btnShowCh2;
        private WpfApp.Control.SelectableButton btnShowCh3;
        private WpfApp.Control.SelectableButton btnShowCh4;
        private WpfApp.Control.SelectableButton btnShowCh5;
        private WpfApp.Control.SelectableButton btnShowCh6;
        private WpfApp.Control.SelectableButton btnShowCh7;
        private WpfApp.Control.SelectableButton btnShowCh8;
        private WpfApp.Control.MyBothScrollViewer msvBtn;

        /// <summary>
        /// Wraps IsMaxProperty, which defaults to false.
        /// </summary>
        public bool IsMax
        {
            get { return (bool)GetValue(IsMaxProperty); }
            set { SetValue(IsMaxProperty, value); }
        }

        private void btndB_Click(object sender, RoutedEventArgs e)
        {
            // The range clicked is the one drawn (the click selects its button only afterwards).
            btn72dB.IsChecked = sender == btn72dB;
            // Exactly one of the two ranges is checked afterwards, even when the same button is
            // clicked again.
            btn144dB.IsChecked = sender == btn144dB;
            SetMaxMinGain();
        }

        private void SetMaxMinGain()
        {
            // Redraws first, then saves the new range state.
            RedrawLine();
            SetRecord();
        }

        public event Action MaxClick;

        public event Action MinClick;

        private void btnDesign_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked is not equal to false, so it still draws. Only an unchecked or
            // disabled Design button skips drawing.
            if (btnDesign.IsChecked == false || btnDesign.IsEnabled == false)
                return;

            RedrawLine();
            SetRecord();
        }

        private void btnMagnitude_Click(object sender, RoutedEventArgs e)
        {
            CopyStatus(this);
        }
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            CopyStatus(this);
        }
        /// <summary>Draws the response of each channel's FIR, over 72 dB or 144 dB.</summary>
        private void RedrawLine()
        {
            // Clearing first stops rows whose Coef became null from being drawn. Rows that share a
            // FIRID overwrite one another.
            myFIR.FirList.Clear();
            foreach (var item in LeftFirList)
            {
                if (item.Coef != null)
                    myFIR.FirList[item.FIRID] = item.Coef;
            }
            // For example, with 144 dB checked the floor is -144; otherwise it is -72.
            myFIR.MinGain = btn144dB.IsChecked == true ? -144 : -72;
            // Without a current row, myFIR keeps its previous sample rate.
            if (CurRow != null)
                myFIR.SampleRate = double.Parse(CurRow["rate"].ToString());
            myFIR.Redraw();
        }

        /// <summary>
        /// 前端Magnitude，Phase状态同步
        /// </summary>
        /// <param name="frmSource"></param>
        public void CopyStatus(FrmNewFIR frmSource)
        {
            // Copies only the two checked states from frmSource; other buttons are left alone.
            btnMagnitude.IsChecked = frmSource.btnMagnitude.IsChecked;
            btnPhase.IsChecked = frmSource.btnPhase.IsChecked;
        }

        private void btnShowCh_IsVisibleChanged(object sender, RoutedEventArgs e)
        {

        }
        private void firControlList_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            
        }
        #endregion
    }
}
