namespace appupdater.controls.generic
{
    partial class GenericHeader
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
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.title = new appupdater.uicontrols.DLabel();
            this.pbMinimizeToTray = new System.Windows.Forms.PictureBox();
            this.pbCloseApp = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbMinimizeToTray)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCloseApp)).BeginInit();
            this.SuspendLayout();
            // 
            // title
            // 
            this.title.BackColor = System.Drawing.Color.Transparent;
            this.title.Dock = System.Windows.Forms.DockStyle.Fill;
            this.title.Location = new System.Drawing.Point(0, 0);
            this.title.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.title.Name = "title";
            this.title.Padding = new System.Windows.Forms.Padding(27, 0, 0, 0);
            this.title.Size = new System.Drawing.Size(800, 62);
            this.title.TabIndex = 0;
            this.title.Text = "title";
            this.title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbMinimizeToTray
            // 
            this.pbMinimizeToTray.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.pbMinimizeToTray.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbMinimizeToTray.Location = new System.Drawing.Point(720, 0);
            this.pbMinimizeToTray.Margin = new System.Windows.Forms.Padding(0);
            this.pbMinimizeToTray.Name = "pbMinimizeToTray";
            this.pbMinimizeToTray.Size = new System.Drawing.Size(24, 17);
            this.pbMinimizeToTray.TabIndex = 1;
            this.pbMinimizeToTray.TabStop = false;
            this.pbMinimizeToTray.MouseLeave += new System.EventHandler(this.btnMinimizeToTray_MouseLeave);
            this.pbMinimizeToTray.Click += new System.EventHandler(this.btnMinimizeToTray_Click);
            this.pbMinimizeToTray.MouseEnter += new System.EventHandler(this.btnMinimizeToTray_MouseEnter);
            // 
            // pbCloseApp
            // 
            this.pbCloseApp.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.pbCloseApp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pbCloseApp.Location = new System.Drawing.Point(744, 0);
            this.pbCloseApp.Margin = new System.Windows.Forms.Padding(0);
            this.pbCloseApp.Name = "pbCloseApp";
            this.pbCloseApp.Size = new System.Drawing.Size(43, 17);
            this.pbCloseApp.TabIndex = 2;
            this.pbCloseApp.TabStop = false;
            this.pbCloseApp.MouseLeave += new System.EventHandler(this.btnCloseApp_MouseLeave);
            this.pbCloseApp.Click += new System.EventHandler(this.btnCloseApp_Click);
            this.pbCloseApp.MouseEnter += new System.EventHandler(this.btnCloseApp_MouseEnter);
            // 
            // GenericHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbCloseApp);
            this.Controls.Add(this.pbMinimizeToTray);
            this.Controls.Add(this.title);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "GenericHeader";
            this.Size = new System.Drawing.Size(800, 62);
            ((System.ComponentModel.ISupportInitialize)(this.pbMinimizeToTray)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCloseApp)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private appupdater.uicontrols.DLabel title;
        private System.Windows.Forms.PictureBox pbMinimizeToTray;
        private System.Windows.Forms.PictureBox pbCloseApp;
    }
}
