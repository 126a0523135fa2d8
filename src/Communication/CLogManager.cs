namespace WpfApp.Communication
{
    /// <summary>Records what the user set on a device in the program's log (MyLog).</summary>
    public class CLogManager
    {
        private static readonly CLogManager Instance = new CLogManager();

        public static CLogManager GetInstance()
        {
            return Instance;
        }

        /// <summary>Records an entry about a device (by its name) of a kind, made at time.</summary>
        public void RecordLog(string device, LogType type, string text, System.DateTime time)
        {
            MyLog.WriteLine(string.Format("{0} [{1:yyyy-MM-dd HH:mm:ss}] {2}: {3}", device, time, type, text));
        }
    }
}
