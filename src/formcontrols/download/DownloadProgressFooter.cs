using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using appupdater.utility;
using appupdater.Properties;
using System.Security;
using appupdater.common;
using appupdater.controllers;

namespace appupdater.formcontrols.download
{
    /// <summary>
    /// DownloadProgressFooter is the coutnerpart to DownloadProgressBody, and is the 
    /// footer in the mainform
    /// </summary>
    public class DownloadProgressFooter : UserControl
    {
        #region Members

        /// <summary>
        /// This member is needed because when the user has finished and 
        /// hit the quit button we ask are you sure? if yes we prompt
        /// right away just a small perk.
        /// </summary>
        private bool m_bPromptOnFinish=true;

        private IContainer components;
        private Button btnQuit;
        private Button btnInstall;
        private LinkLabel labelURL;
        private Button btnRetry;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadProgressFooter()
        {
            InitializeComponent();
            
            // DesignMode is not yet set in the constructor, so LicenseManager tells the designer.
            if(LicenseManager.UsageMode != LicenseUsageMode.Designtime)
                LoadForm();
        }

        #endregion
        #region Private Methods

        private void LoadForm() 
        {
            //first set the background image
            this.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("footer.background.image"));
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.Dock = DockStyle.Fill;
            this.AutoSize = true;

            //First if we are using a billboard we need different styles
           if( AppController.Instance.CommandLineManager.HasGivenOption("billboard")) {
                // This must follow the default background above, because it replaces that
                // background in billboard mode.
                this.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("footer.background.billboard.image"));
            }

