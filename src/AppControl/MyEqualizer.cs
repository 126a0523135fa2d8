using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AppControl
{
    /// <summary>
    /// One item of the equalizer: a PEQ band (MyEqualizer.Peq) or a high/low-pass filter
    /// (MyEqualizer.Hlp).
    /// </summary>
    public abstract class EqItem
    {
        /// <summary>中心频率或截止频率 (Hz)</summary>
        public float Freq { get; set; }

        /// <summary>直通: a bypassed item adds nothing to the curve.</summary>
        public bool Bypass { get; set; }
    }

    /// <summary>
    /// EQ 曲线的模型与绘制. Holds the PEQ bands and the high/low-pass filters of one channel,
    /// computes their combined response and draws it into a System.Drawing.Graphics. It is no WPF
    /// element: a view draws it with Draw and hands its mouse positions, in the pixels of the last
    /// Draw, to MouseDown, MouseMove and MouseUp.
    /// </summary>
    public class MyEqualizer
    {
        #region Types

        /// <summary>A peaking band (the standard biquad peaking EQ).</summary>
        public class Peq : EqItem
        {
            /// <summary>The band's position in Peqs.</summary>
            public int Index { get; internal set; }

            /// <summary>增益 (dB)</summary>
            public float Gain { get; set; }

            public float Q { get; set; }
        }

        /// <summary>A high- or low-pass filter (Hpf or Lpf).</summary>
        public class Hlp : EqItem
        {
            /// <summary>
            /// The filter type. Without a ComputeHpf/ComputeLpf delegate it is read as the filter
            /// order: 6 dB per octave each, 0 for no slope.
            /// </summary>
            public int Type { get; set; }
        }

        /// <summary>Gives the Q a band's curve is drawn with.</summary>
        public delegate float ComputeFunction(Peq peq);

        /// <summary>Gives the slope of a high/low-pass filter in dB per octave.</summary>
        public delegate ushort ComputeHlpFunction(Hlp hlp);

        #endregion

        #region Events

        /// <summary>Raised with the item when a drag of it has ended and it has changed.</summary>
        public event Action<EqItem> EqItemChanged;

        /// <summary>Raised on each move of a dragged high/low-pass filter (SelectedItem).</summary>
        public event EventHandler HlpMoved;

        /// <summary>Raised on each move of a dragged band (SelectedItem).</summary>
        public event EventHandler PeqMoved;

        #endregion

        #region Fields

        private static readonly Color[] PeqColors =
        {
            Color.OrangeRed, Color.Gold, Color.LimeGreen, Color.DeepSkyBlue,
            Color.Violet, Color.Coral, Color.Aquamarine, Color.Khaki
        };
        private const float HandleRadius = 5f;

        private readonly List<Peq> peqs = new List<Peq>();
        /// <summary>The plot area of the last Draw.</summary>
        private RectangleF plot;
        private EqItem dragItem;
        private bool moved;

        #endregion

        public MyEqualizer()
        {
            Hpf = new Hlp { Freq = 20f, Type = 2, Bypass = true };
            Lpf = new Hlp { Freq = 20000f, Type = 2, Bypass = true };
        }

        #region Properties

        /// <summary>The PEQ bands, in index order.</summary>
        public IList<Peq> Peqs
        {
            get { return peqs.AsReadOnly(); }
        }

        /// <summary>高通</summary>
        public Hlp Hpf { get; }

        /// <summary>低通</summary>
        public Hlp Lpf { get; }

        /// <summary>The item last pressed, drawn highlighted; null for none.</summary>
        public EqItem SelectedItem { get; set; }

        /// <summary>计算Q: when set, gives the Q a band is drawn with instead of its Q.</summary>
        public ComputeFunction ComputeQ { get; set; }

        /// <summary>计算HPF斜率 (dB/oct): when set, used instead of Hpf.Type.</summary>
        public ComputeHlpFunction ComputeHpf { get; set; }

        /// <summary>计算LPF斜率 (dB/oct): when set, used instead of Lpf.Type.</summary>
        public ComputeHlpFunction ComputeLpf { get; set; }

        public float SampleRate { get; set; } = 48000f;

        /// <summary>The frequency axis and the range items are dragged in (Hz).</summary>
        public float MinFreq { get; set; } = 20f;
        public float MaxFreq { get; set; } = 20000f;

        /// <summary>The gain axis and the range bands are dragged in (dB).</summary>
        public float MinGain { get; set; } = -18f;
        public float MaxGain { get; set; } = 12f;

        #endregion

        #region Model

        /// <summary>Adds a band at the end of Peqs.</summary>
        public Peq AddPeq(float freq, float gain, float q)
        {
            Peq peq = new Peq { Index = peqs.Count, Freq = freq, Gain = gain, Q = q };
            peqs.Add(peq);
            return peq;
        }

        /// <summary>The combined response at freq (dB): every band and filter not bypassed.</summary>
        public float Response(float freq)
        {
            double db = HlpResponse(Hpf, freq) + HlpResponse(Lpf, freq);
            foreach (Peq peq in peqs)
                db += PeqResponse(peq, freq);
            return (float)db;
        }

        private double PeqResponse(Peq peq, float freq)
        {
            if (peq.Bypass || peq.Gain == 0)
                return 0;
            double q = ComputeQ != null ? ComputeQ(peq) : peq.Q;
            if (q <= 0)
                return 0;
            double fs = SampleRate;
            double w0 = 2 * Math.PI * Math.Min(peq.Freq, fs * 0.499) / fs;
            double a = Math.Pow(10, peq.Gain / 40.0);
            double alpha = Math.Sin(w0) / (2 * q);
            double c = -2 * Math.Cos(w0);
            double w = 2 * Math.PI * Math.Min(freq, fs * 0.5) / fs;
            double num = Magnitude2(1 + alpha * a, c, 1 - alpha * a, w);
            double den = Magnitude2(1 + alpha / a, c, 1 - alpha / a, w);
            return 10 * Math.Log10(num / den);
        }

        /// <summary>|b0 + b1·e^-jw + b2·e^-2jw|²</summary>
        private static double Magnitude2(double b0, double b1, double b2, double w)
        {
            double re = b0 + b1 * Math.Cos(w) + b2 * Math.Cos(2 * w);
            double im = b1 * Math.Sin(w) + b2 * Math.Sin(2 * w);
            return re * re + im * im;
        }

        /// <summary>A Butterworth-shaped slope: -10·log10(1 + r^(2n)), n = slope / 6.</summary>
        private double HlpResponse(Hlp hlp, float freq)
        {
            if (hlp.Bypass || hlp.Freq <= 0 || freq <= 0)
                return 0;
            ComputeHlpFunction compute = hlp == Hpf ? ComputeHpf : ComputeLpf;
            double slope = compute != null ? compute(hlp) : hlp.Type * 6.0;
            if (slope <= 0)
                return 0;
            double ratio = hlp == Hpf ? hlp.Freq / freq : freq / hlp.Freq;
            double e = 2 * slope / 6.0 * Math.Log10(ratio);
            return e > 30 ? -10 * e : -10 * Math.Log10(1 + Math.Pow(10, e));
        }

        #endregion

        #region Draw 绘画

        private float FreqToX(float freq)
        {
            double f = Math.Max(freq, MinFreq);
            return plot.Left + (float)(plot.Width * Math.Log(f / MinFreq) / Math.Log(MaxFreq / MinFreq));
        }

        private float XToFreq(float x)
        {
            return (float)(MinFreq * Math.Pow(MaxFreq / MinFreq, (x - plot.Left) / plot.Width));
        }

        private float GainToY(double gain)
        {
            return plot.Top + (float)(plot.Height * (MaxGain - gain) / (MaxGain - MinGain));
        }

        private float YToGain(float y)
        {
            return MaxGain - (y - plot.Top) / plot.Height * (MaxGain - MinGain);
        }

        /// <summary>Draws the grid, each band's curve, the combined curve and the item handles.</summary>
        public void Draw(Graphics g, int width, int height)
        {
            plot = new RectangleF(32, 6, width - 40, height - 24);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.FromArgb(32, 32, 32));
            if (plot.Width <= 0 || plot.Height <= 0 || MaxFreq <= MinFreq || MaxGain <= MinGain)
                return;

            using (Pen grid = new Pen(Color.FromArgb(64, 64, 64)))
            using (Pen zero = new Pen(Color.FromArgb(110, 110, 110)))
            using (Brush text = new SolidBrush(Color.Gray))
            using (Font font = new Font(FontFamily.GenericSansSerif, 7f))
            {
                foreach (float f in new float[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 })
                {
                    if (f < MinFreq || f > MaxFreq)
                        continue;
                    float x = FreqToX(f);
                    g.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                    string label = f >= 1000 ? (f / 1000) + "k" : f.ToString();
                    g.DrawString(label, font, text, x - 8, plot.Bottom + 3);
                }
                for (float db = (float)Math.Ceiling(MinGain / 6) * 6; db <= MaxGain; db += 6)
                {
                    float y = GainToY(db);
                    g.DrawLine(db == 0 ? zero : grid, plot.Left, y, plot.Right, y);
                    g.DrawString(db.ToString(), font, text, 2, y - 6);
                }
            }

            g.SetClip(plot);
            int n = (int)plot.Width + 1;
            foreach (Peq peq in peqs)
            {
                if (peq.Bypass)
                    continue;
                PointF[] band = new PointF[n];
                for (int i = 0; i < n; i++)
                {
                    float x = plot.Left + i;
                    band[i] = new PointF(x, GainToY(PeqResponse(peq, XToFreq(x))));
                }
                using (Pen pen = new Pen(Color.FromArgb(90, PeqColors[peq.Index % PeqColors.Length])))
                    g.DrawLines(pen, band);
            }
            PointF[] total = new PointF[n];
            for (int i = 0; i < n; i++)
            {
                float x = plot.Left + i;
                total[i] = new PointF(x, Math.Min(GainToY(Response(XToFreq(x))), plot.Bottom + 10));
            }
            using (Pen pen = new Pen(Color.White, 2f))
                g.DrawLines(pen, total);
            g.ResetClip();

            DrawHandle(g, Hpf, Color.Silver, "H");
            DrawHandle(g, Lpf, Color.Silver, "L");
            foreach (Peq peq in peqs)
                DrawHandle(g, peq, PeqColors[peq.Index % PeqColors.Length], (peq.Index + 1).ToString());
        }

        /// <summary>The handle's centre: a band at its gain, a filter on the 0 dB line.</summary>
        private PointF HandlePoint(EqItem item)
        {
            Peq peq = item as Peq;
            return new PointF(FreqToX(item.Freq), GainToY(peq != null ? peq.Gain : 0f));
        }

        private void DrawHandle(Graphics g, EqItem item, Color color, string label)
        {
            PointF p = HandlePoint(item);
            RectangleF r = new RectangleF(p.X - HandleRadius, p.Y - HandleRadius, 2 * HandleRadius, 2 * HandleRadius);
            using (Brush brush = new SolidBrush(color))
            using (Pen pen = new Pen(item == SelectedItem ? Color.White : color, item == SelectedItem ? 2f : 1f))
            using (Font font = new Font(FontFamily.GenericSansSerif, 7f))
            {
                if (!item.Bypass)
                    g.FillEllipse(brush, r);
                g.DrawEllipse(pen, r);
                g.DrawString(label, font, brush, p.X + HandleRadius, p.Y - 2 * HandleRadius - 2);
            }
        }

        #endregion

        #region Mouse 鼠标

        /// <summary>The item whose handle is nearest to p within a few pixels; bands first.</summary>
        private EqItem HitTest(PointF p)
        {
            List<EqItem> items = new List<EqItem>(peqs);
            items.Add(Hpf);
            items.Add(Lpf);
            EqItem hit = null;
            double best = (HandleRadius + 3) * (HandleRadius + 3);
            foreach (EqItem item in items)
            {
                PointF c = HandlePoint(item);
                double d = (c.X - p.X) * (c.X - p.X) + (c.Y - p.Y) * (c.Y - p.Y);
                if (d <= best)
                {
                    best = d;
                    hit = item;
                }
            }
            return hit;
        }

        /// <summary>Presses at p: selects and starts dragging the item there. True when one was hit.</summary>
        public bool MouseDown(PointF p)
        {
            dragItem = HitTest(p);
            moved = false;
            if (dragItem != null)
                SelectedItem = dragItem;
            return dragItem != null;
        }

        /// <summary>
        /// Moves the dragged item to p (a band in frequency and gain, a filter in frequency) and
        /// raises PeqMoved or HlpMoved. True when something moved and needs redrawing.
        /// </summary>
        public bool MouseMove(PointF p)
        {
            if (dragItem == null || plot.Width <= 0 || plot.Height <= 0)
                return false;
            float freq = (float)Math.Round(XToFreq(p.X));
            dragItem.Freq = Math.Max(MinFreq, Math.Min(MaxFreq, freq));
            moved = true;
            Peq peq = dragItem as Peq;
            if (peq != null)
            {
                float gain = (float)Math.Round(YToGain(p.Y), 1);
                peq.Gain = Math.Max(MinGain, Math.Min(MaxGain, gain));
                PeqMoved?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                HlpMoved?.Invoke(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>Ends a drag; raises EqItemChanged when the item moved.</summary>
        public void MouseUp(PointF p)
        {
            EqItem item = dragItem;
            dragItem = null;
            if (item != null && moved)
                EqItemChanged?.Invoke(item);
            moved = false;
        }

        #endregion
    }
}
