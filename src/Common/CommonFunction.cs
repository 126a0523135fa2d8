using DevOperate;

namespace WpfApp.Common
{
    public static class CommonFunction
    {
        /// <summary>Whether a locked device still lets its wireless channels be worked ("PASS_WIRELESS").</summary>
        public static bool GetPassWircessStatus(DevMess dm)
        {
            return dm.Value("PASS_WIRELESS") as bool? == true;
        }
    }
}
