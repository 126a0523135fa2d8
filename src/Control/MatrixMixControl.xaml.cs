using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace WpfApp.Control
{
    public partial class MatrixMixControl : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty OutNPAProperty;
        public static readonly DependencyProperty InNPAProperty;
        public static readonly DependencyProperty MixerKeyProperty;
        public static readonly DependencyProperty InKeyProperty;
        public static readonly DependencyProperty OutKeyProperty;

        /// <summary>
        /// The ending of the parameter an output's route is kept under ("&lt;output&gt;_Route"): the
        /// name of the input it takes, empty for none.
        /// </summary>
        public const string RouteName = "_Route";

        /// <summary>The ending of the parameter an output's mix gain (dB) is kept under ("&lt;output&gt;_MixGain").</summary>
        public const string MixGainName = "_MixGain";

        private System.Collections.Generic.Dictionary<string, TextBlock> _inTextMap;
        private System.Collections.Generic.Dictionary<string, TextBlock> _outTextMap;
        private System.Collections.Generic.Dictionary<string, SelectableButton> btnMap;
        private bool reseting;

        /// <summary>
        /// Static, so every instance of this control shares the same input and output channel
        /// values.
        /// </summary>
        public static string InChannel { get; private set; }
        public static string OutChannel { get; private set; }

        static MatrixMixControl()
        {
            MatrixMixControl.OutNPAProperty = ControlExtend.RegisterProperty("OutNPA", typeof(bool), typeof(MatrixMixControl), false);
            MatrixMixControl.InNPAProperty = ControlExtend.RegisterProperty("InNPA", typeof(bool), typeof(MatrixMixControl), false);
            MatrixMixControl.MixerKeyProperty = ControlExtend.RegisterProperty("MixerKey", typeof(string), typeof(MatrixMixControl), "");
            // Default keys used when a consumer does not set InKey or OutKey. Note the different
            // casing between the input and output defaults.
            MatrixMixControl.InKeyProperty = ControlExtend.RegisterProperty("InKey", typeof(string), typeof(MatrixMixControl), "DA_InNPA");
            MatrixMixControl.OutKeyProperty = ControlExtend.RegisterProperty("OutKey", typeof(string), typeof(MatrixMixControl), "AD_OUTNPA");
            // Makes the control look up a default style keyed by its own type rather than
            // inheriting the UserControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MatrixMixControl), new FrameworkPropertyMetadata(typeof(MatrixMixControl)));
        }

        public string InKey
        {
            get
            {
                return (string)this.GetValue(MatrixMixControl.InKeyProperty);
            }
            set
            {
                this.SetValue(MatrixMixControl.InKeyProperty, value);
            }
        }

        public string OutKey
        {
            get
            {
                return (string)this.GetValue(MatrixMixControl.OutKeyProperty);
            }
            set
            {
                this.SetValue(MatrixMixControl.OutKeyProperty, value);
            }
        }

        public string MixerKey
        {
            get
            {
                return (string)this.GetValue(MatrixMixControl.MixerKeyProperty);
            }
            set
            {
                this.SetValue(MatrixMixControl.MixerKeyProperty, value);
            }
        }

        /// <summary>
        /// Always reads true and ignores assignments, so the registered OutNPA dependency property
        /// default of false never surfaces through this accessor.
        /// </summary>
        public bool OutNPA
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always reads true and ignores assignments, so bindings or setters on InNPA have no
        /// effect here.
        /// </summary>
        public bool InNPA
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Not a dependency property, so changing it raises no change notification to bindings.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ProMixer> MixerList { get; set; }

        public DataRow CurRow { get; private set; }
        public DevMess CurMess { get; private set; }


        public MatrixMixControl()
        {
            InitializeComponent();
            // The mode list: an item for each work mode (ProWorkMode), in its order.
            foreach (ProWorkMode mode in Enum.GetValues(typeof(ProWorkMode)))
                _comMode.Items.Add(mode.ToString());
        }

        /// <summary>
        /// Builds a button for each of the current device's inputs and outputs, and shows the
        /// routes of the input chosen last, the device's work mode and the output chosen's gain.
        /// </summary>
        public void InitRoute()
        {
            CurMess = DevMess.CurDevMess;
            CurRow = CurMess?.Row;
            btnMap = new System.Collections.Generic.Dictionary<string, SelectableButton>();
            _pnlIn.Children.Clear();
            _pnlOut.Children.Clear();
            if (CurMess != null)
            {
                foreach (DataRow channel in CurMess.DM.Table.Rows)
                {
                    string type = channel["Type"] as string;
                    if (type != "In" && type != "Out")
                        continue;
                    SelectableButton btn = new SelectableButton { Content = channel["Name"], Tag = type, ClickToSelect = false };
                    btn.Click += Btn_Click;
                    btnMap[(string)channel["Name"]] = btn;
                    (type == "In" ? _pnlIn : _pnlOut).Children.Add(btn);
                }
            }
            ResetButton();
            ResetWorkMode(DevMess.WorkModeKey, 0);
            ResetMixer(CurMess);
        }

        private SelectableButton _selectedButton;

        private SelectableButton SelectedButton
        {
            get
            {
                return _selectedButton;
            }
            set
            {
                _selectedButton = value;
            }
        }

        private void ResetSelectedButtonColor()
        {
            // Without a selected button or with empty content there is nothing to recolor, and
            // ToString would throw on null content.
            if (SelectedButton != null && SelectedButton.Content != null)
            {
                // The color depends on whether the button text contains "In": any content without
                // that substring, including other labels, gets the output color.
                if (SelectedButton.Content.ToString().Contains("In"))
                    SelectedButton.UnPressedColor = this.TryFindResource("InButtonColor") as Brush;
                else
                    SelectedButton.UnPressedColor = this.TryFindResource("OutButtonColor") as Brush;
            }
        }

        private void Btn_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// An input's button makes it the input chosen; an output's button routes the input chosen
        /// to the output, or, when the output already takes it, takes it away.
        /// </summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton btn = (SelectableButton)sender;
            string name = (string)btn.Content;
            if ((string)btn.Tag == "In")
                InChannel = name;
            else
            {
                OutChannel = name;
                if (InChannel != null && CurMess != null)
                    CurMess.Write(name + RouteName, Equals(CurMess.Value(name + RouteName), InChannel) ? "" : InChannel);
                ResetMixer(CurMess);
            }
            ResetButton();
        }

        public void CurDeviceChanged(string guid, DataRow dr, DevMess mess)
        {
        }

        /// <summary>The input chosen shows selected, and the outputs whose route is that input.</summary>
        public void ResetButton(string updatechannel = "")
        {
            foreach (SelectableButton btn in btnMap.Values)
            {
                if ((string)btn.Tag == "In")
                    btn.IsSelected = Equals(btn.Content, InChannel);
                else
                    btn.IsSelected = InChannel != null && Equals(CurMess.ValueOrReadLinked(btn.Content + RouteName), InChannel);
            }
        }

        private void ResetComboBox()
        {
        }

        /// <summary>
        /// Both out values are set to null for any key, so callers must handle null channel counts.
        /// </summary>
        private void GetInOutNum(string key, out string innum, out string outnum)
        {
            innum = null;
            outnum = null;
        }

        public void ResetWorkModeButtonState()
        {
        }


        /// <summary>The slider shows the mix gain mess holds for the output chosen (0 dB for none), which is not written back.</summary>
        public void ResetMixer(DevMess mess)
        {
            reseting = true;
            _sliderGain.Value = Convert.ToDouble(OutChannel == null ? null : mess?.ValueOrReadLinked(OutChannel + MixGainName));
            reseting = false;
        }

        /// <summary>The mode list shows the mode the device holds under WorkModeKey (oldmode when it holds none), which is not written back.</summary>
        internal void ResetWorkMode(string WorkModeKey, uint oldmode)
        {
            reseting = true;
            _comMode.SelectedIndex = Convert.ToInt32(CurMess?.ValueOrReadLinked(WorkModeKey) ?? oldmode);
            reseting = false;
        }

        /// <summary>The mode chosen is written to the device (DevMess.WorkModeKey).</summary>
        private void comMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (reseting || CurMess == null || _comMode.SelectedIndex < 0)
                return;
            CurMess.Write(DevMess.WorkModeKey, _comMode.SelectedIndex);
        }

        /// <summary>Every output takes no input.</summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            if (CurMess == null)
                return;
            foreach (SelectableButton btn in btnMap.Values)
            {
                if ((string)btn.Tag == "Out")
                    CurMess.Write(btn.Content + RouteName, "");
            }
            ResetButton();
        }

        /// <summary>The matrix back to its defaults: every output takes no input (as Clear), at a mix gain of 0 dB.</summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            if (CurMess == null)
                return;
            foreach (SelectableButton btn in btnMap.Values)
            {
                if ((string)btn.Tag == "Out")
                    CurMess.Write(btn.Content + MixGainName, 0.0);
            }
            ResetMixer(CurMess);
            btnClear_Click(sender, e);
        }

        /// <summary>The gain set is the output chosen's mix gain, written to the device.</summary>
        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!reseting && OutChannel != null && CurMess != null)
                CurMess.Write(OutChannel + MixGainName, e.NewValue);
        }

        public void SetLanguage()
        {
        }
    }
}
