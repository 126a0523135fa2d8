using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>Fixed values of the program: its product id, and the product codes of the older devices.</summary>
    public static class Constants
    {
        /// <summary>The id of the program's product, from its configuration (AppCfg ProID); 0 before it is read.</summary>
        public static int PROGRAM_ID
        {
            get { return (int)(AppCfg.CurrentAppConfig?.ProID ?? 0); }
        }

        /// <summary>The product codes (bar codes) of the older devices, which the pages treat apart.</summary>
        public static readonly string[] OldBarCode = { "2036", "2041" };
    }
}
