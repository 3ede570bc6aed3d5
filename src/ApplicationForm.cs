using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using appupdatercommon.utilities;
using appupdater.statepanels;
using appupdater.uicontrols;
using appupdater.skins;
using appupdatercore;
using appupdatercore.controllers;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;
using Microsoft.Win32;
using TrayIcon;

namespace appupdater
{
	/// <summary>
	/// Summary description for ApplicationForm.
	/// </summary>
	public partial class ApplicationForm : Form, IMainForm
	{
		/// <summary>
		/// Null until InitSkin runs; SetViewState handles visibility first and then returns early
		/// while this is still null.
		/// </summary>
		private ISkin			_skin;
		private readonly DNotifyIcon _trayIcon;
		private const int WM_CLOSE = 0x0010;

		/// <summary>
		/// Set while hidden for installing, so SetViewState shows the form again even in a modal
		/// run.
		/// </summary>
		private bool	hiddenForInstall		= false;
		private BuildIdentifier _currentlyDownloadingBuild;
		/// <summary>
		/// Only ever incremented; SwitchBillboard takes it modulo the billboard count, e.g. index 7
		/// with 3 billboards shows billboard 1.
		/// </summary>
		private int		_currentlyDownloadingBuildCurrentBillboardIndex;
		private readonly HighContrasterManager _highContrastManager = new HighContrasterManager();
		private string  _titleOption = "default";		// can be default, install, update


		internal delegate void RegisterTitleBarControlForDrag(Control c);

		/// <summary>
		/// Initializes a new instance of the ApplicationForm class.
		/// </summary>
		public ApplicationForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// UserPaint with Opaque skips the background erase, so painting must cover the whole
			// client area; double buffering avoids flicker.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			var tids	= new TrayIconData();
			// GetTitle runs here with _titleOption still "default", so the tray text follows the
			// display mode.
			InitTrayData(tids);
			_trayIcon			= new DNotifyIcon(tids);
			// Kept hidden until MinimizeToTray or ShowTrayIcon turns it on.
			_trayIcon.NotifyIcon.Visible = false;
			Icon				= Icon.ExtractAssociatedIcon(Application.ExecutablePath);
			Text				= GetTitle();
			
			// RightToLeftLayout mirrors the form only together with RightToLeft.Yes.
			if (CustomerFileSupport.IsRTLLanguage)
			{
				RightToLeft		= RightToLeft.Yes;
				RightToLeftLayout = true;
			}

			ApplicationController.Instance.DownloadStatusChanged += OnDownloadStatusChanged;
			SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
		}

		private void ApplicationForm_Load(object sender, EventArgs e)
		{
			InitSkin();
		}

		/// <summary>
		/// Lets the controller load the skin without showing the form; InitSkin runs only once, so
		/// a later Load does nothing more.
		/// </summary>
		public void InitializeNonUI()
		{
			InitSkin();
		}

		private void InitSkin()
		{
			// the skin is loaded only once, whichever of Load or InitializeNonUI comes first
			if (null != _skin)
				return;
			
			_skin				= LoadSkin(P5IManager.Instance.Value("skin.class"));
			_skin.AddClientControl(Body);
			_skin.AddClientControl(BillboardPanel);
			_skin.Init(this);
		}

		/// <summary>
		/// An explicit "install" or "update" option wins. Otherwise the display mode decides, with
		/// the application name used while no controller or request exists yet.
		/// </summary>
		public string GetTitle()
		{
			switch (_titleOption)
			{
				case "update":
					return P5PManager.Instance.Value("application.name");
				case "install":
					return P5PManager.Instance.Value("header.title.update");
			}

			//when it's default then let's choose based on the DisplayModus
			if (null == ApplicationController.Instance || null == ApplicationController.Instance.ExecutionRequest)
				return P5PManager.Instance.Value("application.name");
			if (ExecutionRequest.DisplayModusType.Install == ApplicationController.Instance.ExecutionRequest.DisplayModus)
				return P5PManager.Instance.Value("header.title.update");
			return P5PManager.Instance.Value("application.name");
		}

