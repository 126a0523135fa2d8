using System;
using System.Windows.Threading;

namespace Base.AppHelper
{
    /// <summary>
    /// A wait on the UI thread for a device's answer: DoWaitTime keeps the window's messages going
    /// (so the answer's handler can run) until DoWaitTimeEnd is called or the time is up.
    /// </summary>
    public class ThreadTimer
    {
        /// <summary>The longest wait, in ms.</summary>
        public const int WaitTimeMax = 7000;

        private DispatcherFrame _frame;

        public static ThreadTimer Instantce { get; } = new ThreadTimer();

        /// <summary>Whether a wait is going on.</summary>
        public bool IsWaitDataReceive
        {
            get { return _frame != null; }
        }

        /// <summary>Waits up to ms, handling the UI thread's messages meanwhile.</summary>
        public void DoWaitTime(int ms)
        {
            DispatcherFrame frame = new DispatcherFrame();
            _frame = frame;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(ms) };
            timer.Tick += (s, e) => frame.Continue = false;
            timer.Start();
            Dispatcher.PushFrame(frame);
            timer.Stop();
            if (_frame == frame)
                _frame = null;
        }

        /// <summary>Ends the wait going on, if any.</summary>
        public void DoWaitTimeEnd()
        {
            DispatcherFrame frame = _frame;
            _frame = null;
            if (frame != null)
                frame.Continue = false;
        }
    }
}
