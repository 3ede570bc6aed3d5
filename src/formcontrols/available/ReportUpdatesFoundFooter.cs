/*
 * Builds the footer with a link, a quit button and a download button that stays hidden until the
 * shared UIBuildManager raises DownloadableItem. LoadForm subscribes
 * UIBuildManager_DownloadableItem to that event, and the designer-side Dispose removes it again.
 * The handler either switches to the precheck failure view or shows the download button; in
 * automated runs it moves straight to downloading, which the button also does after dropping
 * invalid builds.
 */
using appupdater.common;
using appupdater.controllers;
using appupdater.forms;
using appupdater.utility;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace appupdater.formcontrols.available {
    public partial class ReportUpdatesFoundFooter : UserControl {
        public ReportUpdatesFoundFooter() {
            InitializeComponent();
            LoadForm();
        }

        private void LoadForm() {
            BackgroundImage = Image.FromFile(P5IManager.Instance.Value("footer.background.image"));
            BackgroundImageLayout = ImageLayout.Stretch;
            Dock = DockStyle.Fill;
            AutoSize = true;

            labelURL.Text = P5PManager.Instance.Value("footer.url.text");
            labelURL.BackColor = Color.Transparent;
            labelURL.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            labelURL.LinkColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            labelURL.Click += new EventHandler(labelURL_Click);

            btnCancel.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("button.background.image"));
            btnCancel.Text = P5PManager.Instance.Value("button.quit");
            btnCancel.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            btnCancel.Click += new EventHandler(btnCancel_Click);
            btnCancel.AutoSize = true;
            btnCancel.BackColor = Color.Transparent;
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.BackgroundImageLayout = ImageLayout.Stretch;
            btnCancel.Cursor = Cursors.Hand;


            btnDownload.Click += new EventHandler(btnDownload_Click);
            btnDownload.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("button.background.image"));
            btnDownload.Text = P5PManager.Instance.Value("button.download.updates");
            btnDownload.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            // Hidden at first; only UIBuildManager_DownloadableItem changes its visibility.
            btnDownload.Visible = false;
            btnDownload.AutoSize = true;
            btnDownload.BackColor = Color.Transparent;
            btnDownload.FlatAppearance.BorderSize = 0;
            btnDownload.FlatStyle = FlatStyle.Flat;
            btnDownload.BackgroundImageLayout = ImageLayout.Stretch;
            btnDownload.Cursor = Cursors.Hand;

            DownloadController.Instance.UIBuildManager.DownloadableItem += 
                new appupdater.controllers.UIBuildIDManager.ListItemCount(UIBuildManager_DownloadableItem);
        }

        /// <summary>
        /// Opens the configured footer address through the shell.
        /// </summary>
        private void labelURL_Click(object sender, EventArgs e) {
            Process.Start(P5IManager.Instance.Value(AppConstants.URL_FOOTER));
        }

        /// <summary>
        /// With count 3 and a failed precheck, the failure view is shown and the button is left as
        /// it was. With count 0 the precheck flag is ignored and the button is shown. A negative
        /// count hides the button and starts nothing, even in an automated run.
        /// </summary>
        private void UIBuildManager_DownloadableItem(long count) {
            if(count > 0 && RulesController.Instance.PreCheckHasFailed){
                AppController.Instance.Action(AppController.ViewStates.PreCheckFailure);
                return;
			}
            btnDownload.Visible = (count >= 0);

            // Kick off the new process, there is no interaction with the GUI.
            if (AppController.Instance.RunAutomated && (count >= 0)) {
                AppController.Instance.Action(AppController.ViewStates.DownloadUpdates);
            }
        }

        /// <summary>
        /// The tray icon is hidden before exiting, and quitting here counts as SUCCESS.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) {
            Logger.Instance.Info("User has clicked the cancel button");
            AppController.Instance.MainForm.TrayIconVisbile = false;
            AppController.Instance.ExitApplication((int)ExitCode.SUCCESS);
        }

        /// <summary>
        /// Invalid builds are pruned from the shared manager before switching to the download view.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e) {
            DownloadController.Instance.UIBuildManager.Optimization_RemoveInvalidBuildsForDownloads();
            AppController.Instance.Action(AppController.ViewStates.DownloadUpdates);
        }
    }
}
