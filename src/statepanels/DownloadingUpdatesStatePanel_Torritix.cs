/*
 * Shows download progress for one update at a time. Initialize sets a footer link, a cancel-only
 * button row and the four labels, starts the bar as a marquee and subscribes to the application
 * controller's DownloadStatusChanged event. Each event then fills in the application name, the
 * patch file name and a downloaded/total byte line, and switches the bar between a marquee and a
 * continuous 0–100 value. Dispose removes the subscription, so the controller's event stops
 * reaching this panel once it is torn down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using appupdater.skins;
using appupdater.uicontrols;
using appupdatercommon.utilities;
using appupdatercore.common;
using appupdatercore.controllers;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;

namespace appupdater.statepanels {
  // shows which app is updating, and which downloadable file
  public class DownloadingUpdatesStatePanel_Torritix : StatePanelBase {
    public DownloadingUpdatesStatePanel_Torritix() {
      InitializeComponent();
    }

    public override StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin) {

      StatePanelViewOptions spvo = base.Initialize(mainForm, skin);

      // Optional skin; the bold prompt font is only applied when the skin is a TorritixSkin.
      TorritixSkin torritixSkin = skin as TorritixSkin;

      spvo.ShowInfo = true;
      spvo.InfoText = P5PManager.Instance.Value("footer.url.text");
      spvo.InfoLink = P5IManager.Instance.Value("url.footer");

      spvo.ShowCancel = true;
      spvo.CancelText = P5PManager.Instance.Value("button.cancel");
      spvo.ShowAccept = false;

      // The prompt gets its localized text, while the other labels start empty until the first
      // status event fills them.
      SetupPromptLabel(ApplicationName, "");
      SetupPromptLabel(Prompt, P5PManager.Instance.Value("downloading"));
      SetupPromptLabel(PatchFilename, "");
      SetupPromptLabel(ByteStatus, "");

      if (torritixSkin != null) {
        Prompt.Font = torritixSkin.BoldUpFont;
      }

      // The filename and byte status labels share the third row, so each is capped at half the
      // panel width and wraps instead of pushing the other out.
      PatchFilename.MaximumSize = new Size(Width / 2, int.MaxValue);
      PatchFilename.AutoSize = true;

      ByteStatus.MaximumSize = new Size(Width / 2, int.MaxValue);
      ByteStatus.AutoSize = true;

      if (CustomerFileSupport.IsRTLLanguage) {
        Progress.RightToLeft = RightToLeft.Yes;
        Progress.RightToLeftLayout = true;
      }

      // The bar animates instead of showing a value until an event reports a positive percentage.
      Progress.Style = ProgressBarStyle.Marquee;
      Progress.MarqueeAnimationSpeed = 1;
      Progress.Width = Skin.ComputeClientElementWidth(Progress.Left);
      Progress.Height = Skin.ProgressHeight;

      // The handler is detached in Dispose; without that, the controller would keep calling into a
      // disposed panel.
      ApplicationController.Instance.DownloadStatusChanged += DownloadStatusChanged;

      return spvo;
    }

    /// <summary>
    /// A null status means there is no current download, so the panel falls back to the marquee
    /// with a hidden prompt and blank labels. Exceptions are logged and swallowed, so a bad status
    /// never propagates out of the controller's event.
    /// </summary>
    private void DownloadStatusChanged(DownloadStatusInfo status) {

      try {
        if (status == null) {
          Progress.Style = ProgressBarStyle.Marquee;
          Progress.MarqueeAnimationSpeed = 1;

          Prompt.Visible = false;
          ApplicationName.Text = "";
          PatchFilename.Text = "";
          ByteStatus.Text = "";

          return;
        }

        Prompt.Visible = true;

        int pc = status.PercentBytesDownloaded;

        // Zero or a negative percent keeps the marquee. A positive value is clamped to the bar's
        // range, so 130 shows as 100 and 42 shows as 42.
        if (pc <= 0) {
          Progress.Style = ProgressBarStyle.Marquee;
          Progress.MarqueeAnimationSpeed = 1;

        } else {
          Progress.Style = ProgressBarStyle.Continuous;
          Progress.Minimum = 0;
          Progress.Maximum = 100;
          Progress.Value = Math.Max(0, Math.Min(100, pc));
        }

        ApplicationName.Text = status.Build.LocalizedApplicationName;
        PatchFilename.Text = status.Build.UpdateRecord.PatchFilename;
        
        // The third field is the unclamped percent, so the text can read above 100 even when the
        // bar is already full.
        string barText = string.Format("{0} / {1} ({2}%)",
                                       FormatStringHelper.FormatKBorMB(status.TotalBytesDownloaded),
                                       FormatStringHelper.FormatKBorMB(status.TotalBytesToDownload),
                                       pc);

        ByteStatus.Text = LookAndFeelManager.GetRtlFormatted(CustomerFileSupport.IsRTLLanguage, barText);

        // The right margin equals the gap between the bar's right edge and the panel's edge, so
        // the byte text ends flush with the bar.
        ByteStatus.Margin = new Padding(2, 18, Width - Progress.Right, 2);

      } catch (Exception ex) {
        Logger.Instance.Error("DownloadingUpdatesStatePanel.DownloadStatusChanged choked: " + ex);
      }
    }

    #region Windows Form Designer generated code

    private IContainer components = null;
    private System.Windows.Forms.Label ApplicationName;
    private System.Windows.Forms.Label Prompt;
    private System.Windows.Forms.Label PatchFilename;
    private System.Windows.Forms.Label ByteStatus;
    private DProgressBar Progress;
    private DTableLayoutPanel LayoutPanel;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      if (disposing) {
        ApplicationController.Instance.DownloadStatusChanged -= DownloadStatusChanged;
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.Prompt = new System.Windows.Forms.Label();
      this.Progress = new appupdater.uicontrols.DProgressBar();
      this.ApplicationName = new System.Windows.Forms.Label();
      this.PatchFilename = new System.Windows.Forms.Label();
      this.ByteStatus = new System.Windows.Forms.Label();
      this.LayoutPanel = new appupdater.uicontrols.DTableLayoutPanel();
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
      this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
      this.LayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
      this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.LayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
      this.LayoutPanel.Controls.Add(this.ApplicationName, 0, 0);
      this.LayoutPanel.SetColumnSpan(this.ApplicationName, 2);
      this.LayoutPanel.Controls.Add(this.Prompt, 0, 1);
      this.LayoutPanel.SetColumnSpan(this.Prompt, 2);
      this.LayoutPanel.Controls.Add(this.PatchFilename, 0, 2);
      this.LayoutPanel.Controls.Add(this.ByteStatus, 1, 2);
      this.LayoutPanel.Controls.Add(this.Progress, 0, 3);
      this.LayoutPanel.SetColumnSpan(this.Progress, 2);
      // 
      // Prompt
      // 
      this.Prompt.AutoSize = true;
      this.Prompt.Margin = new System.Windows.Forms.Padding(25, 17, 2, 0);
      this.Prompt.Name = "Prompt";
      this.Prompt.Size = new System.Drawing.Size(39, 13);
      this.Prompt.TabIndex = 6;
      this.Prompt.Text = "prompt";
      // 
      // Progress
      // 
      this.Progress.Margin = new System.Windows.Forms.Padding(25, 0, 0, 0);
      this.Progress.Name = "Progress";
      this.Progress.Size = new System.Drawing.Size(474, 23);
      this.Progress.TabIndex = 3;
      // 
      // ApplicationName
      // 
      this.ApplicationName.AutoSize = true;
      this.ApplicationName.Margin = new System.Windows.Forms.Padding(25, 17, 2, 0);
      this.ApplicationName.Name = "ApplicationName";
      this.ApplicationName.Size = new System.Drawing.Size(58, 13);
      this.ApplicationName.TabIndex = 2;
      this.ApplicationName.Text = "application";
      // 
      // PatchFilename
      // 
      this.PatchFilename.AutoSize = true;
      this.PatchFilename.Margin = new System.Windows.Forms.Padding(25, 18, 2, 2);
      this.PatchFilename.Name = "PatchFilename";
      this.PatchFilename.Size = new System.Drawing.Size(76, 13);
      this.PatchFilename.TabIndex = 6;
      this.PatchFilename.Text = "patch filename";
      // 
      // ByteStatus
      // 
      this.ByteStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.ByteStatus.AutoSize = true;
      this.ByteStatus.Margin = new System.Windows.Forms.Padding(2, 18, 112, 2);
      this.ByteStatus.Name = "ByteStatus";
      this.ByteStatus.Size = new System.Drawing.Size(58, 13);
      this.ByteStatus.TabIndex = 6;
      this.ByteStatus.Text = "byte status";
      this.ByteStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // DownloadingUpdatesStatePanel_Torritix
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.LayoutPanel);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.MinimumSize = new System.Drawing.Size(0, 120);
      this.Name = "DownloadingUpdatesStatePanel_Torritix";
      this.Size = new System.Drawing.Size(602, 200);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
