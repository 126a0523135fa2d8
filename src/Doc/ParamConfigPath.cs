namespace WpfApp.Doc
{
    /// <summary>The files the program publishes its changes to.</summary>
    public static class ParamPublish
    {
        /// <summary>The SQL script device changes are added to, when it exists (relative to the working folder).</summary>
        public const string SQLPATH = "system/device/devices.sql";
    }
}
