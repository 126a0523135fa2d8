namespace DevOperate
{
    /// <summary>The rows of the devices the controls' parameters belong to.</summary>
    public static class DevTypes
    {
        /// <summary>The current device's row when it has the parameter path ("" for any); null otherwise.</summary>
        public static System.Data.DataRow GetRow(string path)
        {
            DevMess dm = DevMess.CurDevMess;
            if (dm == null || !(string.IsNullOrEmpty(path) || dm.DevParams.ContainsKey(path) || dm.Value(path) != null))
                return null;
            return dm.Row;
        }
    }
}
