namespace WpfApp
{
    /// <summary>The language texts the controls show, handed on to SysMess.SysResource.</summary>
    public static class WpfHelper
    {
        /// <summary>The text under key ("section:page:item"); the key itself when there is none.</summary>
        public static string GetLanguageValue(string key)
        {
            return SysMess.SysResource.GetSr(key);
        }

        /// <summary>The text of a name in the language table; the name itself when there is none.</summary>
        public static string GetLanguageValueByKey(string key)
        {
            return SysMess.SysResource.GetSr(key);
        }
    }
}
