using AppHelper;

namespace CommonModule
{
    /// <summary>The program's settings (App.config appSettings).</summary>
    public static class MyConfigManager
    {
        /// <summary>The setting's value; empty when it is not set.</summary>
        public static string ReadConfig(string key)
        {
            return ConfigHelper.Instance.GetConfigStringValue(key, "");
        }
    }
}
