/*
 * A panel that paints itself as an image button, choosing one of five images by state. Mouse
 * press, release, enter and leave update two flags and invalidate the button's area on the parent.
 * SmartClick is raised only when a release follows a press and lands inside the bounds. When the
 * image for the current state is null, a standard button is drawn instead.
 */
namespace appupdater.uicontrols {
	using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using appupdatercommon.ui;

    public class DImageButton : Panel {

        /// <summary>
        /// _down is set by a press and cleared after the release; _hover follows mouse enter and
        /// leave.
        /// </summary>
        bool _down, _hover;

        public Image NormalImage {
            get; set;
        }
        public Image FocusImage {
            get; set;
        }
        public Image HoverImage {
            get; set;
        }
        public Image DownImage {
            get; set;
        }

        public Image DisabledImage {
            get; set;
        }

        public event EventHandler SmartClick;

        public DImageButton() {
            this.BackColor = Color.Transparent;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Pretty much as the name says, the normal Invalidate call doesn't appear
        /// to invalidate our rendering area only, so this does its own gymnastics
        /// to do so
        /// </summary>
        protected void InvalidateEx() {
            if (Parent == null) {
                return;
            }
            // Location is in parent coordinates, so this rectangle is the button's area on the
            // parent; true also invalidates the parent's child controls there.
            Rectangle rc = new Rectangle(this.Location, this.Size);
            Parent.Invalidate(rc, true);
        }

        /// <summary>
        /// Never smaller than the current size: a 20 by 20 button whose normal image is 32 by 16
        /// yields 32 by 20.
        /// </summary>
        public Size LargestImageSize {
            get {
                Size size = this.Size;
                size = GetLargestSize(size, NormalImage);
                size = GetLargestSize(size, FocusImage);
                size = GetLargestSize(size, HoverImage);
                size = GetLargestSize(size, DownImage);
                size = GetLargestSize(size, DisabledImage);

                return size;
            }
        }

        /// <summary>
        /// A null image contributes 0 and leaves the size unchanged.
        /// </summary>
        private static Size GetLargestSize(Size sz, Image image) {
                sz.Width = Math.Max(sz.Width, (image == null)? 0 : image.Size.Width);
                sz.Height = Math.Max(sz.Height, (image == null)? 0 : image.Size.Height);

            return sz;
        }

        /// <summary>
        /// Any mouse button sets _down, and the base method is not called, so the MouseDown event
        /// is not raised.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            _down = true;
            InvalidateEx();
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            try {
                // A release outside the bounds, such as X equal to Width, clears the pressed state
                // without a click.
                if (_down && e.X >= 0 && e.Y >= 0 && e.X < Width && e.Y < Height) {
                    if (SmartClick != null) {
                        SmartClick(this, EventArgs.Empty);
                    }
                }
            }
            finally {
                // A handler that throws still leaves the button released; its exception goes on
                // to the application's handler.
                InvalidateEx();
                _down = false;
            }
        }

        protected override void OnMouseEnter(EventArgs e) {
            _hover = true;
            InvalidateEx();
        }

        protected override void OnMouseLeave(EventArgs e) {
            _hover = false;
            InvalidateEx();
        }

        protected override void OnPaint(PaintEventArgs pe) {
            try {
                Graphics graphics = pe.Graphics;

                Image image = null;

                //
                // use cool flags for drawing image
                //
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                // Priority is disabled, pressed, hovered, focused, then normal, so a pressed
                // button shows DownImage even while hovered.
                if (!Enabled) {
                    image = DisabledImage;
                }
                else if (_down) { 
                    image = DownImage; 
                }
                else if (_hover) { 
                    image = HoverImage; 
                }
                else if (Focused) { 
                    image = FocusImage; 
                }
                else { 
                    image = NormalImage; 
                }

                if (image == null) {
                    // Fallback when the chosen state has no image.
                    ControlPaint.DrawButton(graphics, 0, 0, Width, Height, _down? ButtonState.Pushed : ButtonState.Normal);
                }
                else {
                    // The image is centred: a 40 px wide button with a 30 px image draws it at X
                    // 5; a larger image gets a negative offset and is cropped on both sides.
                    Point pt = new Point((this.Width - image.Width)/2, (this.Height - image.Height)/2);
                    graphics.DrawImage(image, new Rectangle(pt.X, pt.Y, image.Width, image.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                } 
            }
            catch {
            }
        }
    }
}
