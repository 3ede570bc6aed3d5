/*
 * A progress bar that, when the skin's custom progress flag is set, paints itself in skin colors;
 * otherwise, and in high contrast, the standard bar is drawn. The custom path fills the bar by the
 * Value fraction, or in Marquee style draws a 20 px block that a timer moves and that wraps around
 * the right edge.
 */
namespace appupdater.uicontrols
{
    using appupdatercommon.interfaces;
    using appupdatercommon.utilities;
    using appupdatercore.utility;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class DProgressBar : ProgressBar, IHighContrastAware {
        private bool _renderHighContast;
        private readonly bool _customRender;
        private readonly Color _progressColor;
        private readonly Color _backColor;
        private int marquee;
        private readonly Timer timer;

        public DProgressBar() {
            // Read once here, so a later change of the skin value does not affect an existing bar.
            _customRender = P5IManager.Instance.ValueAsBool("skin.custom.progress");
            if (_customRender) {
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.ResizeRedraw, true);
                this.SetStyle(ControlStyles.UserPaint, true);
                _progressColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("skin.custom.progress.forecolor"));
                _backColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("skin.custom.progress.background"));
            }
            // The timer ticks every 20 ms in every style. t_Tick ignores ticks unless Style is
            // Marquee, then moves the block 20 px, about 1000 px a second. Dispose stops it.
            timer = new Timer() { Interval = 20 };
            timer.Tick += new System.EventHandler(t_Tick);
            timer.Start();
        }

        private void t_Tick(object sender, System.EventArgs e) {
            if (Style != ProgressBarStyle.Marquee) {
                return;
            }
            marquee += 20;
            Invalidate();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        public void SetHighContrast(bool isHighContrast) {
            _renderHighContast = isHighContrast;
            Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e) {
            try {
                // The skin colors are only read when custom rendering is on, so the base painting
                // is used whenever they are not set.
                if (!_customRender || _renderHighContast) {
                    base.OnPaint(e);
                    return;
                }

                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                e.Graphics.Clear(_backColor);

                using (Brush brush = new SolidBrush(_progressColor)) {
                    if (Style == ProgressBarStyle.Marquee) {
                        // The block wraps: with Width 100 and marquee 90, start is 90, overflow is
                        // 10 and remainder is 10, so the block is drawn at 90 to 100 and at 0 to
                        // 10. A zero Width throws in the modulo and the catch below leaves the
                        // cleared frame.
                        int start = marquee % Width;
                        if (start + 20 > Width) {
                            int overflow = start + 20 - Width;
                            int remainder = 20 - overflow;
                            e.Graphics.FillRectangle(brush, start, 0, remainder, Height);
                            e.Graphics.FillRectangle(brush, 0, 0, overflow, Height);
                        }
                        else {
                            e.Graphics.FillRectangle(brush, start, 0, 20, Height);
                        }
                    }
                    else {
                        // With Minimum 0, Maximum 100, Value 50 and Width 200, the filled part is
                        // 100 px wide; with Minimum 10 and Value 10 it is empty.
                        float pct = ((float)Value - Minimum) / ((float)Maximum - Minimum);
                        Rectangle rc = new Rectangle(0, 0, (int) (Width * pct), Height);
                        e.Graphics.FillRectangle(brush, rc);
                    }
                }
            }
            catch {
            }
        }

    }
}