           //init the quit button
           btnQuit.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("button.background.image"));
           btnQuit.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            btnQuit.Text = P5PManager.Instance.Value("button.quit");
            // Handlers are attached here rather than in InitializeComponent, so LoadForm must run
            // only once per instance or each click would fire twice.
            btnQuit.Click += new EventHandler(btnQuit_Click);
            
            //-------------------- the following code is pretty much identical to the above code
            //style the quit button
            btnQuit.BackColor = Color.Transparent;
            btnQuit.FlatAppearance.BorderSize = 0;
            btnQuit.FlatStyle = FlatStyle.Flat;
            btnQuit.BackgroundImageLayout = ImageLayout.Stretch;
            btnQuit.Cursor = Cursors.Hand;
            btnQuit.AutoSize = true;
            //--------------------

            //----------- the following code is very similar as well
            //init the install button
            btnInstall.Visible = false;
            btnInstall.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            btnInstall.Text = P5PManager.Instance.Value("button.install.updates");
            btnInstall.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("button.background.image"));
            btnInstall.Click += new EventHandler(btnInstall_Click);

            //-------------------- the following code is pretty much identical to the above code
            //style the install button
            btnInstall.BackColor = Color.Transparent;
            btnInstall.FlatAppearance.BorderSize = 0;
            btnInstall.FlatStyle = FlatStyle.Flat;
            btnInstall.BackgroundImageLayout = ImageLayout.Stretch;
            btnInstall.Cursor = Cursors.Hand;
            btnInstall.AutoSize = true;
            //--------------------

            //----------- the following code is very similar as well
            //init the retry button
            btnRetry.Visible = false;
            btnRetry.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            btnRetry.Text = P5PManager.Instance.Value("button.retry.download");
            btnRetry.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("button.background.image"));
            btnRetry.Click += new EventHandler(btnRetry_Click);

            //-------------------- the following code is pretty much identical to the above code
            //style the retry button
            btnRetry.BackColor = Color.Transparent;
            btnRetry.FlatAppearance.BorderSize = 0;
            btnRetry.FlatStyle = FlatStyle.Flat;
            btnRetry.BackgroundImageLayout = ImageLayout.Stretch;
            btnRetry.Cursor = Cursors.Hand;
            // Retry and install share the same designer location. Anchoring top-right keeps retry
            // at a fixed distance from the right edge as the footer resizes.
            btnRetry.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnRetry.AutoSize = true;
            //--------------------

            //label that looks like a link
            labelURL.Text = P5PManager.Instance.Value("footer.url.text");
            labelURL.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            labelURL.LinkColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            labelURL.BackColor = Color.Transparent;
            labelURL.Click += new EventHandler(labelURL_Click);

            //register the download completion event
            DownloadController.Instance.UIBuildManager.DownloadCompleteEvent += new UIBuildIDManager.NotifiyDownloadDelegate(UIBuildManager_DownloadCompleteEvent);

            //retry event
            DownloadController.Instance.UIBuildManager.RetryDownloadEvent += new UIBuildIDManager.NotifyRetryDownloadDelegate(UIBuildManager_RetryDownloadEvent);

            //resume event
            DownloadController.Instance.UIBuildManager.ResumeDownloadEvent += new UIBuildIDManager.NotifyDownloadResumeDelegate(UIBuildManager_ResumeDownloadEvent);
        }

        private void UIBuildManager_ResumeDownloadEvent(string buildID)
        {
            btnRetry.Visible = false;
        }

        /// <summary>
        /// Shown when a download needs retrying. It is hidden again on resume or after the user
        /// clicks retry.
        /// </summary>
        private void UIBuildManager_RetryDownloadEvent(string buildID)
        {
            btnRetry.Visible = true;
        }
        
        private void btnRetry_Click(object sender, EventArgs e)
        {
            // Re-enters the download view state to start the downloads again.
            AppController.Instance.Action(AppController.ViewStates.DownloadUpdates);
            btnRetry.Visible = false;
        }

        /// <summary>
        /// bFlag decides whether install is offered. In automated mode a true flag starts the
        /// install at once, with no click needed.
        /// </summary>
        private void UIBuildManager_DownloadCompleteEvent(bool bFlag)
        {

            btnInstall.Visible = bFlag;

            if (AppController.Instance.RunAutomated)
            {
                if (bFlag)
                    LaunchInstall();
            }
        }

        private void labelURL_Click(object sender, EventArgs e)
        {
            // Opens the footer address from the image settings with the shell's default handler.
            System.Diagnostics.Process.Start(P5IManager.Instance.Value(AppConstants.URL_FOOTER));
        }
        private void btnQuit_Click(object sender, EventArgs e)
        {
            //if we have installed then we dont prompt, we quit by default
            //otherwise we prompt the user
            if (!m_bPromptOnFinish)
            {
                Logger.Instance.Info("User has clicked the cancel button");
                AppController.Instance.KillAllDownloadThreads();
                AppController.Instance.MainForm.TrayIconVisbile = false;
                AppController.Instance.ExitApplication(0);
            }

            if (MessageBox.Show(P5PManager.Instance.Value("are.you.sure"), P5PManager.Instance.Value("button.quit"), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Logger.Instance.Info("User has clicked the cancel button");
                AppController.Instance.KillAllDownloadThreads();
                AppController.Instance.MainForm.TrayIconVisbile = false;
                AppController.Instance.ExitApplication(0);
            }
        }


        private void btnInstall_Click(object sender, EventArgs e)
        {
            LaunchInstall();
        }

        /// <summary>
        /// Launches every downloaded installer in list order and skips builds that are not yet
        /// complete. This updater's own build is held back to run last, because launching it ends
        /// this application.
        /// </summary>
        private void LaunchInstall()
        {
            // Stays null unless this updater's own build is in the list.
            UIBuildIDStatusData toSetLast=null;
            // Holds only the last launch result. It stays false when nothing was launched, for
            // example when no build reached DownloadComplete.
            bool bProcessResult = false;

            AppController.Instance.InstallCanceledByUAC = false;

            for (int i = 0; i < DownloadController.Instance.UIBuildManager.Count; i++)
            {
                // The flag is reset for each build so that one build's failed launch is not
                // reported against the next build's row.
                AppController.Instance.InstallCanceledByUAC = false;
                UIBuildIDStatusData tmp = DownloadController.Instance.UIBuildManager[i];

                //if its the updater we want to set to the bottom of the sort to we dont interrupt any other install process
                if (tmp.BuildID == Settings.Default.MyBuildID)
                {
                    Logger.Instance.Info("Appupdater update has been detected, changing sort order so it will be last to update");
                    toSetLast = tmp;
                }

                //Make sure the process has only been completed, then use the ProcessLauncherManager
                //to start the new executable the first time
                else if (tmp.State == UIBuildIDStatusData.DownloadStates.DownloadComplete) 
                {
                    this.Cursor = Cursors.WaitCursor;
                    bProcessResult = ProcessLauncherManager.LaunchProcess(tmp.LocalExePath,true,0,tmp.BuildID);
                    AppController.Instance.InstallCanceledByUAC = (!bProcessResult);
                    this.Cursor = Cursors.Default;
                    // Raise the install event only after InstallCanceledByUAC is set for this
                    // build, because each row reads that flag in its handler.
                    DownloadController.Instance.UIBuildManager.UpdateInstallCompleteEvent(tmp.BuildID);
                }
            }

            //if we have an updater update, at the bottom of the list to update
            if ((toSetLast != null) && (toSetLast.State == UIBuildIDStatusData.DownloadStates.DownloadComplete))
            {
                // The message is shown before launching because the application exits right after
                // that launch.
                MessageBox.Show(P5PManager.Instance.Value("shutdown.message"));
                bProcessResult = ProcessLauncherManager.LaunchProcess(toSetLast.LocalExePath,false,500,toSetLast.BuildID);
                AppController.Instance.InstallCanceledByUAC = (!bProcessResult);
                AppController.Instance.MainForm.TrayIconVisbile = false;
                AppController.Instance.ExitApplication(0);
            }
           
            // From here on the quit button closes without asking first.
            m_bPromptOnFinish = false;

            // Only the last launch decides the buttons. With three builds where the first fails
            // and the third succeeds, quit reads "install.finished" and install is hidden.
            if (!bProcessResult)
            {
                this.btnQuit.Text = P5PManager.Instance.Value("menu.exit");
                this.btnInstall.Visible = true;
            }
            else if (bProcessResult)
            {
                this.btnQuit.Text = P5PManager.Instance.Value("install.finished");
                this.btnInstall.Visible = false;
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnQuit = new Button();
            this.btnInstall = new Button();
            this.labelURL = new LinkLabel();
            this.btnRetry = new Button();
            this.SuspendLayout();
            // 
            // btnQuit
            // 
            this.btnQuit.Location = new Point(501, 14);
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Size = new Size(75, 23);
            this.btnQuit.TabIndex = 0;
            this.btnQuit.Text = "quit";
            this.btnQuit.UseVisualStyleBackColor = true;
            // 
            // btnInstall
            // 
            this.btnInstall.Location = new Point(412, 14);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new Size(75, 23);
            this.btnInstall.TabIndex = 1;
            this.btnInstall.Text = "install";
            this.btnInstall.UseVisualStyleBackColor = true;
            // 
            // labelURL
            // 
            this.labelURL.AutoSize = true;
            this.labelURL.LinkBehavior = LinkBehavior.HoverUnderline;
            this.labelURL.Location = new Point(25, 19);
            this.labelURL.Name = "labelURL";
            this.labelURL.Size = new Size(55, 13);
            this.labelURL.TabIndex = 2;
            this.labelURL.TabStop = true;
            this.labelURL.Text = "linkLabel1";
            // 
            // btnRetry
            // 
            this.btnRetry.Location = new Point(412, 14);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new Size(75, 23);
            this.btnRetry.TabIndex = 3;
            this.btnRetry.Text = "retry";
            this.btnRetry.UseVisualStyleBackColor = true;
            // 
            // DownloadProgressFooter
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnRetry);
            this.Controls.Add(this.labelURL);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.btnQuit);
            this.Margin = new Padding(0);
            this.Name = "DownloadProgressFooter";
            this.Size = new Size(600, 50);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
