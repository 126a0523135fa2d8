using System.Collections.Generic;

namespace WpfApp.Control
{
    /// <summary>The input channels an output's AFC takes its signal from, each with the value the device holds for it (its front panel mute).</summary>
    public class AFCSignals
    {
        public Dictionary<string, object> Channels { get; } = new Dictionary<string, object>();

        /// <summary>Adds the input channel (or sets its value again).</summary>
        public void AddSignalChannel(string channel, object value)
        {
            Channels[channel] = value;
        }
    }
}
