using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AppControl.DAUDevice
{
    /// <summary>An input's noise gate: whether it is on, and the levels (dB) it opens and closes at.</summary>
    public class MicNoiseGate
    {
        public bool OpenState { get; set; }
        public float OpenThreshold { get; set; } = -60;
        public float CloseThreshold { get; set; } = -70;

        /// <summary>Gates as the device keeps them: "state,open,close" each, ';' between.</summary>
        public static string ToText(IEnumerable<MicNoiseGate> gates)
        {
            return string.Join(";", gates.Select(g => (g.OpenState ? "1" : "0") + "," + g.OpenThreshold.ToString(CultureInfo.InvariantCulture)
                + "," + g.CloseThreshold.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>The gates of a text made by ToText; null when it is not one.</summary>
        public static List<MicNoiseGate> Parse(string text)
        {
            List<MicNoiseGate> gates = new List<MicNoiseGate>();
            foreach (string g in (text ?? "").Split(';'))
            {
                string[] f = g.Split(',');
                if (f.Length != 3 || !float.TryParse(f[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float open)
                    || !float.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float close))
                    return null;
                gates.Add(new MicNoiseGate { OpenState = f[0] == "1", OpenThreshold = open, CloseThreshold = close });
            }
            return gates;
        }
    }

    /// <summary>The names of the input noise gate parameters.</summary>
    public static class ParamsName
    {
        public const string AnalogueInputAudioNoiseGateOpenThreshold = "AnalogueInputAudioNoiseGateOpenThreshold";
        public const string AnalogueInputAudioNoiseGateCloseThreshold = "AnalogueInputAudioNoiseGateCloseThreshold";
        public const string MicrophoneInputAudioNoiseGateOpenThreshold = "MicrophoneInputAudioNoiseGateOpenThreshold";
        public const string MicrophoneInputAudioNoiseGateCloseThreshold = "MicrophoneInputAudioNoiseGateCloseThreshold";
    }
}
