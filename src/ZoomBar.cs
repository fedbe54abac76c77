/*
 * Draws a horizontal range selector: a rounded dark track between two text columns, with a lighter
 * box marking the visible span viewStartValue..viewEndValue inside startValue..endValue. Each
 * paint rebuilds the box from the values, so the values lead and the pixels follow. A left-button
 * press picks a drag mode from hit rectangles saved by the last paint. Mouse moves then shift the
 * box in pixels and convert it back into view values. A double-click resets the view to the full
 * range.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BatteryLink
{
    public class ZoomBar : System.Windows.Forms.Control
    {
        private readonly Color outerEdgeColor;
        /// <summary>
        /// innerRectangleMax is the whole usable track, innerRectangle the visible span inside it,
        /// and the three click rectangles are hit areas for the start knob, body and end knob,
        /// rebuilt on every paint.
        /// </summary>
        private Rectangle outerRectangle, innerRectangle, innerRectangleMax, startClickRectangle, middleClickRectangle, endClickRectangle;
        private Color innerBoxColor;
        /// <summary>
        /// The range defaults to 0..100; totalLength caches endValue - startValue and is recomputed
        /// before each use in OnPaint and OnMouseMove.
        /// </summary>
        private long startValue, endValue = 100, totalLength;
        /// <summary>
        /// mouseDownMode is 1 for the start knob, 2 for the middle, 3 for the end knob and 0 when
        /// the press hit none of them.
        /// </summary>
        private int knobWidth = 10, textWidth = 50, mouseDownMode;
        private bool mouseIn = false;
        private long viewStartValue = -1, viewEndValue = 100;
        /// <summary>
        /// Holds the previous mouse position during a drag, so each move applies only the distance
        /// since the last event.
        /// </summary>
        private Point mouseDownPoint;

        public ZoomBar()
        {
            outerEdgeColor = Color.FromArgb(134, 134, 134);
            innerBoxColor = Color.FromArgb(200, 228, 227, 225);
            // Built from the default size at construction; OnPaint recomputes the widths and
            // heights from the real size, but the X and Y set here stay.
            outerRectangle = new Rectangle(this.textWidth, 2, this.Width - (this.textWidth * 2 + 1), this.Height - 3);
            innerRectangle = new Rectangle(outerRectangle.X + 2, outerRectangle.Y + 2, outerRectangle.Width - 3, outerRectangle.Height - 4);
            innerRectangleMax = new Rectangle(outerRectangle.X + 2, outerRectangle.Y + 2, outerRectangle.Width - 3, outerRectangle.Height - 4);
            this.viewStartValue = this.startValue;
            this.ViewEndValue = this.endValue;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        #region < Properties >
        // 시작값
        public long StartValue
        {
            get { return startValue; }
            set
            {
                startValue = value;
                // Only a negative viewStartValue is changed, raised to 0; otherwise the visible
                // start is left as is and is set through ViewStartValue.
                if (viewStartValue < 0) viewStartValue = 0;
            }
        }

        // 끝값
        public long EndValue
        {
            get { return endValue; }
            set { endValue = value; }
        }

        // 화면에 보이는 구간의 시작값
        public long ViewStartValue
        {
            get { return viewStartValue; }
            set { viewStartValue = value; }
        }

        // 화면에 보이는 구간의 끝값
        public long ViewEndValue
        {
            get { return viewEndValue; }
            set { viewEndValue = value; }
        }

        /// <summary>
        /// True from a left-button press until its release.
        /// </summary>
        public bool MouseIn {  get { return mouseIn; } }

        #endregion

        protected override void InitLayout()
        {
            base.InitLayout();
        }

        // 제어부를 화면에 배치할 때 발생
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        // 제어부를 화면에 그려낼때 발생

        protected override void OnPaint(PaintEventArgs e)
        {
            // Leaves textWidth pixels for a label on each side, plus one pixel.
            outerRectangle.Width = this.Width - (this.textWidth * 2 + 1);
            outerRectangle.Height = this.Height - 3;
            innerRectangleMax.Width = outerRectangle.Width - 4;
            innerRectangleMax.Height = outerRectangle.Height - 4;
            // Layout maps view values to pixels as fractions of endValue - startValue, measured
            // from startValue. For example, with startValue 0, totalLength 1000, view 250..750
            // and a 400 px track, the box spans x+100 to x+300.
            totalLength = endValue - startValue;
            // An empty range would divide by zero, so the box then fills the whole track.
            if (totalLength == 0)
            {
                innerRectangle.X = innerRectangleMax.Left;
                innerRectangle.Width = innerRectangleMax.Width;
            }
            else
            {
                innerRectangle.X = innerRectangleMax.Left + Convert.ToInt32(((double)(viewStartValue - startValue) / totalLength) * innerRectangleMax.Width);
                // The width is the mapped end position minus the already mapped start, so both
                // edges round independently.
                innerRectangle.Width = innerRectangleMax.Left + Convert.ToInt32(((double)(viewEndValue - startValue) / totalLength) * innerRectangleMax.Width) - innerRectangle.X;
            }
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            innerRectangle.Height = innerRectangleMax.Height;
            // A view end before the view start gives a negative width; the box then takes the full
            // track width but keeps its computed X.
            if (innerRectangle.Width < 0) innerRectangle.Width = this.innerRectangleMax.Width;
            Pen edgePen = new Pen(this.outerEdgeColor, 1);
            SolidBrush bkgBrush = new SolidBrush(Color.FromArgb(40, 40, 37));
            GraphicsPath path = RoundedRectangle.Create(this.outerRectangle, 3);
            e.Graphics.FillPath(bkgBrush, path);
            SolidBrush innerBoxBrush = new SolidBrush(this.innerBoxColor);
            path.Dispose();
            path = RoundedRectangle.Create(this.innerRectangle, 2);
            e.Graphics.FillPath(innerBoxBrush, path);
            int top = innerRectangle.Y + 1;
            int bottom = innerRectangle.Bottom - 1;
            edgePen.Dispose();
            edgePen = new Pen(Color.Black, 1);
            // Two pairs of vertical grip lines, 2 and 4 pixels in from each edge of the box.
            e.Graphics.DrawLine(edgePen, innerRectangle.X + 2, top, innerRectangle.X + 2, bottom);
            e.Graphics.DrawLine(edgePen, innerRectangle.X + 4, top, innerRectangle.X + 4, bottom);
            e.Graphics.DrawLine(edgePen, innerRectangle.X + innerRectangle.Width - 3, top, innerRectangle.X + innerRectangle.Width - 3, bottom);
            e.Graphics.DrawLine(edgePen, innerRectangle.X + innerRectangle.Width - 5, top, innerRectangle.X + innerRectangle.Width - 5, bottom);
            startClickRectangle = new Rectangle(innerRectangle.X, 0, knobWidth, this.Height);
            // When the box is narrower than two knobs this width is negative, so IsInside never
            // matches the middle and only the knobs can be grabbed.
            middleClickRectangle = new Rectangle(innerRectangle.X + knobWidth, 0, innerRectangle.Width - knobWidth * 2, this.Height);
            endClickRectangle = new Rectangle(innerRectangle.X + innerRectangle.Width - knobWidth, 0, knobWidth, this.Height);

            Font sFont = new Font("Arial", 10);
            SolidBrush sBrush = new SolidBrush(Color.Black);
            Rectangle startRect = new Rectangle(0, 0, this.textWidth, outerRectangle.Height);
            Rectangle EndRect = new Rectangle(outerRectangle.Right, 0, this.textWidth, outerRectangle.Height);
            SizeF strSize = new SizeF();

            // The left label gets the view start and end, the right label gets the view end twice.
            string str = Unit.GetStringElapseTime(viewStartValue, this.viewEndValue);
            strSize = e.Graphics.MeasureString(str, sFont, startRect.Size);
            e.Graphics.DrawString(str, sFont, sBrush, startRect.Left + (startRect.Width - strSize.Width) / 2, startRect.Top + (startRect.Height - strSize.Height) / 2);
            str = Unit.GetStringElapseTime(this.viewEndValue, this.viewEndValue);
            strSize = e.Graphics.MeasureString(str, sFont, EndRect.Size);
            e.Graphics.DrawString(str, sFont, sBrush, EndRect.Left + (EndRect.Width - strSize.Width) / 2, EndRect.Top + (EndRect.Height - strSize.Height) / 2);
            // Every pen, brush, path and font made during this paint is disposed here; the first
            // edge pen was already disposed before it was replaced.
            edgePen.Dispose();
            bkgBrush.Dispose();
            innerBoxBrush.Dispose();
            path.Dispose();
            sFont.Dispose();
            sBrush.Dispose();
            base.OnPaint(e);
        }

        // 마우스 버튼을 누를 때 처리합니다.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouseIn = true;
                // Makes the box opaque while pressed; OnMouseUp restores alpha 200. No repaint is
                // requested here, so the change shows at the next paint.
                this.innerBoxColor = Color.FromArgb(255, innerBoxColor.R, innerBoxColor.G, innerBoxColor.B);
                mouseDownPoint.X = e.X;
                mouseDownPoint.Y = e.Y;
                // The start knob is tested first, so a point on a shared edge goes to it: with the
                // box at X=100, x=110 lies in both the start and middle rectangles and selects
                // mode 1.
                if (IsInside(mouseDownPoint, this.startClickRectangle))
                {
                    mouseDownMode = 1;
                }
                else
                    if (IsInside(mouseDownPoint, this.middleClickRectangle))
                    {
                        mouseDownMode = 2;
                    }
                    else
                        if (IsInside(mouseDownPoint, this.endClickRectangle))
                        {
                            mouseDownMode = 3;
                        }
                        else
                        {
                            mouseDownMode = 0;
                        }
            }
            base.OnMouseDown(e);
        }

        // 마우스가 제어부에서 클릭이 떨어질 때 처리합니다.
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.innerBoxColor = Color.FromArgb(200, innerBoxColor.R, innerBoxColor.G, innerBoxColor.B);
                mouseDownPoint.X = 0;
                mouseDownPoint.Y = 0;
                mouseIn = false;
                Invalidate();
            }
            base.OnMouseUp(e);
        }

        // 마우스가 제어부 위에서 움직일 때 처리합니다.
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // With no button held, only the cursor changes, to hint which drag a press would
            // start.
            if (e.Button == MouseButtons.None)
            {
                System.Drawing.Point p = new Point(e.X, e.Y);
                if (IsInside(p, this.startClickRectangle))
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else
                    if (IsInside(p, this.middleClickRectangle))
                    {
                        this.Cursor = Cursors.Hand;
                    }
                    else
                        if (IsInside(p, this.endClickRectangle))
                        {
                            this.Cursor = Cursors.SizeWE;
                        }
                        else
                        {
                            this.Cursor = Cursors.Default;
                        }
            }
            if (e.Button == MouseButtons.Left)
            {
                // Incremental offset, because mouseDownPoint is moved to the current position
                // after every step.
                int offset = e.X - mouseDownPoint.X;
                if (mouseDownMode == 1)
                {
                    // Moves the left edge while the right edge stays put; the left edge must stay
                    // inside the track and at least one pixel left of the right edge. A step that
                    // would overshoot is dropped whole, not clamped.
                    if ((innerRectangle.Left + offset >= innerRectangleMax.Left) && (innerRectangle.Left + offset <= innerRectangle.Right - 1))
                    {
                        innerRectangle.X += offset;
                        innerRectangle.Width -= offset;
                    }
                }
                else
                    if (mouseDownMode == 2)
                    {
                        // Shifts the box without resizing it, only while both edges stay inside
                        // the track.
                        if ((innerRectangle.Left + offset >= innerRectangleMax.Left) && (innerRectangle.Right + offset <= innerRectangleMax.Right))
                        {
                            innerRectangle.X += offset;
                        };
                    }
                    else
                        if (mouseDownMode == 3)
                        {
                            // Moves only the right edge, keeping it inside the track and at least
                            // one pixel right of the left edge.
                            if ((innerRectangle.Right + offset <= innerRectangleMax.Right) && (innerRectangle.Right + offset >= innerRectangle.Left + 1))
                            {
                                innerRectangle.Width += offset;
                            }
                        }
                mouseDownPoint.X = e.X;
                mouseDownPoint.Y = e.Y;
                // The repaint is only queued, so it runs after the view values below are updated
                // and rebuilds the box from them, which can move it by a pixel of rounding.
                Invalidate();
                totalLength = endValue - startValue;
                // The reverse of the OnPaint mapping: with startValue 0, totalLength 1000, a 400
                // px track and the box starting 100 px in, viewStartValue becomes 250. Mode 0
                // moves nothing but still rounds the values again.
                viewStartValue = startValue + Convert.ToInt64(((double)(innerRectangle.Left - innerRectangleMax.Left) / innerRectangleMax.Width) * totalLength);
                viewEndValue = startValue + Convert.ToInt64(((double)(innerRectangle.Right - innerRectangleMax.Left) / innerRectangleMax.Width) * totalLength);
            }
            base.OnMouseMove(e);
        }

        private bool IsInside(System.Drawing.Point p, System.Drawing.Rectangle r)
        {
            bool rs = false;
            // Unlike Rectangle.Contains, this includes the right and bottom edges.
            if ((p.X >= r.X) && (p.X <= r.Right))
            {
                if ((p.Y >= r.Top) && (p.Y <= r.Bottom))
                {
                    rs = true;
                }
            }
            return rs;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Shows the whole range again; nothing is invalidated here, so the box updates at
                // the next paint.
                this.viewStartValue = this.startValue;
                this.viewEndValue = this.endValue;
            }
            base.OnMouseDoubleClick(e);
        }
        
    }
}
