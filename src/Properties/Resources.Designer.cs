namespace WpfApp.Properties
{
    using System.IO;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Reads a string straight from the embedded resources (no culture lookup, which would read
        /// the assembly's attributes and with them load WPF).
        /// </summary>
        private static string GetString(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("WpfApp.Properties.Resources.resources"))
            using (ResourceSet set = new ResourceSet(stream))
                return set.GetString(name);
        }

        /// <summary>
        /// The product configurations (Config.xml).
        /// </summary>
        internal static string Config
        {
            get { return GetString("Config"); }
        }
    }
}
