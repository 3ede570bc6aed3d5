/*
 * Shows a prompt beside a logo, above a marquee progress bar that never switches to a measured
 * value. The prompt text comes from the constructor but is applied only in Initialize. Initialize
 * also sets a footer link and a single quit button, and loads the logo image from a configured
 * file path; Dispose later releases that image.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using appupdater.skins;
using appupdater.uicontrols;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;
using Image = System.Drawing.Image;

namespace appupdater.statepanels {
  public class GenericMarqueeStatePanel : StatePanelBase {
    private readonly string _promptText;

    /// <summary>
    /// The text is only stored here, so the label shows its designer default until Initialize runs.
    /// </summary>
    public GenericMarqueeStatePanel(string promptText) {
      InitializeComponent();
      _promptText = promptText;
    }

    public override StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin) {
      var spvo = base.Initialize(mainForm, skin);

      spvo.ShowInfo = true;
      spvo.InfoText = P5PManager.Instance.Value("footer.url.text");
      spvo.InfoLink = P5IManager.Instance.Value("url.footer");

      spvo.ShowCancel = true;
      spvo.CancelText = P5PManager.Instance.Value("button.quit");
      spvo.ShowAccept = false;

      // Image.FromFile keeps the file open for as long as the image lives, which is why Dispose
      // disposes it.
      Logo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
      Logo.BackColor = Color.Transparent;

      SetupPromptLabel(Prompt, _promptText);

      if (CustomerFileSupport.IsRTLLanguage) {
        Progress.RightToLeft = RightToLeft.Yes;
        Progress.RightToLeftLayout = true;
      }

      Progress.Style = ProgressBarStyle.Marquee;
      Progress.MarqueeAnimationSpeed = 1;
      Progress.Width = Skin.ComputeClientElementWidth(Progress.Left);
      Progress.Height = Skin.ProgressHeight;

      return spvo;
    }

    #region Windows Form Designer generated code

    private IContainer components = null;
    private DTableLayoutPanel LayoutPanel;
    private PictureBox Logo;
    private Label Prompt;
    private DProgressBar Progress;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      // The logo was loaded from file by Initialize.
      if (disposing && Logo.Image != null) {
        Logo.Image.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.LayoutPanel = new appupdater.uicontrols.DTableLayoutPanel();
      this.Logo = new System.Windows.Forms.PictureBox();
      this.Prompt = new System.Windows.Forms.Label();
      this.Progress = new appupdater.uicontrols.DProgressBar();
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
      this.LayoutPanel.Controls.Add(this.Progress, 1, 1);
      // 
      // Logo
      // 
      this.Logo.Margin = new System.Windows.Forms.Padding(25, 23, 0, 0);
      this.Logo.Name = "Logo";
      this.Logo.Size = new System.Drawing.Size(65, 68);
      this.Logo.TabIndex = 1;
      this.Logo.TabStop = false;
      // 
      // Prompt
      // 
      this.Prompt.AutoSize = true;
      this.Prompt.Margin = new System.Windows.Forms.Padding(15, 22, 2, 0);
      this.Prompt.Name = "Prompt";
      this.Prompt.Size = new System.Drawing.Size(109, 13);
      this.Prompt.TabIndex = 2;
      this.Prompt.Text = "searching for updates";
      // 
      // Progress
      // 
      this.Progress.Margin = new System.Windows.Forms.Padding(18, 15, 0, 0);
      this.Progress.Name = "Progress";
      this.Progress.Size = new System.Drawing.Size(420, 24);
      this.Progress.TabIndex = 3;
      // 
      // GenericMarqueeStatePanel
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.LayoutPanel);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "CheckForUpdatesStatePanel";
      ((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
