namespace appupdater.forms
{
    partial class MessageBoxWithAction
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
            this.msg = new System.Windows.Forms.Label();
            this.btnQuit = new System.Windows.Forms.Button();
            this.linkAction = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // msg
            // 
            this.msg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.msg.Location = new System.Drawing.Point(0, 0);
            this.msg.Name = "msg";
            this.msg.Size = new System.Drawing.Size(520, 101);
            this.msg.TabIndex = 0;
            this.msg.Text = "label1";
            // 
            // btnQuit
            // 
            this.btnQuit.AutoSize = true;
            this.btnQuit.Location = new System.Drawing.Point(461, 124);
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Size = new System.Drawing.Size(75, 23);
            this.btnQuit.TabIndex = 1;
            this.btnQuit.Text = "btnOk";
            this.btnQuit.UseVisualStyleBackColor = true;
            this.btnQuit.Click += new System.EventHandler(this.button1_Click);
            // 
            // linkAction
            // 
            this.linkAction.AutoSize = true;
            this.linkAction.Location = new System.Drawing.Point(13, 124);
            this.linkAction.Name = "linkAction";
            this.linkAction.Size = new System.Drawing.Size(55, 13);
            this.linkAction.TabIndex = 2;
            this.linkAction.TabStop = true;
            this.linkAction.Text = "linkLabel1";
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.msg);
            this.panel1.Location = new System.Drawing.Point(16, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(520, 101);
            this.panel1.TabIndex = 3;
            // 
            // MessageBoxWithAction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(558, 159);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.linkAction);
            this.Controls.Add(this.btnQuit);
            this.Name = "MessageBoxWithAction";
            this.Text = "MessageBoxWithAction";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label msg;
        private System.Windows.Forms.Button btnQuit;
        private System.Windows.Forms.LinkLabel linkAction;
        private System.Windows.Forms.Panel panel1;
    }
}
