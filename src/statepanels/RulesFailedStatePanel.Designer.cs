namespace appupdater.statepanels
{
    partial class RulesFailedStatePanel
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox Logo;
        private System.Windows.Forms.Label Prompt;
        private appupdater.uicontrols.DPanel TableScrollingHolder;
        private appupdater.uicontrols.DTableLayoutPanel RulesTable;
        private appupdater.uicontrols.DTableLayoutPanel LayoutPanel;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Logo = new System.Windows.Forms.PictureBox();
            this.Prompt = new System.Windows.Forms.Label();
            this.TableScrollingHolder = new appupdater.uicontrols.DPanel(this.components);
            this.LayoutPanel = new appupdater.uicontrols.DTableLayoutPanel(this.components);
            this.RulesTable = new appupdater.uicontrols.DTableLayoutPanel(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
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
            this.Logo.Margin = new System.Windows.Forms.Padding(25, 23, 15, 0);
            this.Logo.Name = "Logo";
            this.Logo.Size = new System.Drawing.Size(65, 68);
            this.Logo.TabIndex = 0;
            this.Logo.TabStop = false;
            //
            // Prompt
            //
            this.Prompt.AutoSize = true;
            this.Prompt.Margin = new System.Windows.Forms.Padding(2, 22, 2, 2);
            this.Prompt.Name = "Prompt";
            this.Prompt.Size = new System.Drawing.Size(35, 13);
            this.Prompt.TabIndex = 1;
            this.Prompt.Text = "rules failed";
            //
            // TableScrollingHolder
            //
            this.TableScrollingHolder.AutoScroll = true;
            this.TableScrollingHolder.BackColor = System.Drawing.Color.Transparent;
            this.TableScrollingHolder.Controls.Add(this.RulesTable);
            this.TableScrollingHolder.Name = "panelRule";
            this.TableScrollingHolder.Size = new System.Drawing.Size(480, 100);
            this.TableScrollingHolder.TabIndex = 2;
            //
            // RulesTable
            //
            this.RulesTable.ColumnCount = 1;
            this.RulesTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.RulesTable.Location = new System.Drawing.Point(0, 0);
            this.RulesTable.Name = "RulesTable";
            this.RulesTable.RowCount = 1;
            this.RulesTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.RulesTable.Size = new System.Drawing.Size(480, 23);
            this.RulesTable.TabIndex = 0;
            //
            // RulesFailedStatePanel
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.LayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "RulesFailedStatePanel";
            this.Size = new System.Drawing.Size(600, 150);
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
            this.TableScrollingHolder.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
