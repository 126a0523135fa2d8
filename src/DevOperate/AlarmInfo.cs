using System;

namespace DevOperate
{
    /// <summary>What kind of notice an AlarmInfo is.</summary>
    public enum InfoType
    {
        Tip,
    }

    /// <summary>A notice for the status area: its text, the device(s) it is about, when and what kind.</summary>
    public class AlarmInfo
    {
        public AlarmInfo(string content, string equip, DateTime time, InfoType type)
        {
            Content = content;
            Equip = equip;
            Time = time;
            Type = type;
        }

        public string Content { get; }
        /// <summary>The device (and the other channels) the notice is about.</summary>
        public string Equip { get; set; }
        public DateTime Time { get; }
        public InfoType Type { get; }
    }
}
