using System.Data;
using System.Timers;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Homepage.NPA
{
    /// <summary>The device setting page's timer work: a button that blinks while a device setting is on.</summary>
    public static class TimerUse
    {
        /// <summary>
        /// Shows the device setting key of row on btn: while it is on (non-zero) each call counts
        /// (count) and the button blinks, selected on odd counts; while it is off the count starts
        /// again and the button is not selected. May be called off the button's thread.
        /// </summary>
        public static void SetControlState(SelectableButton btn, ref int count, DataRow row, string key)
        {
            bool on = row.GetValueDefault(key, 0) != 0;
            count = on ? count + 1 : 0;
            bool selected = on && count % 2 == 1;
            if (btn.Dispatcher.CheckAccess())
                btn.IsSelected = selected;
            else
                btn.Dispatcher.Invoke(() => btn.IsSelected = selected);
        }

        /// <summary>Starts timer again with elapsed as its (only) handler; nothing for no timer.</summary>
        public static void ResetTimer(Timer timer, ElapsedEventHandler elapsed)
        {
            if (timer == null)
                return;
            timer.Stop();
            timer.Elapsed -= elapsed;
            timer.Elapsed += elapsed;
            timer.Start();
        }
    }
}
