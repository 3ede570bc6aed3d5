/*
 * Tells the user which prerequisites are missing and offers update and quit buttons. Initialize
 * reads the controller's dependency failure codes and builds one localized message from them. It
 * shows that message in a width-limited label inside a fixed-height scrolling table, which may
 * carry a configured background image that Dispose releases.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using appupdater.uicontrols;
using appupdatercore.controllers;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;

namespace appupdater.statepanels {
  public class WindowsUpdateStatePanel : StatePanelBase {
    public WindowsUpdateStatePanel() {
      InitializeComponent();
    }

    public override StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin) {

      StatePanelViewOptions spvo = base.Initialize(mainForm, skin);

      appupdaterrules8.MeldanixExitCode[] failures = ApplicationController.Instance.DependencyFailures;

      StringBuilder sb = new StringBuilder();
      sb.Append(P5PManager.Instance.Value("dependency.failure.notice"));
      sb.Append("\n");

      // Each recognized code adds its own line, and any other code adds nothing. For example, both
      // known codes give the notice, a blank line, the two failure lines, a blank line, then the
      // click-to-update text. A null list gives just the notice and the click-to-update text with
      // two blank lines between them.
      if (failures != null) {
        foreach (appupdaterrules8.MeldanixExitCode c in failures) {
          switch (c) {
            case appupdaterrules8.MeldanixExitCode.missing_dependency_winxp_sp2:
              sb.Append("\n");
              sb.Append(P5PManager.Instance.Value("dependency.failure.xp3sp1"));
              break;
            case appupdaterrules8.MeldanixExitCode.missing_dependency_dotnet35sp1:
              sb.Append("\n");
              sb.Append(P5PManager.Instance.Value("dependency.failure.dotnet35sp1"));
              break;
          }
        }
      }
      sb.Append("\n");
      sb.Append("\n");
      sb.Append(P5PManager.Instance.Value("dependency.failure.clicktoupdate"));

      spvo.ShowInfo = false;
      spvo.ShowCheckbox = false;

      spvo.ShowCancel = true;
      spvo.CancelText = P5PManager.Instance.Value("button.quit");
      spvo.ShowAccept = true;
      spvo.AcceptText = P5PManager.Instance.Value("button.update");

      // The skin's width for an element starting at Prompt.Left, reduced once more by Prompt.Left,
      // bounds how wide the label may grow before its text wraps.
      Size maxSize = new Size(Skin.ComputeClientElementWidth(Prompt.Left) - Prompt.Left, int.MaxValue);

      SetupPromptLabel(Prompt, sb.ToString(), maxSize);

      TableScrollingHolder.Height = 150;

      TableScrollingHolder.Width = Skin.ComputeClientElementWidth(TableScrollingHolder.Left);

      string tablebgfile = P5IManager.Instance.Value("table.background.image");
      // The image key is optional; an empty value leaves the holder with its transparent designer
      // background.
      if (!string.IsNullOrEmpty(tablebgfile)) {
        TableScrollingHolder.BackgroundImage = Image.FromFile(tablebgfile);
        TableScrollingHolder.BackgroundImageLayout = ImageLayout.Stretch;
      }

      Prompt.Margin = new Padding(skin.LeftMargin, 22, 2, 2);

      return spvo;
    }

    #region Windows Form Designer generated code

    private IContainer components = null;
    private DTableLayoutPanel TableScrollingHolder;
    private Label Prompt;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      // The background image was loaded from file by Initialize.
      if (disposing && TableScrollingHolder.BackgroundImage != null) {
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
            this.Prompt.Margin = new System.Windows.Forms.Padding(20, 22, 2, 2);
            this.Prompt.Name = "Prompt";
            this.Prompt.Size = new System.Drawing.Size(109, 13);
            this.Prompt.TabIndex = 1;
            this.Prompt.Text = "searching for updates";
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
            this.TableScrollingHolder.TabIndex = 0;
            // 
            // WindowsUpdateStatePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.TableScrollingHolder);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "WindowsUpdateStatePanel";
            this.ResumeLayout(false);
            this.TableScrollingHolder.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion
  }
}
