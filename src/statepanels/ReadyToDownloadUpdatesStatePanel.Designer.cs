namespace appupdater.statepanels
{
    partial class ReadyToDownloadUpdatesStatePanel
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox Logo;
        private System.Windows.Forms.Label Prompt;
        private appupdater.uicontrols.DTableLayoutPanel SearchTable;
        private appupdater.uicontrols.DPanel TableScrollingHolder;
        private appupdater.uicontrols.DTableLayoutPanel LayoutPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The logo and the background image were loaded from file by Initialize.
            if (disposing)
            {
                if (this.Logo.Image != null)
                    this.Logo.Image.Dispose();
                if (this.TableScrollingHolder.BackgroundImage != null)
                    this.TableScrollingHolder.BackgroundImage.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.LayoutPanel = new appupdater.uicontrols.DTableLayoutPanel();
            this.components = new System.ComponentModel.Container();
            this.Logo = new System.Windows.Forms.PictureBox();
            this.Prompt = new System.Windows.Forms.Label();
            this.SearchTable = new appupdater.uicontrols.DTableLayoutPanel(this.components);
            this.TableScrollingHolder = new appupdater.uicontrols.DPanel(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
            this.SearchTable.SuspendLayout();
            this.TableScrollingHolder.SuspendLayout();
            this.SuspendLayout();
            //
            // LayoutPanel
            //
            this.LayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LayoutPanel.Name = "LayoutPanel";
            this.LayoutPanel.TabIndex = 0;
            this.LayoutPanel.TabStop = false;
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.LayoutPanel.Controls.Add(this.Logo, 0, 0);
            this.LayoutPanel.SetRowSpan(this.Logo, 2);
            this.LayoutPanel.Controls.Add(this.Prompt, 1, 0);
            this.LayoutPanel.Controls.Add(this.TableScrollingHolder, 1, 1);
            //
            // Logo
            //
            this.Logo.Margin = new System.Windows.Forms.Padding(25, 30, 15, 0);
            this.Logo.Name = "Logo";
            this.Logo.Size = new System.Drawing.Size(65, 68);
            this.Logo.TabIndex = 0;
            this.Logo.TabStop = false;
            //
            // Prompt
            //
            this.Prompt.Margin = new System.Windows.Forms.Padding(2, 22, 2, 2);
            this.Prompt.AutoSize = true;
            this.Prompt.Name = "Prompt";
            this.Prompt.Size = new System.Drawing.Size(39, 13);
            this.Prompt.TabIndex = 1;
            this.Prompt.Text = "found updates";
            //
            // SearchTable
            //
            this.SearchTable.ColumnCount = 1;
            this.SearchTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SearchTable.Location = new System.Drawing.Point(0, 0);
            this.SearchTable.Name = "SearchTable";
            this.SearchTable.RowCount = 1;
            this.SearchTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SearchTable.Size = new System.Drawing.Size(477, 30);
            this.SearchTable.TabIndex = 2;
            //
            // TableScrollingHolder
            //
            this.TableScrollingHolder.AutoScroll = true;
            this.TableScrollingHolder.BackColor = System.Drawing.Color.Transparent;
            this.TableScrollingHolder.Controls.Add(this.SearchTable);
            this.TableScrollingHolder.Name = "TableScrollingHolder";
            this.TableScrollingHolder.Size = new System.Drawing.Size(480, 100);
            this.TableScrollingHolder.TabIndex = 3;
            //
            // ReadyToDownloadUpdatesStatePanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.LayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ReadyToDownloadUpdatesStatePanel";
            this.Size = new System.Drawing.Size(600, 150);
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
            this.SearchTable.ResumeLayout(false);
            this.TableScrollingHolder.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
