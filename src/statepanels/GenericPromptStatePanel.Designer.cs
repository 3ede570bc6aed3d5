namespace appupdater.statepanels
{
	partial class GenericPromptStatePanel
	{
		private System.ComponentModel.IContainer components;
		private appupdater.uicontrols.DTableLayoutPanel TableScrollingHolder;
		private System.Windows.Forms.Label Prompt;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The background image was loaded from file by Initialize.
			if (disposing && TableScrollingHolder.BackgroundImage != null)
			{
				TableScrollingHolder.BackgroundImage.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Prompt = new System.Windows.Forms.Label();
			this.TableScrollingHolder = new appupdater.uicontrols.DTableLayoutPanel(this.components);
			this.TableScrollingHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// Prompt
			// 
			this.Prompt.AutoSize = true;
			this.Prompt.Margin = new System.Windows.Forms.Padding(20, 27, 2, 2);
			this.Prompt.Name = "Prompt";
			this.Prompt.Size = new System.Drawing.Size(77, 13);
			this.Prompt.TabIndex = 0;
			this.Prompt.Text = "confirm update";
			// 
			// TableScrollingHolder
			// 
			this.TableScrollingHolder.AutoScroll = true;
			this.TableScrollingHolder.BackColor = System.Drawing.Color.Transparent;
			this.TableScrollingHolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.TableScrollingHolder.Controls.Add(this.Prompt);
			this.TableScrollingHolder.Location = new System.Drawing.Point(0, 0);
			this.TableScrollingHolder.Name = "TableScrollingHolder";
			this.TableScrollingHolder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.TableScrollingHolder.Size = new System.Drawing.Size(480, 100);
			this.TableScrollingHolder.TabIndex = 1;
			// 
			// GenericPromptStatePanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.TableScrollingHolder);
			this.Name = "GenericPromptStatePanel";
			this.TableScrollingHolder.ResumeLayout(false);
			this.TableScrollingHolder.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
