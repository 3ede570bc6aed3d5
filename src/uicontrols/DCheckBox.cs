/*
 * A check box that can draw itself from a checked and an unchecked image when CustomRender is set
 * and both images are present. Its Paint handler runs on the Paint event and draws over the
 * standard rendering, clearing it first. SetHighContrast switches BackColor and ForeColor to
 * system colors and turns off the image drawing, so the standard rendering shows.
 */
namespace appupdater.uicontrols {
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
    using appupdatercommon.interfaces;

    public class DCheckBox : CheckBox, IHighContrastAware {
        /// <summary>
        /// Set only through SetHighContrast.
        /// </summary>
        private bool _renderHighContast;

        public bool CustomRender {
            get; set;
        }

        /// <summary>
        /// Defaults to 16 by 16; each image is stretched into this square at the top left, and the
        /// text starts to its right.
        /// </summary>
        public System.Drawing.Size ImageSize {
            get; set;
        }

        public System.Drawing.Image CheckedImage {
            get; set;
        }

        public System.Drawing.Image UncheckedImage {
            get; set;
        }

        public DCheckBox() {
            ImageSize = new System.Drawing.Size(16, 16);
            this.Paint += new System.Windows.Forms.PaintEventHandler(OnPaint);
        }

        //
        // BackColor and ForeColor need to change when we are in high contrast color
        //
        public override System.Drawing.Color BackColor {
			// In high contrast the system color is returned whatever was set; the setter still
			// stores the value, so it returns once high contrast is off.
			get {
                if (_renderHighContast) {
                    return System.Drawing.SystemColors.Control;
                }
                return base.BackColor;
			}
			set {
				base.BackColor = value;
			}
        }

        public override System.Drawing.Color ForeColor {
            get {
                if (_renderHighContast) {
                    return System.Drawing.SystemColors.ControlText;
                }
                return base.ForeColor;
            }
            set {
                base.ForeColor = value;
            }
        }
        public void SetHighContrast(bool isHighContrast) {
            _renderHighContast = isHighContrast;
            Invalidate();
        }

        /// <summary>
        /// Our own rendering, which occurs only on the custom render type
        /// and not high-contrast color
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e) {
            try {
                // In any of these cases the standard rendering is left as it is.
                if (!CustomRender || CheckedImage == null || UncheckedImage == null) {
                    return;
                }
                if (_renderHighContast) {
                    return;
                }

                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                // Clearing wipes what the base control drew, so only the image and the text below
                // remain.
                e.Graphics.Clear(BackColor);

                Image image = (Checked)? CheckedImage : UncheckedImage;
                if (image != null) {
                    e.Graphics.DrawImage(image, new Rectangle(0, 0, ImageSize.Width, ImageSize.Height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel);
                }

                //
                // draw text
                //
                using (Brush foreBrush = new SolidBrush(ForeColor)) {
                    // The text rectangle starts at the image width and takes the rest of the
                    // control.
                    e.Graphics.DrawString(Text, Font, foreBrush, new Rectangle(ImageSize.Width, 0, Width - ImageSize.Width, Height));
                }
            }
            catch {
            }
        }
    }
}
