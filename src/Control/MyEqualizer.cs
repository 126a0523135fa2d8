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
    /// <summary>
    /// Drawn directly on a FrameworkElement rather than through a control template, so all visuals
    /// come from OnRender.
    /// </summary>
    public class MyEqualizer: FrameworkElement
    {
        #region Fields
        private int lastUpdateCount;
        /// <summary>
        /// System.Timers.Timer fires on a thread-pool thread, so its handler cannot touch WPF
        /// objects directly and must go through the Dispatcher.
        /// </summary>
        private Timer updateTimer;
        private Stack<object> updateStack;
        #endregion

        #region Properties

        /// <summary>
        /// Get-only with no initializer, so it stays null unless assigned in a constructor.
        /// </summary>
        public AppControl.MyEqualizer Eq { get; }

        public string Channel { get; internal set; }

        #endregion

        #region 有关显示

        #region 字段
        private int width;
        private int height;
        public event Action RenderSizeChanged;
        #endregion

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
           
        }

        public void Redraw()
        {
            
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
        /// <summary>
        /// Three drawing surfaces: a WPF WriteableBitmap alongside a System.Drawing Bitmap and its
        /// Graphics, so GDI+ drawing and WPF display go through separate objects.
        /// </summary>
        private WriteableBitmap wbmp;
        private System.Drawing.Bitmap bmp;
        private System.Drawing.Graphics gra;
        #endregion

        protected override void OnRender(DrawingContext dc)
        {
            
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
            
        }

        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
           
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            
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
        public void SetEQ(string chan, int idx, DevOperate.Peq peq)
        {
            
        }
        public void AddItem(int idx)
        {
            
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
            return view?.Eq;
        }
        #endregion
    }
}
