using System.Collections.Generic;

namespace WpfApp.Control
{
    /// <summary>The points a chart's curve goes through, in order; ToDoubleArr gives them as x, y pairs for Chart.SetPoints.</summary>
    public class ChartPointModel
    {
        private readonly List<double> _xy = new List<double>();

        public void Add(double x, double y)
        {
            _xy.Add(x);
            _xy.Add(y);
        }

        public double[] ToDoubleArr()
        {
            return _xy.ToArray();
        }
    }

    /// <summary>The texts a chart shows, by their place (0: the module's name, 1: its group, 2: the channel …).</summary>
    public class ChartTexts
    {
        /// <summary>Told a text; nothing reads it back, so it keeps nothing.</summary>
        public void SetText(int index, string text)
        {
        }

        public void Clear()
        {
        }
    }
}
