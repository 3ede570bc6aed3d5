namespace appupdater.formcontrols.available {
    partial class ReportUpdatesFoundFooter {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.LinkLabel labelURL;

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // The shared UIBuildManager outlives this footer; LoadForm subscribed to it.
                appupdater.controllers.DownloadController.Instance.UIBuildManager.DownloadableItem -=
                    new appupdater.controllers.UIBuildIDManager.ListItemCount(UIBuildManager_DownloadableItem);
            }
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDownload = new System.Windows.Forms.Button();
            this.labelURL = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(513, 14);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "quit";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnDownload
            // 
            this.btnDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDownload.Location = new System.Drawing.Point(428, 14);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(75, 23);
            this.btnDownload.TabIndex = 1;
            this.btnDownload.Text = "download";
            this.btnDownload.UseVisualStyleBackColor = true;
            // 
            // labelURL
            // 
            this.labelURL.AutoSize = true;
            this.labelURL.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labelURL.Location = new System.Drawing.Point(25, 19);
            this.labelURL.Name = "labelURL";
            this.labelURL.Size = new System.Drawing.Size(43, 13);
            this.labelURL.TabIndex = 2;
            this.labelURL.TabStop = true;
            this.labelURL.Text = "clickme";
            // 
            // ReportUpdatesFoundFooter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelURL);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnCancel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ReportUpdatesFoundFooter";
            this.Size = new System.Drawing.Size(600, 50);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
