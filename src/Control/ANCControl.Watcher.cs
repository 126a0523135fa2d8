using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    public partial class ANCControl
    {
        /// <summary>
        /// Ties a channel button to the current device: it is selected while the device holds on
        /// under key; when maskKey changes, key is read from the device again.
        /// </summary>
        private void ApplyCmdWatcher(SelectableButton button, string key, string maskKey, int on)
        {
            DevMess dm = CurMess;
            if (dm == null)
                return;
            Action show = () => button.IsSelected = ParameterMonitorHelper.GetValue(dm, key) == on;
            show();
            PMWatcher.AddWatcher(dm, (d, k) =>
            {
                if (k == key)
                    Dispatcher.BeginInvoke(show);
                else
                    Task.Run(() => d.Read(key));
            }, key, maskKey);
        }

        /// <summary>Ties the noise-level box to key: it writes key, and shows the level the current device holds.</summary>
        private void ApplyCmdWatcher(string key)
        {
            comNoiseLevel.MyTag = key;
            DevMess dm = CurMess;
            if (dm == null)
                return;
            Action show = () =>
            {
                int level = (int)ParameterMonitorHelper.GetValue(dm, key);
                if (level >= comNoiseLevel.Items.Count || level < -1 || level == comNoiseLevel.SelectedIndex)
                    return;
                // Showing the device's level is not a choice to write back.
                comNoiseLevel.SelectionChanged -= comNoiseLevel_SelectionChanged;
                comNoiseLevel.SelectedIndex = level;
                comNoiseLevel.SelectionChanged += comNoiseLevel_SelectionChanged;
            };
            show();
            PMWatcher.AddWatcher(dm, (d, k) => Dispatcher.BeginInvoke(show), key);
        }

        /// <summary>Enables the button while the condition holds for the current device, checked again whenever one of its values changes.</summary>
        private void ApplyCmdWatcher(SelectableButton button, Func<DevMess, bool> enabled)
        {
            DevMess dm = CurMess;
            if (dm == null)
                return;
            Action show = () => button.IsEnabled = enabled(dm);
            show();
            PMWatcher.AddWatcher(dm, (d, k) => Dispatcher.BeginInvoke(show));
        }
    }
}
