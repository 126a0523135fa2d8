namespace DevOperate
{
    /// <summary>The rows of the devices the controls' parameters belong to.</summary>
    public static class DevTypes
    {
        /// <summary>The current device's row when it has the parameter path; null otherwise (a control with no path has no row).</summary>
        public static System.Data.DataRow GetRow(string path)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null || string.IsNullOrEmpty(path) || !(dm.DevParams.ContainsKey(path) || dm.Value(path) != null))
                return null;
            return dm.Row;
        }
    }
}
