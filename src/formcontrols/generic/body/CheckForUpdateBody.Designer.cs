namespace appupdater.formcontrols.generic.body
{
    partial class CheckForUpdateBody
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The controls do not dispose the images LoadForm loads from files.
                BackgroundImage?.Dispose();
                tlpApplications.BackgroundImage?.Dispose();
                pbLogo.Image?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.labelPrompt = new System.Windows.Forms.Label();
            this.tlpApplications = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new appupdater.uicontrols.DPanel(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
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
            // labelPrompt
            // 
            this.labelPrompt.AutoSize = true;
            this.labelPrompt.Location = new System.Drawing.Point(109, 23);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new System.Drawing.Size(48, 13);
            this.labelPrompt.TabIndex = 1;
            this.labelPrompt.Text = "Update?";
            // 
            // tlpApplications
            // 
            this.tlpApplications.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpApplications.AutoSize = true;
            this.tlpApplications.ColumnCount = 1;
            this.tlpApplications.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 360F));
            this.tlpApplications.Location = new System.Drawing.Point(0, 0);
            this.tlpApplications.Margin = new System.Windows.Forms.Padding(0);
            this.tlpApplications.Name = "tlpApplications";
            this.tlpApplications.RowCount = 1;
            this.tlpApplications.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpApplications.Size = new System.Drawing.Size(460, 30);
            this.tlpApplications.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.tlpApplications);
            this.panel1.Location = new System.Drawing.Point(125, 39);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(460, 100);
            this.panel1.TabIndex = 3;
            // 
            // CheckForUpdateBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelPrompt);
            this.Controls.Add(this.pbLogo);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CheckForUpdateBody";
            this.Size = new System.Drawing.Size(600, 150);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pbLogo;
        private System.Windows.Forms.Label labelPrompt;
        private System.Windows.Forms.TableLayoutPanel tlpApplications;
        private appupdater.uicontrols.DPanel panel1;
    }
}
