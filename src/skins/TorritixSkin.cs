using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using appupdater.statepanels;
using appupdatercommon.utilities;
using appupdatercore.Win32;
using appupdatercore.utility;
using appupdatercore.models;
using appupdatercore.interfaces;
using appupdatercore.controllers;

namespace appupdater.skins {
    internal class TorritixSkin : SkinBase {

        private const int _borderSize = 0;
        private const int _chromeWidth = 585;
        private readonly Rectangle _headerRectangle = new Rectangle(0, 0, _chromeWidth, 60);
        private readonly Rectangle _footerRectangle = new Rectangle(0, 0, _chromeWidth, 60);
        private readonly Margins    _margins        = new Margins(25, 25, 25, 25);

        public Font SmallFont { get; private set; }
        public Font BoldUpFont { get; private set; }

        /// <summary>
        /// Sets up the window: button sizes, fonts, rounded region, margins and the custom-drawn
        /// checkbox.
        /// </summary>
        public override void Init( Form form ) {

            UseBoldFont = false;
            // These are assigned ahead of base.Init, so any use of them during the base setup sees
            // these values.
            ChromeOptions.ControlGroupInset = new Size( 10,2 );
            ChromeOptions.ButtonSize        = new Size( 90,32 );
            base.Init(form);
            // Both fonts come from the "skin.style.normal" style, offset by -2 and by +2 in bold.
            SmallFont   = LookAndFeelManager.CreateFont( NormalFontFamily, P5IManager.Instance.Value("skin.style.normal"), -2 );
            BoldUpFont  = LookAndFeelManager.CreateFont( NormalFontFamily, P5IManager.Instance.Value("skin.style.normal"), 2, FontStyle.Bold );

            UpdateRegion();

            Title.Padding   = new Padding( 21, 0, 0, 10 );
            Title.Size      = new Size( _chromeWidth - 35, 40 );
            Title.Anchor    = AnchorStyles.Bottom | AnchorStyles.Left;
            Cancel.Anchor   = AnchorStyles.Top | AnchorStyles.Right;
            Accept.Anchor   = AnchorStyles.Top | AnchorStyles.Right;

            LeftMargin      = _margins.Left;
            TopMargin       = 0;
            RightMargin     = _margins.Right;
            BottomMargin    = 30;

            Checker.BackColor       = Color.White;
            Checker.CheckedImage    = FailsafeImageFromFile( P5IManager.Instance.Value("button.check.checked.image") );
            Checker.UncheckedImage  = FailsafeImageFromFile( P5IManager.Instance.Value("button.check.unchecked.image") );
            Checker.CustomRender    = true;
            // The box is sized from the checked image, and the unchecked image is drawn in the
            // same box.
            Checker.ImageSize       = Checker.CheckedImage.Size;
            // The checkbox stretches from its own left edge to the Cancel button's left edge, so
            // its text stops before the buttons.
            Checker.Size            = new Size( Cancel.Left - Checker.Left, Checker.ImageSize.Height );

            ProgressHeight          = 8;
        }

        /// <summary>
        /// Reads the font from the embedded "resources.torritix" folder and returns null if the
        /// resource is missing or anything throws.
        /// </summary>
        protected override FontFamily LoadCustomFont( string file ) {
            PrivateFontCollection pfc = new PrivateFontCollection();
            FontCollections.Add( pfc );
            try {
                //	Get the stream containing the custom font
                Assembly appAssembly = Assembly.GetExecutingAssembly();
                System.IO.Stream resourceStream = GetType().Assembly.GetManifestResourceStream(appAssembly.GetName().Name + ".resources.torritix." + file);
                if ( resourceStream == null ) {
                    Logger.Instance.Error( "Error loading custom font: Resource stream not loaded." );
                    return null;
                }
                //	Convert resources stream to byte data
                byte[] fontData = new byte[resourceStream.Length];
                resourceStream.Read( fontData, 0, ( int ) resourceStream.Length );
                resourceStream.Close();

                // The private collection reads the font memory for as long as it lives, so the
                // array is pinned for good: its handle is never freed. The font is registered
                // with GDI and also added to the private collection.
                GCHandle.Alloc( fontData, GCHandleType.Pinned );
                unsafe {
                    fixed ( byte* pFontData = fontData ) {
                        uint cFonts = 0;
                        NativeMethods.AddFontMemResourceEx( new IntPtr( pFontData ), ( uint ) fontData.Length, IntPtr.Zero, ref cFonts );

                        pfc.AddMemoryFont( new IntPtr( pFontData ), fontData.Length );
                    }
                }
                // The most recently added family is the one just loaded.
                return pfc.Families[pfc.Families.Length - 1];
            }
            catch ( Exception e ) {
                Logger.Instance.Error( "Error loading custom font: " + e );
            }
            return null;
        }

        /// <summary>
        /// Because the header starts at 0,0, Width and Height serve as the right and bottom edges:
        /// x in 0..584 and y in 0..59 drag the window.
        /// </summary>
        protected override bool HitTestTitleBar( int x, int y ) {
            return ( x >= _headerRectangle.Left && x < _headerRectangle.Width && y >= _headerRectangle.Top && y < _headerRectangle.Height );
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
            get { return _headerRectangle.Width; }
        }

