using System.Configuration;
using DevOperate.MessageDefine;

namespace WpfApp.Infomation
{
    /// <summary>
    /// The link page's settings, from App.config's appSettings: LinkTiming (the ms a device takes
    /// to answer at a new address, default TimingEnum.Normal) and LinkFormat ("Mixer": a group
    /// shows the mute and gain of its first device; "LinkIDSwitch": a renamed device is renamed in
    /// the IO settings file's Bibridge/Linker links too).
    /// </summary>
    public class LinkConfig
    {
        public const string MixerFormat = "Mixer", LinkIDSwitchFormat = "LinkIDSwitch";

        public int timing { get; set; } = (int)TimingEnum.Normal;
        public string format { get; set; } = "";

        public static LinkConfig Load()
        {
            LinkConfig cfg = new LinkConfig();
            if (int.TryParse(ConfigurationManager.AppSettings["LinkTiming"], out int ms) && ms >= 0)
                cfg.timing = ms;
            cfg.format = ConfigurationManager.AppSettings["LinkFormat"] ?? "";
            return cfg;
        }
    }
}
