using System;
using System.Windows.Threading;

namespace AppHelper
{
    public static class DispatcherExtend
    {
        /// <summary>Queues the action on the object's dispatcher.</summary>
        public static void BeginInvoke(this DispatcherObject obj, Action action)
        {
            obj.Dispatcher.BeginInvoke(action);
        }

        /// <summary>Queues a call of method with arg on the object's dispatcher.</summary>
        public static DispatcherOperation BeginInvoke(this DispatcherObject obj, Delegate method, object arg)
        {
            return obj.Dispatcher.BeginInvoke(method, arg);
        }
    }
}
