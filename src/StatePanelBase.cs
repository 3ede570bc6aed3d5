using System;
using System.Drawing;
using System.Windows.Forms;
using appupdatercommon.utilities;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;

namespace appupdater
{
	/// <summary>
	/// Base control for the state panels.
	/// </summary>
	public class StatePanelBase : UserControl, IStatePanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public StatePanelBase()
		{
			/* This call is required by the Windows.Forms Designer. */
			InitializeComponent();

			// Without this style, setting BackColor to Transparent in Initialize throws.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}

		protected IMainForm		MainForm		{ get; private set; }
		protected ISkin			Skin			{ get; private set; }
		
		/// <summary>
		/// Overrides must call this first; MainForm and Skin are null until then and
		/// SetupPromptLabel needs Skin.
		/// </summary>
		public virtual StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin)
		{
			MainForm						= mainForm;
			Skin							= skin;

			BackColor						= Color.Transparent;
			Dock							= DockStyle.None;
			AutoSize						= false;
			Width							= skin.ChromeWidth;

			return new StatePanelViewOptions();
		}

		protected void SetupPromptLabel(Label prompt, string text)
		{
			SetupPromptLabel(prompt, text, null);
		}

		protected void SetupPromptLabel(Label prompt, string text, Size? maxSize)
		{
			prompt.AutoSize					= true;
			prompt.Text						= text;
			prompt.BackColor				= Color.Transparent;
			prompt.Font						= Skin.PromptFont;
			prompt.ForeColor				= LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label"));
			// Without maxSize the label wraps at the client width left of its Left, with unlimited
			// height, so set Left before calling.
			prompt.MaximumSize				= maxSize.HasValue ? maxSize.Value : new Size(Skin.ComputeClientElementWidth(prompt.Left), Int32.MaxValue);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.SuspendLayout();
			// 
			// StatePanelBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "StatePanelBase";
			this.Size = new System.Drawing.Size(600, 150);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
