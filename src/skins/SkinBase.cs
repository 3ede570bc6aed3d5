using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using appupdater.statepanels;
using appupdater.uicontrols;
using appupdatercommon.utilities;
using appupdatercore;
using appupdatercore.controllers;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;
using LookAndFeelManager = appupdatercommon.utilities.LookAndFeelManager;

namespace appupdater.skins
{
    abstract class SkinBase : ISkin, IDisposable
    {
        protected Form _form;
        private bool _initalized = false;
        private readonly List<Control> _controls = new List<Control>();
        // Custom font collections stay referenced: a collected one invalidates its families.
        protected readonly List<PrivateFontCollection> FontCollections = new List<PrivateFontCollection>();

        public bool CustomRenderChecks => Checker.CustomRender;

        protected bool UseBoldFont = true;
        protected SkinChromeOptions ChromeOptions = new SkinChromeOptions();
        public abstract bool AllowBillboards { get; }
        public abstract bool AllowLearnMore { get; }
        public abstract int ChromeWidth { get; }

        public FontFamily NormalFontFamily { get; private set; }

        public FontFamily HeaderFontFamily { get; private set; }

        public Font TitleFont { get; private set; }

        public Font PromptFont { get; private set; }

        public Font InfoLinkFont { get; private set; }

        public Font StatusFont { get; private set; }

        public Font ButtonFont { get; private set; }

        public int ProgressHeight { get; protected set; }
        public int LeftMargin { get; protected set; }
        public int TopMargin { get; protected set; }
        public int RightMargin { get; protected set; }
        public int BottomMargin { get; protected set; }
        public abstract Margins ClientMargins { get; }

        public virtual void Init(Form form)
        {
            _form = form;

            NormalFontFamily = LookAndFeelManager.FindInstalledFontFamily("skin.fonts.normal");
            HeaderFontFamily = LookAndFeelManager.FindInstalledFontFamily("skin.fonts.header");

            if (P5IManager.Instance.ValueAsBool("use.custom.font"))
            {
                try
                {
                    // The header family is loaded before the normal one, so if the header load
                    // throws, the normal family keeps the installed family found above. A font
                    // that fails to load (null) also leaves its installed family in place.
                    HeaderFontFamily = LoadCustomFont(P5IManager.Instance.Value("skin.custom.font.header")) ?? HeaderFontFamily;
                    NormalFontFamily = LoadCustomFont(P5IManager.Instance.Value("skin.custom.font.normal")) ?? NormalFontFamily;
                }
                catch (Exception e)
                {
                    Logger.Instance.Error("Could not load custom fonts: " + e);
                }
            }


            // Fonts are created only after the families are final, so a custom family, when it
            // loads, is used for every style below.
            TitleFont = LookAndFeelManager.CreateFont(HeaderFontFamily, P5IManager.Instance.Value("skin.style.title"));
            PromptFont = LookAndFeelManager.CreateFont(NormalFontFamily, P5IManager.Instance.Value("skin.style.prompt"));
            InfoLinkFont = LookAndFeelManager.CreateFont(NormalFontFamily, P5IManager.Instance.Value("skin.style.infolink"));
            StatusFont = LookAndFeelManager.CreateFont(NormalFontFamily, P5IManager.Instance.Value("skin.style.status"));
            ButtonFont = LookAndFeelManager.CreateFont(NormalFontFamily, P5IManager.Instance.Value("skin.style.button"));


            // The controls must exist before the event hooks, button styling and header image
            // below touch them; InitializeControls runs before the fonts are assigned to any
            // control that reads them.
            InitializeControls();

            // handle the things that all skins have in common

            // the layout gets initalized when the dialog is shown
            _form.Load += Form_Load;
            _form.Resize += Form_Resize;

            // allow clicking and dragging anywhere on the header to move the window
            AddMouseDragControls(Header);
            AddMouseDragControls(Title);

            // hook up the button click events
            Accept.SmartClick += Accept_Click;
            Cancel.SmartClick += Cancel_Click;
            MinimizeToTray.SmartClick += MinimizeToTray_Click;

            SetButtonStyleAndEvents(MinimizeToTray, "minimize");
            SetButtonStyleAndEvents(CloseApp, "close");


            Header.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("header.background.image"));
            Header.BackgroundImageLayout = ImageLayout.Stretch;


