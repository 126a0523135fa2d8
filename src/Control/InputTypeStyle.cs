/*
 * Bundles the look of one input channel type as public fields, all set by the constructor and
 * freely changeable afterwards; nothing here applies them to a control.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace WpfApp.Control
{
    /// <summary>
    ///     输入通道类型类
    /// </summary>
    public class InputTypeStyle
    {
        public Brush Backgound;
       
        public string Text;

        public Brush Foreground;
       
        public Visibility TextVisibility;

        public double FontSize;

        public Visibility DanteVisibility;


        /// <summary>
        /// Arguments come in a different order from the fields: both brushes first, then both
        /// visibilities, then the text and its size.
        /// </summary>
        public InputTypeStyle(Brush bg, Brush fg, Visibility txtVisible, Visibility danteVisible, string txt, double txtSize)
        {
            Backgound = bg;
            Foreground = fg;
            TextVisibility = txtVisible;
            DanteVisibility = danteVisible;
            Text = txt;
            FontSize = txtSize;
           
        }
    }
}
