using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// What a DIF440 page asks of one of its channel controls (DIF440_Channel, DIF440_Input): to
    /// be told the control's channel once it is loaded, to run an action when the control is
    /// selected, and to follow the device (Reset, the signal, off line). Each control holds one.
    /// </summary>
    internal sealed class DIF440ChannelLink
    {
        private readonly UserControl _control;
        private readonly Func<string> _channel;
        private readonly Action _updateButton;
        private readonly Action _setSignal;
        private readonly bool _updateOnlyWithChannel;
        private Action<string> _channalChanged;
        private Action _select;

        /// <summary>
        /// The link of control, whose channel is channel, which shows the device's state with
        /// updateButton and its signal with setSignal; with updateOnlyWithChannel, Reset shows the
        /// state only once the control has a channel.
        /// </summary>
        public DIF440ChannelLink(UserControl control, Func<string> channel, Action updateButton, Action setSignal, bool updateOnlyWithChannel)
        {
            _control = control;
            _channel = channel;
            _updateButton = updateButton;
            _setSignal = setSignal;
            _updateOnlyWithChannel = updateOnlyWithChannel;
        }

        /// <summary>
        /// A DIF440 page's columns by the channels of type ("In", "Out") of the device dm they show:
        /// as many of its channels as there are columns (by Index), those among which is its current
        /// channel of the type (the one clicked), else its first; a column left without one is hidden.
        /// </summary>
        public static Dictionary<string, T> ChannelMap<T>(DevMess dm, string type, params T[] columns) where T : UserControl
        {
            DataRow current = dm?.DM.GetCurrentRow(type);
            int first = current == null ? 0 : (int)current["Index"] / columns.Length * columns.Length;
            Dictionary<string, T> map = new Dictionary<string, T>();
            for (int i = 0; i < columns.Length; i++)
            {
                string chan = dm?.DM.GetCurrentRow(type, first + i)?["Name"] as string;
                columns[i].Visibility = chan == null ? Visibility.Collapsed : Visibility.Visible;
                if (chan != null)
                    map[chan] = columns[i];
            }
            return map;
        }

        /// <summary>Adds a handler told the control's channel once it has taken it (when it is loaded).</summary>
        public void AddChannalChanged(Action<string> value)
        {
            if (_channalChanged == null)
                _control.Loaded += RaiseChannalChanged;
            _channalChanged += value;
        }

        public void RemoveChannalChanged(Action<string> value)
        {
            _channalChanged -= value;
            if (_channalChanged == null)
                _control.Loaded -= RaiseChannalChanged;
        }

        private void RaiseChannalChanged(object sender, RoutedEventArgs e)
        {
            _channalChanged?.Invoke(_channel());
        }

        /// <summary>Sets what is done when the user selects the control (presses on it).</summary>
        public void SetSelectSet(Action select)
        {
            if (_select == null)
                _control.PreviewMouseLeftButtonDown += (s, e) => _select?.Invoke();
            _select = select;
        }

        /// <summary>Follows a (new) device: the control is enabled only with one, and then shows its state.</summary>
        public void Reset(DevMess mess)
        {
            _control.IsEnabled = mess != null;
            if (mess != null && (!_updateOnlyWithChannel || _channel() != null))
                _updateButton();
        }

        /// <summary>The device told of a channel's signal: the light is shown again (on the control's thread).</summary>
        public void ReceiveRefreash()
        {
            _control.Dispatcher.BeginInvoke(_setSignal);
        }

        /// <summary>The device is off line: the control is disabled until the next Reset.</summary>
        public void SetOffLine()
        {
            _control.IsEnabled = false;
        }
    }
}