            ApplicationForm appForm = form as ApplicationForm;
            if (appForm != null)
            {
                Title.Text = appForm.GetTitle();
            }

            Title.ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label.title"));

            LeftMargin = 20;
            // Centres the footer buttons vertically, e.g. a 50 pixel footer and a 23 pixel button
            // give a top margin of 13.
            TopMargin = (Footer.Height - Cancel.Height) / 2;
            RightMargin = 20;
            BottomMargin = 0;
            ProgressHeight = 24;

            // PerformLayout returns early until this flag is set, so Load, Resize, VisibleChanged
            // and SizeChanged events raised while Init is still wiring controls do no layout.
            _initalized = true;
            PerformLayout();
        }

        protected virtual FontFamily LoadCustomFont(string file)
        {
            var pfc = new PrivateFontCollection();
            FontCollections.Add(pfc);
            // Custom font files are looked up only in a Fonts folder next to the executable, so
            // the setting holds a bare file name, not a path.
            string fullyQualifiedFile = Path.GetDirectoryName(Application.ExecutablePath) + @"\Fonts\" + file;
            try
            {
                if (File.Exists(fullyQualifiedFile))
                {
                    pfc.AddFontFile(fullyQualifiedFile);
                }

                // If the file is missing nothing is added, Families is empty and the index of -1
                // throws; the catch turns that into a null return, so callers must cope with a
                // null FontFamily.
                return pfc.Families[pfc.Families.Length - 1];
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Error loading custom font: " + e);
            }
            return null;
        }

        public Image FailsafeImageFromFile(string filename)
        {
            if (!File.Exists(filename))
            {
                Logger.Instance.Error("VendorSkin image file doesn't exist: " + filename);
                return null;
            }
            try
            {
                return Image.FromFile(filename);
            }
            catch (Exception e)
            {
                Logger.Instance.Error("VendorSkin failed to load image: " + filename);
                while (e != null)
                {
                    Logger.Instance.Error(e.ToString());
                    e = e.InnerException;
                }
                return null;
            }
        }

        protected abstract bool HitTestTitleBar(int x, int y);

        // the header is the strip above the client area containing the logo and live links button, etc
        protected abstract Rectangle HeaderRectangle { get; }

        // the footer is the strip below the client area containing the settings and close buttons
        protected abstract Rectangle FooterRectangle { get; }

        // the rectangle in which skin pages will be located
        protected abstract Point ClientLocation { get; }
        protected abstract int ClientWidth { get; }
        protected abstract int ClientHeight { set; }

        // a list of controls to layout (stacked) when the layout valid
        public void AddClientControl(Control control)
        {
            control.AutoSize = false;
            control.VisibleChanged += Control_VisibleChanged;
            _controls.Add(control);
        }

        public int ComputeClientElementWidth(int left)
        {
            // Width available to a client element starting at the given left offset, e.g. chrome
            // width 600, left 20 and right margin 20 give 560.
            return ChromeWidth - left - ClientMargins.Right;
        }

