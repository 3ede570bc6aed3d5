/*
 * Builds the panel that lists updates ready to download and sets its footer link, quit button and
 * download button from looked-up strings. Initialize loads the logo and an optional table
 * background from files, sizes the scrolling holder, then fills SearchTable with two rows for each
 * build that is selected for install and has an update record. AddFirstLine shows the build's
 * icon, name and current ID; AddSecondLine shows the target version and, if the skin allows it, a
 * learn-more link that carries the build in its Tag. learnmore_click reads that Tag to open a
 * WebForm on the build's localized description page. The images loaded from file are released in
 * Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using appupdater.uicontrols;
using appupdatercommon.utilities;
using appupdatercore.common;
using appupdatercore.controllers;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;

namespace appupdater.statepanels
{
    public partial class ReadyToDownloadUpdatesStatePanel : StatePanelBase
    {
        public ReadyToDownloadUpdatesStatePanel()
        {
            this.InitializeComponent();
        }

        public override StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin)
        {
            // The options the base returns are changed and handed back, so this panel decides
            // which footer and buttons the caller shows.
            StatePanelViewOptions options = base.Initialize(mainForm, skin);

            options.ShowInfo = true;
            options.InfoText = P5PManager.Instance.Value("footer.url.text");
            options.InfoLink = P5IManager.Instance.Value("url.footer");

            options.ShowCancel = true;
            options.CancelText = P5PManager.Instance.Value("button.quit");

            options.ShowAccept = true;
            options.AcceptText = P5PManager.Instance.Value("button.download.updates");

            this.Logo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
            this.Logo.BackColor = Color.Transparent;
            this.SetupPromptLabel(this.Prompt,P5PManager.Instance.Value("update.available"));

            // The logo loaded above is disposed before it is loaded again.
            this.Logo.Image.Dispose();
            this.Logo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
            this.Logo.BackColor = Color.Transparent;

            // Stretches the holder down to the panel's bottom edge; for example, a panel 150 high
            // with the holder's top at 40 gives a height of 110.
            this.TableScrollingHolder.Height = this.Height - this.TableScrollingHolder.Top;
            this.TableScrollingHolder.Width = this.Skin.ComputeClientElementWidth(this.TableScrollingHolder.Left);


            string tableImageFile = P5IManager.Instance.Value("table.background.image");
            if (!string.IsNullOrEmpty(tableImageFile))
            {
                this.TableScrollingHolder.BackgroundImage = Image.FromFile(tableImageFile);
                this.TableScrollingHolder.BackgroundImageLayout = ImageLayout.Stretch;
            }

            this.SearchTable.BackColor = Color.Transparent;
            this.SearchTable.AutoSize = true;
            // Keeps the auto-sized table 20 pixels narrower than its holder (480 gives 460) and
            // leaves its height unbounded, so a long list grows downward and the holder's
            // AutoScroll scrolls it.
            this.SearchTable.MaximumSize = new Size(this.TableScrollingHolder.Width - 20, int.MaxValue);

            // The table is hidden and its layout suspended while rows are added, so it is laid out
            // once by ResumeLayout(true) instead of after every row.
            this.SearchTable.Visible = false;
            this.SearchTable.SuspendLayout();
            foreach (BuildIdentifier build in ApplicationController.Instance.ExecutionRequest.Builds)
            {
                // Both conditions are needed: AddSecondLine reads build.UpdateRecord.UpdateTo. If
                // no build qualifies, the table stays empty.
                if (build.SelectedForInstall && build.HasUpdateRecord)
                {
                    // SearchTable has one column, so each added panel takes its own row, giving
                    // the first line and then the second line for each build.
                    this.SearchTable.Controls.Add(this.AddFirstLine(build, skin.PromptFont));
                    this.SearchTable.Controls.Add(this.AddSecondLine(skin, build));
                }
            }
            this.SearchTable.ResumeLayout(true);
            this.SearchTable.Visible = true;


            return options;
        }

        /// <summary>
        /// Fills row 1 of a new table left to right, with col++ giving the bracket image column 0,
        /// the version text column 1 and the optional link column 2.
        /// </summary>
        TableLayoutPanel AddSecondLine(ISkin skin, BuildIdentifier build)
        {

            DTableLayoutPanel layout = new DTableLayoutPanel()
            {
                AutoSize = true,
                Dock = DockStyle.Fill
            };

            const int ICON_ROW = 1;
            int col = 0;

            // ico
            PictureBox ico = new PictureBox();
            ico.Dock = DockStyle.Fill;
            ico.Margin = new Padding(25, 0, 0, 0);
            ico.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("table.anglebracket.image"));
            ico.BackgroundImageLayout = ImageLayout.Center;
            // The box is sized to its image, so the column is as wide as the bracket picture plus
            // the 25-pixel left margin.
            ico.Size = new Size(ico.BackgroundImage.Size.Width, ico.BackgroundImage.Size.Height);
            layout.Controls.Add(ico, col++, ICON_ROW);

            // Reads, for example, "<update.available text> - <application.version text>
            // <UpdateTo>", the version the build would move to.
            String prompt = String.Format("{0} - {1} {2}", P5PManager.Instance.Value("update.available"), P5PManager.Instance.Value("application.version"), build.UpdateRecord.UpdateTo);
            AddFormattedText2ToTable(prompt, this.Skin.PromptFont, layout, col++, ICON_ROW);

            // When the skin disallows learn-more, the row ends after the text and no link or click
            // handler is created.
            if (!skin.AllowLearnMore)
                return layout;

            string learnMoreText = P5PManager.Instance.Value("url.learn.more");

            AddFormattedLinkLabelToTable(learnMoreText, layout, col++, ICON_ROW, build);


            return layout;
        }



        /// <summary>
        /// Builds the row naming the installed build. The icon column stays 16 by 16 with no image
        /// when the build has no icon, so the text keeps its place.
        /// </summary>
        TableLayoutPanel AddFirstLine(BuildIdentifier build, Font font)
        {

            DTableLayoutPanel layout = new DTableLayoutPanel()
            {
                AutoSize = true,
                Dock = DockStyle.Fill
            };

            const int ICON_ROW = 0;
            int col = 0;

            // ico

            PictureBox ico = new PictureBox();
            ico.Dock = DockStyle.Fill;
            ico.Margin = new Padding(5, 5, 0, 0);
            if (build.ApplicationIcon != null)
            {
                ico.Image = build.ApplicationIcon;
                ico.Size = build.ApplicationIcon.Size;
            }
            else
            {
                ico.Size = new Size(16, 16);
            }

            layout.Controls.Add(ico, col++, ICON_ROW);

            // Uses build.ID as the version, while the second line shows the target version from
            // the update record.
            string prompt = String.Format("{0} - {1} {2}", build.LocalizedApplicationName, P5PManager.Instance.Value("application.version"), build.ID);
            AddFormattedTextToTable(prompt, font, layout, col++, ICON_ROW);

            return layout;
        }

        /// <summary>
        /// Unlike AddFormattedText2ToTable, keeps the default margin and pads 6 pixels on top,
        /// which sets the first line's text lower than the second line's.
        /// </summary>
        private static void AddFormattedTextToTable(string text, Font font, TableLayoutPanel layout, int col, int row)
        {
            Label label = new Label()
            {
                AutoSize = true,
                Padding = new Padding(0, 6, 0, 2),
                Anchor = AnchorStyles.Left | AnchorStyles.Right,
                Font = font,
                ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label")),
                Text = text
            };

            layout.Controls.Add(label, col, row);
        }

        private static void AddFormattedText2ToTable(string text, Font font, TableLayoutPanel layout, int col, int row)
        {
            Label label = new Label()
            {
                AutoSize = true,
                Margin = new Padding(0),
                Padding = new Padding(0, 2, 0, 2),
                Font = font,
                ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label")),
                Anchor = AnchorStyles.Left | AnchorStyles.Right,
                Text = text
            };

            layout.Controls.Add(label, col, row);
        }

        /// <summary>
        /// Storing the build in Tag lets the static click handler find which build the link belongs
        /// to, since it gets only the sender.
        /// </summary>
        private void AddFormattedLinkLabelToTable(string text, TableLayoutPanel layout, int col, int row, BuildIdentifier build)
        {
            LinkLabel label = new LinkLabel()
            {
                AutoSize = true,
                Margin = new Padding(0),
                Padding = new Padding(5, 2, 0, 2),
                Font = this.Skin.PromptFont,
                ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label")),
                LinkColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label")),
                Text = text,
                Tag = build
            };

            label.Click += learnmore_click;
            layout.Controls.Add(label, col, row);
        }

        private static void learnmore_click(object sender, EventArgs e)
        {
            // Mouse clicks other than the left button are ignored; events that do not carry
            // MouseEventArgs go on.
            var me = e as MouseEventArgs;
            if (me != null && me.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            var control = sender as Control;
            if (control == null)
                return;

            var build = control.Tag as BuildIdentifier;
            if (build == null)
                return;

            // The description page is asked for in the current language, with an English page as
            // the fallback that WebForm.Init receives.
            var url = URLHelper.LocalizedURL(build.UpdateRecord.DescriptionUrlBase, URLHelper.Language, build.UpdateRecord.DescriptionFilename);
            var backupUrl = URLHelper.LocalizedURL(build.UpdateRecord.DescriptionUrlBase, "en", build.UpdateRecord.DescriptionFilename);
            // Gives a title such as the link text, a colon, then the application name.
            var title = control.Text + ": " + build.LocalizedApplicationName;

            appupdater.forms.WebForm webFrm = new appupdater.forms.WebForm();
            webFrm.Init(title, url, backupUrl);
            webFrm.Show();
        }

    }
}
