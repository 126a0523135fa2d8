using System.Configuration;
using System.Data;
using System.Globalization;
using System.Threading;

namespace AppHelper
{
    /// <summary>Helpers and settings the pages share.</summary>
    public static class GlobalClass
    {
        /// <summary>The number a text stands for (either decimal point); 0 when it is empty or no number.</summary>
        public static float GetFloatFromStr(string text)
        {
            return float.TryParse((text ?? "").Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
        }

        /// <summary>Whether channels are named with their sub-channels ("1.2.1"): App.config's SupportMulitInputChn.</summary>
        public static bool SupportMulitInputChn
        {
            get { return bool.TryParse(ConfigurationManager.AppSettings["SupportMulitInputChn"], out bool b) && b; }
        }
    }

    /// <summary>Conversions between the pages' data shapes.</summary>
    public static class MyConvert
    {
        /// <summary>The rows as a table of their own (a copy); an empty table when there are none.</summary>
        public static DataTable ChangeDataTable(DataRow[] rows)
        {
            return rows == null || rows.Length == 0 ? new DataTable() : rows.CopyToDataTable();
        }
    }

    /// <summary>Calls an action once, when IncrementAndCall has been called a set number of times (from any thread).</summary>
    public class AtomicCallback
    {
        private readonly int _count;
        private readonly System.Action _action;
        private int _calls;

        private AtomicCallback(int count, System.Action action)
        {
            _count = count;
            _action = action;
        }

        /// <summary>A callback that calls action on the count-th IncrementAndCall.</summary>
        public static AtomicCallback SetCount(int count, System.Action action)
        {
            return new AtomicCallback(count, action);
        }

        /// <summary>Counts one call; the count-th calls the action.</summary>
        public void IncrementAndCall()
        {
            if (Interlocked.Increment(ref _calls) == _count)
                _action?.Invoke();
        }
    }
}
