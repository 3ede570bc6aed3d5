using System;
using System.Drawing;
using System.Windows.Forms;

namespace appupdatercommon.ui.controls
{
    /// <summary>
    /// Button drawn from one image per state with its text centred on top. Without an image for
    /// the current state it draws as a stock button.
    /// </summary>
    public abstract class AbstractSmartButton : Button
    {
        private bool _down;
        private bool _hover;

        /// <summary>
        /// Raised on every click, by mouse or keyboard.
        /// </summary>
        public event EventHandler SmartClick;

        public Image NormalImage { get; set; }

        public Image HoverImage { get; set; }

        public Image FocusImage { get; set; }

        public Image DownImage { get; set; }

        public Image DisabledImage { get; set; }

        protected AbstractSmartButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>
        /// The text colour while the button is pressed.
        /// </summary>
        protected virtual Color GetDownColor()
        {
            return ForeColor;
        }

        /// <summary>
        /// Width in pixels of Text drawn in Font.
        /// </summary>
        public int GetTextWidth()
        {
            return TextRenderer.MeasureText(Text, Font).Width;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            SmartClick?.Invoke(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            bool pressed = _down && _hover;
            Image image = CurrentImage(pressed);
            if (image == null)
            {
                base.OnPaint(e);
                return;
            }

            e.Graphics.DrawImage(image, ClientRectangle);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, pressed ? GetDownColor() : ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        /// <summary>
        /// Disabled, then pressed, hover and focus images, each falling back to NormalImage.
        /// </summary>
        private Image CurrentImage(bool pressed)
        {
            Image image = null;
            if (!Enabled)
                image = DisabledImage;
            else if (pressed)
                image = DownImage;
            else if (_hover)
                image = HoverImage;
            else if (Focused)
                image = FocusImage;
            return image ?? NormalImage;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _down = e.Button == MouseButtons.Left;
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _down = false;
            base.OnMouseUp(e);
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hover = true;
            base.OnMouseEnter(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hover = false;
            base.OnMouseLeave(e);
            Invalidate();
        }
    }
}
