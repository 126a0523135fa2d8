/*
 * A user control that offers the sources of the current device in a combo box and reports the
 * choice. When the control loads, the combo box is filled from TestSignal.ListSources for the
 * current device's name. Each selection change raises SelectedChanged, and Channel1 then returns
 * the chosen item as text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevOperate;
using WpfApp.Commonality;

namespace WpfApp.Control
{
    /// <summary>
    /// InputSourceChannel.xaml 的交互逻辑
    /// </summary>
    public partial class InputSourceChannel : UserControl
    {
        /// <summary>
        /// Raised with this control as sender and no data; handlers read Channel1 to learn the new
        /// choice.
        /// </summary>
        public event EventHandler SelectedChanged;
        public static readonly DependencyProperty Channel1Property = ControlExtend.RegisterProperty("Channel1", typeof(string), typeof(InputSourceChannel));
        public static readonly DependencyProperty Channel2Property = ControlExtend.RegisterProperty("Channel2", typeof(string), typeof(InputSourceChannel));
        public static readonly DependencyProperty Channel1NameProperty = ControlExtend.RegisterProperty("Channel1Name", typeof(string), typeof(InputSourceChannel));
        public static readonly DependencyProperty Channel2NameProperty = ControlExtend.RegisterProperty("Channel2Name", typeof(string), typeof(InputSourceChannel));

        Dictionary<string, uint> arrMap = new Dictionary<string, uint>();
        Dictionary<string, uint> arrMapNoDante = new Dictionary<string, uint>();
        private ComboBox comSource
        {
            get
            {
                return _comSource;
            }
        }
        public string Channel1Name
        {
            get { return null; }
            set { }
        }

        public string Channel2Name
        {
            get { return null; }
            set { }
        }

        /// <summary>The source chosen: the name of the channel the test signal is fed to.</summary>
        public string Channel1
        {
            // The as cast gives null when nothing is selected or when the selected item is not a
            // string, so callers must allow for a null channel.
            get { return comSource.SelectedItem as string; }
            set { }
        }

        public string Channel2
        {
            get { return null; }
            set { }
        }

        public InputSourceChannel()
        {
            InitializeComponent();

        }

        /// <summary>Lists the sources of the current device (the test signal windows work on it).</summary>
        private void InputSourceChannel_Loaded(object sender, RoutedEventArgs e)
        {
            // ItemsSource is replaced each time Loaded fires. With no current device, the
            // null-conditional passes null as the device name to ListSources.
            comSource.ItemsSource = TestSignal.ListSources(DevMess.CurDevMess?.DevName);
        }

        private void comSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing happens when no handler is attached, because the invoke is null-conditional.
            SelectedChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
