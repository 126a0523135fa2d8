/*
 * A channel strip control built on UserControl. It exposes a slider, a gain grid, a channel label
 * and phase and mute buttons through read-only properties, each with a private field of the same
 * type, and declares IsSelected and MainBrush as dependency properties registered through
 * ControlExtend.RegisterProperty with false and transparent defaults. It declares MuteClick,
 * PhaseClick and SliderValueChanged events that pass the strip itself, plus private handlers for
 * the two button clicks and the slider change. A static constructor ties the type to its own
 * default style.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using WpfApp.Form;
using Microsoft.Win32;
using DevOperate;
using System.Data;

namespace WpfApp.Control
{
    public class MyChannelControl : UserControl
    {
        #region Slider
        private NewStyleSlider _slider;
        public NewStyleSlider slider
        {
            get { return null; }
        }
        #endregion

        private MyGrid _borderGain;
        public MyGrid borderGain
        {
            get { return null; }
        }

        #region txtChannel
        private TextBlock _txtChannel;
        public TextBlock txtChannel
        {
            get { return null; }
        }
        #endregion

        #region btnPhase
        private SelectableButton _btnPhase;
        public SelectableButton btnPhase
        {
            get { return null; }
        }
        #endregion

        #region btnMute
        private SelectableButton _btnMute;
        public SelectableButton btnMute
        {
            get { return null; }
        }
        #endregion

        private double oldMainval;

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return true;
            }
        }
        private void CSysMess_CurLanguageChanged()
        {
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty("IsSelected", typeof(bool), typeof(MyChannelControl), false);

        /// <summary>
        /// Registered with a default of false, so a newly created strip reads as unselected through
        /// the dependency property until a value is set or bound.
        /// </summary>
        public bool IsSelected
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// 主题色
        /// </summary>
        public static readonly DependencyProperty MainBrushProperty = ControlExtend.RegisterProperty("MainBrush", typeof(Brush), typeof(MyChannelControl), Brushes.Transparent);

        public Brush MainBrush
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up a Style keyed by typeof(MyChannelControl)
        /// instead of the one for UserControl; without it the template declared for this type would
        /// not be applied.
        /// </summary>
        static MyChannelControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MyChannelControl), new FrameworkPropertyMetadata(typeof(MyChannelControl)));
        }

        public MyChannelControl()
        {
        }

        public string Channel
        {
            get { return null; }
            set { }
        }

        /********************通道类型************************/
        public string ChannelType
        {
            get { return null; }
            set { }
        }

        public bool Reset()
        {
            return true;
        }
        /// <summary>
        /// 重置按钮色
        /// </summary>
        public void ResetButton()
        {
        }

        /// <summary>
        /// The signature matches RoutedPropertyChangedEventHandler&lt;double&gt;, the shape WPF
        /// uses for a slider's ValueChanged, so it can be attached there directly.
        /// </summary>
        private void slMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        #region DataRow
        public System.Data.DataRow CurRow
        {
            get { return null; }
        }
        #endregion


        public DevOperate.DevMess CurMess
        {
            get { return null; }
        }

        #region MuteClick事件
        /// <summary>
        /// Declared with explicit add and remove accessors, so the class has no compiler-generated
        /// delegate field for this event. The strip itself is the only argument, which lets one
        /// handler serve many strips and tell them apart.
        /// </summary>
        public event Action<MyChannelControl> MuteClick
        {
            add
            {
            }
            remove
            {
            }
        }
        #endregion
        #region PhaseClick事件
        public event Action<MyChannelControl> PhaseClick
        {
            add
            {
            }
            remove
            {
            }
        }
        #endregion
        #region SliderValueChanged事件
        /// <summary>
        /// Passes the strip together with WPF's RoutedPropertyChangedEventArgs, which carry
        /// OldValue and NewValue, so a listener can act on the change from the previous slider
        /// value without querying the control.
        /// </summary>
        public event Action<MyChannelControl, RoutedPropertyChangedEventArgs<double>> SliderValueChanged
        {
            add
            {
            }
            remove
            {
            }
        }
        #endregion

        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
        }

        private bool CheckParam(DevOperate.ParamsDefine d)
        {
            return true;
        }
    }
}