        private void InitializeControls()
        {
            Header = new DTableLayoutPanel();
            Title = new DLabel();
            MinimizeToTray = new DImageButton();
            CloseApp = new DImageButton();
            Footer = new DTableLayoutPanel();
            Info = new LinkLabel();
            Checker = new DCheckBox();
            Accept = new DSmartButton();
            Cancel = new DSmartButton();
            SuspendLayout();

            // 
            // Header
            // 
            Header.Location = new Point(0, 0);
            Header.Margin = new Padding(0, 0, 0, 0);
            Header.Name = "Header";
            Header.Size = new Size(600, 50);
            Header.TabIndex = 0;
            Header.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Header.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Header.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            Header.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            Header.Controls.Add(Title, 0, 0);
            Header.Controls.Add(MinimizeToTray, 1, 0);
            Header.Controls.Add(CloseApp, 2, 0);

            // 
            // Title (label)
            // 
            Title.BackColor = Color.Transparent;
            Title.Margin = new Padding(4, 0, 4, 0);
            Title.Name = "Title";
            Title.Padding = new Padding(15, 0, 0, 0);
            Title.Size = new Size(800, 62);
            Title.TabIndex = 0;
            Title.Text = "title";
            Title.TextAlign = ContentAlignment.MiddleLeft;
            // TitleFont is already set here because Init creates the fonts before calling
            // InitializeControls; reordering Init would leave these fonts null.
            Title.Font = TitleFont;
            Title.AutoSize = true;

            // 
            // Minimize Button
            // 
            MinimizeToTray.BackgroundImageLayout = ImageLayout.Center;
            MinimizeToTray.Margin = new Padding(0, 0, 0, 0);
            MinimizeToTray.Name = "MinimizeToTray";
            MinimizeToTray.TabIndex = 1;
            MinimizeToTray.TabStop = false;
            MinimizeToTray.Click += MinimizeToTray_Click;

            // 
            // Close Button
            // 
            CloseApp.BackgroundImageLayout = ImageLayout.Center;
            CloseApp.Margin = new Padding(0, 0, 0, 0);
            CloseApp.Name = "CloseApp";
            CloseApp.TabIndex = 2;
            CloseApp.TabStop = false;
            CloseApp.Click += CloseApp_Click;


            // 
            // Footer
            // 
            Footer.Location = new Point(0, 200);
            Footer.Margin = new Padding(0, 0, 0, 0);
            Footer.Name = "Footer";
            Footer.Size = new Size(600, 50);
            Footer.TabIndex = 3;
            Footer.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            Footer.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Footer.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            Footer.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            Footer.Controls.Add(Info, 0, 0);
            // Info and Checker share the first cell; the table shows only one control per cell, so
            // in practice only one of them should be visible at a time.
            Footer.Controls.Add(Checker, 0, 0);
            Footer.Controls.Add(Accept, 1, 0);
            Footer.Controls.Add(Cancel, 2, 0);
            Footer.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("footer.background.image"));
            Footer.BackgroundImageLayout = ImageLayout.Stretch;


            // 
            // Info (link label)
            // 
            Info.AutoSize = true;
            Info.LinkBehavior = LinkBehavior.AlwaysUnderline;
            Info.Name = "Info";
            Info.Size = new Size(40, 13);
            Info.TabIndex = 10;
            Info.TabStop = true;
            Info.Text = "linkinfo";
            Info.Visible = false;
            Info.LinkClicked += Info_LinkClicked;
            Info.Font = InfoLinkFont;
            Info.LinkColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.url"));
            Info.ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.url"));
            Info.BackColor = Color.Transparent;

            // 
            // checker
            //
            Checker.AutoSize = false;
            Checker.Name = "Checker";
            Checker.Size = new Size(50, 20);
            Checker.TabStop = true;
            Checker.Text = "checker";
            Checker.Visible = false;
            Checker.Font = InfoLinkFont;
            Checker.ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label"));
            Checker.BackColor = Color.Transparent;

            // Resize the text to fit the font
            Checker.Size = Checker.GetPreferredSize(new Size(Cancel.Right - Checker.Left, 20));

            Checker.CustomRender = false;

            //
            // Accept
            //
            this.Accept.Name = "Accept";
            this.Accept.Size = new Size(75, 23);
            this.Accept.TabStop = true;
            this.Accept.TabIndex = 9;
            this.Accept.Text = "continue";
            this.Accept.Visible = false;
            this.Accept.Font = ButtonFont;
            this.Accept.BackColor = Color.White;

            // 
            // Cancel
            // 
            this.Cancel.Name = "Cancel";
            this.Cancel.Margin = new Padding(20, 0, 20, 0);
            this.Cancel.Size = new Size(75, 23);
            this.Cancel.TabIndex = 8;
            this.Cancel.TabStop = true;
            this.Cancel.Text = "cancel";
            this.Cancel.Visible = false;
            this.Cancel.Font = ButtonFont;
            this.Cancel.BackColor = Color.White;

            // 
            // form
            // 

            this._form.AutoSize = true;
            this._form.ControlBox = false;
            this._form.FormBorderStyle = FormBorderStyle.None;
            this._form.AutoScaleMode = AutoScaleMode.None;

            this._form.Controls.Add(Header);
            this._form.Controls.Add(Footer);

