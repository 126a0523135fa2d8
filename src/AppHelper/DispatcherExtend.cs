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
    }
}
