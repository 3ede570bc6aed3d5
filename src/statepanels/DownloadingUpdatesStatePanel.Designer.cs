namespace appupdater.statepanels
{
	partial class DownloadingUpdatesStatePanel
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox Logo;
		private System.Windows.Forms.Label ApplicationName;
		private appupdater.uicontrols.DProgressBar Progress;
		private System.Windows.Forms.PictureBox BuildLogo;
		private System.Windows.Forms.Panel DisplayPanel;
		private System.Windows.Forms.Label Prompt;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Initialize subscribes to the controller's event and loads the logo and background.
			if (disposing)
			{
				appupdatercore.controllers.ApplicationController.Instance.DownloadStatusChanged -= DownloadStatusChanged;
				if (Logo.Image != null)
					Logo.Image.Dispose();
				if (DisplayPanel.BackgroundImage != null)
					DisplayPanel.BackgroundImage.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.Logo = new System.Windows.Forms.PictureBox();
			this.ApplicationName = new System.Windows.Forms.Label();
			this.Progress = new appupdater.uicontrols.DProgressBar();
			this.BuildLogo = new System.Windows.Forms.PictureBox();
			this.DisplayPanel = new System.Windows.Forms.Panel();
			this.Prompt = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BuildLogo)).BeginInit();
			this.DisplayPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Logo
			// 
			this.Logo.Location = new System.Drawing.Point(10, 10);
			this.Logo.Margin = new System.Windows.Forms.Padding(10, 10, 0, 0);
			this.Logo.Name = "Logo";
			this.Logo.Size = new System.Drawing.Size(65, 68);
			this.Logo.TabIndex = 0;
			this.Logo.TabStop = false;
			// 
			// ApplicationName
			// 
			this.ApplicationName.AutoSize = true;
			this.ApplicationName.Location = new System.Drawing.Point(39, 13);
			this.ApplicationName.Name = "ApplicationName";
			this.ApplicationName.Size = new System.Drawing.Size(58, 13);
			this.ApplicationName.TabIndex = 2;
			this.ApplicationName.Text = "application";
			// 
			// Progress
			// 
			this.Progress.Location = new System.Drawing.Point(10, 64);
			this.Progress.Name = "Progress";
			this.Progress.Size = new System.Drawing.Size(445, 23);
			this.Progress.TabIndex = 3;
			// 
			// BuildLogo
			// 
			this.BuildLogo.Location = new System.Drawing.Point(10, 10);
			this.BuildLogo.Margin = new System.Windows.Forms.Padding(10, 10, 0, 0);
			this.BuildLogo.Name = "BuildLogo";
			this.BuildLogo.Size = new System.Drawing.Size(16, 16);
			this.BuildLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.BuildLogo.TabIndex = 5;
			this.BuildLogo.TabStop = false;
			// 
			// DisplayPanel
			// 
			this.DisplayPanel.Controls.Add(this.Prompt);
			this.DisplayPanel.Controls.Add(this.BuildLogo);
			this.DisplayPanel.Controls.Add(this.Progress);
			this.DisplayPanel.Controls.Add(this.ApplicationName);
			this.DisplayPanel.Location = new System.Drawing.Point(97, 10);
			this.DisplayPanel.Name = "DisplayPanel";
			this.DisplayPanel.Size = new System.Drawing.Size(471, 100);
			this.DisplayPanel.TabIndex = 6;
			// 
			// Prompt
			// 
			this.Prompt.AutoSize = true;
			this.Prompt.Location = new System.Drawing.Point(10, 43);
			this.Prompt.Name = "Prompt";
			this.Prompt.Size = new System.Drawing.Size(39, 13);
			this.Prompt.TabIndex = 6;
			this.Prompt.Text = "prompt";
			// 
			// DownloadingUpdatesStatePanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.DisplayPanel);
			this.Controls.Add(this.Logo);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.MinimumSize = new System.Drawing.Size(0, 120);
			this.Name = "DownloadingUpdatesStatePanel";
			this.Size = new System.Drawing.Size(602, 200);
			((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BuildLogo)).EndInit();
			this.DisplayPanel.ResumeLayout(false);
			this.DisplayPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
