using WpfApp.Operation;

namespace WpfApp.Com
{
    /// <summary>The texts of the device information page, by key, from the program's language texts (AppCommon.GetText).</summary>
    public static class UILanguage
    {
        public const string DEVICE_NAME = "Name";
        public const string DEVICE_MODEL = "Model";
        public const string DEVICE_IP = "IP";
        public const string DEVICE_PRESENT = "Present";
        public const string DEVICE_LINK = "Link ID";
        public const string DEVICE_GROUP = "Group";

        /// <summary>The text of key; the key itself when the language has no text for it.</summary>
        public static string GetLanguageText(string key)
        {
            return AppCommon.GetText(nameof(UILanguage), key) ?? key;
        }
    }
}
