using System;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;
using System.Collections.Concurrent;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmTestSignal_DAP.xaml 的交互逻辑
    /// </summary>
    public partial class FrmTestSignal_DAP : FrmWinBase
    {
        private string[] dantechan;
        private string[] digitalchan;

        /// <summary>
        /// The XAML binds every handler in this class by name, so renaming or removing one stops
        /// the XAML from compiling.
        /// </summary>
        public FrmTestSignal_DAP()
        {
            InitializeComponent();
        }

        public event EventHandler SourceSelectedChanged;

        #region
        private void FrmTestSignal_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void BindData()
        {
            
        }

        private void ResetButton()
        {
            
        }
        #endregion

        
        #region Soure generator
        /// <summary>
        /// White, pink and sine each sit in their own MyGrid row with a level slider, a play button
        /// and a select button.
        /// </summary>
        private void btnSine_Click(object sender, RoutedEventArgs e)
        {
            
        }
        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
        }

        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
        }

        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
        }

        /// <summary>
        /// Sine is the only source with a second slider, for frequency, in row 1 of grdSine under
        /// its level slider.
        /// </summary>
        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
        }
        #endregion
        #region 通道切换按钮

        private void InputSourceChannel_SelectedChanged(object sender, EventArgs e)
        {
            
        }

        private void btnWhiteSelected_Click(object sender, RoutedEventArgs e)
        {
        }


        private void btnSineSelected_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnPinkSelected_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion

          /// <summary>
          /// All four input combo boxes, comSrcIn0 to comSrcIn3, share this handler, so the sender
          /// is what tells the inputs apart.
          /// </summary>
          private void comSrcIn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            
        } 
    }
}
