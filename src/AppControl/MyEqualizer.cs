using System;

namespace AppControl
{
    /// <summary>
    /// One item of the equalizer: a PEQ band (MyEqualizer.Peq) or a high/low-pass filter
    /// (MyEqualizer.Hlp).
    /// </summary>
    public abstract class EqItem
    {
    }

    /// <summary>
    /// The EQ engine behind the WPF MyEqualizer view: the item types, the delegates a page computes
    /// Q and slopes with, and the events the view passes on. It draws nothing.
    /// </summary>
    public class MyEqualizer
    {
        #region Types

        /// <summary>A peaking band.</summary>
        public class Peq : EqItem
        {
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

        /// <summary>Raised on each move of a dragged band.</summary>
        public event EventHandler PeqMoved;

        #endregion
    }
}
