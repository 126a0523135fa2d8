/*
 * Draws an overlay that is clear, or greyed while the device is locked. Redraw paints a square
 * GDI+ bitmap for the lock state, copies its pixels into a WPF WriteableBitmap and asks for a
 * render; OnRender then draws that WriteableBitmap. The two bitmaps and the Graphics are kept
 * between calls and replaced on each Redraw, so OnRender draws nothing until the first Redraw.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;

namespace WpfApp.Homepage
{
    public class EQBorder : UserControl
    {

        static EQBorder()
        {
            // Points the control at the default style keyed by its own type, so a theme style for
            // EQBorder applies to it.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EQBorder), new FrameworkPropertyMetadata(typeof(EQBorder)));
        }


        public EQBorder()
        {
        }

        /// <summary>Paints the picture again for the lock state and shows it.</summary>
        public void Redraw(bool islock) {
            this.BuildGraphics(islock);
            // Invalidating is what makes OnRender run again and show the newly copied pixels.
            this.InvalidateVisual();
        }

        /// <summary>The picture: clear, greyed while the device is locked.</summary>
        private void PaintToGraphics(System.Drawing.Graphics gra, bool islock)
        {
            // Locked gives grey at alpha 128 (half transparent); unlocked gives a fully
            // transparent picture.
            gra.Clear(islock ? System.Drawing.Color.FromArgb(128, System.Drawing.Color.Gray) : System.Drawing.Color.Transparent);
        }
        private WriteableBitmap wbmp;
        private System.Drawing.Bitmap bmp;
        private System.Drawing.Graphics gra;
        private int width;
        private int height;
        private bool IsLock;

        /// <summary>Shows the picture last painted, once there is one.</summary>
        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            if (this.wbmp != null)
            {
                dc.DrawImage(this.wbmp, new Rect(0, 0, this.width, this.height));
            }
        }

        /// <summary>
        /// The size comes from Width and Height, made square by the larger side: Width 120 and
        /// Height 80 give a 120 × 120 picture.
        /// </summary>
        private void BuildGraphics(bool islock)
        {
            int width = (int)(this.Width);
            int height = (int)(this.Height);
            //cavas长宽不一致
            if(width != height)
            {
                if(height < width)
                {
                    height = width;
                }
                else
                {
                    width = height;
                }
            }
            this.width = width;
            this.height = height;

            // A zero side skips rebuilding and painting, so the bitmaps from the last Redraw stay
            // in place.
            if (width != 0 && height != 0)
            {
                if (gra == null)
                {
                    // 96 DPI makes one bitmap pixel one device-independent unit, matching the Rect
                    // that OnRender draws into.
                    this.wbmp = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
                    this.bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    this.gra = System.Drawing.Graphics.FromImage(this.bmp);
                }
                else
                {
                    try
                    {
                        // The old GDI+ bitmap and Graphics are released before new ones of the
                        // current size are made.
                        bmp.Dispose();
                        gra.Dispose();
                    }
                    catch { }
                    this.wbmp = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);
                    this.bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    this.gra = System.Drawing.Graphics.FromImage(this.bmp);
                }
                try
                {
                   this.PaintToGraphics(this.gra, islock);
                   this.IsLock = islock;
                    // Asking for Format32bppPArgb makes GDI+ hand over premultiplied pixels, the
                    // layout that WPF's Pbgra32 expects.
                    System.Drawing.Imaging.BitmapData d = bmp.LockBits(
                        new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                        System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                    wbmp.Lock();
                    // Copies every row at once: Height × Stride bytes, starting at Scan0.
                    wbmp.WritePixels(new Int32Rect(0, 0, bmp.Width, bmp.Height), d.Scan0, bmp.Height * d.Stride, d.Stride, 0, 0);
                    wbmp.Unlock();
                    bmp.UnlockBits(d);
                }
                catch { }
            }
        }



    }
}
