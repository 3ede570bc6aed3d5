using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using appupdater.uicontrols;
using appupdater.utility;
using appupdater.common;
using appupdater.controllers;
using appupdater.interfaces;

namespace appupdater.formcontrols.download
{
    /// <summary>
    /// The is the UI for one download. It creates its own UI once its instaniated
    /// </summary>
    public class DownloadRowControl : UserControl,IRowControl
    {
        #region Members

        /// <summary>
        /// Member needed to download each UIBuild asynchronously
        /// </summary>
        private ChunkFileManager m_ChunkManager;

        //the rest of these are obvious
        private int m_percentComplete;
        private Image m_appImage;
        private ProgressBar m_bar;
        private Label m_status;
        private IContainer components;
        private string m_formatString="";
        private string m_localizedAppName="";
        private string m_buildID="";
        
        #endregion

        #region Constructors
        
        public DownloadRowControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="formatString"></param>
        /// <param name="percentComplete"></param>
        /// <param name="localAppName"></param>
        /// <param name="appImage"></param>
        /// <param name="buildID"></param>
        /// <param name="uid"></param>
        public DownloadRowControl(
            string formatString,
            int percentComplete,
            string localAppName,
            Image appImage,
            string buildID,
            UIBuildIDStatusData uid)
            : this()
        {
            m_formatString = formatString;
            m_percentComplete = percentComplete;
            m_localizedAppName = localAppName;
            m_appImage = appImage;
            m_buildID = buildID;
            // Each row owns one ChunkFileManager. It is also stored on its status data, so code
            // holding that data reaches the same downloader.
            m_ChunkManager = new ChunkFileManager(uid);
            
            //keep a pointer to the chunkfilemanager
            uid.LocalChunkFileManager = m_ChunkManager;

            //add our hooks if needed
            if (!this.DesignMode)
                LoadControl();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the row in code as an outer three-row table: icon and name first, then status
        /// text in a fixed 32 pixel row, then the progress bar.
        /// </summary>
        private void LoadControl()
        {
            //let the form hold the background / images
            this.BackColor = Color.Transparent;
            this.Padding = new Padding(0);

            //create the rows and columns with which to layout the controls
            DTableLayoutPanel tp = new DTableLayoutPanel();
            tp.Dock = DockStyle.Fill;
            tp.BackColor = Color.Transparent;
            
            // The inner table puts the icon in column 0 and the name in column 1.
            DTableLayoutPanel tpi = new DTableLayoutPanel();
            tpi.Dock = DockStyle.Fill;
            tpi.BackColor = Color.Transparent;
            tpi.AutoSize = true;
            tpi.Padding = new Padding(0);

            //image picture box control
            PictureBox pb = new PictureBox();

            //if we have the image use it
            if (m_appImage != null)
            {
                // Only set when an image exists. Otherwise the picture box stays empty at its
                // default size.
                pb.Image = m_appImage;
                pb.Dock = DockStyle.Fill;
                pb.Size = new Size(m_appImage.Size.Width, m_appImage.Size.Height);
            }

            //app name label
            Label lb = new Label();
            lb.Text = m_localizedAppName;
            lb.Font = LookAndFeel.font;
            lb.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));
            lb.AutoSize = true;
            lb.Margin = new Padding(0, 5, 0, 0);

            //add our first row to the loyout
            tpi.Controls.Add(pb, 0, 0);
            tpi.Controls.Add(lb, 1, 0);

