using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Media;
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using AppHelper;
using AppControl;

namespace WpfApp.Control
{
    /// <summary>
    /// WPF element that shows the FIR response panel: it draws each FIR's response (FirList) as a
    /// line, its gain against the frequency.
    /// </summary>
    public class MyFIRPannel : FrameworkElement
    {
        /// <summary>
        /// One inner panel is created per element and kept for its lifetime. FirPan always returns
        /// this same instance.
        /// </summary>
        AppControl.MyFIRPannel _firPan = new AppControl.MyFIRPannel();
        public AppControl.MyFIRPannel FirPan
        {
            get { return _firPan; }
        }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string Channel
        {
            get { return null; }
            internal set { }
        }

        /// <summary>
        /// 当控件大小发生变化时,参数重绘
        /// </summary>
        public event Action RenderSizeChanged
        {
            add
            {
                renderSizeChanged += value;
            }
            remove
            {
                renderSizeChanged -= value;
            }
        }

        private Action renderSizeChanged;

        /// <summary>
        /// When the element is resized, RenderSizeChanged's handlers are told, and the lines are
        /// drawn again at the new size.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            renderSizeChanged?.Invoke();
        }

        public Dictionary<string, bool> ModifyList
        {
            get
            {
                return null;
            }
        }
        public Dictionary<string, bool> VisibleList
        {
            get
            {
                return null;
            }
        }


        public MyFIRPannel()
        {
        }

        /// <summary>The coefficients of the FIRs drawn, by channel.</summary>
        public Dictionary<string, float[]> FirList { get; } = new Dictionary<string, float[]>();

        /// <summary>The gain at the bottom of the panel (dB; the top is 12 dB).</summary>
        public double MinGain { get; set; } = -72;

        /// <summary>The rate the coefficients are at (Hz).</summary>
        public double SampleRate { get; set; } = 48000;

        /// <summary>
        /// 重绘
        /// </summary>
        public void Redraw()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Draws each FIR's response as a line: its gain at each x, the frequency going from 20 Hz
        /// to half the rate on a log scale.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            double w = ActualWidth, h = ActualHeight, top = SampleRate / 2;
            if (w < 2 || h < 2 || top <= 20)
                return;
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Orange, 1.5);
            foreach (float[] coef in FirList.Values)
            {
                StreamGeometry line = new StreamGeometry();
                using (StreamGeometryContext ctx = line.Open())
                {
                    for (int x = 0; x < (int)w; x++)
                    {
                        double gain = Response(coef, 20 * Math.Pow(top / 20, x / w) / SampleRate);
                        System.Windows.Point p = new System.Windows.Point(x, Math.Min(h, h * (12 - gain) / (12 - MinGain)));
                        if (x == 0)
                            ctx.BeginFigure(p, false, false);
                        else
                            ctx.LineTo(p, true, false);
                    }
                }
                dc.DrawGeometry(null, pen, line);
            }
        }

        /// <summary>The gain (dB) of the coefficients at f, a part of the rate: |Σ coef[n]·e^(-j2πfn)|, the phasor turned tap by tap.</summary>
        private static double Response(float[] coef, double f)
        {
            double cw = Math.Cos(2 * Math.PI * f), sw = Math.Sin(2 * Math.PI * f);
            double c = 1, s = 0, re = 0, im = 0;
            foreach (float v in coef)
            {
                re += v * c;
                im -= v * s;
                double t = c * cw - s * sw;
                s = s * cw + c * sw;
                c = t;
            }
            return 10 * Math.Log10(re * re + im * im + 1e-30);
        }

        public bool ShowPhase
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// wbmp, bmp and gra are drawing surfaces sized to width by height. Rebuild all of them
        /// together when the size changes.
        /// </summary>
        System.Windows.Media.Imaging.WriteableBitmap wbmp;
        System.Drawing.Bitmap bmp;
        System.Drawing.Graphics gra;
        int width;
        int height;

        private void BuildGraphics()
        {
        }

        /// <summary>
        /// Overridden so the element can react when the pointer leaves the response area.
        /// </summary>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
        }

    }
}
