using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace WpfApp.Control.sysDefine
{
    /// <summary>The program's settings the channel pages share: the configured lists, how channels are linked, and the delay page's mute state.</summary>
    public static class SystemConst
    {
        /// <summary>The channel type of a page that works on linked channels.</summary>
        public const string LINKED_TYPE = "Linked";

        /// <summary>How the channels are linked now.</summary>
        public static readonly LinkMode ControlLinkMode = new LinkMode();

        /// <summary>Whether the delay page's mute-all is on (ModeType); each channel's mute button keeps its own.</summary>
        public static readonly ReservedMode btnDelayMuteReservedMode = new ReservedMode();

        /// <summary>The items of the setting key in App.config's appSettings, separated by commas (e.g. delayUnit = "ms,cm,ft"); empty when it is not set.</summary>
        public static List<string> ConfigList(string key)
        {
            string text = ConfigurationManager.AppSettings[key] ?? "";
            return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }
    }

    /// <summary>Whether channels are linked, and which way (a LinkConst).</summary>
    public class LinkMode
    {
        public bool IsLinked { get; set; }
        public string LinkType { get; set; } = LinkConst.IN_TO_OUT;
    }

    /// <summary>A kept on/off state.</summary>
    public class ReservedMode
    {
        public bool ModeType { get; set; }
    }

    /// <summary>The ways channels can be linked.</summary>
    public static class LinkConst
    {
        /// <summary>Inputs drive their linked outputs; outputs drive their linked inputs; both sides together.</summary>
        public const string IN_TO_OUT = "InToOut", OUT_TO_IN = "OutToIn", IN_OUT_TO_IN_OUT = "InOutToInOut";
    }

    /// <summary>The names of the delay values a page is told about.</summary>
    public static class Params
    {
        public const string Delay = "Delay", InSignalDelay = "InSignalDelay";
    }

    /// <summary>The names of the link changes a page is told about.</summary>
    public static class Command
    {
        public const string IN_CH_LINKED = "IN_CH_LINKED", OUT_CH_LINKED = "OUT_CH_LINKED", IN_OUT_CH_LINKED = "IN_OUT_CH_LINKED";
    }
}
