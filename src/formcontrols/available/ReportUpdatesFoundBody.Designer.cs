namespace appupdater.formcontrols.available {
    partial class ReportUpdatesFoundBody {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pbLogo;
        private System.Windows.Forms.Label labelSearching;
        private appupdater.uicontrols.DTableLayoutPanel tlpSearch;
        private System.Windows.Forms.ProgressBar progressBar;
        private appupdater.uicontrols.DPanel panel1;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.labelSearching = new System.Windows.Forms.Label();
            this.tlpSearch = new appupdater.uicontrols.DTableLayoutPanel(this.components);
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.panel1 = new appupdater.uicontrols.DPanel(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.tlpSearch.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbLogo
            // 
            this.pbLogo.Location = new System.Drawing.Point(25, 23);
            this.pbLogo.Margin = new System.Windows.Forms.Padding(0);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(65, 68);
            this.pbLogo.TabIndex = 0;
            this.pbLogo.TabStop = false;
            // 
            // labelSearching
            // 
            this.labelSearching.AutoSize = true;
            this.labelSearching.Location = new System.Drawing.Point(105, 22);
            this.labelSearching.Name = "labelSearching";
            this.labelSearching.Size = new System.Drawing.Size(39, 13);
            this.labelSearching.TabIndex = 1;
            this.labelSearching.Text = "search";
            // 
            // tlpSearch
            // 
            this.tlpSearch.ColumnCount = 1;
            this.tlpSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSearch.Controls.Add(this.progressBar, 0, 0);
            this.tlpSearch.Location = new System.Drawing.Point(0, 0);
            this.tlpSearch.Name = "tlpSearch";
            this.tlpSearch.RowCount = 1;
            this.tlpSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSearch.Size = new System.Drawing.Size(477, 30);
            this.tlpSearch.TabIndex = 2;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(3, 3);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(471, 24);
            this.progressBar.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.tlpSearch);
            this.panel1.Location = new System.Drawing.Point(108, 38);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(480, 100);
            this.panel1.TabIndex = 3;
            // 
            // ReportUpdatesFoundBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelSearching);
            this.Controls.Add(this.pbLogo);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ReportUpdatesFoundBody";
            this.Size = new System.Drawing.Size(600, 150);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.tlpSearch.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
