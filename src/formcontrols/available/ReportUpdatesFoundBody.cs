/*
 * Shows the progress and outcome of an update check inside the main window body. The constructor
 * styles the designer controls and starts a BackgroundWorker. Its DoWork loads the master record,
 * copies patch URLs onto entries of the shared DownloadController.Instance.UIBuildManager,
 * downloads each patch file to fill in version and description data, then reports every entry with
 * a next build available. ProgressChanged swaps the progress bar for a table and adds two lines
 * per report. RunWorkerCompleted shows any message left in the result, then sets the status label
 * and tray tip depending on whether the manager has an update.
 */
using appupdater.common;
using appupdater.controllers;
using appupdater.forms;
using appupdater.uicontrols;
using appupdater.utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace appupdater.formcontrols.available {
    public partial class ReportUpdatesFoundBody : UserControl {
        /// <summary>
        /// Created with the control and started once from the constructor. DoWork runs off the UI
        /// thread, while ProgressChanged and RunWorkerCompleted are raised through the context
        /// RunWorkerAsync was called from, which is what lets those handlers touch controls.
        /// </summary>
        private BackgroundWorker m_thdCheckForUpdates = new BackgroundWorker();

        /// <summary>
        /// The order matters: InitializeComponent creates the controls that LoadForm styles, and
        /// InitThread wires all three worker events before StartThread begins the check.
        /// </summary>
        public ReportUpdatesFoundBody() {
            InitializeComponent();
            LoadForm();
            InitThread();
            StartThread();
        }

        /// <summary>
        /// Progress reporting must be enabled because ReportProgress in UpdateUI throws
        /// InvalidOperationException otherwise. Cancellation support is what lets CancelAsync set
        /// the CancellationPending flag polled in
        /// MatchInternetBuildIDWithInstalledBuildIDForPatchURL.
        /// </summary>
        private void InitThread() {
            m_thdCheckForUpdates.WorkerReportsProgress = true;
            m_thdCheckForUpdates.WorkerSupportsCancellation = true;
            m_thdCheckForUpdates.DoWork += new DoWorkEventHandler(ThreadCheckForUpdates_DoWork);
            m_thdCheckForUpdates.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ThreadCheckForUpdates_RunWorkerCompleted);
            m_thdCheckForUpdates.ProgressChanged += new ProgressChangedEventHandler(ThreadCheckForUpdates_ProgressChanged);
        }

        /// <summary>
        /// Runs once per entry reported by UpdateUI. The percent value carries the entry index and
        /// is ignored; only UserState is read. AddHeader must run before the row is added, because
        /// its first call clears the table and would otherwise remove the new rows.
        /// </summary>
        private void ThreadCheckForUpdates_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            // We received the UIBuild ID data live.
            UIBuildIDStatusData data = (UIBuildIDStatusData)e.UserState;

            // Alert all subscribers that new data has arrived.
            NotifySubscribersOfFoundUpdates(data);

            // Update the UI.
            AddHeader();
            AddApplicationUpdateRow(data);
        }

        /// <summary>
        /// Only entries that received a patch URL from the master record call
        /// KickStartDownloadableItem, always with a count of 1.
        /// </summary>
        private static void NotifySubscribersOfFoundUpdates(UIBuildIDStatusData data) {
            if (data.IsUrlAvailable) {
                DownloadController.Instance.UIBuildManager.KickStartDownloadableItem(1);
            }
        }


        /// <summary>
        /// Set to false by the first AddHeader call, so the table is cleared and restyled only once
        /// and later updates are appended below earlier rows.
        /// </summary>
        private bool AddColumnHeadersOnce = true;
        /// <summary>
        /// The first call removes the designer-placed progress bar from tlpSearch and stretches the
        /// configured background image over it. AutoSize is switched off here and switched back on
        /// by AddApplicationUpdateRow once rows are added.
        /// </summary>
        private void AddHeader() {
            if (AddColumnHeadersOnce) { // Add header information
                AddColumnHeadersOnce = false;
                tlpSearch.Controls.Clear();
                tlpSearch.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("table.background.image"));
                tlpSearch.BackgroundImageLayout = ImageLayout.Stretch;
                tlpSearch.AutoSize = false;
            }
        }


        /// <summary>
        /// Format the columns for all the tables we use.
        /// </summary>
        /// <param name="tlp">The TableLayoutPanel to format the column widths for.</param>
        private static void FormatTableColumns(DTableLayoutPanel tlp) {
            // Existing column styles are cleared first, so repeated calls still leave exactly two
            // columns: a fixed 16-pixel one, matching the 16x16 fallback icon size in
            // AddFirstLine, and one taking all remaining width.
            tlp.ColumnStyles.Clear();
            tlp.Dock = DockStyle.Fill;
            tlp.AutoSize = true;
            tlp.Margin = new Padding(0);
            tlp.ColumnStyles.Add(
                new ColumnStyle(SizeType.Absolute, 16));
            tlp.ColumnStyles.Add(
                new ColumnStyle(SizeType.Percent, 100));
        }

        /// <summary>
        /// The table is hidden and its layout suspended while both lines are added, so
        /// ResumeLayout(true) lays it out once rather than after each child. Each call adds the
        /// application line above the update line, so two updates give four children in that order.
        /// </summary>
        private void AddApplicationUpdateRow(UIBuildIDStatusData data) {
            tlpSearch.Visible = false;
            tlpSearch.SuspendLayout();

            tlpSearch.Controls.Add(AddFirstLine(data));
            tlpSearch.Controls.Add(AddSecondLine(data));

            tlpSearch.AutoSize = true;
            tlpSearch.ResumeLayout(true);
            tlpSearch.Visible = true;
        }

        /// <summary>
        /// Builds the indented update line: an arrow image in column 0, text in column 1 and the
        /// learn-more link in column 2, all in row 1, whereas AddFirstLine uses row 0. The text is
        /// the update.available value, " - ", the application.version value, a space, then the
        /// stripped NextVersionBuildID that AssignUpdateInformation set.
        /// </summary>
        private TableLayoutPanel AddSecondLine(UIBuildIDStatusData data) {
            DTableLayoutPanel tlp = new DTableLayoutPanel();
            tlp.AutoSize = true;
            tlp.Dock = DockStyle.Fill;
            int col = 0;

            PictureBox pbArrow = new PictureBox();
            pbArrow.Dock = DockStyle.Fill;
            pbArrow.Margin = new Padding(25, 0, 0, 0);
            pbArrow.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("table.anglebracket.image"));
            pbArrow.BackgroundImageLayout = ImageLayout.Center;
            // The box is sized to the loaded image so the centred arrow is shown whole.
            pbArrow.Size = new Size(pbArrow.BackgroundImage.Size.Width,
                                        pbArrow.BackgroundImage.Size.Height);
            tlp.Controls.Add(pbArrow, col++, 1);

            string updateAvailable = P5PManager.Instance.Value("update.available") + " - " +
                P5PManager.Instance.Value("application.version") + " " +
                FormatStringHelper.ReturnStrippedVersionNumber(data.NextVersionBuildID);

            AddFormattedText2ToTable(updateAvailable, tlp, col++, 1);

            string learnMore = P5PManager.Instance.Value("url.learn.more");
            AddFormattedLinkLabelToTable(learnMore, tlp, col++, 1, data);

            return tlp;
        }

        /// <summary>
        /// Builds the application line. It shows the entry's icon, or an empty 16x16 box when
        /// AppImage is null so the text stays aligned, followed by the localized name, the
        /// application.version value and the stripped installed BuildID.
        /// </summary>
        private TableLayoutPanel AddFirstLine(UIBuildIDStatusData data) {
            DTableLayoutPanel tlp = new DTableLayoutPanel();
            tlp.AutoSize = true;
            tlp.Dock = DockStyle.Fill;
            int col = 0;

            PictureBox pb = new PictureBox();
            pb.Dock = DockStyle.Fill;
            pb.Margin = new Padding(5, 5, 0, 0);
            if (data.AppImage != null) {
                pb.Image = data.AppImage;
                pb.Size = new Size(data.AppImage.Size.Width,
                                    data.AppImage.Size.Height);
            }
            else {
                pb.Size = new Size(16, 16);
            }
            tlp.Controls.Add(pb, col++, 0);

            string applicationLine = data.LocalizedAppName + " - " +
                P5PManager.Instance.Value("application.version") + " " +
                FormatStringHelper.ReturnStrippedVersionNumber(data.BuildID);

            AddFormattedTextToTable(applicationLine, tlp, col++, 0);
            return tlp;
        }

        /// <summary>
        /// Uses 6 pixels of top padding, against 2 in AddFormattedText2ToTable. Anchoring left and
        /// right stretches the label across its cell.
        /// </summary>
        private void AddFormattedTextToTable(string text, TableLayoutPanel tlp, int col, int row) {
            Label label = new Label();
            label.AutoSize = true;
            label.Padding = new Padding(0, 6, 0, 2);
            label.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            label.Font = LookAndFeel.font;
            label.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));

            label.Text = text;
            tlp.Controls.Add(label, col, row);
        }

        /// <summary>
        /// Same styling as AddFormattedTextToTable, but with zero margin and 2 pixels of top
        /// padding, for the update line beside the link.
        /// </summary>
        private void AddFormattedText2ToTable(string text, TableLayoutPanel tlp, int col, int row) {
            Label txtLabel = new Label();
            txtLabel.AutoSize = true;
            txtLabel.Margin = new Padding(0);
            txtLabel.Padding = new Padding(0, 2, 0, 2);
         
            txtLabel.Font = LookAndFeel.font;
            txtLabel.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));

            txtLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;

            txtLabel.Text = text;
            tlp.Controls.Add(txtLabel, col, row);
        }
        /// <summary>
        /// The entry is stored in Tag so learnmore_click can recover which update was clicked. The
        /// handler is attached to Click, so a click anywhere on the control triggers it, not just
        /// on the link text.
        /// </summary>
        private void AddFormattedLinkLabelToTable(string text, TableLayoutPanel tlp, int col, int row, UIBuildIDStatusData data) {
            LinkLabel linkLabel = new LinkLabel();
            linkLabel.AutoSize = true;
            linkLabel.Margin = new Padding(0);
            linkLabel.Padding = new Padding(5, 2, 0, 2);

            linkLabel.Font = LookAndFeel.font;
            linkLabel.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));
            linkLabel.LinkColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));

            linkLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;

            linkLabel.Text = text;
            linkLabel.Tag = data;
            linkLabel.Click += new EventHandler(learnmore_click);

            tlp.Controls.Add(linkLabel, col, row);
        }

        /// <summary>
        /// Reads the entry back from the clicked control's Tag. Two description URLs are built from
        /// the same LocalAppData fields, one for URLHelper.Language and one fixed to "en", and both
        /// go to WebForm.Init. The title joins the link text and the app name. The form is shown
        /// modeless, so the updates list stays usable.
        /// </summary>
        private void learnmore_click(object sender, EventArgs e) {
            Control c = sender as Control;

            UIBuildIDStatusData uiBuildIDStatus = c.Tag as UIBuildIDStatusData;

            string localizedUrl = URLHelper.LocalizedURL(uiBuildIDStatus.LocalAppData.url_to_description,
                URLHelper.Language, uiBuildIDStatus.LocalAppData.file_name_for_description);
            string defaultUrl = URLHelper.LocalizedURL(uiBuildIDStatus.LocalAppData.url_to_description,
                "en", uiBuildIDStatus.LocalAppData.file_name_for_description);

            string title = c.Text + ": " + uiBuildIDStatus.LocalizedAppName;
            WebForm form = new WebForm();
            form.Init(title, localizedUrl, defaultUrl);

            form.Show();

        }

        /// <summary>
        /// Called once from the constructor. RunWorkerAsync throws InvalidOperationException if the
        /// worker is already busy.
        /// </summary>
        private void StartThread() {
            m_thdCheckForUpdates.RunWorkerAsync();
        }

        /// <summary>
        /// Runs after DoWork ends, whether it returned early, was cancelled or threw. A non-null
        /// Result is always a display string from one of DoWork's early exits, since the full path
        /// leaves it unset.
        /// </summary>
        private void ThreadCheckForUpdates_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            progressBar.Visible = false;
            if (e.Cancelled) {
                Logger.Instance.Error("ReportUpdatesFoundBody check for updates worker thread was canceled.");
            }
            else if (e.Error != null) {
                Logger.Instance.Error("ReportUpdatesFoundBody check for updates worker thread reported an error. " + e.Error.Message + e.Error.StackTrace);
            }

            // Cancelled and Error are tested first because RunWorkerCompletedEventArgs.Result
            // throws when the work was cancelled or failed.
            if (!e.Cancelled && e.Error == null && e.Result != null) {
                // In command-line check mode the process exits here with SUCCESS, before any
                // message box appears.
                CommandLineExitOnErrorCheck();

                string resultMsg = e.Result.ToString();

                string updateShaError = P5PManager.Instance.Value("update.sha.error");
                // Only the signature-failure text, matched by value against what
                // SpecialMessagingForInvalidMaster stored, gets a dialog with a launch button.
                if (resultMsg == updateShaError) {
                    string sCmd = System.Environment.SystemDirectory + "\\wuauclt.exe";
                    string sCmdLine = "/ShowWindowsUpdate";
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(sCmd);
                    // When wuauclt.exe reports a major file version below 7, wupdmgr.exe is
                    // launched instead, with no arguments.
                    if (fvi.FileMajorPart < 7) {
                        sCmd = System.Environment.SystemDirectory + "\\wupdmgr.exe";
                        sCmdLine = "";
                    }
                    // On XP the message body is replaced by the required-items text from
                    // SpecialRequirementsString; elsewhere the signature message itself is shown.
                    // The dialog is modal, so the label updates below wait until it closes.
                    MessageBoxWithAction msg =
                        new MessageBoxWithAction("",
                            (appupdater.utility.OperatingSystem.GetCurrentOperatingSystem().IsXp() ? SpecialRequirementsString() : resultMsg),
                            P5PManager.Instance.Value("launch.windows.update"), sCmd, sCmdLine);
                    
                    msg.ShowDialog();
                }
                else {
                    // Covers DoWork's other messages, such as the connection-required and
                    // no-update texts.
                    MessageBox.Show(e.Result.ToString());
                }
            }


            // If we never found an update, no need to continue.
            if (!DownloadController.Instance.UIBuildManager.HasUpdate()) {
                // HasUpdate is read from the shared manager rather than from Result. So after a
                // message box, the label still ends on the no-update text whenever nothing was
                // found.
                CommandLineExitOnErrorCheck();

                labelSearching.Text = P5PManager.Instance.Value("no.update.found");
                return;
            }

            // At least one update exists here. The tray tip's second argument is true only when
            // the run is not automated.
            labelSearching.Text = P5PManager.Instance.Value("search.done");
            AppController.Instance.MainForm.SetTrayIconTip(P5PManager.Instance.Value("systemtray.balloon.tip.download.update"),
                !AppController.Instance.RunAutomated);
        }

        /// <summary>
        /// Joins the three required-items texts with a blank line between each. The empty initial
        /// value is always overwritten.
        /// </summary>
        private string SpecialRequirementsString() {
            string specialReq = "";
            string txtReqItems = P5PManager.Instance.Value("msg.required.items");
            string txtReqMsUpdates = P5PManager.Instance.Value("msg.required.microsoft.updates");
            string txtReqHighMsUpdates = P5PManager.Instance.Value("msg.required.microsoft.high.updates");

            specialReq = txtReqItems + "\n\n" + txtReqMsUpdates + "\n\n" + txtReqHighMsUpdates;

            return specialReq;
        }

        /// <summary>
        /// Ends the process with SUCCESS, hiding the tray icon first, but only when
        /// DownloadController reports a command-line check; otherwise the caller continues. It is
        /// called from DoWork on the worker thread as well as from the completion handler.
        /// </summary>
        private void CommandLineExitOnErrorCheck() {
            if (DownloadController.Instance.IsCommandLineCheck) {
                AppController.Instance.MainForm.TrayIconVisbile = false;
                AppController.Instance.ExitApplication((int)ExitCode.SUCCESS);
            }
        }


        /// <summary>
        /// Every early exit leaves a display string in Result for RunWorkerCompleted. No
        /// connection, an empty download or a null record each give their own text; a signature
        /// failure gives the update.sha.error text. Once a record loads, the steps run in order:
        /// URLs are matched onto entries, patch files are downloaded and applied, then each entry
        /// with a next build available is reported.
        /// </summary>
        private void ThreadCheckForUpdates_DoWork(object sender, DoWorkEventArgs e) {
            if (!DownloadController.Instance.IsInternetConnectionActive()) {
                // In command-line check mode the process exits here, on the worker thread, before
                // the result is set.
                CommandLineExitOnErrorCheck();

                e.Result = P5PManager.Instance.Value("interenet.connection.required");
                return;
            }

			// A null or empty download is treated as no update rather than as a connection error.
			string bRecord = DownloadMasterRecordFromInternet();
            if(String.IsNullOrEmpty(bRecord)){
				e.Result = P5PManager.Instance.Value("no.update.found");
                return;
			}
			
            MasterUpdateRecord internetURLRecord = null;
            try {
                // A SignatureVerificationFailedException from LoadMasterRecord is logged and
                // reported with the signature message, not treated as no update.
                internetURLRecord = MasterRecordManager.LoadMasterRecord(bRecord);
            }
            catch (SignatureVerificationFailedException) {
				SpecialMessagingForInvalidMaster(e);
                Logger.Instance.Error("ReportUpdatesFoundBody check for worker thread Do Work failed to load Master Record, signature failure. ");
                return;
            }

            if(internetURLRecord == null){
				e.Result = P5PManager.Instance.Value("no.update.found");
				return;
			}	
            

            // Sets e.Cancel when cancellation was requested. That skips the download and reporting
            // steps and makes RunWorkerCompleted see Cancelled.
            MatchInternetBuildIDWithInstalledBuildIDForPatchURL(e, internetURLRecord);
            if (e.Cancel) return;

            // Returns without a result on lost connectivity or a failed precheck, so UpdateUI
            // still reports any entries already marked available.
            DownloadPatchData();

            UpdateUI();
        }

		/// <summary>
		/// Stores the signature-failure text, which RunWorkerCompleted matches by value to offer
		/// launching Windows Update.
		/// </summary>
		private void SpecialMessagingForInvalidMaster(DoWorkEventArgs e){
			e.Result = P5PManager.Instance.Value("update.sha.error");
		}

        /// <summary>
        /// Reports each entry with a next build available, passing its index as the percent value
        /// and the entry as UserState. For example, with three entries where only index 2
        /// qualifies, one report is sent, with percent 2.
        /// </summary>
        private void UpdateUI() {
            for (int i = 0; i < DownloadController.Instance.UIBuildManager.Count; i++) {
                UIBuildIDStatusData installedBuildID = DownloadController.Instance.UIBuildManager[i];
                if (installedBuildID.IsNextBuildIDAvailable) {
                    m_thdCheckForUpdates.ReportProgress(i, installedBuildID);
                }
            }
        }

        /// <summary>
        /// For every entry with a patch URL, downloads and parses the patch file and finds the data
        /// for the installed BuildID. It then locks the download file name, records the cache
        /// directory and copies update details onto the entry. A patch failing its signature is
        /// skipped, and an entry with no match is left unchanged. A failed download or precheck
        /// returns at once, skipping billboard downloads and DeleteOrphanedDownloads, which
        /// otherwise receives the collected directories as exclusions.
        /// </summary>
        private void DownloadPatchData() {
            List<string> excludeDirectories = new List<string>();

            for (int i = 0; i < DownloadController.Instance.UIBuildManager.Count; i++) {
                UIBuildIDStatusData installedBuildID = DownloadController.Instance.UIBuildManager[i];
                if (installedBuildID.IsUrlAvailable) {
                    // An empty result means the download failed; the user is told and the whole
                    // loop stops.
                    string sPatchFile = DownloadController.Instance.DownloadSmallFiles(installedBuildID.Url);
                    if (string.IsNullOrEmpty(sPatchFile)) {
                        Logger.Instance.Error("Lost connectivity: " + installedBuildID.Url);
                        MessageBox.Show(P5PManager.Instance.Value("Lost.Connectivity"));
                        return;
                    }

                    PatchManager pm = new PatchManager();
                    try {
                        pm.LoadApplicationUpdateFromString(sPatchFile);
                    }
                    catch (SignatureVerificationFailedException) {
                        // A patch file failed signature, no reason to exit just continue processing.
                        continue;
                    }

                    Application_Data ad = pm.Find(installedBuildID.BuildID);
                    if (ad != null) {
                        // Must come before the other steps, since the process exits here if
                        // another download already holds this file name.
                        CheckApplicationMutex(ad.file_chunk.chunk_file_name, installedBuildID.LocalizedAppName);

                        BuildDirectoryDeleteExclusionList(excludeDirectories, ad);
                        AssignUpdateInformation(installedBuildID, ad);

                        // If precheck has been turned on, are there any bad rules?
                        if (PreCheckFails(ad)) return;
                    }
                }
            }

            BillboardController.Instance.StartDownloads();

            // Prevent orphaned files in this directory.
            DownloadLargeFileCacheManager.DeleteOrphanedDownloads(excludeDirectories);
        }

        /// <summary>
        /// Takes the application-wide download lock keyed by the chunk file name. When Lock returns
        /// false, the duplication is logged and the process exits with DOWNLOAD_IN_PROGRESS, also
        /// stored in Environment.ExitCode. The message, the duplicate.download.message value with
        /// the file name as {0}, is shown only if the d or r option was given.
        /// </summary>
        private void CheckApplicationMutex(string downloadFileName, string localizedAppName) {
            Logger.Instance.Info("Check for duplicate file: " + downloadFileName + ", App Name = " + localizedAppName);
            bool ok = AppController.Instance.ApplicationDownloadMutex.Lock(downloadFileName);
            if (!ok) {
                Logger.Instance.Error("Duplication detected: " + downloadFileName + ", App Name = " + localizedAppName);
                string txt = P5PManager.Instance.Value("duplicate.download.message");
                string cap = P5PManager.Instance.Value("duplicate.download.caption");
                string msg = string.Format(txt, downloadFileName);
                if (AppController.Instance.CommandLineManager.HasGivenOption("d") ||
                    AppController.Instance.CommandLineManager.HasGivenOption("r")) {
                    MessageBox.Show(msg, cap);
                }
                Environment.ExitCode = (int)ExitCode.DOWNLOAD_IN_PROGRESS;
                AppController.Instance.ExitApplication(Environment.ExitCode);
            }
        }

        /// <summary>
        /// Acts only with the precheck option and only when GetRules returns UpdateFound; then the
        /// rules are applied and checked for invalid entries. The outcome goes into
        /// PreCheckHasFailed, which the footer's DownloadableItem handler reads to switch to the
        /// precheck failure view. Returning true stops DownloadPatchData before the remaining
        /// entries.
        /// </summary>
        private bool PreCheckFails(Application_Data ad) {
            if (AppController.Instance.CommandLineManager.HasGivenOption("precheck")) {

                au_common.MeldanixExitCode meldanixExitCode = RulesController.Instance.GetRules(ad);
                if (meldanixExitCode == au_common.MeldanixExitCode.UpdateFound) {
                    meldanixExitCode = RulesController.Instance.ApplyRules();

                    Rule_Info ri = RulesController.Instance.AnyInvalidRuleInfoData();
                    if (ri != null) {
                        RulesController.Instance.PreCheckHasFailed = true;

                        //  Early exit.  Dont display the rest of the available updates.
                        return true;
                    }
                    else {
                        RulesController.Instance.PreCheckHasFailed = false;
                    }
                }
            } // precheck

            return false;
        }

        /// <summary>
        /// Records the cache directory as the chunk file name up to its first ".", so
        /// "pkg42.part.bin" gives "pkg42". A null or empty name adds nothing. A non-empty name
        /// needs a ".", because IndexOf returns -1 otherwise and Substring throws.
        /// </summary>
        private static void BuildDirectoryDeleteExclusionList(List<string> excludeDirectories, Application_Data ad) {
            string fileSpec = ad.file_chunk.chunk_file_name;
            if (!string.IsNullOrEmpty(fileSpec)) { // Download to same cache directory as update package is stored
                Logger.Instance.Info("Building Directory Exclusion list = " + fileSpec);
                excludeDirectories.Add(fileSpec.Substring(0, fileSpec.IndexOf(".")));
            }
        }

        /// <summary>
        /// Copies the target version, the hash and the whole Application_Data onto the entry;
        /// AddSecondLine shows NextVersionBuildID and learnmore_click reads LocalAppData. A
        /// billboard location is passed on only when the patch data names one.
        /// </summary>
        private static void AssignUpdateInformation(UIBuildIDStatusData installedBuildID, Application_Data ad) {
            installedBuildID.NextVersionBuildID = ad.update_to;
            installedBuildID.Signature = ad.hash;
            installedBuildID.LocalAppData = ad;
		
			if(!String.IsNullOrEmpty(ad.url_to_billboards)) {
                BillboardController.Instance.BillboardLocation(ad.url_to_billboards);
            }
        }

        /// <summary>
        /// For each installed entry, scans every master record and copies the URL of each record
        /// with the same BuildID. With duplicate BuildIDs the last matching record wins, and an
        /// entry with no match keeps its previous Url. Cancellation is checked after each entry,
        /// not inside the inner scan.
        /// </summary>
        private void MatchInternetBuildIDWithInstalledBuildIDForPatchURL(DoWorkEventArgs e, MasterUpdateRecord internetURLRecord) {
            for (int i = 0; i < DownloadController.Instance.UIBuildManager.Count; i++) {
                UIBuildIDStatusData installedBuildID = DownloadController.Instance.UIBuildManager[i];
                foreach (Record rec in internetURLRecord.RecordList) {
                    if (rec.BuildID == installedBuildID.BuildID) {
                        installedBuildID.Url = rec.Url;
                    }
                }

                // Let the background worker cancel the execution
                if (m_thdCheckForUpdates.CancellationPending) {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Looks up the master record address under AppConstants.URL_MASTER_RECORD and returns the
        /// downloaded text; DoWork treats a null or empty result as no update.
        /// </summary>
        private string DownloadMasterRecordFromInternet() {
            string sMaster = P5IManager.Instance.Value(AppConstants.URL_MASTER_RECORD);

            string bRecord = DownloadController.Instance.DownloadSmallFiles(sMaster);

            return bRecord;
        }

        /// <summary>
        /// Applies the configured images, colors and texts over the designer defaults. The progress
        /// bar becomes a marquee, which animates without a value, with a 1 millisecond animation
        /// delay.
        /// </summary>
        private void LoadForm() {
            BackgroundImage = Image.FromFile(P5IManager.Instance.Value("body.background.image"));
            BackgroundImageLayout = ImageLayout.Stretch;

            Dock = DockStyle.Fill;

			AutoSize = true;
            
            pbLogo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
            pbLogo.BackColor = Color.Transparent;

            labelSearching.Text = P5PManager.Instance.Value("search.for.updates");
            labelSearching.BackColor = Color.Transparent;

            labelSearching.Font = LookAndFeel.font;
            labelSearching.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));

            tlpSearch.BackColor = Color.Transparent;

			tlpSearch.AutoSize = true;
			
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.MarqueeAnimationSpeed = 1;
        }

        /// <summary>
        /// Requests cancellation only while the worker runs. CancelAsync just sets
        /// CancellationPending, which DoWork notices at the next entry of the URL-matching loop, so
        /// it does not interrupt later steps already underway.
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            if (m_thdCheckForUpdates.IsBusy) {
                m_thdCheckForUpdates.CancelAsync();
            }
        }
    }
}
