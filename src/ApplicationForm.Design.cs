#region Using Directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace appupdater
{
	/// <summary>
	/// Summary description for ApplicationForm.
	/// </summary>
	public partial class ApplicationForm : System.Windows.Forms.Form, appupdatercore.interfaces.IMainForm
	{
		/// <summary>
		/// Hosts the state panel that SetViewState swaps on each state change.
		/// </summary>
		private System.Windows.Forms.Panel Body;
		private System.Windows.Forms.Panel BillboardPanel;
		/// <summary>
		/// Created on components, so Dispose below releases it; its Interval is set only when
		/// billboards are shown.
		/// </summary>
		private System.Windows.Forms.Timer BillboardTimer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns BillboardTimer, so disposing it stops the rotation ticks.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Body = new System.Windows.Forms.Panel();
			this.BillboardPanel = new System.Windows.Forms.Panel();
			this.BillboardTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// Body
			// 
			this.Body.Location = new System.Drawing.Point(0, 50);
			this.Body.Margin = new System.Windows.Forms.Padding(0);
			this.Body.Name = "Body";
			this.Body.Size = new System.Drawing.Size(600, 150);
			this.Body.TabIndex = 1;
			// 
			// BillboardPanel
			// 
			this.BillboardPanel.Location = new System.Drawing.Point(207, 20);
			this.BillboardPanel.Margin = new System.Windows.Forms.Padding(0);
			this.BillboardPanel.Name = "BillboardPanel";
			this.BillboardPanel.Size = new System.Drawing.Size(600, 300);
			this.BillboardPanel.TabIndex = 2;
			this.BillboardPanel.Visible = false;
			// 
			// BillboardTimer
			// 
			this.BillboardTimer.Tick += new System.EventHandler(this.BillboardTimer_Tick);
			// 
			// ApplicationForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(600, 250);
			this.ControlBox = false;
			this.Controls.Add(this.Body);
			this.Controls.Add(this.BillboardPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ApplicationForm";
			this.Text = "Form1";
			this.Load += new System.EventHandler(this.ApplicationForm_Load);
			this.ResumeLayout(false);
		}
	}
}
