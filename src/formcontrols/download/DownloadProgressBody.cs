using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using appupdater.common;
using appupdater.controllers;
using appupdater.uicontrols;
using appupdater.utility;

namespace appupdater.formcontrols.download
{
    /// <summary>
    /// DownloadProgressBody contains all the DownloadRowControls. 
    /// It is contained by MainForm, DownloadProgressFooter is the opposite control
    /// to this control.
    /// </summary>
    public class DownloadProgressBody : UserControl
    {
        #region Members

        private DownloadRowControl drc;

        private IContainer components;
        private PictureBox pbLogo;
        private DTableLayoutPanel tlpDownloadControlHolder;
        private DPanel panel1;
        private TableLayoutPanel tableLayoutPanel1;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadProgressBody()
        {
            InitializeComponent();
            LoadForm();
        }

        #endregion

        #region Public / Private Methods

        /// <summary>
        /// Loads this form dynamically set what is shown in the UI.
        /// </summary>
        private void LoadForm()
        {
            this.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("body.background.image"));
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.Dock = DockStyle.Fill;
            this.AutoSize = true;

            //if we have billboards then load the DBrowser in the 
            //body control
            InitializeBillboards();

            //logo
            pbLogo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
            pbLogo.BackColor = Color.Transparent;

            //panel
            panel1.AutoScroll = true;

            //download controls layout manager needs to exist
            tlpDownloadControlHolder.RowStyles.Clear();
            tlpDownloadControlHolder.ColumnStyles.Clear();
            tlpDownloadControlHolder.Controls.Clear();
            tlpDownloadControlHolder.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("table.background.image"));
            tlpDownloadControlHolder.BackgroundImageLayout = ImageLayout.Stretch;
            tlpDownloadControlHolder.AutoSize = true;
            tlpDownloadControlHolder.Padding = new Padding(2);
            tlpDownloadControlHolder.BackColor = Color.Transparent;
            tlpDownloadControlHolder.Controls.Clear();

            if(DownloadController.Instance.UIBuildManager.Count>0)
                AppController.Instance.MainForm.StartDownloadAnimation();

            //dynamic load DownloadRowControls and add them to the Layout manager
            for (int i = 0; i < DownloadController.Instance.UIBuildManager.Count; i++)
            {
                UIBuildIDStatusData tmp = DownloadController.Instance.UIBuildManager[i];
                drc = new DownloadRowControl(
                    P5PManager.Instance.Value("Download.Now"),
                    0,
                    tmp.LocalizedAppName,
                    tmp.AppImage, 
                    tmp.BuildID,
                    tmp);
                drc.Dock = DockStyle.Fill;

                //this allows the control size to grow with the drc's
                tlpDownloadControlHolder.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                //add to layout manager
                tlpDownloadControlHolder.Controls.Add(drc);

                drc.DownloadFileAsync(tmp.RemoteExeURL, tmp.ExtractFileNameFromURL, tmp.Signature);
            }
        }

        /// <summary>
        /// Initialize the billboards
        /// </summary>
        private void InitializeBillboards()
        {
            if (AppController.Instance.CommandLineManager.HasGivenOption("billboard"))
            {
                DBrowser b = new DBrowser();
                b.Anchor = AnchorStyles.None;
                tableLayoutPanel1.Controls.Add(b, 0, 1);

                //The billboard browser dynamic styling, important to set correctly
                //do not edit this code
                tableLayoutPanel1.SetColumnSpan(b, 2);
                b.Margin = new Padding(0, 0, 0, 35);

                //actually initialize/load the page
                b.Init(BillboardController.Instance.DefaultPath);

                //change background image
                this.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("body.background.billboard.image"));
            }
        }

        /// <summary>
        /// Returns the DownloadControlHolder containing all DownloadRowControls.
        /// </summary>
        /// <returns></returns>
        public DTableLayoutPanel DownloadControlHolder()
        {
            return tlpDownloadControlHolder;
        }
        #endregion

        #region Event Handlers

        private void dlf_DownloadProgressEvent(DownloadProgressData data)
        {

            if (data.Finished)
            {
                drc.UpdateStatus = P5PManager.Instance.Value("download.complete");
            }
            else if (data.Canceled)
            {
                //just dont update, possibly should change the status
                //telling the user the download has been interrupted
                return;
            }
            else
            {
                drc.UpdateStatus = data.formattedProgressString + " (" + data.percentageComplete + "%)";
                drc.UpdateProgressBar = data.percentageComplete;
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
            this.components = new Container();
            this.pbLogo = new PictureBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new DPanel(this.components);
            this.tlpDownloadControlHolder = new DTableLayoutPanel(this.components);
            ((ISupportInitialize)(this.pbLogo)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbLogo
            // 
            this.pbLogo.Location = new Point(10, 10);
            this.pbLogo.Margin = new Padding(10, 10, 0, 0);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new Size(65, 68);
            this.pbLogo.TabIndex = 0;
            this.pbLogo.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.BackColor = Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 527F));
            this.tableLayoutPanel1.Controls.Add(this.pbLogo, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(602, 200);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.tlpDownloadControlHolder);
            this.panel1.Location = new Point(105, 10);
            this.panel1.Margin = new Padding(30, 10, 3, 3);
            this.panel1.MinimumSize = new Size(0, 120);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(466, 120);
            this.panel1.TabIndex = 2;
            // 
            // tlpDownloadControlHolder
            // 
            this.tlpDownloadControlHolder.ColumnCount = 1;
            this.tlpDownloadControlHolder.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpDownloadControlHolder.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tlpDownloadControlHolder.Location = new Point(0, 0);
            this.tlpDownloadControlHolder.Margin = new Padding(0);
            this.tlpDownloadControlHolder.Name = "tlpDownloadControlHolder";
            this.tlpDownloadControlHolder.RowCount = 1;
            this.tlpDownloadControlHolder.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpDownloadControlHolder.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.tlpDownloadControlHolder.Size = new Size(456, 24);
            this.tlpDownloadControlHolder.TabIndex = 1;
            // 
            // DownloadProgressBody
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new Padding(0);
            this.MinimumSize = new Size(0, 120);
            this.Name = "DownloadProgressBody";
            this.Size = new Size(602, 200);
            ((ISupportInitialize)(this.pbLogo)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
