using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AppControl
{
    /// <summary>
    /// FIR 幅频响应. Holds the coefficients of one FIR filter per channel and draws their magnitude
    /// responses into a System.Drawing.Graphics. Each response is the filter's DFT, taken at
    /// log-spaced frequencies when its coefficients are set.
    /// </summary>
    public class MyFIRPannel
    {
        private static readonly Color[] CurveColors =
        {
            Color.OrangeRed, Color.Gold, Color.LimeGreen, Color.DeepSkyBlue,
            Color.Violet, Color.Coral, Color.Aquamarine, Color.Khaki
        };
        /// <summary>Number of frequencies a response is computed at.</summary>
        private const int Points = 512;
        private const float MinFreq = 20f;

        /// <summary>Channel to its response in dB at Points frequencies, in the order set.</summary>
        private readonly Dictionary<string, float[]> responses = new Dictionary<string, float[]>();
        private readonly List<string> order = new List<string>();

        /// <summary>Sample rate of the coefficients (Hz); set it before SetFir.</summary>
        public float SampleRate { get; set; } = 48000f;

        /// <summary>The gain axis (dB), e.g. -72 or -144 up to 12.</summary>
        public float MinGain { get; set; } = -72f;
        public float MaxGain { get; set; } = 12f;

        /// <summary>通道显示: a channel mapped to false is not drawn; one not listed is.</summary>
        public Dictionary<string, bool> VisibleList { get; } = new Dictionary<string, bool>();

        private float MaxFreq
        {
            get { return Math.Min(20000f, SampleRate / 2); }
        }

        /// <summary>Sets a channel's coefficients and computes its response; null or empty removes it.</summary>
        public void SetFir(string channel, float[] coef)
        {
            if (coef == null || coef.Length == 0)
            {
                responses.Remove(channel);
                order.Remove(channel);
                return;
            }
            float[] db = new float[Points];
            for (int k = 0; k < Points; k++)
                db[k] = Response(coef, PointFreq(k));
            if (!responses.ContainsKey(channel))
                order.Add(channel);
            responses[channel] = db;
        }

        private float PointFreq(int k)
        {
            return (float)(MinFreq * Math.Pow(MaxFreq / MinFreq, k / (double)(Points - 1)));
        }

        /// <summary>|Σ h[n]·e^(-jwn)| in dB at freq, the phasor turned by recurrence.</summary>
        private float Response(float[] coef, float freq)
        {
            double w = 2 * Math.PI * freq / SampleRate;
            double cw = Math.Cos(w), sw = Math.Sin(w);
            double c = 1, s = 0, re = 0, im = 0;
            foreach (float h in coef)
            {
                re += h * c;
                im -= h * s;
                double t = c * cw - s * sw;
                s = s * cw + c * sw;
                c = t;
            }
            double mag2 = re * re + im * im;
            return mag2 > 1e-30 ? (float)(10 * Math.Log10(mag2)) : -300f;
        }

        /// <summary>Draws the grid and the response of every visible channel.</summary>
        public void Draw(Graphics g, int width, int height)
        {
            RectangleF plot = new RectangleF(36, 6, width - 44, height - 24);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.FromArgb(32, 32, 32));
            if (plot.Width <= 0 || plot.Height <= 0 || MaxGain <= MinGain || MaxFreq <= MinFreq)
                return;
            double logSpan = Math.Log(MaxFreq / MinFreq);
            Func<float, float> toX = f => plot.Left + (float)(plot.Width * Math.Log(f / MinFreq) / logSpan);
            Func<float, float> toY = db => plot.Top + plot.Height * (MaxGain - db) / (MaxGain - MinGain);

            using (Pen grid = new Pen(Color.FromArgb(64, 64, 64)))
            using (Brush text = new SolidBrush(Color.Gray))
            using (Font font = new Font(FontFamily.GenericSansSerif, 7f))
            {
                foreach (float f in new float[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 })
                {
                    if (f > MaxFreq)
                        continue;
                    float x = toX(f);
                    g.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                    g.DrawString(f >= 1000 ? (f / 1000) + "k" : f.ToString(), font, text, x - 8, plot.Bottom + 3);
                }
                float step = (MaxGain - MinGain) > 96 ? 24 : 12;
                for (float db = (float)Math.Ceiling(MinGain / step) * step; db <= MaxGain; db += step)
                {
                    float y = toY(db);
                    g.DrawLine(grid, plot.Left, y, plot.Right, y);
                    g.DrawString(db.ToString(), font, text, 2, y - 6);
                }
            }

            g.SetClip(plot);
            for (int i = 0; i < order.Count; i++)
            {
                bool visible;
                if (VisibleList.TryGetValue(order[i], out visible) && !visible)
                    continue;
                float[] db = responses[order[i]];
                PointF[] pts = new PointF[Points];
                for (int k = 0; k < Points; k++)
                    pts[k] = new PointF(toX(PointFreq(k)), Math.Min(toY(db[k]), plot.Bottom + 10));
                using (Pen pen = new Pen(CurveColors[i % CurveColors.Length], 1.5f))
                    g.DrawLines(pen, pts);
            }
            g.ResetClip();
        }
    }
}
