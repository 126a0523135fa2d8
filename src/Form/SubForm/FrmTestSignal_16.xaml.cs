/*
 * Drives the test signal generator of the device whose channel equals the window's Title. On load,
 * BindData finds that device and fills the sixteen input selectors, either from the parameters
 * named by the NotAnalogDevice setting or, when those are absent, from TestSignal.ListSources. It
 * then enables as many selectors as the device has inputs and preselects the first. Choosing a
 * source sends it through TestSignal.SendInputSource and TcpOperate on new threads and raises
 * SourceSelectedChanged. The white, pink and sine buttons and sliders start, stop and level the
 * generators through TestSignal, and the static helpers take a title, so they act on a generator
 * by name rather than on this window's fields.
 */
using WpfApp.Commonality;
using DevOperate;
using System;
using System.Linq;
using System.Net.Sockets;

using CommonModule;

using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using System.Threading;
using System.Collections.Generic;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmTestSignal_16.xaml 的交互逻辑
    /// </summary>
    public partial class FrmTestSignal_16 : FrmWinBase
    {
        /// <summary>
        /// Raised after a source change from either the inputSource control or a selector, even
        /// when nothing was sent for that source.
        /// </summary>
        public event EventHandler SourceSelectedChanged;
        /// <summary>
        /// Holds the channel names from the first NotAnalogDevice entry's _ChosenValue parameter
        /// (without it, the device's inputs); combo TabIndex and the numbers parsed in
        /// AddComboBoxItem index into it.
        /// </summary>
        string[] dantechan;
        /// <summary>
        /// The NotAnalogDevice setting split on both ';' and ',', e.g. "A;B" gives {"A","B"}. The
        /// last entry marks the parameters comSrcIn_SelectionChanged searches for, and the first is
        /// the prefix stripped from channel names to get their numbers.
        /// </summary>
        string[] notanalogchan;
        /// <summary>
        /// Position where AddComboBoxItem inserts its next item. It is shared by all selectors and
        /// set back to 0 when it meets an empty one.
        /// </summary>
        int dantenum;

        /// <summary>
        /// Empty source map that BindData falls back on when no generator regulator matches the
        /// Title, so the preselect lookup simply finds nothing.
        /// </summary>
        Dictionary<String, UInt32> arrMap = new Dictionary<String, UInt32>();
        /// <summary>
        /// True while AddComboBoxItem changes a selector's items, so comSrcIn_SelectionChanged
        /// sends nothing for those changes.
        /// </summary>
        private bool adding;
        public FrmTestSignal_16()
        {
            InitializeComponent();
        }
        private void FrmTestSignal_Loaded(object sender, RoutedEventArgs e)
        {
            this.BindData();
        }
        /// <summary>
        /// Gives the name-to-number source map of the first generator regulator whose Title equals
        /// channel, or null when none does.
        /// </summary>
        private Dictionary<String, UInt32> getInputSourceMap(string channel)
        {
            for (int i = 0; i < TestSignal.ReguParNum; ++i)
            {
                if ((channel == CodeManage.g_TestSignalRegulator[i].Title))
                {
                    return CodeManage.g_TestSignalRegulator[i].GetParams(RegulatorFormula.TEST_SIGNAL_CMD).m_Src;
                }
            }
            return null;
        }
        /// <summary>
        /// Binds only the first device in g_DevicesControl whose channel equals the Title. A device
        /// without a channel takes its Title as channel first, so a device named like the window
        /// also matches.
        /// </summary>
        private void BindData()
        {
            foreach (DevOperateUnracked d in CodeManage.g_DevicesControl)
            {
                if (d.m_deviceParams.Channel == null)
                {
                    d.m_deviceParams.Channel = d.Title;
                }
                if (d.m_deviceParams.Channel == this.Title)
                {
                    int num = d.m_deviceParams.InputPortNum;
                    int num2 = d.m_deviceParams.OutputPortNum;

                    bool loadingComplete = false;
                    Dictionary<String, UInt32> mapItems = arrMap;
                    // Scans the generator regulators for this Title's source map. The scan stops
                    // on reaching the second regulator whose DevId equals the device's code, so a
                    // match beyond that point is not used, and a later match before it replaces an
                    // earlier one.
                    for (int i = 0; i < TestSignal.ReguParNum; ++i)
                    {
                        if ((this.Title == CodeManage.g_TestSignalRegulator[i].Title))
                        {
                            mapItems = CodeManage.g_TestSignalRegulator[i].GetParams(RegulatorFormula.TEST_SIGNAL_CMD).m_Src;
                        }
                        if (CodeManage.g_TestSignalRegulator[i].DevId == d.code)
                        {
                            if (loadingComplete == true)
                            {
                                break;
                            }
                            loadingComplete = true;
                        }
                    }

                    string notanalog = "";
                    // Joins the ';' entries with ',' and trims the final comma, e.g. "A;B" becomes
                    // "A,B".
                    for (int i = 0; i < CommonModule.MyConfigManager.ReadConfig("NotAnalogDevice").Split(';').Length; ++i)
                    {
                        notanalog += CommonModule.MyConfigManager.ReadConfig("NotAnalogDevice").Split(';')[i] + ",";
                    }
                    notanalog = notanalog.TrimEnd(',');
                    notanalogchan = notanalog.Split(',');
                    // dantechan comes from the first entry's _ChosenValue parameter, e.g.
                    // "A_ChosenValue" for first entry "A". Its Channel property is a
                    // comma-separated list.
                    if (d.m_deviceParams.otherParams.Find(notanalog.Split(',')[0] + "_ChosenValue", true, false) != null)
                    {
                        dantechan = d.m_deviceParams.otherParams.Find(notanalog.Split(',')[0] + "_ChosenValue", true, false).GetProperty("Channel").Split(',');
                    }
                    // ParamType 8 parameters are the candidates. Only those whose name occurs
                    // within the joined entry string, a substring test, are kept.
                    IEnumerable<ParamsDefine> enumerable = d.m_deviceParams.otherParams.FindAll((ParamsDefine p) => p.ParamType == 8, true, false);
                    if (enumerable != null)
                    {
                        List<ParamsDefine> newList = new List<ParamsDefine>();
                        foreach (ParamsDefine tmpP in enumerable)
                        {
                            if (notanalog.Contains(tmpP.ParamName))
                            {
                                newList.Add(tmpP);
                            }
                        }
                        foreach (var tmpP in newList)
                        {
                            string[] array = tmpP.GetProperty("Channel").Split(new char[]
                            {
                                ','
                            });
                            // Only a parameter whose Channel list names the last entry is used,
                            // and every other channel in its list becomes a selector item.
                            if (notanalogchan != null && array.Contains(notanalogchan[notanalogchan.Length - 1]))
                            {
                                foreach (string text in array)
                                {
                                    if (text.CompareTo(notanalogchan[notanalogchan.Length - 1]) != 0)
                                    {
                                        string[] itemsSource = d.m_deviceParams.otherParams.Find(text + "_ChosenValue").GetProperty("Channel").Split(',');
                                        // The number left after stripping the first entry from the
                                        // channel picks the selector, n going to comSrcIn(n-1).
                                        // For first entry "A", channel "A3" gives 3 and comSrcIn2.
                                        // Numbers outside 1 to 16 add nothing.
                                        switch (Convert.ToInt32(text.Replace(CommonModule.MyConfigManager.ReadConfig("NotAnalogDevice").Split(';')[0], "")))
                                        {
                                            case 1:
                                                this.AddComboBoxItem(this.comSrcIn0, text);
                                                break;
                                            case 2:
                                                this.AddComboBoxItem(this.comSrcIn1, text);
                                                break;
                                            case 3:
                                                this.AddComboBoxItem(this.comSrcIn2, text);
                                                break;
                                            case 4:
                                                this.AddComboBoxItem(this.comSrcIn3, text);
                                                break;
                                            case 5:
                                                this.AddComboBoxItem(this.comSrcIn4, text);
                                                break;
                                            case 6:
                                                this.AddComboBoxItem(this.comSrcIn5, text);
                                                break;
                                            case 7:
                                                this.AddComboBoxItem(this.comSrcIn6, text);
                                                break;
                                            case 8:
                                                this.AddComboBoxItem(this.comSrcIn7, text);
                                                break;
                                            case 9:
                                                this.AddComboBoxItem(this.comSrcIn8, text);
                                                break;
                                            case 10:
                                                this.AddComboBoxItem(this.comSrcIn9, text);
                                                break;
                                            case 11:
                                                this.AddComboBoxItem(this.comSrcIn10, text);
                                                break;
                                            case 12:
                                                this.AddComboBoxItem(this.comSrcIn11, text);
                                                break;
                                            case 13:
                                                this.AddComboBoxItem(this.comSrcIn12, text);
                                                break;
                                            case 14:
                                                this.AddComboBoxItem(this.comSrcIn13, text);
                                                break;
                                            case 15:
                                                this.AddComboBoxItem(this.comSrcIn14, text);
                                                break;
                                            case 16:
                                                this.AddComboBoxItem(this.comSrcIn15, text);
                                                break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (notanalogchan == null && array.Contains(notanalog.Split(',')[0]))
                                {
                                    foreach (string text in array)
                                    {
                                        if (text.CompareTo(notanalog.Split(',')[0]) != 0)
                                        {
                                            string[] itemsSource = d.m_deviceParams.otherParams.Find(text + "_ChosenValue").GetProperty("Channel").Split(',');
                                            switch (Convert.ToInt32(text.Replace(CommonModule.MyConfigManager.ReadConfig("NotAnalogDevice").Split(';')[0], "")))
                                            {
                                                case 1:
                                                    this.AddComboBoxItem(this.comSrcIn0, text);
                                                    break;
                                                case 2:
                                                    this.AddComboBoxItem(this.comSrcIn1, text);
                                                    break;
                                                case 3:
                                                    this.AddComboBoxItem(this.comSrcIn2, text);
                                                    break;
                                                case 4:
                                                    this.AddComboBoxItem(this.comSrcIn3, text);
                                                    break;
                                                case 5:
                                                    this.AddComboBoxItem(this.comSrcIn4, text);
                                                    break;
                                                case 6:
                                                    this.AddComboBoxItem(this.comSrcIn5, text);
                                                    break;
                                                case 7:
                                                    this.AddComboBoxItem(this.comSrcIn6, text);
                                                    break;
                                                case 8:
                                                    this.AddComboBoxItem(this.comSrcIn7, text);
                                                    break;
                                                case 9:
                                                    this.AddComboBoxItem(this.comSrcIn8, text);
                                                    break;
                                                case 10:
                                                    this.AddComboBoxItem(this.comSrcIn9, text);
                                                    break;
                                                case 11:
                                                    this.AddComboBoxItem(this.comSrcIn10, text);
                                                    break;
                                                case 12:
                                                    this.AddComboBoxItem(this.comSrcIn11, text);
                                                    break;
                                                case 13:
                                                    this.AddComboBoxItem(this.comSrcIn12, text);
                                                    break;
                                                case 14:
                                                    this.AddComboBoxItem(this.comSrcIn13, text);
                                                    break;
                                                case 15:
                                                    this.AddComboBoxItem(this.comSrcIn14, text);
                                                    break;
                                                case 16:
                                                    this.AddComboBoxItem(this.comSrcIn15, text);
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Without the audio network's definitions every selector lists the device's
                    // inputs, and dantechan[TabIndex] is its own input.
                    if (dantechan == null)
                    {
                        // ListSources fills the selectors, and its names become dantechan.
                        dantechan = ListSources(this.Title, this.comSrcIn0, this.comSrcIn1, this.comSrcIn2, this.comSrcIn3, this.comSrcIn4, this.comSrcIn5, this.comSrcIn6, this.comSrcIn7,
                            this.comSrcIn8, this.comSrcIn9, this.comSrcIn10, this.comSrcIn11, this.comSrcIn12, this.comSrcIn13, this.comSrcIn14, this.comSrcIn15);
                    }

                    // A device with 4 inputs enables comSrcIn0 to comSrcIn3 and disables the other
                    // twelve.
                    this.comSrcIn0.IsEnabled = (num > 0);
                    this.comSrcIn1.IsEnabled = (num > 1);
                    this.comSrcIn2.IsEnabled = (num > 2);
                    this.comSrcIn3.IsEnabled = (num > 3);
                    this.comSrcIn4.IsEnabled = (num > 4);
                    this.comSrcIn5.IsEnabled = (num > 5);
                    this.comSrcIn6.IsEnabled = (num > 6);
                    this.comSrcIn7.IsEnabled = (num > 7);
                    this.comSrcIn8.IsEnabled = (num > 8);
                    this.comSrcIn9.IsEnabled = (num > 9);
                    this.comSrcIn10.IsEnabled = (num > 10);
                    this.comSrcIn11.IsEnabled = (num > 11);
                    this.comSrcIn12.IsEnabled = (num > 12);
                    this.comSrcIn13.IsEnabled = (num > 13);
                    this.comSrcIn14.IsEnabled = (num > 14);
                    this.comSrcIn15.IsEnabled = (num > 15);

                    if (d.Remaind == null)
                    {
                        // The default Remaind drops the digits 1, 2 and 3 from the Title and
                        // spells V out, e.g. "V2" gives "Video". It is stored on the device, so
                        // later windows reuse it.
                        d.Remaind = d.Title.Replace("1", "").Replace("2", "").Replace("3", "").Replace("V", "Video");
                    }
                    // The first selector is preselected with the number the source map holds for
                    // that name, when it holds one.
                    if (mapItems.ContainsKey(d.Remaind))
                    {
                        this.comSrcIn0.SelectedValue = mapItems[d.Remaind];
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// Add the ComboxItem for Dante
        /// </summary>
        /// <param name="comSource"></param>
        /// <param name="chan"></param>
        private void AddComboBoxItem(MyComboBox comSource, string chan)
        {
            // Each return path below sets adding back to false.
            this.adding = true;
            comSource.Tag = null;
            ParamsDefine d = CodeManage.g_DevicesControl.Find(this.Title, false, false).m_deviceParams.GetParams(RegulatorFormula.TEST_SIGNAL_CMD);
            // The number after the first NotAnalogDevice prefix is the index into dantechan.
            string text = chan.Replace(CommonModule.MyConfigManager.ReadConfig("NotAnalogDevice").Split(';')[0], "");
            // The item's text and Tag are the Desc_ property of the test signal parameter for this
            // channel, e.g. "Desc_A3".
            string key = d.GetProperty("Desc_" + chan);
            uint num2 = Convert.ToUInt32(chan.Replace(CommonModule.MyConfigManager.ReadConfig("NotAnalogDevice").Split(';')[0], ""));
            // Channel number 0 adds no item and no source map entry.
            if (num2 == 0U)
            {
                this.adding = false;
                return;
            }
            // The channel also needs a _ChosenValue parameter for the dantechan name at its
            // number; without one, nothing is added or mapped.
            ParamsDefine d2 = CodeManage.g_DevicesControl.Find(this.Title, false, false).m_deviceParams.otherParams.Find(dantechan[Convert.ToInt32(text)] + "_ChosenValue");
            if (d2 == null)
            {
                this.adding = false;
                return;
            }
            // dantenum restarts at 0 for an empty selector.
            if (comSource.Items.Count <= 0)
            {
                dantenum = 0;
            }
            // Example: after two items were added to one selector, dantenum is 2, so a next
            // selector already holding one item gets nothing added and no map entry is made.
            if (dantenum > comSource.Items.Count)
            {
                this.adding = false;
                return;
            }
            if (!comSource.Items.Contains(new ComboBoxItem
            {
                Content = key,
                Tag = key
            }))
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = key;
                comboBoxItem.Tag = key;
                // WPF does not allow Items to change while ItemsSource is set, so it is cleared
                // before inserting.
                comSource.ItemsSource = null;
                // Inserts at dantenum, or at the end when the list is shorter. For example,
                // dantenum 1 in a list of three items puts the new one second.
                comSource.Items.Insert((comSource.Items.Count > dantenum) ? dantenum : comSource.Items.Count, comboBoxItem);
                ++dantenum;
            }
            this.adding = false;
            // The name is mapped to the channel number even when no new item was inserted.
            TestSignal.AddSourceMap(key, num2);
        }
        /// <summary>
        /// Clears all three generator buttons without sending anything.
        /// </summary>
        private void ResetButton()
        {
            this.btnSine.IsSelected = false;
            this.btnPink.IsSelected = false;
            this.btnWhite.IsSelected = false;
        }

        /// <summary>
        /// Starts the generator of the type on the device with the title and lights its button
        /// alone; when its button is lit already, stops the generator and clears the button. The
        /// byte picks the generator and its button in buttons: 0 is white, 1 is pink and 2 is
        /// sine. The same numbers are passed as the level slot in SetValue.
        /// </summary>
        internal static void StartOrStop(string title, SelectableButton[] buttons, byte type)
        {
            // Read before the buttons are cleared, since clearing them would lose whether this
            // generator was running.
            bool playing = buttons[type].IsSelected;
            foreach (SelectableButton button in buttons)
            {
                button.IsSelected = false;
            }
            // null stops the generator; otherwise the type is the one to start. For example, with
            // pink lit, pressing sine gives playing false, clears pink's button, asks for type 2
            // and lights sine.
            TestSignal.StartOrStopRegulator(title, playing ? null : new byte?(type));
            buttons[type].IsSelected = !playing;
        }

        private void btnSine_Click(object sender, RoutedEventArgs e)
        {
            // The array order white, pink, sine matches the type byte.
            StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 2);
        }

        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
            StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 1);
        }

        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 0);
        }

        /// <summary>Stops the generator when the window closes.</summary>
        private void FrmTestSignal_Closed(object sender, EventArgs e)
        {
            TestSignal.StartOrStopRegulator(this.Title, null);
        }

        /// <summary>
        /// Rounds the level to the slider's Scale before sending: Scale 1 gives whole numbers, 2
        /// one decimal and 3 two decimals, while any other Scale leaves the value as is. For
        /// example, Scale 2 turns -12.34 into -12.3. Slot 0 is white, as in StartOrStop.
        /// </summary>
        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            switch (this.sliderWhite.Scale)
            {
                case 1:
                    this.sliderWhite.Value = Math.Round(this.sliderWhite.Value);
                    break;
                case 2:
                    this.sliderWhite.Value = Math.Round(this.sliderWhite.Value, 1);
                    break;
                case 3:
                    this.sliderWhite.Value = Math.Round(this.sliderWhite.Value, 2);
                    break;
            }
            TestSignal.SetValue(this.Title, this.sliderWhite.Value, 0);
        }

        /// <summary>
        /// Same rounding as the white slider; slot 1 is pink.
        /// </summary>
        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            switch (this.sliderPink.Scale)
            {
                case 1:
                    this.sliderPink.Value = Math.Round(this.sliderPink.Value);
                    break;
                case 2:
                    this.sliderPink.Value = Math.Round(this.sliderPink.Value, 1);
                    break;
                case 3:
                    this.sliderPink.Value = Math.Round(this.sliderPink.Value, 2);
                    break;
            }
            TestSignal.SetValue(this.Title, this.sliderPink.Value, 1);
        }

        /// <summary>
        /// Same rounding as the white slider; slot 2 is sine.
        /// </summary>
        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            switch (this.sliderSine.Scale)
            {
                case 1:
                    this.sliderSine.Value = Math.Round(this.sliderSine.Value);
                    break;
                case 2:
                    this.sliderSine.Value = Math.Round(this.sliderSine.Value, 1);
                    break;
                case 3:
                    this.sliderSine.Value = Math.Round(this.sliderSine.Value, 2);
                    break;
            }
            TestSignal.SetValue(this.Title, this.sliderSine.Value, 2);
        }

        /// <summary>
        /// Same rounding, applied to the frequency, which goes through SetSineFrequency instead of
        /// a level slot.
        /// </summary>
        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            switch (this.sliderSineFreq.Scale)
            {
                case 1:
                    this.sliderSineFreq.Value = Math.Round(this.sliderSineFreq.Value);
                    break;
                case 2:
                    this.sliderSineFreq.Value = Math.Round(this.sliderSineFreq.Value, 1);
                    break;
                case 3:
                    this.sliderSineFreq.Value = Math.Round(this.sliderSineFreq.Value, 2);
                    break;
            }
            TestSignal.SetSineFrequency(this.Title, this.sliderSineFreq.Value);
        }
        /// <summary>
        /// Sends SendSources for this window's device and the source chosen, and then raises
        /// SourceSelectedChanged.
        /// </summary>
        private void InputSourceChannel_SelectedChanged(object sender, EventArgs e)
        {
            // Channel1 of the inputSource control is the source name looked up in the generator's
            // source map.
            SendSources(this.Title, this.inputSource.Channel1);
            if (this.SourceSelectedChanged != null)
            {
                this.SourceSelectedChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sends a COMMON_CONTROL message for the source chosen (by name; none when it is not in the
        /// source map) of the generator of the device with the title, on a thread that is not a
        /// background thread.
        /// </summary>
        internal static void SendSources(string title, string source)
        {
            // Only the first generator regulator with the title is used. The break after it ends
            // the scan even when the source was not found.
            for (int i = 0; i < TestSignal.ReguParNum; ++i)
            {
                if (CodeManage.g_TestSignalRegulator[i].Title == title)
                {
                    // The map is keyed by name, so the body runs once for a known source and not
                    // at all for an unknown one.
                    foreach (UInt32 v in CodeManage.g_TestSignalRegulator[i].GetParams(RegulatorFormula.TEST_SIGNAL_CMD).m_Src.Where(s => s.Key == source).Select(s => s.Value))
                    {
                        ParamsDefine d = CodeManage.g_TestSignalRegulator[i].GetParams(RegulatorFormula.TEST_SIGNAL_CMD);
                        // A source number of 0 is sent without being stored, so the message
                        // carries whatever the parameter already held.
                        if (v != 0)
                        {
                            // The slot name is the title cut at the position IntIndexOf gives for
                            // it.
                            d.Commd(title.Remove(title.IntIndexOf()), v);
                        }
                        // d is passed as the thread argument rather than captured. The thread is
                        // not marked background, so it keeps the process alive until the send
                        // ends.
                        Thread thread = new Thread((ParameterizedThreadStart)delegate (object d2)
                        {
                            TcpOperate.SendControlMessage(TcpOperate.ControlType.COMMON_CONTROL, d2 as ParamsDefine, title);
                        });
                        thread.Start(d);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the sources of the device with the title (TestSignal.ListSources) in the selectors
        /// of its inputs (the first as many as it has), as items whose Tag is the source's name;
        /// gives the names.
        /// </summary>
        internal static string[] ListSources(string title, params ComboBox[] boxes)
        {
            string[] names = TestSignal.ListSources(title);
            // Example: three names and sixteen selectors fill the first three selectors, each with
            // all three names, and leave the rest empty.
            foreach (ComboBox box in boxes.Take(names.Length))
            {
                foreach (string name in names)
                {
                    box.Items.Add(new ComboBoxItem { Content = name, Tag = name });
                }
            }
            return names;
        }

        /// <summary>
        /// The Select buttons toggle the one Selected flag of the generator of the device with
        /// the title (so pressing any two of them cancels out), and all show it.
        /// </summary>
        internal static void ToggleSelected(string title, params SelectableButton[] buttons)
        {
            // Every regulator whose Title equals the title is toggled and updates all the buttons,
            // so with two such regulators the buttons end up showing the second one's flag.
            for (int i = 0; i < CodeManage.g_TestSignalRegulator.Count; i++)
            {
                if (CodeManage.g_TestSignalRegulator[i].Title.Equals(title))
                {
                    CodeManage.g_TestSignalRegulator[i].Selected = !CodeManage.g_TestSignalRegulator[i].Selected;
                    foreach (SelectableButton button in buttons)
                    {
                        button.IsSelected = CodeManage.g_TestSignalRegulator[i].Selected;
                    }
                }
            }
        }

        private void btnWhiteSelected_Click(object sender, RoutedEventArgs e)
        {
            // All three Select buttons call ToggleSelected with the same arguments, so it does not
            // matter which one is pressed.
            ToggleSelected(this.Title, this.btnWhiteSelected, this.btnPinkSelected, this.btnSineSelected);
        }

        private void btnSineSelected_Click(object sender, RoutedEventArgs e)
        {
            ToggleSelected(this.Title, this.btnWhiteSelected, this.btnPinkSelected, this.btnSineSelected);
        }

        private void btnPinkSelected_Click(object sender, RoutedEventArgs e)
        {
            ToggleSelected(this.Title, this.btnWhiteSelected, this.btnPinkSelected, this.btnSineSelected);
        }

        private void comSrcIn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           if (!this.adding)
            {
                try
                {
                    // The threads below send under the title read here: a window's Title is read on
                    // its own thread only.
                    string title = this.Title;
                    // The source name is the Tag of the selected item. When the selection is
                    // cleared this throws, and the catch below ends the handler without sending or
                    // raising the event.
                    string key = (string)((ComboBoxItem)((MyComboBox)sender).SelectedValue).Tag;
                    // A selector's TabIndex is its index into dantechan, so the TabIndex values
                    // must follow the channel order.
                    ParamsDefine d = TestSignal.SendInputSource(title, dantechan[(((ComboBox)sender)).TabIndex], key);
                    // Finds the first ParamType 8 parameter among the device parameters whose
                    // Value contains the last NotAnalogDevice entry; the next line finds the same
                    // parameter again.
                    ParamsDefine daDanteDevParams = CodeManage.g_DeviceParam.regulateParams.Find((ParamsDefine p) => p.ParamType == 8 && p.GetProperty("Value").Contains(notanalogchan[notanalogchan.Length - 1]));
                    ParamsDefine daDevParams = CodeManage.g_DeviceParam.regulateParams.Find((ParamsDefine p) => p.ParamType == 8 && p.GetProperty("Value").Contains(notanalogchan[notanalogchan.Length - 1]));
                    // d only decides whether anything is sent. The thread below sends daDevParams
                    // with SendControlMessageRetAsyncRe.
                    if (d != null)
                    {
                        Thread thread1 = new Thread((ParameterizedThreadStart)delegate (object d4)
                        {
                            TcpOperate.SendControlMessageRetAsyncRe(TcpOperate.ControlType.COMMON_CONTROL, d4 as ParamsDefine, title);
                        });
                        thread1.Start(daDevParams);
                        // An extra MODULE_OTHERPARA message is sent only when there is a shared
                        // parameter, its Remaind equals the last NotAnalogDevice entry and the
                        // combo's name contains the first entry.
                        if ((daDanteDevParams != null && daDanteDevParams.Remaind == notanalogchan[notanalogchan.Length - 1]) && ((MyComboBox)sender).Name.Contains(CommonModule.MyConfigManager.ReadConfig("NotAnalogDevice").Split(';')[0]))
                        {
                            Thread thread2 = new Thread((ParameterizedThreadStart)delegate (object d5)
                            {
                                TcpOperate.SendControlMessage(TcpOperate.ControlType.MODULE_OTHERPARA, d5 as ParamsDefine, title);
                            });
                            thread2.Start(daDanteDevParams);
                        }
                    }
                    if (this.SourceSelectedChanged != null)
                    {
                        this.SourceSelectedChanged(this, new EventArgs());
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
