/*
 * Drives the current device's test-signal generator through the FrmTestSignal_16 and TestSignal
 * helpers, and uses the window Title as the device key. Loaded sets that Title from the current
 * device's name. The sources are numbered 0 for white, 1 for pink and 2 for sine, and each has a
 * start button and a level slider; the sine also has a frequency slider. Four combo boxes route a
 * source to each input, and closing the window stops the generator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using System.Collections.Concurrent;
using DevOperate;
using WpfApp.Commonality;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmTestSignal_DAP.xaml 的交互逻辑
    /// </summary>
    public partial class FrmTestSignal_DAP : FrmWinBase
    {
        /// <summary>
        /// Filled on load by ListSources. comSrcIn_SelectionChanged indexes it by a box's TabIndex,
        /// so each box's TabIndex must fall inside its length.
        /// </summary>
        private string[] dantechan;
        private string[] digitalchan;

        public FrmTestSignal_DAP()
        {
            InitializeComponent();
        }

        public event EventHandler SourceSelectedChanged;

        #region
        private void FrmTestSignal_Loaded(object sender, RoutedEventArgs e)
        {
            this.BindData();
        }

        /// <summary>
        /// The window works on the current device's generator, titled with its name (as
        /// FrmTestSignal_16 is); each input's selector lists the device's inputs, and
        /// dantechan[TabIndex] is its own input.
        /// </summary>
        private void BindData()
        {
            // With no current device, Title keeps whatever it already had, and that title then
            // serves as the device key.
            if (DevMess.CurDevMess != null)
            {
                this.Title = DevMess.CurDevMess.DevName;
            }
            dantechan = FrmTestSignal_16.ListSources(this.Title, this.comSrcIn0, this.comSrcIn1, this.comSrcIn2, this.comSrcIn3);
        }

        private void ResetButton()
        {
            
        }
        #endregion

        
        #region Soure generator
        private void btnSine_Click(object sender, RoutedEventArgs e)
        {
            // The buttons are always passed in white, pink, sine order, so the index names the
            // button's position: 2 is btnSine.
            FrmTestSignal_16.StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 2);
        }
        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
            FrmTestSignal_16.StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 1);
        }

        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            FrmTestSignal_16.StartOrStop(this.Title, new[] { this.btnWhite, this.btnPink, this.btnSine }, 0);
        }

        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider indexes use the same numbering as the buttons: 0 white, 1 pink, 2 sine.
            TestSignal.SetValue(this.Title, this.sliderWhite.Value, 0);
        }

        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TestSignal.SetValue(this.Title, this.sliderPink.Value, 1);
        }

        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TestSignal.SetValue(this.Title, this.sliderSine.Value, 2);
        }

        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TestSignal.SetSineFrequency(this.Title, this.sliderSineFreq.Value);
        }

        /// <summary>
        /// Stops the generator when the window closes.
        /// </summary>
        private void FrmTestSignal_Closed(object sender, EventArgs e)
        {
            // Title must still be the device key when the window closes, or this call stops a
            // different generator.
            TestSignal.StartOrStopRegulator(this.Title, null);
        }
        #endregion
        #region 通道切换按钮

        private void InputSourceChannel_SelectedChanged(object sender, EventArgs e)
        {
            
        }

        private void btnWhiteSelected_Click(object sender, RoutedEventArgs e)
        {
            // All three selection buttons make the same call with all three buttons, so the button
            // that was clicked is not passed on.
            FrmTestSignal_16.ToggleSelected(this.Title, this.btnWhiteSelected, this.btnPinkSelected, this.btnSineSelected);
        }


        private void btnSineSelected_Click(object sender, RoutedEventArgs e)
        {
            FrmTestSignal_16.ToggleSelected(this.Title, this.btnWhiteSelected, this.btnPinkSelected, this.btnSineSelected);
        }

        private void btnPinkSelected_Click(object sender, RoutedEventArgs e)
        {
            FrmTestSignal_16.ToggleSelected(this.Title, this.btnWhiteSelected, this.btnPinkSelected, this.btnSineSelected);
        }

        #endregion

          /// <summary>
          /// All four input combo boxes, comSrcIn0 to comSrcIn3, share this handler, so the sender
          /// is what tells the inputs apart: the source chosen in it goes to its input.
          /// </summary>
          private void comSrcIn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem must be a ComboBoxItem whose Tag is a string. For example, comSrcIn2
            // with TabIndex 2 sends its Tag for dantechan[2], and a null selection throws here.
            TestSignal.SendInputSource(this.Title, dantechan[((ComboBox)sender).TabIndex], (string)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag);
        } 
    }
}