            //set the status labl
            m_status = new Label();
            m_status.Text = m_formatString;
            m_status.Font = LookAndFeel.font;
            m_status.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));
            // AutoSize off with Dock Fill keeps the label at the row's fixed height, so long
            // status text does not resize the row.
            m_status.AutoSize = false;
            m_status.Dock = DockStyle.Fill;
            m_status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_status.Padding = new Padding(0, 0, 0, 2);
            
            //set the progress bar
            m_bar = new ProgressBar();
            // Anchored instead of docked so the bar stretches in width while keeping the 14 pixel
            // height set below.
            m_bar.Dock = DockStyle.None;
            m_bar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            //using continuous for the simple fact that if we dont
            //say task count it doesnt update while using marquee.
            m_bar.Style = ProgressBarStyle.Continuous;
            m_bar.Margin = new Padding(5, 2, 5, 0);
            m_bar.Size = new Size(m_bar.Size.Width, 14);

            //add rows/distribute/inflate the layout
            tp.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tp.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tp.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            
            tp.Controls.Add(tpi, 0, 0);
            tp.Controls.Add(m_status, 0, 1);
            tp.Controls.Add(m_bar, 0, 2);

            //add the whole layout to our control
            this.Controls.Add(tp);

            //we now add our hooks

            //register our ChunkFile event handler
            m_ChunkManager.TotalDownloadProgressEvent += new ChunkFileManager.TotalDownloadProgress(dlf_DownloadProgressEvent);

            //register for the install event
            DownloadController.Instance.UIBuildManager.InstallCompleteEvent += new UIBuildIDManager.NotifiyInstallDelegate(UIBuildManager_InstallCompleteEvent);

            //register for retry download event
            DownloadController.Instance.UIBuildManager.RetryDownloadEvent += new UIBuildIDManager.NotifyRetryDownloadDelegate(UIBuildManager_RetryDownloadEvent);

        }

        /// <summary>
        /// buildID is not checked, so every row shows the disconnect message whenever any build
        /// needs a retry.
        /// </summary>
        private void UIBuildManager_RetryDownloadEvent(string buildID)
        {
            UpdateStatus = P5PManager.Instance.Value("internet.disconnect");
        }

        private void UIBuildManager_InstallCompleteEvent(string buildID)
        {
            // Every row hears the event; only the row of the build that was launched takes it.
            if (buildID != m_buildID)
                return;

            // Reads the shared flag that the footer sets just before raising this event for this
            // build.
            if (AppController.Instance.InstallCanceledByUAC)
            {
                UpdateStatus = P5PManager.Instance.Value("software.install.cancel");
            }
            else
            {
                UpdateStatus = P5PManager.Instance.Value("install.complete");
            }
        }

        /// <summary>
        /// This kicks off the async download. It takes the remoteExeURL
        /// </summary>
        /// <param name="remoteExeURL"></param>
        /// <param name="fileName"></param>
        /// <param name="signature"></param>
        public void DownloadFileAsync(string remoteExeURL,string fileName,string signature)
        {
            //have the chunk manager start to download the file
            //and have it save it when its completed
            m_ChunkManager.DownloadFileAsync(remoteExeURL,fileName,signature);
                
        }

        /// <summary>
        /// Function that cancels all outstanding requests/asynchronous download.
        /// </summary>
        public void CancelFileAsync()
        {
            // true tells the chunk manager that the cancel happens because the application is
            // exiting.
            bool exitingApp = true;

            //the "true" is for us to exit
            m_ChunkManager.CancelDownloadFileAsync(exitingApp);
        }
        #endregion
        #region Event Handlers
        private void dlf_DownloadProgressEvent(DownloadProgressData data)
        {
            
            if (data.Finished)
            {
                // A finished event only shows completion if all files verify. Otherwise the last
                // progress text stays in place.
                if (m_ChunkManager.VerifyAllFilesDownloaded())
                {
                    UpdateStatus = P5PManager.Instance.Value("download.complete");
                }
            }
            else if (data.Canceled)
            {
                //dont break out with allot of dialogs just let the
                // user know theres been a problem
                UpdateStatus = P5PManager.Instance.Value("internet.connectivity.issues");
                return;
            }
            else
            {
                // For percentageComplete 42 the label reads formattedProgressString followed by "
                // (42%)".
                UpdateStatus = data.formattedProgressString + " (" + data.percentageComplete + "%)";
                UpdateProgressBar = data.percentageComplete;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Used to update the progress bar as gets called from the event handler
        /// </summary>
        public int UpdateProgressBar
        {
            set
            {
                // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum to Maximum
                // (0 to 100 by default), so value must stay in that range.
                m_bar.Value = value;
            }
        }

        /// <summary>
        /// Updates the status label
        /// </summary>
        public string UpdateStatus
        {
            set
            {
                // Write-only, so the label text is the only place the status is kept.
                m_status.Text = value;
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
            this.SuspendLayout();
            // 
            // DownloadRowControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "DownloadRowControl";
            this.Size = new Size(414, 79);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