            this._form.Margin = new Padding(0, 0, 0, 0);
            this._form.ResumeLayout(false);
        }

        /// <summary>
        /// A click that carries no mouse data, such as from the keyboard, is still accepted; only
        /// non-left mouse buttons are ignored.
        /// </summary>
        private static void MinimizeToTray_Click(object sender, EventArgs e)
        {
            // require left mouse button
            MouseEventArgs mouseEventArgs = e as MouseEventArgs;
            if (mouseEventArgs != null && mouseEventArgs.Button != MouseButtons.Left)
            {
                return;
            }

            ApplicationController.Instance.UpdateAction(ApplicationActions.HideApplication);
        }

        private static void CloseApp_Click(object sender, EventArgs e)
        {
            // require left mouse button
            MouseEventArgs mouseEventArgs = e as MouseEventArgs;
            if (mouseEventArgs != null && mouseEventArgs.Button != MouseButtons.Left)
            {
                return;
            }

            ApplicationController.Instance.UserRequestExit();
        }

        private void Accept_Click(object sender, EventArgs e)
        {
            OnPreAccept();
            ApplicationController.Instance.UpdateAction(ApplicationActions.Accept);
        }

        protected virtual void OnPreAccept()
        {
        }

        private static void Cancel_Click(object sender, EventArgs e)
        {
            ApplicationController.Instance.UpdateAction(ApplicationActions.Cancel);
        }

        private static void Info_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            try
            {
                // LinkData may be a command string or a ProcessStartInfo; any other type is
                // ignored, and a failure to start the process is logged, not thrown.
                if (e.Link.LinkData == null)
                {
                    return;
                }

                Type dataType = e.Link.LinkData.GetType();
                if (dataType == typeof(string))
                {
                    //Load the associated app        
                    Process.Start((string)e.Link.LinkData);
                }
                else if (dataType == typeof(ProcessStartInfo))
                {
                    Process.Start((ProcessStartInfo)e.Link.LinkData);
                }

            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Info link click produced an exception: " + ex);
            }
        }

        // called by the application controller when the application is transitioning from one state to the next
        // so that the UI can be updated to match the skin
        public virtual void UpdateViewWithStatePanelViewOptions(IStatePanel statePanel, StatePanelViewOptions viewOptions)
        {
            //
            // info (link)
            //
            this.Info.Links.Clear();
            this.Info.Visible = viewOptions.ShowInfo;
            this.Info.Text = viewOptions.InfoText;
            // The link covers the whole new text, so Links is cleared first; otherwise links from
            // earlier states would stay attached with stale ranges.
            this.Info.Links.Add(0, Info.Text.Length, viewOptions.InfoLink);
            //
            // Checker
            //
            this.Checker.Visible = viewOptions.ShowCheckbox;
            this.Checker.Text = viewOptions.CheckboxText;
            this.Checker.Checked = viewOptions.CheckboxChecked;
            //
            // Accept
            //
            this.Accept.Visible = viewOptions.ShowAccept;
            this.Accept.Enabled = viewOptions.EnableAccept;
            this.Accept.Text = viewOptions.AcceptText;
            // Passing "smart" loads the shared accept/cancel image set from settings each time the
            // view changes, not a per-button key.
            SetButtonStyleAndEvents(Accept, "smart"); // re-set images

            //
            // Cancel
            //
            this.Cancel.Visible = viewOptions.ShowCancel;
            this.Cancel.Enabled = viewOptions.EnableCancel;
            this.Cancel.Text = viewOptions.CancelText;
            SetButtonStyleAndEvents(Cancel, "smart"); // re-set images
        }

        private void SetButtonStyleAndEvents(DSmartButton button, string key)
        {
            // Removing before adding keeps exactly one SizeChanged handler, because this overload
            // runs again on every state change and would otherwise stack duplicate layout calls.
            button.SizeChanged -= Control_SizeChanged;
            button.SizeChanged += Control_SizeChanged;
            button.ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.button"));
            button.Cursor = Cursors.Hand;
            // The images of the previous state change are disposed once replaced.
            Image[] oldImages = { button.NormalImage, button.HoverImage, button.FocusImage, button.DownImage, button.DisabledImage };
            button.NormalImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".normal.image"));
            button.HoverImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".hover.image"));
            button.FocusImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".focus.image"));
            button.DownImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".down.image"));
            button.DisabledImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".disabled.image"));
            foreach (Image oldImage in oldImages)
            {
                if (oldImage != null)
                {
                    oldImage.Dispose();
                }
            }

            button.Size = ChromeOptions.ButtonSize;

            // And extra space to fit the font in case it's bigger
            int requiredWidth = (int)(button.GetTextWidth() * 1.25f);
            if (button.Width < requiredWidth)
            {
                button.Width = requiredWidth;
            }
        }

        private void SetButtonStyleAndEvents(DImageButton button, string key)
        {
            // This overload runs once per button from Init, so the handler is added without a
            // prior removal.
            button.SizeChanged += Control_SizeChanged;

            button.ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.button"));
            button.Cursor = Cursors.Hand;
            button.NormalImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".normal.image"));
            button.HoverImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".hover.image"));
            button.FocusImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".focus.image"));
            button.DownImage = Image.FromFile(P5IManager.Instance.Value("button." + key + ".down.image"));

            // The button is sized to its largest image so that no state image is clipped; the
            // panel's default 200x100 is cleared first, as LargestImageSize never goes below Size.
            button.Size = Size.Empty;
            button.Size = button.LargestImageSize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            PerformLayout();
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            PerformLayout();
        }

        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            PerformLayout();
        }

        private void Control_SizeChanged(object sender, EventArgs e)
        {
            PerformLayout();
        }

        // lays out all the controls in the application window
        private void PerformLayout()
        {
            // Layout runs from event handlers, so exceptions are logged here rather than allowed
            // to escape into the message loop.
            try
            {
                if (!_initalized)
                {
                    return;
                }

                // Running height of the visible stacked client controls; hidden controls take no
                // space.
                int bottom = 0;

                SuspendLayout();
                _form.Width = this.ChromeWidth;

                Header.SetBounds(HeaderRectangle.Left, HeaderRectangle.Top, HeaderRectangle.Width, HeaderRectangle.Height);

                this.Title.Margin = new Padding(0, (Header.Height - Title.Height) / 2, 0, 0);

                foreach (Control control in _controls)
                {
                    if (control.Visible)
                    {
                        // AutoSize and Dock are reset on every pass because a panel may change
                        // them after being added, and either would override the manual stacking.
                        control.AutoSize = false;
                        control.Dock = DockStyle.None;
                        control.Left = ClientLocation.X;
                        control.Top = ClientLocation.Y + bottom;
                        control.Width = ClientWidth;
                        bottom += control.Height;
                    }
                }

                // The footer is placed directly under the last visible client control, not at
                // FooterRectangle.Top, so the window grows and shrinks with the panels.
                Footer.SetBounds(FooterRectangle.Left, ClientLocation.Y + bottom, FooterRectangle.Width, FooterRectangle.Height);

                Cancel.Margin = new Padding(LeftMargin, TopMargin, RightMargin, BottomMargin);
                Accept.Margin = new Padding(0, TopMargin, 0, BottomMargin);
                Info.Margin = new Padding(LeftMargin, TopMargin, RightMargin, BottomMargin);
                Checker.Margin = new Padding(LeftMargin, TopMargin, RightMargin, BottomMargin);
                // The client height is set only after all visible controls have been measured, so
                // it equals the sum of their heights.
                ClientHeight = bottom;

                ResumeLayout();
            }
            catch (Exception e)
            {
                Logger.Instance.Error("SkinBase.PerformLayout exception: " + e);
            }
        }


        /// <summary>
        /// Suspends the child controls before the form, and ResumeLayout resumes them in the same
        /// order, so the form resumes last and lays out once.
        /// </summary>
        private void SuspendLayout()
        {
            foreach (Control control in _controls)
            {
                control.SuspendLayout();
            }

            _form.SuspendLayout();
        }


        private void ResumeLayout()
        {
            foreach (Control control in _controls)
            {
                control.ResumeLayout();
            }

            _form.ResumeLayout();
        }


        protected void AddMouseDragControls(Control c)
        {
            c.MouseDown += Header_MouseDown;
            c.MouseUp += Header_MouseUp;
            c.MouseMove += Header_MouseMove;
        }

        private Point _dragStartPoint = new Point(0, 0);
        private Point _formDragStartPoint = new Point(0, 0);
        private bool _dragging;

        /// <summary>
        /// A drag starts only when the derived skin reports the press point inside the title bar;
        /// positions are in screen coordinates so moving the form does not shift the reference
        /// point.
        /// </summary>
        private void Header_MouseDown(object sender, MouseEventArgs e)
        {
            // require the left mouse button
            if (e == null || e.Button != MouseButtons.Left)
            {
                return;
            }

            // check if we clicked in the right place
            if (HitTestTitleBar(e.X, e.Y))
            {
                _dragging = true;
                _dragStartPoint = Cursor.Position;
                _formDragStartPoint = _form.Location;
            }
            else
            {
                _dragging = false;
            }
        }

        private void Header_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }

        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            // require the left mouse button
            if (e == null || e.Button != MouseButtons.Left)
            {
                return;
            }

            // ignore mouse movements if we didn't click in the right place
            if (!_dragging)
            {
                return;
            }

            Point currentMousePosition = Cursor.Position;
            // New location equals the form's start location plus the cursor offset since the
            // press, e.g. a form at 100,100 dragged from 500,20 to 530,50 moves to 130,130.
            _form.Location = new Point(_formDragStartPoint.X + currentMousePosition.X - _dragStartPoint.X,
                    _formDragStartPoint.Y + currentMousePosition.Y - _dragStartPoint.Y);
        }

        /// <summary>
        /// Only the chrome controls created here are disposed; client controls added by
        /// AddClientControl are left to their owners.
        /// </summary>
        public void Dispose()
        {
            Title.Dispose();
            CloseApp.Dispose();
            Checker.Dispose();
            Cancel.Dispose();
            Accept.Dispose();
            Info.Dispose();
            Footer.Dispose();
            Header.Dispose();
            MinimizeToTray.Dispose();
        }

        public void AcceptEnabled(bool enabled)
        {
            this.Accept.Enabled = enabled;
        }

        private Type _currentStatePanelType;
        protected DTableLayoutPanel Header;
        protected DLabel Title;
        protected DImageButton MinimizeToTray;
        protected DImageButton CloseApp;
        protected DTableLayoutPanel Footer;
        protected LinkLabel Info;
        protected DCheckBox Checker;
        protected DSmartButton Accept;
        protected DSmartButton Cancel;

        public void SetStatePanelType(Type type)
        {
            _currentStatePanelType = type;
        }

        /// <summary>
        /// Compares by full type name, so a type with the same full name from another loaded
        /// assembly also matches; with no type set it returns false.
        /// </summary>
        protected bool StatePanelIs(Type type)
        {
            if (_currentStatePanelType == null)
            {
                return false;
            }
            return _currentStatePanelType.FullName == type.FullName;
        }

        /// <summary>
        /// Parameters are cast without checks, so callers must pass strings in the expected count;
        /// GenericPromptStatePanel accepts two or three, and any other count or unknown type
        /// returns null.
        /// </summary>
        public virtual IStatePanel GetStatePanel(Type type, object[] parameters)
        {
            if (type == typeof(GenericMarqueeStatePanel))
            {
                return new GenericMarqueeStatePanel((string)parameters[0]);
            }

            if (type == typeof(GenericPromptStatePanel) && parameters.Length == 2)
            {
                return new GenericPromptStatePanel((string)parameters[0], (string)parameters[1]);
            }

            if (type == typeof(GenericPromptStatePanel) && parameters.Length == 3)
            {
                return new GenericPromptStatePanel((string)parameters[0], (string)parameters[1], (string)parameters[2]);
            }

            if (type == typeof(DownloadingUpdatesStatePanel))
            {
                return new DownloadingUpdatesStatePanel();
            }

            if (type == typeof(WindowsUpdateStatePanel))
            {
                return new WindowsUpdateStatePanel();
            }

            if (type == typeof(ReadyToDownloadUpdatesStatePanel))
            {
                return new ReadyToDownloadUpdatesStatePanel();
            }

            if (type == typeof(RulesFailedStatePanel))
            {
                return new RulesFailedStatePanel();
            }

            if (type == typeof(SelectApplicationsToUpdateStatePanel))
            {
                return new SelectApplicationsToUpdateStatePanel();
            }

            if (type == typeof(UserCredentialsPromptStatePanel))
            {
                return new UserCredentialsPromptStatePanel();
            }

            return null;
        }
    }
}
