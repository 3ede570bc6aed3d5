namespace appupdater.statepanels
{
	partial class SelectApplicationsToUpdateStatePanel
	{
		private System.ComponentModel.IContainer components;
		private appupdater.uicontrols.DTableLayoutPanel LayoutPanel;
		private appupdater.uicontrols.DPanel TableScrollingHolder;
		private appupdater.uicontrols.DTableLayoutPanel ApplicationsTable;
		private System.Windows.Forms.Label Prompt;
		private System.Windows.Forms.PictureBox Logo;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The logo and the background image were loaded from file by Initialize.
			if (disposing)
			{
				if (Logo.Image != null)
					Logo.Image.Dispose();
				if (ApplicationsTable.BackgroundImage != null)
					ApplicationsTable.BackgroundImage.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.LayoutPanel = new appupdater.uicontrols.DTableLayoutPanel(this.components);
			this.TableScrollingHolder = new appupdater.uicontrols.DPanel(this.components);
			this.ApplicationsTable = new appupdater.uicontrols.DTableLayoutPanel();
			this.Prompt = new System.Windows.Forms.Label();
			this.Logo = new System.Windows.Forms.PictureBox();
			this.TableScrollingHolder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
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
			// TableScrollingHolder
			// 
			this.TableScrollingHolder.Margin = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this.TableScrollingHolder.AutoScroll = true;
			this.TableScrollingHolder.BackColor = System.Drawing.Color.Transparent;
			this.TableScrollingHolder.Controls.Add(this.ApplicationsTable);
			this.TableScrollingHolder.Name = "TableScrollingHolder";
			this.TableScrollingHolder.Size = new System.Drawing.Size(420, 100);
			this.TableScrollingHolder.TabIndex = 6;
			// 
			// ApplicationsTable
			// 
			this.ApplicationsTable.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ApplicationsTable.AutoSize = true;
			this.ApplicationsTable.ColumnCount = 1;
			this.ApplicationsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 360F));
			this.ApplicationsTable.Location = new System.Drawing.Point(0, 0);
			this.ApplicationsTable.Margin = new System.Windows.Forms.Padding(0);
			this.ApplicationsTable.Name = "ApplicationsTable";
			this.ApplicationsTable.RowCount = 1;
			this.ApplicationsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.ApplicationsTable.Size = new System.Drawing.Size(420, 30);
			this.ApplicationsTable.TabIndex = 2;
			// 
			// Prompt
			// 
			this.Prompt.Margin = new System.Windows.Forms.Padding(2, 17, 2, 2);
			this.Prompt.AutoSize = true;
			this.Prompt.Name = "Prompt";
			this.Prompt.Size = new System.Drawing.Size(48, 13);
			this.Prompt.TabIndex = 5;
			this.Prompt.Text = "Update?";
			// 
			// Logo
			// 
			this.Logo.Margin = new System.Windows.Forms.Padding(20, 17, 19, 0);
			this.Logo.Name = "Logo";
			this.Logo.Size = new System.Drawing.Size(65, 68);
			this.Logo.TabIndex = 4;
			this.Logo.TabStop = false;
			// 
			// SelectApplicationsToUpdateStatePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.LayoutPanel);
			this.Name = "SelectApplicationsToUpdateStatePanel";
			this.TableScrollingHolder.ResumeLayout(false);
			this.TableScrollingHolder.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
