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
    /// WPF element that wraps a Windows Forms FIR response panel. The response is drawn with
    /// System.Drawing into a Bitmap and shown through a WriteableBitmap, so both bitmaps must match
    /// the current pixel size.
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
            }
            remove
            {
            }
        }

        /// <summary>
        /// When the element is resized, the drawing surfaces must be rebuilt at the new size before
        /// the next render.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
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
        /// <summary>
        /// 重绘
        /// </summary>
        public void Redraw()
        {
        }
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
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
