namespace appupdater.controls.generic
{
	partial class CheckForUpdateFooter
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.labelURL = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.AutoSize = true;
			this.btnCancel.Location = new System.Drawing.Point(513, 14);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.AutoSize = true;
			this.btnOk.Location = new System.Drawing.Point(428, 14);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "ok";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// labelURL
			// 
			this.labelURL.AutoSize = true;
			this.labelURL.BackColor = System.Drawing.Color.Transparent;
			this.labelURL.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.labelURL.Location = new System.Drawing.Point(25, 19);
			this.labelURL.Name = "labelURL";
			this.labelURL.Size = new System.Drawing.Size(44, 13);
			this.labelURL.TabIndex = 4;
			this.labelURL.TabStop = true;
			this.labelURL.Text = "clickMe";
			// 
			// CheckForUpdateFooter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelURL);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "CheckForUpdateFooter";
			this.Size = new System.Drawing.Size(600, 50);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.LinkLabel labelURL;
	}
}
