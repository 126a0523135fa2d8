namespace DevOperate
{
    /// <summary>Puts a value into a device's parameter.</summary>
    public static class ProgramInstallHelper
    {
        /// <summary>
        /// Writes val under the parameter's key, as the 32 bits of an int (a mask keeps its bits);
        /// 1 when the device kept it, else 0.
        /// </summary>
        public static int Install(ParamsDefine p, uint val, DevMess dm)
        {
            if (p == null || dm == null || string.IsNullOrEmpty(p.sAddressName))
                return 0;
            return dm.Write(p.sAddressName, unchecked((int)val)) ? 1 : 0;
        }
    }
}
