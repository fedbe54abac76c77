/*
 * Paints the whole Button itself in OnPaint: a gradient rounded body with an outer border, a
 * 2-pixel inner border, an optional image, the text, optional shadows and a focus rectangle. The
 * mouse overrides only set a private state and invalidate, so every change of look goes through
 * one repaint. State turns that state into Inactive whenever the button is disabled, and both the
 * colours and the image that StateImage picks follow it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BatteryLink
{
    /// <summary>
    /// A button drawn by itself: a rounded body with an inner border whose colour follows its
    /// state (BtnState), the image of that state beside the text, and optional drop shadows.
    /// </summary>
    public class BitmapButton : Button
    {
        /// <summary>
        /// Set only by the four mouse overrides: entering or releasing gives MouseOver, leaving
        /// gives Normal and pressing gives Pushed. Painting reads it through State.
        /// </summary>
        private BtnState state = BtnState.Normal;

        public Color BorderColor { get; set; } = Color.DarkBlue;
        public bool FocusRectangleEnabled { get; set; }
        public Color ImageBorderColor { get; set; } = Color.Chocolate;
        public bool ImageBorderEnabled { get; set; }
        public bool ImageDropShadow { get; set; }
        public Image ImageFocused { get; set; }
        public Image ImageInactive { get; set; }
        public Image ImageMouseOver { get; set; }
        public Image ImageNormal { get; set; }
        public Image ImagePressed { get; set; }
        public Color InnerBorderColor { get; set; } = Color.LightGray;
        public Color InnerBorderColor_Focus { get; set; } = Color.LightBlue;
        public Color InnerBorderColor_MouseOver { get; set; } = Color.Gold;
        public bool OffsetPressedContent { get; set; }
        public bool StretchImage { get; set; }
        public bool TextDropShadow { get; set; }

        private BtnState State
        {
            get { return Enabled ? state : BtnState.Inactive; }
        }

        protected override void OnMouseEnter(EventArgs e) { state = BtnState.MouseOver; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { state = BtnState.Normal; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { state = BtnState.Pushed; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { state = BtnState.MouseOver; Invalidate(); base.OnMouseUp(e); }

        private Image StateImage()
        {
            Image image = null;
            switch (State)
            {
                case BtnState.Inactive: image = ImageInactive; break;
                case BtnState.MouseOver: image = ImageMouseOver; break;
                case BtnState.Pushed: image = ImagePressed; break;
                // Normal, or any state not listed above, shows ImageFocused only while the button
                // has focus; otherwise null falls through to ImageNormal and then to the Button's
                // own Image, so a button with no images set paints none.
                default: image = Focused ? ImageFocused : null; break;
            }
            return image ?? ImageNormal ?? Image;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Clearing with the parent's colour lets the corners outside the rounded path match
            // the parent.
            g.Clear(Parent != null ? Parent.BackColor : BackColor);
            // One pixel smaller than the client area, so the border pen on the right and bottom
            // edges stays visible.
            Rectangle body = new Rectangle(0, 0, Width - 1, Height - 1);
            Color top = State == BtnState.Pushed ? SystemColors.ControlDark : SystemColors.ControlLightLight;
            using (GraphicsPath path = RoundedRectangle.Create(body, 4))
            using (LinearGradientBrush brush = new LinearGradientBrush(body, top, SystemColors.Control, LinearGradientMode.Vertical))
            using (Pen border = new Pen(State == BtnState.Inactive ? SystemColors.GrayText : BorderColor))
            {
                g.FillPath(brush, path);
                g.DrawPath(border, path);
            }
            // Hover wins over focus, so a focused button under the mouse shows
            // InnerBorderColor_MouseOver; a pushed button falls back to the focus or plain colour.
            Color inner = State == BtnState.MouseOver ? InnerBorderColor_MouseOver : Focused ? InnerBorderColor_Focus : InnerBorderColor;
            using (GraphicsPath path = RoundedRectangle.Create(Rectangle.Inflate(body, -2, -2), 3))
            using (Pen pen = new Pen(inner, 2))
                g.DrawPath(pen, path);

            int offset = OffsetPressedContent && State == BtnState.Pushed ? 1 : 0;
            // Margins are 6 pixels left and right and 4 top and bottom: a 100x30 button gives (6,
            // 4, 88, 22), or (7, 5, 88, 22) when pressed with OffsetPressedContent.
            Rectangle content = new Rectangle(6 + offset, 4 + offset, Width - 12, Height - 8);
            Image image = StateImage();
            if (image != null)
            {
                // A stretched image becomes a square as tall as the content, 22x22 in that
                // example; otherwise it keeps its size and is centred vertically, so a 16-pixel
                // image sits at Y = 4 + (22 - 16) / 2 = 7.
                Rectangle imageRect = StretchImage ? new Rectangle(content.X, content.Y, content.Height, content.Height)
                    : new Rectangle(content.X, content.Y + (content.Height - image.Height) / 2, image.Width, image.Height);
                // The shadow is filled first, so the image covers all of it except a 2-pixel band
                // to the right and below.
                if (ImageDropShadow)
                    using (Brush shadow = new SolidBrush(Color.FromArgb(60, Color.Black)))
                        g.FillRectangle(shadow, imageRect.X + 2, imageRect.Y + 2, imageRect.Width, imageRect.Height);
                g.DrawImage(image, imageRect);
                if (ImageBorderEnabled)
                    using (Pen pen = new Pen(ImageBorderColor))
                        g.DrawRectangle(pen, imageRect);
                // Moves the text past the image and a 4-pixel gap: with a 22-pixel image X becomes
                // 32 and the width 62.
                content.X += imageRect.Width + 4;
                content.Width -= imageRect.Width + 4;
            }
            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
            if (TextDropShadow)
                TextRenderer.DrawText(g, Text, Font, new Rectangle(content.X + 1, content.Y + 1, content.Width, content.Height), Color.FromArgb(80, Color.Black), flags);
            TextRenderer.DrawText(g, Text, Font, content, State == BtnState.Inactive ? SystemColors.GrayText : ForeColor, flags);
            if (FocusRectangleEnabled && Focused)
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(body, -4, -4));
        }
    }
}
