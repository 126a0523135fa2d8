using System;
using System.Collections.Generic;
using System.Linq;

namespace AppControl
{
    /// <summary>
    /// One item of the equalizer: a PEQ band (MyEqualizer.Peq) or a high/low-pass filter
    /// (MyEqualizer.Hlp).
    /// </summary>
    public abstract class EqItem
    {
        /// <summary>The frequency (Hz).</summary>
        public float Freq { get; set; }
    }

    /// <summary>
    /// The EQ engine behind the WPF MyEqualizer view: the item types, the delegates a page computes
    /// Q and slopes with, and the events the view passes on. It draws nothing: it computes the bands'
    /// response as the line the view draws (Width by Height pixels, frequency along, gain up) and
    /// moves a band the view's mouse drags.
    /// </summary>
    public class MyEqualizer
    {
        #region Types

        /// <summary>A band: peaking (Type 0), low shelf (1) or high shelf (2).</summary>
        public class Peq : EqItem
        {
            /// <summary>The band's place in Peqs.</summary>
            public int Index { get; internal set; }
            public int Type { get; set; }
            /// <summary>The gain (dB).</summary>
            public float Gain { get; set; }
            public float Q { get; set; } = 1f;

            /// <summary>A new band: flat, at 1 kHz.</summary>
            public Peq()
            {
                Freq = 1000f;
            }
        }

        /// <summary>A high- or low-pass filter (Hpf or Lpf).</summary>
        public class Hlp : EqItem
        {
        }

        /// <summary>Gives the Q a band's curve is drawn with.</summary>
        public delegate float ComputeFunction(Peq peq);

        /// <summary>Gives the slope of a high/low-pass filter in dB per octave.</summary>
        public delegate ushort ComputeHlpFunction(Hlp hlp);

        #endregion

        #region Events

        /// <summary>Raised with the item when a drag of it has ended and it has changed.</summary>
        public event Action<EqItem> EqItemChanged;

        /// <summary>Raised on each move of a dragged high/low-pass filter.</summary>
        public event EventHandler HlpMoved;

        /// <summary>Raised on each move of a dragged band (the sender).</summary>
        public event EventHandler PeqMoved;

        #endregion

        #region Bands and their response

        /// <summary>The bands, in their order (Index).</summary>
        public List<Peq> Peqs { get; } = new List<Peq>();

        /// <summary>The size of the view the line is drawn in (pixels).</summary>
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>The frequencies (Hz) and gains (dB) the view spans.</summary>
        public double MinFreq { get; set; } = 20;
        public double MaxFreq { get; set; } = 20000;
        public double MinGain { get; set; } = -18;
        public double MaxGain { get; set; } = 12;

        public double FreqToX(double freq)
        {
            return Width * Math.Log(freq / MinFreq) / Math.Log(MaxFreq / MinFreq);
        }

        public double XToFreq(double x)
        {
            return MinFreq * Math.Pow(MaxFreq / MinFreq, x / Width);
        }

        public double GainToY(double gain)
        {
            return Height * (MaxGain - gain) / (MaxGain - MinGain);
        }

        public double YToGain(double y)
        {
            return MaxGain - y / Height * (MaxGain - MinGain);
        }

        /// <summary>The bands' response at freq (dB): the sum of each band's.</summary>
        public double Response(double freq)
        {
            return Peqs.Sum(p => Response(p, freq));
        }

        /// <summary>
        /// A band's response at freq (dB), of its analogue prototype: |H(jw)|² with w = freq / the
        /// band's frequency and A = 10^(gain / 40).
        /// </summary>
        private static double Response(Peq peq, double freq)
        {
            if (peq.Freq <= 0 || peq.Q <= 0)
                return 0;
            double a = Math.Pow(10, peq.Gain / 40.0), w2 = Math.Pow(freq / peq.Freq, 2), b = a * w2 / (peq.Q * peq.Q);
            double num, den;
            switch (peq.Type)
            {
                case 1:
                    num = a * a * (Math.Pow(a - w2, 2) + b);
                    den = Math.Pow(1 - a * w2, 2) + b;
                    break;
                case 2:
                    num = a * a * (Math.Pow(1 - a * w2, 2) + b);
                    den = Math.Pow(a - w2, 2) + b;
                    break;
                default:
                    num = Math.Pow(1 - w2, 2) + a * b;
                    den = Math.Pow(1 - w2, 2) + b / (a * a * a);
                    break;
            }
            return 10 * Math.Log10(num / den);
        }

        /// <summary>The line the view draws: its height (y) at each x from 0 to Width.</summary>
        public double[] Line()
        {
            double[] y = new double[Math.Max(0, (int)Width + 1)];
            for (int x = 0; x < y.Length; x++)
                y[x] = GainToY(Response(XToFreq(x)));
            return y;
        }

        #endregion

        #region Dragging a band

        private Peq dragged;
        private bool moved;

        /// <summary>Presses at (x, y): the band whose point is within a few pixels is dragged; true when there is one.</summary>
        public bool MouseDown(double x, double y)
        {
            dragged = Peqs.FirstOrDefault(p => Math.Abs(FreqToX(p.Freq) - x) <= 5 && Math.Abs(GainToY(p.Gain) - y) <= 5);
            moved = false;
            return dragged != null;
        }

        /// <summary>Moves the dragged band to (x, y), within the view's frequencies and gains; true when a band moved.</summary>
        public bool MouseMove(double x, double y)
        {
            if (dragged == null)
                return false;
            dragged.Freq = (float)Math.Round(Math.Max(MinFreq, Math.Min(MaxFreq, XToFreq(x))));
            dragged.Gain = (float)Math.Round(Math.Max(MinGain, Math.Min(MaxGain, YToGain(y))), 1);
            moved = true;
            PeqMoved?.Invoke(dragged, EventArgs.Empty);
            return true;
        }

        /// <summary>Ends a drag: EqItemChanged is raised with the band when it moved.</summary>
        public void MouseUp()
        {
            if (dragged != null && moved)
                EqItemChanged?.Invoke(dragged);
            dragged = null;
        }

        #endregion
    }
}
