using System;
using System.Collections.Generic;
using System.Threading;
using DevOperate;
using WpfApp.Form;

namespace WpfApp
{
    /// <summary>What the module pages ask of the program: confirmations, and work on several devices.</summary>
    public partial class App
    {
        /// <summary>Asks text without blocking; action runs if the user confirms. The question's window is returned.</summary>
        public static SelectFrmMess ShowFrmSelectMess(string text, Action action)
        {
            SelectFrmMess mess = new SelectFrmMess(text, action);
            mess.Show();
            return mess;
        }

        /// <summary>Holds control (a device's block) for one piece of work: no other BeginLock on it goes on until the result is disposed. mess is the question the work answers.</summary>
        public static IDisposable BeginLock(SelectFrmMess mess, object control)
        {
            return new ControlLock(control);
        }

        /// <summary>Writes each listed device's pending command parameters now (CSysMess.WriteRealTime).</summary>
        public static void SynchDevList(IEnumerable<KeyValuePair<string, DevMess>> devices)
        {
            foreach (KeyValuePair<string, DevMess> d in devices)
                CSysMess.WriteRealTime(d.Value);
        }

        private sealed class ControlLock : IDisposable
        {
            private object _control;

            public ControlLock(object control)
            {
                _control = control;
                if (_control != null)
                    Monitor.Enter(_control);
            }

            public void Dispose()
            {
                if (_control != null)
                    Monitor.Exit(_control);
                _control = null;
            }
        }
    }
}