        protected override int ClientHeight {
            set {
                // The form is the header, the client area and the footer stacked, for example 60 +
                // 300 + 60 = 420. The region is rebuilt because it depends on the form's size.
                _form.Height = _headerRectangle.Height + value + _footerRectangle.Height;
                UpdateRegion();
            }
        }

        /// <summary>
        /// With zero corner sizes the base region is a plain rectangle one pixel wider than the
        /// form. The final intersect clips everything to the form's bounds.
        /// </summary>
        private void UpdateRegion() {
            IntPtr hrgn = NativeMethods.CreateRoundRectRgn( 0, 0, _form.Width + 1, _form.Height, 0, 0 );
            Region region = Region.FromHrgn( hrgn );
            // FromHrgn copies the region, so the native handle is released here.
            region.ReleaseHrgn( hrgn );
            region.Union( new Rectangle( 0, 50, _form.Width, _form.Height ) );
            region.Intersect( new Rectangle( 0, 0, _form.Width, _form.Height ) );
            _form.Region = region;
        }

        /// <summary>
        /// In both update panels the Cancel button becomes the action button and Accept is hidden.
        /// </summary>
        public override void UpdateViewWithStatePanelViewOptions( IStatePanel statePanel, StatePanelViewOptions viewOptions ) {

            viewOptions.ShowInfo    = false;

            if ( StatePanelIs( typeof( WindowsUpdateStatePanel ) ) ) {
                viewOptions.CheckboxText    = P5PManager.Instance.Value( "launch.windows.update" );
                viewOptions.CancelText      = P5PManager.Instance.Value( "button.update" );
                viewOptions.ShowCheckbox    = true;
                viewOptions.ShowAccept      = false;
                // Handlers added here stay subscribed after the panel changes, so each one checks
                // the current panel before acting; each is removed first, so it is added only once.
                Checker.CheckedChanged      -= Checker_CheckedChanged_ForWindowsUpdate;
                Checker.CheckedChanged      += Checker_CheckedChanged_ForWindowsUpdate;
                // The box may already be checked from an earlier panel, so no CheckedChanged comes;
                // this matches the Cancel text "button.update" set above.
                ApplicationController.Instance.LaunchWindowsUpdate = true;
            }

            else if ( StatePanelIs( typeof( ReadyToDownloadUpdatesStatePanel ) ) ) {
                viewOptions.ShowCheckbox    = true;
                viewOptions.ShowAccept      = false;
                viewOptions.CancelText      = P5PManager.Instance.Value( "button.update" );
                viewOptions.ShowCancel      = true;
                viewOptions.CheckboxText    = P5PManager.Instance.Value( "download.and.update" );
                Checker.CheckedChanged      -= Checker_CheckedChanged_ForReadyToDownload;
                Checker.CheckedChanged      += Checker_CheckedChanged_ForReadyToDownload;
                // This matches the Cancel text "button.update" set above. The checkbox handler
                // keeps the two in step afterwards.
                ApplicationController.Instance.CancelIsAccept = true;
            }

            base.UpdateViewWithStatePanelViewOptions( statePanel, viewOptions );
        }

        public override IStatePanel GetStatePanel( Type type, object[] parameters ) {
            if ( type == typeof( DownloadingUpdatesStatePanel ) ) {
                // The skin uses its own downloading panel, and the parameters are not passed to
                // it.
                return new DownloadingUpdatesStatePanel_Torritix();
            }
            return base.GetStatePanel( type, parameters );
        }

        /// <summary>
        /// The checkbox state decides whether Windows Update is launched, and the Cancel label
        /// reads "update" or "quit" to match. Errors are swallowed so a UI event never throws.
        /// </summary>
        private void Checker_CheckedChanged_ForWindowsUpdate( object sender, EventArgs e ) {
            try {
                if ( ! StatePanelIs( typeof( WindowsUpdateStatePanel ) ) ) {
                    return;
                }
                ApplicationController.Instance.LaunchWindowsUpdate = Checker.Checked;
                if ( Checker.Checked ) {
                    Cancel.Text = P5PManager.Instance.Value( "button.update" );
                }
                else {
                    Cancel.Text = P5PManager.Instance.Value( "button.quit" );
                }
            }
            catch {}
        }

        /// <summary>
        /// The checkbox state decides whether Cancel acts as accept, and the label follows it in
        /// the same way.
        /// </summary>
        private void Checker_CheckedChanged_ForReadyToDownload( object sender, EventArgs e ) {
            try {
                if ( ! StatePanelIs( typeof( ReadyToDownloadUpdatesStatePanel ) ) ) {
                    return;
                }
                ApplicationController.Instance.CancelIsAccept = Checker.Checked;
                if ( Checker.Checked ) {
                    Cancel.Text = P5PManager.Instance.Value( "button.update" );
                }
                else {
                    Cancel.Text = P5PManager.Instance.Value( "button.quit" );
                }
            }
            catch {}
        }
    }
}