		/// <summary>
		/// Resolves the name only inside this assembly's appupdater.skins namespace and never
		/// returns null. An unknown or non-ISkin type falls back to LegacySkin.
		/// </summary>
		private ISkin LoadSkin(string name)
		{
			string typename		= "appupdater.skins." + name;
			System.Reflection.Assembly exe	= System.Reflection.Assembly.GetExecutingAssembly();
			Type skinType		= exe.GetType(typename, false);
			if (null == skinType)
			{
				Logger.Instance.Error("P5I skin.class type wasn't found: " + typename);
				return new LegacySkin();
			}

			// Matched by interface name; CreateInstance needs a public parameterless constructor
			// and throws otherwise.
			Type skinInterface	= skinType.GetInterface("ISkin");
			if (null != skinInterface)
				return Activator.CreateInstance(skinType) as ISkin;

			Logger.Instance.Error("P5I skin.class type doesn't implement ISkin: " + skinType.FullName);
			return new LegacySkin();
		}
		
		/// <summary>
		/// Raised for every preference category, and the colour scheme is reapplied each time.
		/// </summary>
		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			Logger.Instance.Info("User has changed contrast preferences");
			_highContrastManager.DisplayColorScheme(this);
		}

		public string GetLanguage(bool emptyIfEnglish)
		{
			return CustomerFileSupport.GetLanguage(Properties.Settings.Default.MyLanguage, emptyIfEnglish);
		}

		private delegate void SetExtendedViewOptionHandler(string key, string option);

		/// <summary>
		/// Callers on other threads are queued with BeginInvoke and don't wait. Only key "title"
		/// with "install" or "update" changes anything; everything else is just logged.
		/// </summary>
		public void SetExtendedViewOption(string key, string option)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new SetExtendedViewOptionHandler(SetExtendedViewOption), new object[] { key, option });
				return;
			}

			if ("title" == key)
			{
				if ("install" == option || "update" == option)
				{
					_titleOption	= option;
					Text			= GetTitle();
					return;
				}
			}
			Logger.Instance.Info(string.Format("unhandled: SetExtendedViewOption({0}, {1})", key, option ?? "<null>"));
		}

		public void MinimizeToTray()
		{
			// Shown before minimizing so the minimized window can still be reached from the tray.
			TrayIconVisbile = true;
			WindowState = FormWindowState.Minimized;
		}

		public void ShowTrayIcon(bool visible)
		{
			_trayIcon.NotifyIcon.Visible = visible;
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message m)
		{
			// Runs for every message, before the close check.
			EnableCloseMenuItem(m);

			// Close requests go to the controller with exit code 0 and never reach the base form,
			// so the controller decides how the application ends.
			if (m.Msg == WM_CLOSE)
			{
				ApplicationController.Instance.ExitApplication(0);
				return;
			}
			// Exceptions from default processing are logged and not rethrown.
			try
			{
				base.WndProc(ref m);
			}
			catch (Exception ex)
			{
				Logger.Instance.Error("A known Microsoft .Net error: " + ex);
			}
		}

		private void EnableCloseMenuItem(Message m)
		{
			const int SC_CLOSE = 0xF060;
			const int MF_BYCOMMAND = 0x0000;

			// Re-enables Close in the system menu when this message arrives.
			if (0x0117 == m.Msg)
				Win32.NativeMethods.EnableMenuItem(
					Win32.NativeMethods.GetSystemMenu(Handle, false),
					SC_CLOSE,
					MF_BYCOMMAND);
		}

		/// <summary>
		/// A borderless form gets no system menu or minimize box by default. These bits add both
		/// and keep maximize off.
		/// </summary>
		protected override CreateParams CreateParams
		{
			[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
			get
			{
				CreateParams baseParams = base.CreateParams;

				const int WS_MINIMIZEBOX = 0x00020000;
				const int WS_SYSMENU = 0x80000;
				
				// Add a minimize box to the menu and also add a system menu.
				baseParams.Style |= WS_MINIMIZEBOX;
				baseParams.Style |= WS_SYSMENU;
				
				// Clearing the WS_MAXIMIZEBOX removes the maximize box.
				int WS_MAXIMIZEBOX = 0x10000;

				unchecked
				{
					baseParams.Style &= ~WS_MAXIMIZEBOX;
				}
				
				return baseParams;
			}
		}

		private void HideAll()
		{
			Hide();
			hiddenForInstall = true;
		}

		private void MakeVisible()
		{
			Show();
			// Show alone does not guarantee the window comes to the foreground.
			Win32.NativeMethods.BringWindowToFront(Handle);
			hiddenForInstall = false;
		}

		/// <summary>
		/// With a visible UI the tip is shown as a balloon. In a silent run only the hover text
		/// changes, prefixed with the title. Requires ExecutionRequest to be set.
		/// </summary>
		private void SetTrayValue(string tip)
		{
			if (ApplicationController.Instance.ExecutionRequest.VisibleUI)
				ShowTrayIconBaloon(tip);
			else
				SetTrayIconTip(GetTitle() + Environment.NewLine + tip);
		}

		private void ShowTrayIconBaloon(string tip)
		{
			SetTrayIconTip(tip);
			int balloonTimeout;
			// Timeout in milliseconds; a missing or non-numeric setting gives 30000.
			if (!Int32.TryParse(P5IManager.Instance.Value("balloon.tip.timeout"), out balloonTimeout))
				balloonTimeout = 30000;
			_trayIcon.NotifyIcon.ShowBalloonTip(balloonTimeout, GetTitle(), tip, ToolTipIcon.Info);
		}
		
		private void SetTrayIconTip(string tip)
		{
			_trayIcon.TrayHoverText = tip;
		}

		public void StopFlashTrayIcon()
		{
			_trayIcon.FlashIconAnimation.StopAnimation();
		}

		public string UpdateTrayIconHoverText
		{ 
			set { _trayIcon.TrayHoverText = value; }
		}

		public bool TrayIconVisbile
		{ 
			get { return _trayIcon.NotifyIcon.Visible; }
			set { _trayIcon.NotifyIcon.Visible = value; }
		}

		public void NormalTrayIcon()
		{
			_trayIcon.NormalIcon();
		}

		/// <summary>
		/// Start methods call this first, so at most one tray animation runs at a time.
		/// </summary>
		public void StopAnimation()
		{
			_trayIcon.InstallIconAnimation.StopAnimation();
			_trayIcon.FlashIconAnimation.StopAnimation();
			_trayIcon.DownloadIconAnimation.StopAnimation();
		}

		public void StartDownloadAnimation()
		{
			StopAnimation();
			_trayIcon.DownloadIconAnimation.StartAnimation();
		}

		public void StopDownloadAnimation()
		{
			_trayIcon.DownloadIconAnimation.StopAnimation();
		}

		public void StartInstallAnimation()
		{
			StopAnimation();
			_trayIcon.InstallIconAnimation.StartAnimation();
		}

		public void StopInstallAnimation()
		{
			_trayIcon.InstallIconAnimation.StopAnimation();
		}

		private void InitTrayData(TrayIconData tids)
		{
			tids.menuState = TrayIconData.MenuHandlers.ExitApp;
			tids.myForm = this;
			tids.myMenu = null;
			tids.strExit = P5PManager.Instance.Value("menu.exit");
			tids.strRemindLater = P5PManager.Instance.Value("tooltip.delay.update");
			tids.strShow = P5PManager.Instance.Value("menu.show");
			tids.defaultIcon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
			tids.strTrayHoverText = GetTitle();
			
			// Twelve frames named prefix + "_" + k + ".ico", e.g. prefix "a" gives "a_1.ico"
			// through "a_12.ico".
			for (int k = 1; k <= 12; ++k)
			{
				string install = P5IManager.Instance.Value("systemtray.install.icon");
				string icon		= install + "_" + k + ".ico";
				tids.listInstallTrayIconPaths.Add(icon);
			}
			
			for (int k = 1; k <= 12; ++k)
			{
				string download = P5IManager.Instance.Value("systemtray.download.icon");
				string icon		= download + "_" + k + ".ico";
				tids.listDownloadTrayIconPaths.Add(icon);
			}
			
			// The flash animation alternates between exactly two configured icons.
			tids.listFlashTrayIconPaths.Add(P5IManager.Instance.Value("flash.icon.1"));
			tids.listFlashTrayIconPaths.Add(P5IManager.Instance.Value("flash.icon.2"));
		}

		private void SetupFormForBillboards(bool showBillboards)
		{
			// The skin can veto billboards whatever the request asks for.
			if (!_skin.AllowBillboards)
				showBillboards				= false;

			SuspendLayout();
			// Stopped first so no tick switches pages while the panel is rebuilt.
			BillboardTimer.Enabled			= false;
			if (showBillboards)
			{
				BillboardPanel.Width		= _skin.ComputeClientElementWidth(0);
				var _browser			= new DBrowser
													{
														Anchor = AnchorStyles.None,
														Visible = true,
														Top = 0
													};
				_browser.Top				= 10;
				// Centred horizontally, e.g. panel 600 wide and browser 400 wide gives Left 100.
				_browser.Left				= (BillboardPanel.Width - _browser.Width) / 2;
				_browser.Init(ApplicationController.Instance.GetDefaultBillboardPath());
				// Equal margin above and below, e.g. browser 300 high at Top 10 gives a panel 320
				// high.
				BillboardPanel.Height		= _browser.Height + _browser.Top * 2;

				// Leaves the browser as the only child; SwitchBillboard expects it at index 0. The
				// browser of an earlier download is disposed, not only removed.
				if (BillboardPanel.Controls.Count > 0)
					BillboardPanel.Controls[0].Dispose();
				BillboardPanel.Controls.Clear();
				BillboardPanel.Controls.Add(_browser);

				BillboardPanel.BackColor	= Color.Transparent;
				try
				{
					// A missing or unreadable image leaves the panel transparent. The image of an
					// earlier download is disposed once replaced.
					Image oldBackground			= BillboardPanel.BackgroundImage;
					BillboardPanel.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("body.background.billboard.image"));
					if (null != oldBackground)
						oldBackground.Dispose();
				}
				catch
				{
					BillboardPanel.BackColor = Color.Transparent;
				}
				BillboardPanel.Left = 0;
				BillboardPanel.Top			= Body.Bottom;
				BillboardPanel.Visible		= true;

				// Must parse as an integer of at least 1; Convert.ToInt32 throws on text and Timer
				// rejects smaller values.
				BillboardTimer.Interval		= Convert.ToInt32(P5IManager.Instance.Value("billboard.animate.timer"));
				BillboardTimer.Enabled		= true;
			}
			else
				BillboardPanel.Visible		= false;

			ResumeLayout();
		}

		private void OnDownloadStatusChanged(DownloadStatusInfo status)
		{
			if (null == status)
				return;
			// Repeated reports for the same build keep the current rotation; only a new build
			// restarts at the first billboard.
			if (status.Build == _currentlyDownloadingBuild)
				return;
			_currentlyDownloadingBuildCurrentBillboardIndex = 0;
			_currentlyDownloadingBuild	= status.Build;
			SwitchBillboard();
		}

		private void BillboardTimer_Tick(object sender, EventArgs e)
		{
			_currentlyDownloadingBuildCurrentBillboardIndex++;
			SwitchBillboard();
		}

		/// <summary>
		/// Returns silently when there is no build, no update record, no browser or no billboards.
		/// </summary>
		private void SwitchBillboard()
		{
			if (null == _currentlyDownloadingBuild)
				return;

			if (!_currentlyDownloadingBuild.HasUpdateRecord)
				return;

			if (BillboardPanel.Controls.Count <= 0)
				return;

			Billboard billboard;
			// Count and indexing happen under the same lock, so the list cannot change between
			// them.
			lock (_currentlyDownloadingBuild.UpdateRecord.BillboardSyncRoot)
			{	// more than one thread reads the billboards, so be safe
				if (_currentlyDownloadingBuild.UpdateRecord.Billboards.Count <= 0)
					return;

				billboard			= _currentlyDownloadingBuild.UpdateRecord.Billboards[_currentlyDownloadingBuildCurrentBillboardIndex % _currentlyDownloadingBuild.UpdateRecord.Billboards.Count];
			}
			DBrowser _browser		= BillboardPanel.Controls[0] as DBrowser;
			if (null == _browser)
				return;

			_browser.Init(billboard.DownloadHtmlPath);
		}

		/// <summary>
		/// Order matters: visibility first, then billboards are turned off on every change
		/// (DownloadingUpdates turns them back on), then the skin check.
		/// </summary>
		public void SetViewState(ApplicationStates viewState)
		{
			Cursor				= Cursors.WaitCursor;
			// A hidden search only loads the skin and leaves the form invisible.
			if (ApplicationController.Instance.ExecutionRequest.HideSearchForUpdate && ApplicationStates.CheckForUpdates == viewState)
				InitializeNonUI();
			else if (!Visible && ApplicationController.Instance.ExecutionRequest.VisibleUI)
				if (!ApplicationController.Instance.ExecutionRequest.RunModal || null == _skin || hiddenForInstall)
					MakeVisible();
			if (BillboardPanel.Visible)
				SetupFormForBillboards(false);

			if (null == _skin)
				return;

			// The panel of the previous state is disposed, not only removed, so that it lets go
			// of its images and of the controller's events.
			if (Body.Controls.Count > 0)
				Body.Controls[0].Dispose();
			Body.Controls.Clear();

			IStatePanel usePanel = null;
			StatePanelViewOptions viewOptions;
			switch (viewState)
			{
				case ApplicationStates.SelectApplicationsToUpdate:
					usePanel			= _skin.GetStatePanel(typeof(SelectApplicationsToUpdateStatePanel), null);
					break;
				case ApplicationStates.IdentifyLegacyApplications:
					// With no builds the prompt shows a message and no OK button.
					bool canUpdate		= 0 != ApplicationController.Instance.ExecutionRequest.Builds.Length;
					usePanel			= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
					                                          P5PManager.Instance.Value(canUpdate ? "prompt.available.updates" : "no.pelvimex.applications.installed"),
							canUpdate ? P5PManager.Instance.Value("button.ok") : null);
					break;
				case ApplicationStates.CheckForUpdates:
					usePanel			= _skin.GetStatePanel(typeof(GenericMarqueeStatePanel), P5PManager.Instance.Value("search.for.updates"));
					break;
				case ApplicationStates.Proxy407:
					usePanel			= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
					                                          P5PManager.Instance.Value("proxy.407.must.direct.connect"),
					                                          P5PManager.Instance.Value("button.retry.download"),
					                                          P5PManager.Instance.Value("button.quit"));
					break;
				case ApplicationStates.CheckingRules:
					usePanel			= _skin.GetStatePanel(typeof(RulesFailedStatePanel), null);
					break;
				case ApplicationStates.EnumeratingLocalComponents:
					usePanel			= _skin.GetStatePanel(typeof(GenericMarqueeStatePanel), P5PManager.Instance.Value("search.for.updates"));
					break;
				case ApplicationStates.PromptForUpdates:
					SetTrayValue(P5PManager.Instance.Value("systemtray.balloon.tip.download.update"));
					usePanel			= _skin.GetStatePanel(typeof(ReadyToDownloadUpdatesStatePanel), null);
					break;
				case ApplicationStates.DownloadingUpdates:
					SetTrayValue(P5PManager.Instance.Value("downloading"));
					SetupFormForBillboards(ApplicationController.Instance.ExecutionRequest.ShowBillboards);
					usePanel			= _skin.GetStatePanel(typeof(DownloadingUpdatesStatePanel), null);
					break;
				case ApplicationStates.DownloadNetworkProblem:
					usePanel			= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
					                                          P5PManager.Instance.Value("ui.network.failure.suggestions"),
					                                          P5PManager.Instance.Value("button.retry.download"));
					break;
				case ApplicationStates.UpdatesDownloaded:
					SetTrayValue(P5PManager.Instance.Value("systemtray.balloon.tip.install.update"));
					usePanel			= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
					                                          P5PManager.Instance.Value("download.complete"),
					                                          P5PManager.Instance.Value("button.install"));
					break;
				case ApplicationStates.InstallingUpdates:
					SetTrayValue(P5PManager.Instance.Value("Other.installing"));
					HideAll();
					// With no panel the skin is told null and Body stays empty.
					usePanel			= null;		// this will wipe out the body if still visible
					break;
				case ApplicationStates.InstallationComplete:
					SetTrayValue(P5PManager.Instance.Value("systemtray.balloon.tip.install.complete"));
					if (ApplicationController.Instance.InstallationSuccess)
						usePanel		= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
										                      P5PManager.Instance.Value("install.complete"),
										                      null,
										                      P5PManager.Instance.Value("install.finished"));
					else
						usePanel		= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
										                      P5PManager.Instance.Value("software.install.cancel"),
										                      null,
										                      P5PManager.Instance.Value("menu.exit"));
					break;
				case ApplicationStates.Cancelled:
					usePanel			= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
					                                          ApplicationController.Instance.CurrentErrorMessage,
					                                          null,
					                                          P5PManager.Instance.Value("button.quit"));
					break;
				case ApplicationStates.Error:
					// This state expects WorkerException to be set.
					var message			= ApplicationController.Instance.WorkerException.Source + ": " + ApplicationController.Instance.WorkerException.Message;
					usePanel			= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
					                                          message,
					                                          null,
					                                          P5PManager.Instance.Value("button.quit"));
					break;
				case ApplicationStates.WindowsUpdateIssue:
					usePanel			= _skin.GetStatePanel(typeof(WindowsUpdateStatePanel), null);
					break;
				case ApplicationStates.NoUpdatesFound:
					SetTrayValue(P5PManager.Instance.Value("no.update.found"));
					usePanel			= _skin.GetStatePanel(typeof(GenericPromptStatePanel),
					                                          P5PManager.Instance.Value("no.update.found"),
					                                          null,
					                                          P5PManager.Instance.Value("button.quit"));
					break;
				default:
					Logger.Instance.Error("SetViewState: unknown ApplicationStates(" + viewState + ")");
					break;

			}
			// The skin learns the panel type before the panel initializes.
			_skin.SetStatePanelType(usePanel == null ? null : usePanel.GetType());
			if (null != usePanel)
			{
				viewOptions					= usePanel.Initialize(this, _skin);
				var asControl				= usePanel as Control;
				if (null != asControl)
					Body.Controls.Add(asControl);
			}
			else
				viewOptions					= new StatePanelViewOptions();

			UpdateViewWithStatePanelViewOptions(usePanel, viewOptions);
			// Reapplied after each panel change so new controls get the current scheme.
			_highContrastManager.DisplayColorScheme(this);

			Cursor						= Cursors.Default;
		}

		private void UpdateViewWithStatePanelViewOptions(IStatePanel statePanel, StatePanelViewOptions viewOptions)
		{
			// Loaded from file on every state change. A missing file throws here, and
			// Image.FromFile keeps the file open while the image lives, so the image it replaces
			// is disposed.
			Image oldBackground						= Body.BackgroundImage;
			Body.BackgroundImage					= Image.FromFile(P5IManager.Instance.Value("body.background.image"));
			if (null != oldBackground)
				oldBackground.Dispose();
			Body.BackgroundImageLayout				= ImageLayout.Stretch;

			_skin.UpdateViewWithStatePanelViewOptions(statePanel, viewOptions);
		}
	}
}
