using System.Windows;

namespace WpfApp
{
    /// <summary>The program's own messages and texts.</summary>
    public static class SysMess
    {
        /// <summary>The texts the pages show, by key; a key without text shows as itself.</summary>
        public static class SysResource
        {
            public const string DelayTime = "DelayTime", Dry = "Dry", EchoEffect = "EchoEffect", HighPass = "HighPass",
                LowPass = "LowPass", MAX = "MAX", MIN = "MIN", Okk = "Okk", cannel = "cannel", close = "close",
                illegal_input = "illegal_input", open = "open", power = "power", repeat = "repeat", s_switch = "s_switch",
                spre_delay = "spre_delay", sticker_volume = "sticker_volume";

            /// <summary>The text of key from the application's resources.</summary>
            public static string GetSr(string key)
            {
                return Application.Current?.TryFindResource(key) as string ?? key;
            }
        }
    }
}
