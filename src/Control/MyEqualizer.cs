/*
 * Draws an equalizer response and lets the user edit it, with the AppControl.MyEqualizer engine in
 * Eq doing the work. Size changes are pushed into the engine first, so its coordinates match the
 * element. OnRender asks the engine for the curve as an array, whose index is the x coordinate and
 * whose value is the y, and for each band's position. Mouse presses, moves and releases go to the
 * engine in element coordinates. SetEQ and AddItem fill the engine's band list from device values.
 * The forwarded events and the implicit conversion let a page use this view where it expects the
 * engine.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Timers;
using System.Collections;

namespace WpfApp.Control
{
    public class MyEqualizer: FrameworkElement
    {
        #region Fields
        private int lastUpdateCount;
        private Timer updateTimer;
        private Stack<object> updateStack;
        #endregion

        #region Properties

        public AppControl.MyEqualizer Eq { get; }

        public string Channel { get; internal set; }

        #endregion

        #region 有关显示

        #region 字段
        private int width;
        private int height;
        public event Action RenderSizeChanged;
        #endregion

        /// <summary>
        /// Sizes are cut to whole pixels (a width of 300.7 becomes 300). They reach the engine
        /// before RenderSizeChanged runs, so its handlers already see the new size.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            width = (int)sizeInfo.NewSize.Width;
            height = (int)sizeInfo.NewSize.Height;
            Eq.Width = width;
            Eq.Height = height;
            RenderSizeChanged?.Invoke();
        }

        public void Redraw()
        {
            InvalidateVisual();
        }

        #endregion

        #region Construct 构造函数

        public MyEqualizer()
        {
            Eq = new AppControl.MyEqualizer();
        }



        #endregion

        #region Draw 绘画控件内容

        #region 字段
        private WriteableBitmap wbmp;
        private System.Drawing.Bitmap bmp;
        private System.Drawing.Graphics gra;
        #endregion

        /// <summary>Draws the response the engine computes as a line, and each band's point.</summary>
        protected override void OnRender(DrawingContext dc)
        {
            // A transparent ground, so that the mouse is caught all over the control.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            double[] line = Eq.Line();
            // With fewer than two values there is no segment to draw, so only the transparent
            // ground is painted.
            if (line.Length < 2)
                return;
            List<Point> points = new List<Point>();
            // This starts at 1 because line[0] is the figure's start point below.
            for (int x = 1; x < line.Length; x++)
                points.Add(new Point(x, line[x]));
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                // The figure is neither filled nor closed, so it is drawn as an open stroke.
                ctx.BeginFigure(new Point(0, line[0]), false, false);
                ctx.PolyLineTo(points, true, false);
            }
            Pen pen = new Pen(Brushes.Orange, 1.5);
            dc.DrawGeometry(null, pen, geometry);
            // Each band is a circle of radius 4, placed by the engine's own mapping of frequency
            // and gain to coordinates.
            foreach (AppControl.MyEqualizer.Peq peq in Eq.Peqs)
                dc.DrawEllipse(null, pen, new Point(Eq.FreqToX(peq.Freq), Eq.GainToY(peq.Gain)), 4, 4);
        }

        private void BuildGraphics()
        {
        }

        #endregion

        #region 鼠标事件


        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
        }
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            Eq.MouseUp();
            ReleaseMouseCapture();
        }

        /// <summary>
        /// The mouse is captured only when Eq.MouseDown returns true, so a drag keeps receiving
        /// moves even outside the element.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(this);
            if (Eq.MouseDown(p.X, p.Y))
                CaptureMouse();
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            Point p = e.GetPosition(this);
            // The view is redrawn only when the engine reports that the move changed something.
            if (Eq.MouseMove(p.X, p.Y))
                Redraw();
        }

        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            
        }

        #endregion
        #region 均衡相关


        private void Eq_HlpMoved(object sender, EventArgs e)
        {
            
        }

        private void Eq_PeqMoved(object sender, EventArgs e)
        {
            
        }

        public event Action<object> PeqChanged;
        public void SetHlpf(string chan, string HorL, DevOperate.Hlpf hlpf)
        {
            
        }
        /// <summary>Gives band idx the values a channel's band has on the device, and draws it.</summary>
        public void SetEQ(string chan, int idx, DevOperate.Peq peq)
        {
            // This records which channel the bands now show.
            Channel = chan;
            // idx must be below Eq.Peqs.Count; calling AddItem(idx) first ensures that.
            AppControl.MyEqualizer.Peq band = Eq.Peqs[idx];
            band.Type = peq.Type;
            band.Freq = peq.Freq;
            band.Gain = peq.Gain;
            band.Q = peq.Q;
            Redraw();
        }
        /// <summary>Adds the bands up to band idx.</summary>
        public void AddItem(int idx)
        {
            // For example, with 2 bands and idx 4, bands with Index 2, 3 and 4 are added, giving
            // 5. An idx already below Count adds nothing.
            while (Eq.Peqs.Count <= idx)
                Eq.Peqs.Add(new AppControl.MyEqualizer.Peq { Index = Eq.Peqs.Count });
        }

        #endregion
        #region other 其他处理

        private void ThreadUpdate()
        {
            
        }

        #endregion

        #region The view as its engine
        /// <summary>The engine's (Eq's) events, so a page can use this view where it means the engine.</summary>
        public event Action<AppControl.EqItem> EqItemChanged { add { Eq.EqItemChanged += value; } remove { Eq.EqItemChanged -= value; } }
        public event EventHandler HlpMoved { add { Eq.HlpMoved += value; } remove { Eq.HlpMoved -= value; } }
        public event EventHandler PeqMoved { add { Eq.PeqMoved += value; } remove { Eq.PeqMoved -= value; } }

        /// <summary>The view stands for its engine.</summary>
        public static implicit operator AppControl.MyEqualizer(MyEqualizer view)
        {
            // A null view gives a null engine rather than throwing.
            return view?.Eq;
        }
        #endregion
    }
}
