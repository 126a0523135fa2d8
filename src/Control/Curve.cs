using System;
using System.Collections.Generic;

namespace WpfApp.Control
{
    /// <summary>The level curves the dynamics pages draw.</summary>
    public static class Curve
    {
        /// <summary>
        /// An extender's (compressor's or limiter's) static curve: the output level for each input
        /// level (dB), from its threshold, ratio and knee width. Run computes it; it is kept until
        /// the next Run.
        /// </summary>
        public class Extender
        {
            private static readonly Extender _instance = new Extender();

            /// <summary>The curve the extender page shows.</summary>
            public static Extender Get()
            {
                return _instance;
            }

            /// <summary>The input levels of the curve's points (dB), rising.</summary>
            public List<double> Input { get; } = new List<double>();

            /// <summary>The output level at each input level (dB).</summary>
            public List<double> Output { get; } = new List<double>();

            /// <summary>
            /// Whether the values make a curve: all are numbers, the ratio is at least 1 and the
            /// knee width, attack and release are not negative. (The curve given is the one asked.)
            /// </summary>
            public bool InCurve(Extender curve, double threshold, double ratio, double knee, double attack, double release)
            {
                foreach (double v in new[] { threshold, ratio, knee, attack, release })
                    if (double.IsNaN(v) || double.IsInfinity(v))
                        return false;
                return curve != null && ratio >= 1 && knee >= 0 && attack >= 0 && release >= 0;
            }

            /// <summary>Computes the compressor's curve (see the other Run).</summary>
            public void Run(double threshold, double ratio, double knee, double attack, double release, int count, int range)
            {
                Run(threshold, ratio, knee, attack, release, true, count, range);
            }

            /// <summary>
            /// Computes count points of the curve for input levels from range dB below the threshold
            /// to range dB above it. Above the threshold the compressor (comp) lowers the rise by the
            /// ratio and the limiter holds the output at the threshold; within the knee (knee dB
            /// around the threshold) the curve bends smoothly from one to the other. Attack and
            /// release do not shape the static curve.
            /// </summary>
            public void Run(double threshold, double ratio, double knee, double attack, double release, bool comp, int count, int range)
            {
                Input.Clear();
                Output.Clear();
                double slope = comp ? 1 / ratio : 0;
                for (int i = 0; i < count; i++)
                {
                    double x = threshold - range + (count == 1 ? 0 : 2.0 * range * i / (count - 1));
                    double over = x - threshold;
                    double y;
                    if (knee > 0 && Math.Abs(over) <= knee / 2)
                        y = x + (slope - 1) * Math.Pow(over + knee / 2, 2) / (2 * knee);
                    else if (over > 0)
                        y = threshold + over * slope;
                    else
                        y = x;
                    Input.Add(x);
                    Output.Add(y);
                }
            }

            /// <summary>The curve's points as x, y pairs (input, output), as Chart.SetPoints takes them.</summary>
            public double[] ToDoubleArr()
            {
                ChartPointModel model = new ChartPointModel();
                for (int i = 0; i < Input.Count; i++)
                    model.Add(Input[i], Output[i]);
                return model.ToDoubleArr();
            }
        }
    }
}
