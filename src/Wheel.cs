/*
 * Draws a round control with twelve spoke dots around a center button, and turns mouse clicks into
 * press or rotation events. A click inside the center circle raises a press. A click right of
 * center steps the highlighted dot forward and raises a clockwise event; a click left of center
 * steps it back and raises a counterclockwise event. SpokePosition is the state the stepping
 * methods share with OnPaint, which draws the highlight from it.
 */
using BatteryLink.Properties;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BatteryLink
{
	public class wheel : Control
	{
		#region "VARIABLES"
		/// <summary>
		/// Sizes are in pixels, measured from the control's center, so the drawing does not scale
		/// with the control.
		/// </summary>
		private const int DeepOfShadow = 2;
		private const int InnerCircleRadius = 25;
		private const int NumOfSpoke = 12;
		private const int OuterCircleRadius = 57;
		private const int OuterCircleThickness = 3;

		private readonly WheelMessageFilter msgFilter;
		private int SpokePosition;
		private bool onmouse;
		private System.ComponentModel.IContainer components = null;
		#endregion

		public wheel()
		{
			InitializeComponent();
			msgFilter = new WheelMessageFilter(this);
			// The filter sees every message of this thread's message loop, not only the wheel's,
			// until Dispose removes it.
			Application.AddMessageFilter(msgFilter);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

			// 12 / 4 * 3 = 9, and 9 × 30° = 270°, which GetCoordinate places straight above the
			// center.
			SpokePosition = NumOfSpoke / 4 * 3;
		}

		public bool Onmouse
		{
			get { return this.onmouse; }
			set { this.onmouse = value; }
		}

		#region "METHODS AND EVENTS"
		public delegate void wheelEventHandler(object sender, WheelRotationEventArgs e);

		public event wheelEventHandler OnWheelRotated;
		#endregion

		#region "METHODS"
		/// <summary>
		/// Moves the highlight one spoke (30°) clockwise; reaching 12 wraps to 0.
		/// </summary>
		public void SpokePositionUp()
		{
			SpokePosition += 1;
			if (SpokePosition == NumOfSpoke)
			{
				SpokePosition = 0;
			}
			Invalidate();
		}

		public void SpokePositionDown()
		{
			// A step that reaches 0 stores 12 instead; 12 × 30° = 360° is drawn on the same dot as
			// 0.
			SpokePosition -= 1;
			if (SpokePosition == 0)
			{
				SpokePosition = NumOfSpoke;
			}
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			var penShadow = new Pen(Color.FromArgb(200, 30, 30, 30), OuterCircleThickness);
			// The shadow ring is DeepOfShadow larger on every side (radius 59), so it shows around
			// the outer ring drawn next.
			e.Graphics.DrawEllipse(penShadow, Width / 2 - OuterCircleRadius - DeepOfShadow, Height / 2 - OuterCircleRadius - DeepOfShadow, (OuterCircleRadius * 2) + (DeepOfShadow * 2), (OuterCircleRadius * 2) + (DeepOfShadow * 2));

			var penOuter = new Pen(Color.DarkBlue, OuterCircleThickness);
			e.Graphics.DrawEllipse(penOuter, Width / 2 - OuterCircleRadius, Height / 2 - OuterCircleRadius, OuterCircleRadius * 2, OuterCircleRadius * 2);
			e.Graphics.DrawEllipse(penShadow, Width / 2 - InnerCircleRadius, Height / 2 - InnerCircleRadius, InnerCircleRadius * 2, InnerCircleRadius * 2);

			Image backgroundImage = Resources.wheelCenter;
			// The center image covers the inner circle just outlined.
			e.Graphics.DrawImage(backgroundImage, Width / 2 - InnerCircleRadius, Height / 2 - InnerCircleRadius, InnerCircleRadius * 2, InnerCircleRadius * 2);

			Brush brush = new SolidBrush(Color.LightSlateGray);
			penShadow.Dispose();
			penShadow = new Pen(Color.FromArgb(200, 30, 30, 30), 1);
			PointF center = new PointF(this.Width / 2, this.Height / 2);
			for (int i = 0; i < NumOfSpoke; i++)
			{
				// Dots sit midway between the rings, at (57 - 25) / 2 + 25 = 41 px, every 360 / 12
				// = 30°; the 12 px outline at -6 surrounds the 10 px fill at -5 by 1 px.
				e.Graphics.DrawEllipse(penShadow, GetCoordinate(center, ((OuterCircleRadius - InnerCircleRadius) / 2) + InnerCircleRadius, (360 / NumOfSpoke) * i).X - 5 - 1, GetCoordinate(center, ((OuterCircleRadius - InnerCircleRadius) / 2) + InnerCircleRadius, (360 / NumOfSpoke) * i).Y - 5 - 1, 12, 12);
				e.Graphics.FillEllipse(brush, GetCoordinate(center, ((OuterCircleRadius - InnerCircleRadius) / 2) + InnerCircleRadius, (360 / NumOfSpoke) * i).X - 5, GetCoordinate(center, ((OuterCircleRadius - InnerCircleRadius) / 2) + InnerCircleRadius, (360 / NumOfSpoke) * i).Y - 5, 10, 10);
			}

			brush.Dispose();
			brush = new SolidBrush(Color.DarkBlue);
			// Drawn last so the highlighted spoke covers its gray dot.
			e.Graphics.FillEllipse(brush, GetCoordinate(center, ((OuterCircleRadius - InnerCircleRadius) / 2) + InnerCircleRadius, (360 / NumOfSpoke) * this.SpokePosition).X - 5, GetCoordinate(center, ((OuterCircleRadius - InnerCircleRadius) / 2) + InnerCircleRadius, (360 / NumOfSpoke) * this.SpokePosition).Y - 5, 10, 10);
			brush.Dispose();
			penShadow.Dispose();
			penOuter.Dispose();

			base.OnPaint(e);
		}

		/// <summary>
		/// Angle is in degrees; 0° points right and, because screen Y grows downward, 90° points
		/// down: center (100, 100), radius 41 and 90° give (100, 141).
		/// </summary>
		public static PointF GetCoordinate(PointF center, int radius, double angle)
		{
			// convert degrees to rads
			double radians = (Math.PI * angle) / 180.0;

			// Convert the origin from top-left to the center of the circle, taking the radius into account
			PointF resultPoint = new PointF(center.X + (radius * (float) Math.Cos(radians)), center.Y + (radius * (float) Math.Sin(radians)));

			return resultPoint;
		}

		private void wheel_MouseDown(object sender, MouseEventArgs e)
		{
			WheelRotationEventArgs args;
			int centerX = Width / 2;
			int centerY = Height / 2;
			// A click 15 px right of and 20 px below center is exactly 25 px away, so it counts as
			// a press.
			double distanceFromCenter = Math.Sqrt(Math.Pow(e.X - centerX, 2) + Math.Pow(e.Y - centerY, 2));
			if (distanceFromCenter <= InnerCircleRadius)
			{
				Brush brush = new SolidBrush(Color.DarkOrange);
				// Paints orange directly on screen; the Invalidate below repaints the normal
				// image, so the orange shows only briefly.
				Graphics graphics = CreateGraphics();
				graphics.FillEllipse(brush, Width / 2 - InnerCircleRadius, Height / 2 - InnerCircleRadius, InnerCircleRadius * 2, InnerCircleRadius * 2);
				graphics.Dispose();
				brush.Dispose();
				args = new WheelRotationEventArgs(WheelRotation.Preess);
				OnWheelRotated?.Invoke(this, args);
				Invalidate();
				return;
			}
			// 마우스가 가운대를 지났는지 확인하여 휠회전방향을 정한다.
			if (e.X > centerX)
			{
				// 시계방향
				RotateClockwise();
				return;
			}
			// 반시계방향
			RotateCounterclockwise();
		}

		private void wheel_MouseUp(object sender, MouseEventArgs e)
		{
			// A middle-button release is only logged; every release repaints.
			if (e.Button == MouseButtons.Middle)
			{
				Console.WriteLine("휠클릭");
			}
			Invalidate();
		}

		/// <summary>
		/// Updates the position before raising the event, so the repaint shows the new spoke.
		/// </summary>
		public void RotateClockwise()
		{
			SpokePositionUp();
			var args = new WheelRotationEventArgs(WheelRotation.Clockwise);
			OnWheelRotated?.Invoke(this, args);
			Invalidate();
		}

		public void RotateCounterclockwise()
		{
			SpokePositionDown();
			var args = new WheelRotationEventArgs(WheelRotation.Counterclockwise);
			OnWheelRotated?.Invoke(this, args);
			Invalidate();
		}
		#endregion

		private void wheel_MouseEnter(object sender, EventArgs e)
		{
			this.onmouse = true;
		}

		private void wheel_MouseLeave(object sender, EventArgs e)
		{
			this.onmouse = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				// Removing the filter stops it from seeing the thread's messages; this step does
				// not run from a finalizer (disposing false).
				Application.RemoveMessageFilter(msgFilter);
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.MouseLeave += new System.EventHandler(this.wheel_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.wheel_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.wheel_MouseUp);
			this.MouseEnter += new System.EventHandler(this.wheel_MouseEnter);
			this.ResumeLayout(false);
		}
	}
}
