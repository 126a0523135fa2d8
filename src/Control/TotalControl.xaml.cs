/*
 * A strip of channel function buttons whose code behind sets mute state in the current device's
 * data and sends it. The constructor takes the buttons from the root panel's children by position.
 * A mute, from btnMute_Click or Mute, goes through UpdateGainValue. That method rewrites this
 * control's current ChannelType row and input rows 0 and 1, then adds the parameter to
 * CurMess.CommandParam around a CSysMess.WriteRealTime call. The static UpdateGainValue does the
 * per-row work: it sets the mute flag and writes either zeros or the saved gains into the G
 * columns.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// TotalControl.xaml ̌R[hRebB
    /// </summary>
    public partial class TotalControl : UserControl
    {
        SelectableButton _btnLimit;
        SelectableButton btnLimit
        {
            get { return _btnLimit; }
        }
        SelectableButton _btnExtend;
        SelectableButton btnExtend
        {
            get { return _btnExtend; }
        }
        SelectableButton _btnCompress;
        SelectableButton btnCompress
        {
            get { return _btnCompress; }
        }
        SelectableButton _btnAFC;
        SelectableButton btnAFC
        {
            get { return _btnAFC; }
        }
        SelectableButton _btnNG;
        SelectableButton btnNG
        {
            get { return _btnNG; }
        }
        SelectableButton _btnDelay;
        SelectableButton btnDelay
        {
            get { return _btnDelay; }
        }
        SelectableButton _btnInPhase;
        SelectableButton btnInPhase
        {
            get { return _btnInPhase; }
        }
        SelectableButton _btnOutPhase;
        SelectableButton btnOutPhase
        {
            get { return _btnOutPhase; }
        }
        SelectableButton _btnEQ;
        SelectableButton btnEQ
        {
            get { return _btnEQ; }
        }
        SelectableButton _btnMute;
        public SelectableButton btnMute
        {
            get { return _btnMute; }
        }

        public TotalControl()
        {
            InitializeComponent();
            // The view's buttons, in its order: Limit, Extend, Compress, AFC, NG, Delay, In Phase, Out Phase, EQ, Link, Mute.
            UIElementCollection b = ((Panel)Content).Children;
            // The casts depend on child order. Index 9 holds the Link button, which gets no field,
            // and Mute sits at 10. Inserting a child shifts every index, and a child that is not a
            // SelectableButton at one of these positions throws InvalidCastException.
            _btnLimit = (SelectableButton)b[0]; _btnExtend = (SelectableButton)b[1]; _btnCompress = (SelectableButton)b[2]; _btnAFC = (SelectableButton)b[3]; _btnNG = (SelectableButton)b[4];
            _btnDelay = (SelectableButton)b[5]; _btnInPhase = (SelectableButton)b[6]; _btnOutPhase = (SelectableButton)b[7]; _btnEQ = (SelectableButton)b[8]; _btnMute = (SelectableButton)b[10];
        }

        private void CSysMess_CurLanguageChanged()
        {
        }

        private void CSysMess_CurDeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }
        private bool GetIsLock()
        {
            return true;
        }

        public void UpdateButton(DevMess dm)
        {
        }

        private DevMess CurMess
        {
            get
            {
                // This is read anew on each access, so every use in UpdateGainValue goes back to
                // CSysMess.CurDeviceMess.
                return CSysMess.CurDeviceMess;
            }
        }

        private Dictionary<string, string> ChannelMap
        {
            get { return null; }
        }

        #region Dependency Property
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }

            set { SetValue(ChannelTypeProperty, value); }
        }

        /// <summary>
        /// The default is "Out". The static UpdateGainValue acts only on "In" or "Out", so any
        /// other value leaves the current row unchanged while the two input rows are still updated
        /// and written.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType",
           typeof(string), typeof(TotalControl), "Out");

        #endregion
        #region Key Event
        private void btnLimit_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnCompress_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnAFC_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnNG_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnDelay_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region æŽæ
        private void btnEQ_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion æŽæ
        public void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // This sends 1 (mute) when the button is selected and 0 (unmute) otherwise.
            UpdateGainValue("Mute", btnMute.IsSelected ? (byte)1 : (byte)0);

        }

        public void Mute(byte mute, bool update)
        {
            // Callers apply a mute value directly, down the same path as the button: 1 mutes and
            // any other byte unmutes.
            UpdateGainValue("Mute", mute);
        }

        #region ¡ÍGainÌXV

        private void UpdateGainValue(string param, byte val)
        {
            // The value goes first to the current row of this control's ChannelType, then to input
            // rows 0 and 1 of the current device, so a mute reaches both inputs whatever channel
            // the strip shows.
            DataRow currow = CurMess.DM.GetCurrentRow(ChannelType);
            UpdateGainValue(currow, ChannelType, param, val);
            DataRow channeldevel = CurMess.CurDevFuc.DataRow;
            DataRow currowLeft = CurMess.CurDevFuc.DM.GetCurrentRow("In", 0);
            DataRow currowRight = CurMess.CurDevFuc.DM.GetCurrentRow("In", 1);
            UpdateGainValue(currowLeft, "In", param, val);
            UpdateGainValue(currowRight, "In", param, val);
            // The parameter sits in CommandParam only while WriteRealTime runs, and removing it
            // afterwards keeps it out of later writes. If WriteRealTime throws, the Remove is
            // skipped.
            CurMess.CommandParam.Add(param, val);
            CSysMess.WriteRealTime(CurMess);
            CurMess.CommandParam.Remove(param);
        }

        public static void UpdateGainValue(DataRow currow, string chantype, string param, byte val)
        {
            // Only the "Mute" parameter is handled; any other parameter or channel type leaves the
            // row as it is.
            byte[] buf = null;
            switch (chantype)
            {
                case "In":
                    if (param == "Mute")
                    {
                        // val 1 mutes and any other byte unmutes. Muting clears the buffer that
                        // ByteArrayClone returns for GainIn, and unmuting takes LastGainIn. For
                        // example, muting with GainIn [10,20,30] sets G1..G3 to 0 and GainIn to
                        // [0,0,0]. Unmuting with LastGainIn [10,20,30] sets G1=10, G2=20, G3=30.
                        currow["MuteIn"] = val == 1 ? true : false;
                        var MuteIn = val == 1 ? true : false;
                        if (MuteIn)
                        {
                            buf = ((byte[])currow["GainIn"]).ByteArrayClone();
                            Array.Clear(buf, 0, buf.Length);
                        }
                        else
                        {
                            buf = (byte[])currow["LastGainIn"];
                        }
                        // Column names follow the buffer length, from G1 to Gn. Each of those
                        // columns must exist in the row's table, or the DataRow indexer throws
                        // ArgumentException.
                        for (int i = 0; i < buf.Length; i++)
                        {
                            if (MuteIn)
                            {
                                currow[$"G{i + 1}"] = buf[i];
                            }
                            else
                            {
                                currow[$"G{i + 1}"] = buf[i];
                            }
                        }
                        currow["GainIn"] = buf;
                    }
                    break;
                case "Out":
                    if (param == "Mute")
                    {
                        // This takes the same steps as the input case, using MuteOut, GainOut and
                        // LastGainOut.
                        currow["MuteOut"] = val == 1 ? true : false;
                        var MuteOut = val == 1 ? true : false;
                        if (MuteOut)
                        {
                            buf = ((byte[])currow["GainOut"]).ByteArrayClone();
                            Array.Clear(buf, 0, buf.Length);
                        }
                        else
                        {
                            buf = (byte[])currow["LastGainOut"];
                        }
                        for (int i = 0; i < buf.Length; i++)
                        {
                            if (MuteOut)
                            {
                                currow[$"G{i + 1}"] = buf[i];
                            }
                            else
                            {
                                currow[$"G{i + 1}"] = buf[i];
                            }
                        }
                        currow["GainOut"] = buf;
                    }
                    break;
            }
        }
        #endregion ¡ÍGainÌXV
        #region Šêš¬è±Èî±ü
        private void btnLink_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion Šêš¬è±Èî±ü
        private void btnExtend_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
