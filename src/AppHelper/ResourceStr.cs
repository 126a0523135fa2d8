using WpfApp.Operation;

namespace AppHelper
{
    /// <summary>The groups the program's texts are kept under.</summary>
    public enum ResourceType
    {
        Device,
        DevMess,
        MainWindow,
    }

    /// <summary>The program's texts by group and key, from its language texts (AppCommon.GetText).</summary>
    public static class ResourceStr
    {
        /// <summary>The text of key in the group; the key itself when the language has no text for it.</summary>
        public static string GetString(ResourceType type, string key)
        {
            return AppCommon.GetText(type.ToString(), key) ?? key;
        }
    }
}
