/*
 * A delay page for sixteen input channels of the current device. Each channel has a slider for its
 * delay, a mute button and a refresh button, and the page adds mute-all, refresh-all and ms/cm/ft
 * unit buttons. A slider change is converted into all three units and sent through DevCommand, to
 * the one channel or, when channel linking is on, across the linked channels, and each reply is
 * shown back through ShowDelay. ShowDelay and ResetSlider keep the last shown delay and bypass in
 * defTime and defBypass, which the refresh and mute-all handlers send back, while showingDelay
 * stops values read from the device from being sent again. When the device changes,
 * OnDeviceChanged reads every channel's delay on a worker task and shows each on the UI thread;
 * the unit buttons only change how the sliders show their values and send nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AppControl;
using AppHelper;
using DevOperate;
using static DevOperate.DevCommand;
using WpfApp.Control;
using WpfApp.Control.sysDefine;

namespace WpfApp.Form
{
    /// <summary>
    /// Interaction logic for FrmDelay.xaml
    /// </summary>
    public partial class FrmDelay : FrmBase
    {
        /// <summary>
        /// Registered through ControlExtend.RegisterProperty with SystemConst.LINKED_TYPE as its
        /// last argument; ChannelType below reads and writes it.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof (string), typeof (FrmDelay),
            SystemConst.LINKED_TYPE);

        /// <summary>
        /// Registered the same way with null as its last argument; SliderBrush below is its
        /// wrapper.
        /// </summary>
        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty("SliderBrush", typeof (Brush), typeof (FrmDelay), null);

        public event Action<FrmDelay> PopWindow;

        /// <summary>
        /// These read-only properties return the element fields with the leading underscore
        /// (_myGrid, _sliderChn0 and the rest), so the code below uses the plain names; none of
        /// them can be set here.
        /// </summary>
        private MyGrid myGrid
        {
            get { return _myGrid; }
        }

        private Grid grd
        {
            get { return _grd; }
        }

        private Grid grdDelay
        {
            get { return _grdDelay; }
        }

        private MyBothScrollViewer msvDelay
        {
            get { return _msvDelay; }
        }

        private TextSlider sliderChn0
        {
            get { return _sliderChn0; }
        }

        private TextSlider sliderChn1
        {
            get { return _sliderChn1; }
        }

        private TextSlider sliderChn2
        {
            get { return _sliderChn2; }
        }

        private TextSlider sliderChn3
        {
            get { return _sliderChn3; }
        }

        private TextSlider sliderChn4
        {
            get { return _sliderChn4; }
        }

        private TextSlider sliderChn5
        {
            get { return _sliderChn5; }
        }

        private TextSlider sliderChn6
        {
            get { return _sliderChn6; }
        }

        private TextSlider sliderChn7
        {
            get { return _sliderChn7; }
        }

        private TextSlider sliderChn8
        {
            get { return _sliderChn8; }
        }

        private TextSlider sliderChn9
        {
            get { return _sliderChn9; }
        }

        private TextSlider sliderChn10
        {
            get { return _sliderChn10; }
        }

        private TextSlider sliderChn11
        {
            get { return _sliderChn11; }
        }

        private TextSlider sliderChn12
        {
            get { return _sliderChn12; }
        }

        private TextSlider sliderChn13
        {
            get { return _sliderChn13; }
        }

        private TextSlider sliderChn14
        {
            get { return _sliderChn14; }
        }

        private TextSlider sliderChn15
        {
            get { return _sliderChn15; }
        }

        private SelectableButton btnMs
        {
            get { return _btnMs; }
        }

        private SelectableButton btnCm
        {
            get { return _btnCm; }
        }

        private SelectableButton btnFt
        {
            get { return _btnFt; }
        }

        private SelectableButton btnMuteChn0
        {
            get { return _btnMuteChn0; }
        }

        private SelectableButton btnMuteChn1
        {
            get { return _btnMuteChn1; }
        }

        private SelectableButton btnMuteChn2
        {
            get { return _btnMuteChn2; }
        }

        private SelectableButton btnMuteChn3
        {
            get { return _btnMuteChn3; }
        }

        private SelectableButton btnMuteChn4
        {
            get { return _btnMuteChn4; }
        }

        private SelectableButton btnMuteChn5
        {
            get { return _btnMuteChn5; }
        }

        private SelectableButton btnMuteChn6
        {
            get { return _btnMuteChn6; }
        }

        private SelectableButton btnMuteChn7
        {
            get { return _btnMuteChn7; }
        }

        private SelectableButton btnMuteChn8
        {
            get { return _btnMuteChn8; }
        }

        private SelectableButton btnMuteChn9
        {
            get { return _btnMuteChn9; }
        }

        private SelectableButton btnMuteChn10
        {
            get { return _btnMuteChn10; }
        }

        private SelectableButton btnMuteChn11
        {
            get { return _btnMuteChn11; }
        }

        private SelectableButton btnMuteChn12
        {
            get { return _btnMuteChn12; }
        }

        private SelectableButton btnMuteChn13
        {
            get { return _btnMuteChn13; }
        }

        private SelectableButton btnMuteChn14
        {
            get { return _btnMuteChn14; }
        }

        private SelectableButton btnMuteChn15
        {
            get { return _btnMuteChn15; }
        }

        private SelectableButton btnMuteAll
        {
            get { return _btnMuteAll; }
        }

        private SelectableButton btnRefreshChn0
        {
            get { return _btnRefreshChn0; }
        }

        private SelectableButton btnRefreshChn1
        {
            get { return _btnRefreshChn1; }
        }

        private SelectableButton btnRefreshChn2
        {
            get { return _btnRefreshChn2; }
        }

        private SelectableButton btnRefreshChn3
        {
            get { return _btnRefreshChn3; }
        }

        private SelectableButton btnRefreshChn4
        {
            get { return _btnRefreshChn4; }
        }

        private SelectableButton btnRefreshChn5
        {
            get { return _btnRefreshChn5; }
        }

        private SelectableButton btnRefreshChn6
        {
            get { return _btnRefreshChn6; }
        }

        private SelectableButton btnRefreshChn7
        {
            get { return _btnRefreshChn7; }
        }

        private SelectableButton btnRefreshChn8
        {
            get { return _btnRefreshChn8; }
        }

        private SelectableButton btnRefreshChn9
        {
            get { return _btnRefreshChn9; }
        }

        private SelectableButton btnRefreshChn10
        {
            get { return _btnRefreshChn10; }
        }

        private SelectableButton btnRefreshChn11
        {
            get { return _btnRefreshChn11; }
        }

        private SelectableButton btnRefreshChn12
        {
            get { return _btnRefreshChn12; }
        }

        private SelectableButton btnRefreshChn13
        {
            get { return _btnRefreshChn13; }
        }

        private SelectableButton btnRefreshChn14
        {
            get { return _btnRefreshChn14; }
        }

        private SelectableButton btnRefreshChn15
        {
            get { return _btnRefreshChn15; }
        }

        private SelectableButton btnRefreshAll
        {
            get { return _btnRefreshAll; }
        }

        /// <summary>
        /// Reads and writes ChannelTypeProperty, so a value given here and one given by a binding
        /// or style are the same stored value.
        /// </summary>
        public string ChannelType
        {
            get { return (string) GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }

        public Brush SliderBrush
        {
            get { return (Brush) GetValue(SliderBrushProperty); }
            set { SetValue(SliderBrushProperty, value); }
        }

        public override void SetLanguage()
        {
            base.SetLanguage();
        }

        /// <summary>
        /// Hides the base IsMax: read through this type it always gives true, whatever was set,
        /// while setting still goes to the base; code that reads IsMax through an FrmBase reference
        /// sees the base value instead.
        /// </summary>
        public new bool IsMax
        {
            get { return true; }
            set { base.IsMax = value; }
        }

        /// <summary>
        /// Bypass of the delay last shown by ShowDelay or ResetSlider; refresh (answered false) and
        /// mute all send it back. It is one value for the whole page, not one per channel, so it
        /// holds whichever channel was shown last.
        /// </summary>
        private byte defBypass;
        /// <summary>
        /// Delay last shown: ms when set by ShowDelay, but the unit given to ResetSlider when set
        /// there. Zero makes both refresh handlers do nothing; ResetSlider clears it when a channel
        /// reports "0".
        /// </summary>
        private float defTime;
        /// <summary>
        /// Sliders in channel order, so index i is channel i; ShowInUnit walks it and ResetSlider
        /// indexes it with the grid's current column minus one.
        /// </summary>
        private List<TextSlider> txtsliderList = new List<TextSlider>();
        /// <summary>
        /// The same sliders keyed by the channel number as text, "0" to "15"; OnDeviceChanged walks
        /// it and SliderOf looks channels up in it.
        /// </summary>
        private Dictionary<string, TextSlider> txtsliderMap = new Dictionary<string, TextSlider>();
        /// <summary>
        /// The sixteen channel mute buttons followed by mute all, seventeen entries.
        /// </summary>
        private List<SelectableButton> btnList = new List<SelectableButton>();
        /// <summary>
        /// Refresh buttons keyed by channel number text, the same keys as txtsliderMap.
        /// </summary>
        private Dictionary<string, SelectableButton> btnRefreshMap = new Dictionary<string, SelectableButton>();
        /// <summary>
        /// Refresh buttons in channel order, index i being channel i.
        /// </summary>
        private List<SelectableButton> btnRefreshList = new List<SelectableButton>();
        /// <summary>
        /// Channel mute buttons keyed by their names, mute all not included; ShowDelay finds a
        /// slider's button here from the first part of its Tag.
        /// </summary>
        private Dictionary<string, SelectableButton> btnMap = new Dictionary<string, SelectableButton>();

        /// <summary>Set while the sliders show what the device holds, so that their change is not sent back.</summary>
        private bool showingDelay;

        /// <summary>The channels (their mute buttons' first Tag part) whose delay this page has muted, with the bypass each had before.</summary>
        private readonly Dictionary<string, byte> mutedChannels = new Dictionary<string, byte>();

        /// <summary>
        /// Sets up the unit buttons from configuration, fills the slider and button collections,
        /// then shows the current device's delays; the collections must be filled before that last
        /// step.
        /// </summary>
        public FrmDelay()
        {
            InitializeComponent();
            // The delayUnit entries enable unit buttons and the first entry is the one selected:
            // for "cm,ms", ms and cm are enabled, ft is disabled and cm is selected. A first entry
            // that is none of the three leaves no button selected, and Unit then falls back to ms.
            var delayUnitList = SystemConst.ConfigList("delayUnit");
            // An empty list has no first entry to select, so construction stops with an exception.
            if (delayUnitList.Count == 0)
            {
                throw new Exception("配置文件配置错误：delayUnit=ms,cm,ft 不正确");
            }
            // Units missing from the configuration stay disabled, so their click handlers cannot
            // be reached through the buttons.
            btnMs.IsEnabled = delayUnitList.Contains("ms");
            btnCm.IsEnabled = delayUnitList.Contains("cm");
            btnFt.IsEnabled = delayUnitList.Contains("ft");
            btnMs.IsSelected = delayUnitList[0] == "ms";
            btnCm.IsSelected = delayUnitList[0] == "cm";
            btnFt.IsSelected = delayUnitList[0] == "ft";
            // The order added here is the channel order other code relies on: txtsliderList[i]
            // must be channel i, or ResetSlider checks the wrong slider for a grid column.
            txtsliderList.Add(sliderChn0);
            txtsliderList.Add(sliderChn1);
            txtsliderList.Add(sliderChn2);
            txtsliderList.Add(sliderChn3);
            txtsliderList.Add(sliderChn4);
            txtsliderList.Add(sliderChn5);
            txtsliderList.Add(sliderChn6);
            txtsliderList.Add(sliderChn7);
            txtsliderList.Add(sliderChn8);
            txtsliderList.Add(sliderChn9);
            txtsliderList.Add(sliderChn10);
            txtsliderList.Add(sliderChn11);
            txtsliderList.Add(sliderChn12);
            txtsliderList.Add(sliderChn13);
            txtsliderList.Add(sliderChn14);
            txtsliderList.Add(sliderChn15);

            // Keys are channel numbers as text, which is what SliderOf makes from an int and what
            // OnDeviceChanged parses back into the input channel to read.
            txtsliderMap.Add("0", sliderChn0);
            txtsliderMap.Add("1", sliderChn1);
            txtsliderMap.Add("2", sliderChn2);
            txtsliderMap.Add("3", sliderChn3);
            txtsliderMap.Add("4", sliderChn4);
            txtsliderMap.Add("5", sliderChn5);
            txtsliderMap.Add("6", sliderChn6);
            txtsliderMap.Add("7", sliderChn7);
            txtsliderMap.Add("8", sliderChn8);
            txtsliderMap.Add("9", sliderChn9);
            txtsliderMap.Add("10", sliderChn10);
            txtsliderMap.Add("11", sliderChn11);
            txtsliderMap.Add("12", sliderChn12);
            txtsliderMap.Add("13", sliderChn13);
            txtsliderMap.Add("14", sliderChn14);
            txtsliderMap.Add("15", sliderChn15);

            // Mute all is added last, after the sixteen channel buttons.
            btnList.Add(btnMuteChn0);
            btnList.Add(btnMuteChn1);
            btnList.Add(btnMuteChn2);
            btnList.Add(btnMuteChn3);
            btnList.Add(btnMuteChn4);
            btnList.Add(btnMuteChn5);
            btnList.Add(btnMuteChn6);
            btnList.Add(btnMuteChn7);
            btnList.Add(btnMuteChn8);
            btnList.Add(btnMuteChn9);
            btnList.Add(btnMuteChn10);
            btnList.Add(btnMuteChn11);
            btnList.Add(btnMuteChn12);
            btnList.Add(btnMuteChn13);
            btnList.Add(btnMuteChn14);
            btnList.Add(btnMuteChn15);
            btnList.Add(btnMuteAll);

            // Refresh buttons for channels 0 to 15, in order; the refresh-all button is not in
            // this list.
            btnRefreshList.Add(btnRefreshChn0);
            btnRefreshList.Add(btnRefreshChn1);
            btnRefreshList.Add(btnRefreshChn2);
            btnRefreshList.Add(btnRefreshChn3);
            btnRefreshList.Add(btnRefreshChn4);
            btnRefreshList.Add(btnRefreshChn5);
            btnRefreshList.Add(btnRefreshChn6);
            btnRefreshList.Add(btnRefreshChn7);
            btnRefreshList.Add(btnRefreshChn8);
            btnRefreshList.Add(btnRefreshChn9);
            btnRefreshList.Add(btnRefreshChn10);
            btnRefreshList.Add(btnRefreshChn11);
            btnRefreshList.Add(btnRefreshChn12);
            btnRefreshList.Add(btnRefreshChn13);
            btnRefreshList.Add(btnRefreshChn14);
            btnRefreshList.Add(btnRefreshChn15);

            // Same text keys as the slider map, so a channel number finds both its slider and its
            // refresh button.
            btnRefreshMap.Add("0", btnRefreshChn0);
            btnRefreshMap.Add("1", btnRefreshChn1);
            btnRefreshMap.Add("2", btnRefreshChn2);
            btnRefreshMap.Add("3", btnRefreshChn3);
            btnRefreshMap.Add("4", btnRefreshChn4);
            btnRefreshMap.Add("5", btnRefreshChn5);
            btnRefreshMap.Add("6", btnRefreshChn6);
            btnRefreshMap.Add("7", btnRefreshChn7);
            btnRefreshMap.Add("8", btnRefreshChn8);
            btnRefreshMap.Add("9", btnRefreshChn9);
            btnRefreshMap.Add("10", btnRefreshChn10);
            btnRefreshMap.Add("11", btnRefreshChn11);
            btnRefreshMap.Add("12", btnRefreshChn12);
            btnRefreshMap.Add("13", btnRefreshChn13);
            btnRefreshMap.Add("14", btnRefreshChn14);
            btnRefreshMap.Add("15", btnRefreshChn15);

            // Keys are the element names; ShowDelay builds them as "btnMuteChn" plus the first Tag
            // part of a slider.
            btnMap.Add("btnMuteChn0", btnMuteChn0);
            btnMap.Add("btnMuteChn1", btnMuteChn1);
            btnMap.Add("btnMuteChn2", btnMuteChn2);
            btnMap.Add("btnMuteChn3", btnMuteChn3);
            btnMap.Add("btnMuteChn4", btnMuteChn4);
            btnMap.Add("btnMuteChn5", btnMuteChn5);
            btnMap.Add("btnMuteChn6", btnMuteChn6);
            btnMap.Add("btnMuteChn7", btnMuteChn7);
            btnMap.Add("btnMuteChn8", btnMuteChn8);
            btnMap.Add("btnMuteChn9", btnMuteChn9);
            btnMap.Add("btnMuteChn10", btnMuteChn10);
            btnMap.Add("btnMuteChn11", btnMuteChn11);
            btnMap.Add("btnMuteChn12", btnMuteChn12);
            btnMap.Add("btnMuteChn13", btnMuteChn13);
            btnMap.Add("btnMuteChn14", btnMuteChn14);
            btnMap.Add("btnMuteChn15", btnMuteChn15);
            // A mute button shows its channel's bypass as the device holds it (ShowDelay), not that it was pressed.
            foreach (SelectableButton button in btnMap.Values)
                button.ClickToSelect = false;

            sliderChn0.initComplete();
            // Runs last, once btnMap is filled, because ShowDelay looks buttons up there; with no
            // current message it passes null and OnDeviceChanged returns at once.
            OnDeviceChanged(CurMess?.Key, CurRow, CurMess);
        }

        /// <summary>
        /// The first selected unit button in the order ms, cm, ft wins, and with none selected the
        /// result is ms. ShowDelay and ShowInUnit read it, and ShowInUnit relies on it still naming
        /// the old unit while it runs.
        /// </summary>
        public string Unit
        {
            get
            {
                if (btnMs.IsSelected)
                {
                    return "ms";
                }
                if (btnCm.IsSelected)
                {
                    return "cm";
                }
                if (btnFt.IsSelected)
                {
                    return "ft";
                }
                return "ms";
            }
        }

        /// <summary>
        /// Sends a slider's new delay to the device and shows the replies. The Tag must hold three
        /// comma-separated byte values: for "3,1,1", ch1 is 3 and ch2 and ch3 are 1.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Writing the same value back, or showing what the device holds, would otherwise send
            // another command.
            if (e.NewValue == e.OldValue || showingDelay)
            {
                return;
            }
            // The as cast gives null for a sender that is not a TextSlider, and reading its Tag
            // below then throws.
            TextSlider slider = sender as TextSlider;
            string channel = slider.Tag.ToString();
            // byte.Parse throws if the Tag has fewer than three parts or a part outside 0 to 255,
            // and then nothing is sent.
            string[] myarr = channel.Split(',');
            byte ch1 = byte.Parse(myarr[0]);
            byte ch2 = byte.Parse(myarr[1]);
            byte ch3 = byte.Parse(myarr[2]);
            // All three units are sent as text with two decimals. The selected unit's value is
            // sent as it is and the others are converted from it; in cm and ft mode the third unit
            // comes from the already rounded ms text. In ms mode a value of 12.5 goes out as ms
            // "12.50", with cm and ft from MsToCm and MsToFt of 12.5.
            string ms = "";
            string cm = "";
            string ft = "";
            if (btnMs.IsSelected)
            {
                cm = MsToCm(slider.Value).ToString("f2");
                ft = MsToFt(slider.Value).ToString("f2");
                ms = slider.Value.ToString("f2");
            }
            else if (btnCm.IsSelected)
            {
                ms = CmToMs(slider.Value).ToString("f2");
                cm = slider.Value.ToString("f2");
                ft = MsToFt(Convert.ToDouble(ms)).ToString("f2");
            }
            else if (btnFt.IsSelected)
            {
                ms = FtToMs(slider.Value).ToString("f2");
                cm = MsToCm(Convert.ToDouble(ms)).ToString("f2");
                ft = slider.Value.ToString("f2");
            }
            // Linking decides where the delay goes; without it only this channel is set.
            if (SystemConst.ControlLinkMode.IsLinked)
            {
                switch (SystemConst.ControlLinkMode.LinkType)
                {
                    // IN_TO_OUT sends the same single SetDelay as the unlinked case, and the reply
                    // updates this slider.
                    case LinkConst.IN_TO_OUT:
                        DevCommand.SetDelay(ch1, ch2, ch3, ms, cm, ft,
                            status =>
                            {
                                // The reply is passed to the UI thread with Dispatcher.Invoke
                                // before ShowDelay touches the slider, its button and the page
                                // defaults.
                                Dispatcher.Invoke(new Action<DelayStatus>(s =>
                                {
                                    ShowDelay(slider, s.Ms, s.Bypass);
                                }), status);
                            });
                        break;
                    case LinkConst.OUT_TO_IN:
                        // Without output rows linked to ch1, nothing is sent at all and the slider
                        // keeps the value the user chose.
                        DataRow[] drLinkedOutList = ListLinked.Distinct(ch1, ListLinked.outLinkedList);
                        if (drLinkedOutList.Length == 0)
                        {
                            return;
                        }
                        // InitMiddleDelay fills InMiddleData with the link entries.
                        // AtomicCallback.SetCount gets their count and, as its action, the
                        // SetInSignalDelay call for ch1 whose reply updates this slider; each
                        // SetDelayValue reply below calls IncrementAndCall on it.
                        var delayResema = new DelayResema();
                        delayResema.InitMiddleDelay();
                        AtomicCallback callback = AtomicCallback.SetCount(delayResema.InMiddleData.Count, () =>
                        {
                            DevCommand.SetInSignalDelay(ch1, delayResema.InMiddleData, ms, cm, ft, status =>
                            {
                                Dispatcher.Invoke(new Action<DelayStatus>(s =>
                                {
                                    ShowDelay(slider, s.Ms, s.Bypass);
                                }), status);
                            });
                        });
                        // Each entry's output channel gets the ms text parsed to a float. Its
                        // reply is counted before it is shown, and it is shown through SliderOf,
                        // which finds no slider for an entry whose OutType is not AppConst.Input,
                        // so ShowDelay changes nothing then.
                        foreach (BaseLinkData baseLinkData in delayResema.InMiddleData)
                        {
                            // The count is advanced on the reply's own thread, while the display
                            // step waits for the UI thread.
                            DevCommand.SetDelayValue(baseLinkData.OutCh, baseLinkData.OutType, GlobalClass.GetFloatFromStr(ms), mess =>
                            {
                                callback.IncrementAndCall();
                                Dispatcher.Invoke(new Action<DevMess>(m =>
                                {
                                    ParamsDefine delayVal = (ParamsDefine) m.Result;
                                    ShowDelay(SliderOf(baseLinkData.OutCh, baseLinkData.OutType), delayVal.Ms, delayVal.Bypass);
                                }), mess);
                            });
                        }
                        break;
                    // Both an input and an output link row for ch1 must exist, otherwise nothing
                    // is sent.
                    case LinkConst.IN_OUT_TO_IN_OUT:
                        DataRow[] drInList = ListLinked.Distinct(ch1, ListLinked.inLinkedList);
                        if (drInList.Length == 0)
                        {
                            return;
                        }
                        DataRow[] drOutList = ListLinked.Distinct(ch1, ListLinked.outLinkedList);
                        if (drOutList.Length == 0)
                        {
                            return;
                        }
                        // Built and counted the same way as in OUT_TO_IN.
                        var delay = new DelayResema();
                        delay.InitMiddleDelay();
                        AtomicCallback inOutCallback = AtomicCallback.SetCount(delay.InMiddleData.Count, () =>
                        {
                            DevCommand.SetInSignalDelay(ch1, delay.InMiddleData, ms, cm, ft, status =>
                            {
                                Dispatcher.Invoke(new Action<DelayStatus>(s =>
                                {
                                    ShowDelay(slider, s.Ms, s.Bypass);
                                }), status);
                            });
                        });
                        // Same as OUT_TO_IN, but each entry's input channel and type receive the
                        // delay; an input entry that has a slider on this page is updated from its
                        // reply.
                        foreach (BaseLinkData baseLinkData in delay.InMiddleData)
                        {
                            DevCommand.SetDelayValue(baseLinkData.InCh, baseLinkData.InType, GlobalClass.GetFloatFromStr(ms), mess =>
                            {
                                inOutCallback.IncrementAndCall();
                                Dispatcher.Invoke(new Action<DevMess>(m =>
                                {
                                    ParamsDefine delayVal = (ParamsDefine) m.Result;
                                    ShowDelay(SliderOf(baseLinkData.InCh, baseLinkData.InType), delayVal.Ms, delayVal.Bypass);
                                }), mess);
                            });
                        }
                        break;
                }
            }
            else
            {
                // Unlinked: one SetDelay for the three parsed channel parts, with the reply shown
                // on this slider.
                DevCommand.SetDelay(ch1, ch2, ch3, ms, cm, ft,
                    status =>
                    {
                        Dispatcher.Invoke(new Action<DelayStatus>(s =>
                        {
                            ShowDelay(slider, s.Ms, s.Bypass);
                        }), status);
                    });
            }
        }

        /// <summary>
        /// Shows on slider (none: nothing) a delay the device holds, given in ms, in the selected
        /// unit, without sending it back, and its bypass on the slider's mute button; refresh and
        /// mute all restore from it (defTime, defBypass).
        /// </summary>
        private void ShowDelay(TextSlider slider, string ms, byte bypass)
        {
            // SliderOf gives null for outputs and for channels without a slider here, and such
            // replies are dropped.
            if (slider == null)
            {
                return;
            }
            // The flag makes Slider_ValueChanged skip the change this assignment raises, so a
            // value read from the device is not sent back to it; it must be cleared right after,
            // or every later user change would be skipped too.
            showingDelay = true;
            // The device value is in ms and is converted to the unit shown: with ms selected a
            // held "20" shows 20, while with cm or ft it goes through MsToOther.
            slider.Value = MsToOther(GlobalClass.GetFloatFromStr(ms), Unit);
            showingDelay = false;
            // These page-wide defaults are overwritten on every call, so after a pass over all
            // channels they hold the last channel shown.
            defTime = GlobalClass.GetFloatFromStr(ms);
            defBypass = bypass;
            // The first Tag part names the mute button, and any non-zero bypass selects it; a
            // first part with no matching btnMuteChn key throws KeyNotFoundException.
            btnMap["btnMuteChn" + slider.Tag.ToString().Split(',')[0]].IsSelected = bypass != 0;
        }

        /// <summary>The slider of channel ch of type type; null when this page shows none (its sliders are the inputs).</summary>
        private TextSlider SliderOf(int ch, string type)
        {
            // Only inputs have sliders here; an input channel outside 0 to 15 has no key and also
            // gives null.
            TextSlider slider;
            return type == AppConst.Input && txtsliderMap.TryGetValue(ch.ToString(), out slider) ? slider : null;
        }

        /// <summary>
        /// The current device changed (guid, dr and mess are the new one; mess is null when there is
        /// none): each channel's delay is read from it and shown.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
            // Without a device message there is nothing to read, and the sliders keep what they
            // show.
            if (mess == null)
            {
                return;
            }
            // Reading runs on a worker task so ReadDelay does not hold the UI thread. Each result
            // is shown with Dispatcher.Invoke, which waits for ShowDelay to finish before the next
            // channel is read.
            Task.Run(() =>
            {
                foreach (var pair in txtsliderMap)
                {
                    // The map key parsed back to an int is the input channel whose delay is read
                    // from mess.
                    ParamsDefine held = DevCommand.ReadDelay(mess, DevCommand.ChannelKey(AppConst.Input, int.Parse(pair.Key)));
                    Dispatcher.Invoke(new Action(() => ShowDelay(pair.Value, held.Ms, held.Bypass)));
                }
            });
        }

        /// <summary>
        /// The first switch decides whether the update applies to this screen. The second applies
        /// it in the given unit. The unit defaults to ms.
        /// </summary>
        public void ResetSlider(DataRow dr, DevMess mess, string unit = "ms")
        {
            // The first switch only filters, and a return here drops the message. Names other than
            // the five handled pass through it and are then ignored by the second switch.
            switch (mess.Name)
            {
                case Params.Delay:
                    // For Delay, a linked page drops a message for the channel sliderChn0 is
                    // chained to.
                    if (dr != null && SystemConst.ControlLinkMode.IsLinked && (int) dr[AppHelper.AppConst.Channel] == sliderChn0.ChainNo)
                    {
                        return;
                    }
                    // CurrentCol counts the sliders from 1 (column 1 is txtsliderList[0]); column
                    // 0 skips this check, and a disabled slider in the current column drops the
                    // message.
                    if (myGrid.CurrentCol != 0 && !txtsliderList[myGrid.CurrentCol - 1].IsEnabled)
                    {
                        return;
                    }
                    break;
                case Params.InSignalDelay:
                    // For InSignalDelay, a linked page drops a message only when the row's channel
                    // differs from sliderChn0's chain and its channel type also differs from the
                    // link type.
                    if (dr != null && SystemConst.ControlLinkMode.IsLinked && (int) dr[AppConst.Channel] != sliderChn0.ChainNo && (string) dr[AppConst.ChannelType] != SystemConst.ControlLinkMode.LinkType)
                    {
                        return;
                    }
                    if (myGrid.CurrentCol != 0 && !txtsliderList[myGrid.CurrentCol - 1].IsEnabled)
                    {
                        return;
                    }
                    break;
                case Command.IN_CH_LINKED:
                case Command.OUT_CH_LINKED:
                case Command.IN_OUT_CH_LINKED:
                    // Link messages are applied only for sliderChn0's own chain number, or when no
                    // row comes with them.
                    if (dr != null && (int) dr[AppConst.Channel] != sliderChn0.ChainNo)
                    {
                        return;
                    }
                    break;
            }
            // Only sliderChn0 is updated here; the other sliders are left as they are.
            switch (mess.Name)
            {
                case Params.Delay:
                case Params.InSignalDelay:
                    // unit picks which result field is shown: Ms, Cm or Ft. Any other unit applies
                    // nothing and leaves the slider as it is.
                    switch (unit)
                    {
                        case "ms":
                            // The value is compared as text, so exactly "0" disables the slider
                            // and clears both page defaults, while "0.00" is taken as a value and
                            // shown.
                            ParamsDefine val = (ParamsDefine) mess.Result;
                            if (val != null)
                            {
                                if (val.Ms == "0")
                                {
                                    defBypass = 0;
                                    defTime = 0;
                                    sliderChn0.IsEnabled = false;
                                }
                                else
                                {
                                    sliderChn0.IsEnabled = true;
                                    // This assignment is not wrapped in showingDelay, so
                                    // Slider_ValueChanged does not skip the change it raises.
                                    sliderChn0.Value = GlobalClass.GetFloatFromStr(val.Ms);
                                    defTime = GlobalClass.GetFloatFromStr(val.Ms);
                                    defBypass = val.Bypass;
                                }
                            }
                            break;
                        case "cm":
                            ParamsDefine val1 = (ParamsDefine) mess.Result;
                            // An empty Cm leaves the slider and the defaults unchanged.
                            if (val1 != null && !string.IsNullOrEmpty(val1.Cm))
                            {
                                if (val1.Cm == "0")
                                {
                                    defBypass = 0;
                                    defTime = 0;
                                    sliderChn0.IsEnabled = false;
                                }
                                else
                                {
                                    sliderChn0.IsEnabled = true;
                                    sliderChn0.Value = GlobalClass.GetFloatFromStr(val1.Cm);
                                    defTime = GlobalClass.GetFloatFromStr(val1.Cm);
                                    defBypass = val1.Bypass;
                                }
                            }
                            break;
                        case "ft":
                            ParamsDefine val2 = (ParamsDefine) mess.Result;
                            // An empty Ft leaves the slider and the defaults unchanged.
                            if (val2 != null && !string.IsNullOrEmpty(val2.Ft))
                            {
                                if (val2.Ft == "0")
                                {
                                    defBypass = 0;
                                    defTime = 0;
                                    sliderChn0.IsEnabled = false;
                                }
                                else
                                {
                                    sliderChn0.IsEnabled = true;
                                    sliderChn0.Value = GlobalClass.GetFloatFromStr(val2.Ft);
                                    defTime = GlobalClass.GetFloatFromStr(val2.Ft);
                                    defBypass = val2.Bypass;
                                }
                            }
                            break;
                    }
                    break;
                case Command.IN_CH_LINKED:
                case Command.OUT_CH_LINKED:
                case Command.IN_OUT_CH_LINKED:
                    switch (unit)
                    {
                        case "ms":
                            // Link messages read the same fields, but "0" only disables the slider
                            // and keeps defTime and defBypass.
                            ParamsDefine delayVal = (ParamsDefine) mess.Result;
                            if (delayVal != null && !string.IsNullOrEmpty(delayVal.Ms))
                            {
                                if (delayVal.Ms == "0")
                                {
                                    sliderChn0.IsEnabled = false;
                                }
                                else
                                {
                                    sliderChn0.IsEnabled = true;
                                    sliderChn0.Value = GlobalClass.GetFloatFromStr(delayVal.Ms);
                                    defBypass = delayVal.Bypass;
                                    defTime = GlobalClass.GetFloatFromStr(delayVal.Ms);
                                }
                            }
                            break;
                        case "cm":
                            ParamsDefine delayVal1 = (ParamsDefine) mess.Result;
                            if (delayVal1 != null && !string.IsNullOrEmpty(delayVal1.Cm))
                            {
                                if (delayVal1.Cm == "0")
                                {
                                    sliderChn0.IsEnabled = false;
                                }
                                else
                                {
                                    sliderChn0.IsEnabled = true;
                                    sliderChn0.Value = GlobalClass.GetFloatFromStr(delayVal1.Cm);
                                    defBypass = delayVal1.Bypass;
                                    defTime = GlobalClass.GetFloatFromStr(delayVal1.Cm);
                                }
                            }
                            break;
                        case "ft":
                            ParamsDefine delayVal2 = (ParamsDefine) mess.Result;
                            if (delayVal2 != null && !string.IsNullOrEmpty(delayVal2.Ft))
                            {
                                if (delayVal2.Ft == "0")
                                {
                                    sliderChn0.IsEnabled = false;
                                }
                                else
                                {
                                    sliderChn0.IsEnabled = true;
                                    sliderChn0.Value = GlobalClass.GetFloatFromStr(delayVal2.Ft);
                                    defBypass = delayVal2.Bypass;
                                    defTime = GlobalClass.GetFloatFromStr(delayVal2.Ft);
                                }
                            }
                            break;
                    }
                    // flag marks that sliderChn0's chain has no row in the list for the link type;
                    // index is the Index of the first row found.
                    bool flag = false;
                    int index = 0;
                    switch (SystemConst.ControlLinkMode.LinkType)
                    {
                        case LinkConst.IN_TO_OUT:
                            DataRow[] inToOutDr = ListLinked.Distinct(sliderChn0.ChainNo, ListLinked.inLinkedList);
                            if (inToOutDr.Length == 0)
                            {
                                flag = true;
                                break;
                            }
                            index = (int) inToOutDr[0][AppConst.Index];
                            break;
                        case LinkConst.OUT_TO_IN:
                            DataRow[] outToInDr = ListLinked.Distinct(sliderChn0.ChainNo, ListLinked.outLinkedList);
                            if (outToInDr.Length == 0)
                            {
                                flag = true;
                                break;
                            }
                            index = (int) outToInDr[0][AppConst.Index];
                            break;
                        case LinkConst.IN_OUT_TO_IN_OUT:
                            // IN_OUT_TO_IN_OUT looks only at the input link list here.
                            DataRow[] inOutToInOutDr = ListLinked.Distinct(sliderChn0.ChainNo, ListLinked.inLinkedList);
                            if (inOutToInOutDr.Length == 0)
                            {
                                flag = true;
                                break;
                            }
                            index = (int) inOutToInOutDr[0][AppConst.Index];
                            break;
                    }
                    // No link row: the slider is disabled, set to its minimum and the defaults
                    // cleared, so refresh does nothing until a delay is shown again.
                    if (flag)
                    {
                        sliderChn0.IsEnabled = false;
                        sliderChn0.Value = sliderChn0.Minimum;
                        defTime = 0;
                        defBypass = 0;
                    }
                    else
                    {
                        // With a row, the slider is enabled only when its chain number equals that
                        // row's Index; otherwise its enabled state stays as set above.
                        if (sliderChn0.ChainNo == index)
                        {
                            sliderChn0.IsEnabled = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends a bypass value for one channel, given as text, to its input or output delay. With
        /// multi-input support Devices.Dsp.GetMulitChn splits the text (one part for inputs, three
        /// for outputs); without it the text must parse as a single byte, and outputs get 1 and 1
        /// as their other two parts. Any other channelType sends nothing, and chanLink is passed on
        /// to Assign.
        /// </summary>
        public static void SetDelayBypass(string channel, string channelType, byte val, bool chanLink = true)
        {
            // chn2 and chn3 stay 0 unless an output channel is split.
            byte chn1 = 0;
            byte chn2 = 0;
            byte chn3 = 0;
            switch (channelType)
            {
                case Assign.CH_IN_LINK:
                    if (GlobalClass.SupportMulitInputChn)
                    {
                        Devices.Dsp.GetMulitChn(channel, out chn1);
                        Assign.SetInSignalDelay_Bypass(chn1, val, chanLink);
                    }
                    else
                    {
                        // Convert.ToByte throws for text that is not a number from 0 to 255.
                        Assign.SetInSignalDelay_Bypass(Convert.ToByte(channel), val, chanLink);
                    }
                    break;
                case Assign.CH_OUT_LINK:
                    if (GlobalClass.SupportMulitInputChn)
                    {
                        Devices.Dsp.GetMulitChn(channel, out chn1, out chn2, out chn3);
                        Assign.SetOutSignalDelay_Bypass(chn1, chn2, chn3, val, chanLink);
                    }
                    else
                    {
                        Assign.SetOutSignalDelay_Bypass(Convert.ToByte(channel), 1, 1, val, chanLink);
                    }
                    break;
            }
        }

        /// <summary>
        /// Toggles the channel's own mute state. The first press sends bypass 1. The next press
        /// restores the bypass the channel had before (its own), and the button shows the one sent.
        /// </summary>
        private void btnMuteClick(object sender, RoutedEventArgs e)
        {
            // The button's Tag starts with the channel number, and only that first part is used.
            var button = (SelectableButton) sender;
            var str = (string) button.Tag;
            string[] channel = str.Split(',');
            // A channel this page has muted is restored by this press.
            if (mutedChannels.Remove(channel[0], out byte own))
            {
                // Restoring goes to the same sides the mute went to: input when IN_TO_OUT or
                // unlinked, output for OUT_TO_IN, both for IN_OUT_TO_IN_OUT. The link mode is read
                // at this press, so a mode changed in between sends the restore to the new sides.
                if (SystemConst.ControlLinkMode.IsLinked)
                {
                    switch (SystemConst.ControlLinkMode.LinkType)
                    {
                        case LinkConst.IN_TO_OUT:
                            SetDelayBypass(channel[0], Assign.CH_IN_LINK, own);
                            break;
                        case LinkConst.OUT_TO_IN:
                            SetDelayBypass(channel[0], Assign.CH_OUT_LINK, own);
                            break;
                        case LinkConst.IN_OUT_TO_IN_OUT:
                            SetDelayBypass(channel[0], Assign.CH_IN_LINK, own);
                            SetDelayBypass(channel[0], Assign.CH_OUT_LINK, own);
                            break;
                    }
                }
                else
                {
                    SetDelayBypass(channel[0], Assign.CH_IN_LINK, own);
                }
            }
            else
            {
                // The bypass the channel has (its button shows it) is what the next press restores.
                mutedChannels.Add(channel[0], (byte) (button.IsSelected ? 1 : 0));
                // With channel 3 shown at bypass 0, the first press records 0, sends 1 and the
                // button turns selected; the second removes the entry with own = 0, sends 0 and
                // the button clears. Shown at bypass 1, both presses send 1 and the button stays
                // selected. A bypass other than 0 or 1 is recorded as 1, since only IsSelected is
                // kept; after a mute own is 0 and the button is selected through ContainsKey.
                if (SystemConst.ControlLinkMode.IsLinked)
                {
                    switch (SystemConst.ControlLinkMode.LinkType)
                    {
                        case LinkConst.IN_TO_OUT:
                            SetDelayBypass(channel[0], Assign.CH_IN_LINK, 1);
                            break;
                        case LinkConst.OUT_TO_IN:
                            SetDelayBypass(channel[0], Assign.CH_OUT_LINK, 1);
                            break;
                        case LinkConst.IN_OUT_TO_IN_OUT:
                            SetDelayBypass(channel[0], Assign.CH_IN_LINK, 1);
                            SetDelayBypass(channel[0], Assign.CH_OUT_LINK, 1);
                            break;
                    }
                }
                else
                {
                    SetDelayBypass(channel[0], Assign.CH_IN_LINK, 1);
                }
            }
            // The button shows the bypass sent.
            button.IsSelected = mutedChannels.ContainsKey(channel[0]) || own != 0;
        }

        private void btnRefreshClick(object sender, RoutedEventArgs e)
        {
            // defTime 0 means no delay has been shown or the last one was cleared, and no prompt
            // is offered then.
            if (defTime == 0)
            {
                return;
            }
            // This Tag is a single channel number, unlike the three-part slider tags; text that is
            // not a number makes int.Parse throw.
            var tag = ((SelectableButton) sender).Tag.ToString();
            var devIndex = int.Parse(tag);
            // The link type is read whether or not linking is on, and a type other than these
            // three leaves the click without effect.
            switch (SystemConst.ControlLinkMode.LinkType)
            {
                case LinkConst.IN_TO_OUT:
                    // IN_TO_OUT: the input link rows for this channel, read through their
                    // ChannelType and Channel columns.
                    DataRow[] inDr = ListLinked.Distinct(devIndex, ListLinked.inLinkedList);
                    DataTable inDt = MyConvert.ChangeDataTable(inDr);
                    // The prompt is modal. An answer of true sends bypass 1 to every linked
                    // channel; false sends them defBypass, the page-wide value from the last shown
                    // delay.
                    new ResizePromptWindow(this)
                    {
                        Text = ResizePromptWindow.GetStr("DelayRefreshPrompt"),
                        Callback = sender2 =>
                        {
                            if ((bool) sender2)
                            {
                                foreach (DataRow t in inDt.Rows)
                                {
                                    var currChanType = (string) t[AppConst.ChannelType];
                                    var channel = (int) t[AppConst.Channel];
                                    switch (currChanType)
                                    {
                                        case AppConst.Input:
                                            Assign.SetInSignalDelay_Bypass(Convert.ToByte(channel), 1);
                                            break;
                                        // Outputs get 1 and 1 as their second and third channel
                                        // parts, and rows of any other type are skipped.
                                        case AppConst.Out:
                                            Assign.SetOutSignalDelay_Bypass(Convert.ToByte(channel), 1, 1, 1);
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                foreach (DataRow t in inDt.Rows)
                                {
                                    var currChanType = (string) t[AppConst.ChannelType];
                                    var channel = (int) t[AppConst.Channel];
                                    switch (currChanType)
                                    {
                                        case AppConst.Input:
                                            Assign.SetInSignalDelay_Bypass(Convert.ToByte(channel), defBypass);
                                            break;
                                        case AppConst.Out:
                                            Assign.SetOutSignalDelay_Bypass(Convert.ToByte(channel), 1, 1, defBypass);
                                            break;
                                    }
                                }
                            }
                        }
                    }.ShowDialog();
                    break;
                case LinkConst.OUT_TO_IN:
                    // OUT_TO_IN: the output link rows, whose linked input is read from
                    // InputChannelType and InputChn.
                    DataRow[] outDr = ListLinked.Distinct(devIndex, ListLinked.outLinkedList);
                    DataTable outDt = MyConvert.ChangeDataTable(outDr);
                    new ResizePromptWindow(this)
                    {
                        Text = ResizePromptWindow.GetStr("DelayRefreshPrompt"),
                        Callback = sender2 =>
                        {
                            if ((bool) sender2)
                            {
                                foreach (DataRow t in outDt.Rows)
                                {
                                    var inChanType = (string) t[AppConst.InputChannelType];
                                    // Convert.ToInt32 takes the column whatever numeric type it
                                    // holds, unlike the int casts in the other branches.
                                    var channel = Convert.ToInt32(t[AppConst.InputChn]);
                                    switch (inChanType)
                                    {
                                        case AppConst.Input:
                                            Assign.SetInSignalDelay_Bypass(Convert.ToByte(channel), 1);
                                            break;
                                        case AppConst.Out:
                                            Assign.SetOutSignalDelay_Bypass(Convert.ToByte(channel), 1, 1, 1);
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                foreach (DataRow t in outDt.Rows)
                                {
                                    var inChanType = (string) t[AppConst.InputChannelType];
                                    var channel = Convert.ToInt32(t[AppConst.InputChn]);
                                    switch (inChanType)
                                    {
                                        case AppConst.Input:
                                            Assign.SetInSignalDelay_Bypass(Convert.ToByte(channel), defBypass);
                                            break;
                                        case AppConst.Out:
                                            Assign.SetOutSignalDelay_Bypass(Convert.ToByte(channel), 1, 1, defBypass);
                                            break;
                                    }
                                }
                            }
                        }
                    }.ShowDialog();
                    break;
                case LinkConst.IN_OUT_TO_IN_OUT:
                    // Both link lists are read for the same channel and turned into tables for the
                    // prompt's callback.
                    DataRow[] inInOutDr = ListLinked.Distinct(devIndex, ListLinked.inLinkedList);
                    DataTable inInOutDt = MyConvert.ChangeDataTable(inInOutDr);
                    DataRow[] outInOutDr = ListLinked.Distinct(devIndex, ListLinked.outLinkedList);
                    DataTable outInOutDt = MyConvert.ChangeDataTable(outInOutDr);
                    new ResizePromptWindow(this)
                    {
                        Text = ResizePromptWindow.GetStr("DelayRefreshPrompt"),
                        Callback = sender2 =>
                        {
                            if ((bool) sender2)
                            {
                                // Rows of the two tables are paired by position: for each index of
                                // the input table the output table is read at the same index.
                                for (int i = 0; i < inInOutDt.Rows.Count; i++)
                                {
                                    var currChanType = (string) inInOutDt.Rows[i][AppConst.ChannelType];
                                    var channel = (int) inInOutDt.Rows[i][AppConst.Channel];
                                    var outChanType = (string) outInOutDt.Rows[i][AppConst.InputChannelType];
                                    var outChannel = Convert.ToInt32(outInOutDt.Rows[i][AppConst.InputChn]);
                                    switch (currChanType)
                                    {
                                        case AppConst.Input:
                                            Assign.SetInSignalDelay_Bypass(Convert.ToByte(channel), 1);
                                            break;
                                        case AppConst.Out:
                                            Assign.SetOutSignalDelay_Bypass(Convert.ToByte(channel), 1, 1, 1);
                                            break;
                                    }
                                    switch (outChanType)
                                    {
                                        case AppConst.Input:
                                            Assign.SetInSignalDelay_Bypass(Convert.ToByte(outChannel), 1);
                                            break;
                                        case AppConst.Out:
                                            Assign.SetOutSignalDelay_Bypass(Convert.ToByte(outChannel), 1, 1, 1);
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Restoring hands both tables to Assign in one call with
                                // defBypass.
                                Assign.SetOut_InSignalDelay_Bypass(inInOutDt, outInOutDt, defBypass);
                            }
                        }
                    }.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Toggles a mode held on SystemConst rather than on the page, so every instance shares it.
        /// Turning it on sends bypass 1 for input channel byte.MaxValue, and turning it off sends
        /// defBypass, the last shown channel's bypass, to that same channel; both pass false for
        /// chanLink.
        /// </summary>
        private void btnMuteAll_Click(object sender, RoutedEventArgs e)
        {
            if (SystemConst.btnDelayMuteReservedMode.ModeType)
            {
                var mode = SystemConst.btnDelayMuteReservedMode;
                mode.ModeType = false;
                Assign.SetInSignalDelay_Bypass(byte.MaxValue, defBypass, false);
            }
            else
            {
                SystemConst.btnDelayMuteReservedMode.ModeType = true;
                Assign.SetInSignalDelay_Bypass(byte.MaxValue, 1, false);
            }
        }

        private void btnRefreshAll_Click(object sender, RoutedEventArgs e)
        {
            // The same guard as a single refresh: with no delay shown, nothing is offered.
            if (defTime == 0)
            {
                return;
            }
            new ResizePromptWindow(this)
            {
                Text = ResizePromptWindow.GetStr("DelayRefreshPrompt"),
                Callback = sender2 =>
                {
                    // True sends bypass 1 and false sends defBypass, to input channel 255 and to
                    // output 255, 1, 1; 255 is the same value mute all passes as byte.MaxValue.
                    if ((bool) sender2)
                    {
                        Assign.SetInSignalDelay_Bypass(255, 1);
                        Assign.SetOutSignalDelay_Bypass(255, 1, 1, 1);
                    }
                    else
                    {
                        Assign.SetInSignalDelay_Bypass(255, defBypass);
                        Assign.SetOutSignalDelay_Bypass(255, 1, 1, defBypass);
                    }
                }
            }.ShowDialog();
        }

        /// <summary>
        /// Shows the sliders' values and ranges in unit instead of the selected unit (through ms, so
        /// the selected unit again changes nothing), sending nothing: the delays stay as they are.
        /// </summary>
        private void ShowInUnit(string unit)
        {
            // Set for the whole loop, so none of the changed values is sent to the device.
            showingDelay = true;
            foreach (var slider in txtsliderList)
            {
                // Unit still names the old unit, because the click handlers change the buttons
                // after this call: switching from ms to cm turns 10 into MsToOther(10, "cm"). The
                // value is read before Maximum changes and written after, so it is set against the
                // new maximum; Minimum is not converted.
                var v = MsToOther(OtherToMs(slider.Value, Unit), unit);
                slider.Maximum = MsToOther(OtherToMs(slider.Maximum, Unit), unit);
                slider.Value = v;
            }
            showingDelay = false;
        }

        /// <summary>
        /// ShowInUnit must run before the selection changes, since it converts from the unit that
        /// Unit reports; clicking the unit already selected converts ms to ms.
        /// </summary>
        private void btnMs_Click(object sender, RoutedEventArgs e)
        {
            ShowInUnit("ms");
            btnMs.IsSelected = true;
            btnCm.IsSelected = btnFt.IsSelected = false;
        }

        /// <summary>
        /// Same order: convert from the old unit, then select cm and clear the other two.
        /// </summary>
        private void btnCm_Click(object sender, RoutedEventArgs e)
        {
            ShowInUnit("cm");
            btnCm.IsSelected = true;
            btnMs.IsSelected = btnFt.IsSelected = false;
        }

        /// <summary>
        /// Same order: convert from the old unit, then select ft and clear the other two.
        /// </summary>
        private void btnFt_Click(object sender, RoutedEventArgs e)
        {
            ShowInUnit("ft");
            btnFt.IsSelected = true;
            btnCm.IsSelected = btnMs.IsSelected = false;
        }
    }
}
