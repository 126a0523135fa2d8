namespace WpfApp.Homepage.NPA
{
    /// <summary>What the amplifier page asks the system messenger: the current device as an amplifier (CSysMess, cAMP).</summary>
    public static class cSysMess
    {
        /// <summary>The current device as an amplifier (cAMP.WholeInstance, which reads 0 and sends nothing while there is none).</summary>
        public static cAMP curDevice
        {
            get { return cAMP.WholeInstance; }
        }

        /// <summary>Where the page's commands go: the current device's key; null when there is none.</summary>
        public static string strCmd
        {
            get { return CSysMess.CurDeviceMess?.Key; }
        }
    }
}
