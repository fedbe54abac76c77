/*
 * Shows a borderless, top-most splash window whose background image is drawn with per-pixel
 * transparency. The window is created as a layered window, and on load and on every paint the
 * image is copied into a memory device context and pushed to the screen in one UpdateLayeredWindow
 * call, so the image's alpha channel decides which pixels show. Callers close it through
 * formClose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BatteryLink
{
    public partial class Splash : Form
    {
        #region Transparency Methods ----------------
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams Params = base.CreateParams;
                // UpdateLayeredWindow only works on windows that carry this extended style.
                Params.ExStyle |= API.WS_EX_LAYERED;
                return Params;
            }
        }

        public void UpdateFormDisplay(Image backgroundImage)
        {
            IntPtr hdcScreen = API.GetDC(IntPtr.Zero);
            IntPtr hdcMem = API.CreateCompatibleDC(hdcScreen);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr hOldBitmap = IntPtr.Zero;

            try
            {
                Bitmap bmp = new Bitmap(backgroundImage);
                // Fully transparent black is passed as the background color, so pixels keep their
                // alpha in the GDI bitmap that gets blended.
                hBitmap = bmp.GetHbitmap(Color.FromArgb(0));
                hOldBitmap = API.SelectObject(hdcMem, hBitmap);

                Size bitmapSize = bmp.Size;
                Point srcPoint = new Point(0, 0);
                Point windowPoint = new Point(this.Left, this.Top);

                API.BLENDFUNCTION blend = new API.BLENDFUNCTION();
                blend.BlendOp = API.AC_SRC_OVER;
                blend.BlendFlags = 0;
                blend.SourceConstantAlpha = 255;
                // Per-pixel alpha from the bitmap decides visibility, and a constant alpha of 255
                // adds no extra fading.
                blend.AlphaFormat = API.AC_SRC_ALPHA;

                API.UpdateLayeredWindow(this.Handle, hdcScreen, ref windowPoint,
                                    ref bitmapSize, hdcMem, ref srcPoint,
                                    0, ref blend, API.ULW_ALPHA);


                bmp.Dispose();
                API.ReleaseDC(IntPtr.Zero, hdcScreen);
                if (hBitmap != IntPtr.Zero)
                {
                    // The previous object is selected back before the bitmap is deleted, because a
                    // bitmap still selected into a device context should not be deleted.
                    API.SelectObject(hdcMem, hOldBitmap);
                    API.DeleteObject(hBitmap);
                }
                API.DeleteDC(hdcMem);
            }
            catch (Exception) { }
        }
        #endregion

        public Splash()
        {
            InitializeComponent();
        }

        private void mHomepage_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.homepage.example/");
        }
        private void mExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Splash_Load(object sender, EventArgs e)
        {

            this.UpdateFormDisplay(this.BackgroundImage);

        }
        /// <summary>
        /// Normal painting is replaced by pushing the layered image again; base.OnPaint is not
        /// called.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.UpdateFormDisplay(this.BackgroundImage);
        }
        public void formClose()
        {
            this.Close(); 
        }


      }
}
