namespace appupdater.formcontrols.PreCheck
{
    partial class RuleRowControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RuleRowControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "RuleRowControl";
            this.Size = new System.Drawing.Size(480, 50);
            this.ResumeLayout(false);
        }
    }
}
