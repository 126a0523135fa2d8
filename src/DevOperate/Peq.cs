using System;

namespace DevOperate
{
    /// <summary>
    /// One PEQ band of a channel as the device holds it: its type (0 peak, 1 low shelf, 2 high
    /// shelf), frequency (Hz), gain (dB) and Q, each under its own key ("channel_EQn_Type" …).
    /// </summary>
    public class Peq
    {
        public int Type { get; set; }
        public float Freq { get; set; } = 1000f;
        public float Gain { get; set; }
        public float Q { get; set; } = 1f;

        /// <summary>
        /// The key a value (param: Type, Freq, Gain or Q) of a channel's band (idx from 0) is kept
        /// under on the device: "channel_EQn_param", n counting from 1.
        /// </summary>
        public static string Key(string channel, int idx, string param)
        {
            return channel + "_EQ" + (idx + 1) + "_" + param;
        }

        /// <summary>Reads a channel's band (held, else from the device); a value the device does not answer stays as a new band has it.</summary>
        public static Peq Read(DevMess dm, string channel, int idx)
        {
            Peq p = new Peq();
            p.Type = Convert.ToInt32(dm.ValueOrRead(Key(channel, idx, "Type")) ?? p.Type);
            p.Freq = Convert.ToSingle(dm.ValueOrRead(Key(channel, idx, "Freq")) ?? p.Freq);
            p.Gain = Convert.ToSingle(dm.ValueOrRead(Key(channel, idx, "Gain")) ?? p.Gain);
            p.Q = Convert.ToSingle(dm.ValueOrRead(Key(channel, idx, "Q")) ?? p.Q);
            return p;
        }

        /// <summary>Writes one of the band's values (param: Type, Freq, Gain or Q) under its key; true when the device kept it.</summary>
        public bool Write(DevMess dm, string channel, int idx, string param)
        {
            return dm.Write(Key(channel, idx, param), typeof(Peq).GetProperty(param).GetValue(this));
        }
    }
}
