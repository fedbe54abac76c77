/*
 * Draws a ring of spokes around the control's centre and animates it with a WinForms timer. Each
 * tick moves position on by one, modulo the spoke count, and invalidates the control. OnPaint then
 * fades each spoke by how many steps it lags behind position. Setting Active starts or stops the
 * timer and repaints; while stopped, every spoke is drawn at a flat low alpha. The control owns
 * the timer and releases it in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BatteryLink.Ctrls
{
    /// <summary>
    /// Spinning spokes that show work in progress while Active: NumberSpoke spokes from
    /// InnerCircleRadius to OuterCircleRadius, the leading one darkest, stepping every
    /// RotationSpeed ms.
    /// </summary>
    public class LoadingCircle : Control
    {
        public enum StylePresets
        {
            MacOSX
        }

        private readonly Timer timer = new Timer();
        private int position;

        public LoadingCircle()
        {
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer makes OnPaint draw everything
            // off-screen, so redraws on each tick don't flicker; SupportsTransparentBackColor
            // allows a transparent BackColor.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            Color = Color.DarkGray;
            NumberSpoke = 12;
            SpokeThickness = 2;
            InnerCircleRadius = 5;
            OuterCircleRadius = 11;
            timer.Interval = 100;
            // Math.Max keeps the divisor at least 1, so a NumberSpoke of 0 or less leaves position
            // at 0 instead of throwing DivideByZeroException.
            timer.Tick += (sender, e) => { position = (position + 1) % Math.Max(1, NumberSpoke); Invalidate(); };
        }

        public Color Color { get; set; }
        public int NumberSpoke { get; set; }
        public int SpokeThickness { get; set; }
        public int InnerCircleRadius { get; set; }
        public int OuterCircleRadius { get; set; }
        public StylePresets StylePreset { get; set; }

        public int RotationSpeed
        {
            get { return timer.Interval; }
            // Values below 1 are raised to 1 because Timer.Interval rejects anything smaller.
            set { timer.Interval = Math.Max(1, value); }
        }

        public bool Active
        {
            get { return timer.Enabled; }
            set { timer.Enabled = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            PointF center = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < NumberSpoke; i++)
            {
                // The spoke at position is fully opaque; the ones behind it fade out.
                int age = (position - i + NumberSpoke) % NumberSpoke;
                // With 12 spokes, the leading spoke (age 0) gets 255, age 1 gets 255 - 200/12 =
                // 239 by integer division, and age 11 gets 255 - 2200/12 = 72.
                int alpha = Active ? 255 - age * 200 / NumberSpoke : 60;
                // Angle 0 points along +X, and screen Y grows downward, so rising i places the
                // spokes clockwise.
                double angle = Math.PI * 2 * i / NumberSpoke;
                // Each spoke needs its own colour, so a pen is made per spoke and disposed by
                // using.
                using (Pen pen = new Pen(Color.FromArgb(alpha, Color), SpokeThickness))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(pen,
                        center.X + InnerCircleRadius * (float)Math.Cos(angle), center.Y + InnerCircleRadius * (float)Math.Sin(angle),
                        center.X + OuterCircleRadius * (float)Math.Cos(angle), center.Y + OuterCircleRadius * (float)Math.Sin(angle));
                }
            }
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
