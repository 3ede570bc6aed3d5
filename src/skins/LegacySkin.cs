using System.Drawing;
using System.Drawing.Printing;
using appupdatercore.controllers;
using appupdatercore.utility;

namespace appupdater.skins {
    /// <summary>
    /// This skin uses a 600-pixel-wide window with 50-pixel header and footer bands.
    /// </summary>
    internal class LegacySkin : SkinBase {
        private const int _chromeWidth = 600;
        private readonly Rectangle _headerRectangle = new Rectangle(0, 0, _chromeWidth, 50);
        private readonly Rectangle _footerRectangle = new Rectangle(0, 0, _chromeWidth, 50);
        private readonly Margins    _margins        = new Margins(25, 25, 25, 25);

        public override void Init( System.Windows.Forms.Form form ) {
            base.Init(form);
            try {
                // If the image is missing or unreadable, the form simply has no background image.
                _form.BackgroundImage = Image.FromFile( P5IManager.Instance.Value("body.background.image") );
            }
            catch {}
        }

        protected override bool HitTestTitleBar( int x, int y ) {
            // Because the header starts at 0,0, x in 0..599 and y in 0..49 drag the window.
            return ( x >= _headerRectangle.Left && x < _headerRectangle.Width && y >= _headerRectangle.Top && y < _headerRectangle.Height );
        }

        protected override void OnPreAccept() {
            // On the Windows Update panel, accepting always turns on the launch. Other panels
            // leave the flag untouched.
            if ( StatePanelIs( typeof( appupdater.statepanels.WindowsUpdateStatePanel) ) ) {
                ApplicationController.Instance.LaunchWindowsUpdate = true;
            }
        }

        public override bool AllowBillboards {
            get { return false; }
        }

        public override bool AllowLearnMore {
            get { return false; }
        }

        public override int ChromeWidth {
            get { return _headerRectangle.Width; }
        }

        public override Margins ClientMargins {
            get { return _margins; }
        }

        protected override Rectangle HeaderRectangle {
            get { return _headerRectangle; }
        }

        protected override Rectangle FooterRectangle {
            get { return _footerRectangle; }
        }

        protected override Point ClientLocation {
            get { return new Point( 0, _headerRectangle.Bottom ); }
        }

        protected override int ClientWidth {
            get { return _chromeWidth; }
        }

        protected override int ClientHeight {
            set {
                // For example, 50 + 300 + 50 gives a height of 400.
                _form.Height = _headerRectangle.Height + value + _footerRectangle.Height;
            }
        }
    }
}
