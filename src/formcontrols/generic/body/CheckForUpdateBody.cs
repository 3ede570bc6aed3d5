/*
 * Shows one row for each application found under the install-info registry subkeys, and lets the
 * user choose which ones to update. The constructor calls LoadForm, which styles the controls from
 * settings and then either fills the table or shows a no-applications prompt. For each subkey, the
 * table code loads a master record from the registered file path and builds a row with an optional
 * checkbox, a logo and a localized title. Every shown application is registered with
 * DownloadController's UIBuildManager as selected, and checkbox clicks add or remove it there.
 * Dispose frees the images loaded here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using appupdater.uicontrols;
using appupdater.utility;
using appupdater.controllers;
using appupdater.common;

namespace appupdater.formcontrols.generic.body
{
    /// <summary>
    /// This UI is displayed when new updates are available to download.
    /// </summary>
    public partial class CheckForUpdateBody : UserControl
    {
        public CheckForUpdateBody()
        {
            InitializeComponent();

            // LoadForm reads image files, settings and the registry, so it runs only outside the
            // designer. DesignMode is not yet set in the constructor, so LicenseManager tells.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
                LoadForm();
        }

        /// <summary>
        /// Loads the form
        /// </summary>
        private void LoadForm()
        {
            // Clear values and load default value
            tlpApplications.Controls.Clear();

            tlpApplications.BackColor = Color.Transparent;
            // Image.FromFile keeps the file open until the image is disposed, which Dispose does
            // for this image, the body background and the logo.
            tlpApplications.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("table.background.image"));
            tlpApplications.BackgroundImageLayout = ImageLayout.Stretch;
            tlpApplications.Padding = new Padding(4);

            BackgroundImage = Image.FromFile(P5IManager.Instance.Value("body.background.image"));
            BackgroundImageLayout = ImageLayout.Stretch;
            Dock = DockStyle.Fill;
            AutoSize = true;

            labelPrompt.Text = P5PManager.Instance.Value("prompt.available.updates");
            labelPrompt.BackColor = Color.Transparent;
            labelPrompt.Font = LookAndFeel.font;
            labelPrompt.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));
            labelPrompt.Margin = new Padding(2, 0, 0, 0);

            pbLogo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
            pbLogo.BackColor = Color.Transparent;

            // Fill out the applications table
            var installedApplications = InstallInfoRegistryKeyFinder.SubKeyNames();

            // On a null or empty list the prompt set above is replaced and the table stays empty.
            if (installedApplications == null || installedApplications.Count == 0)
            {
                // no applications installed
                labelPrompt.Text = P5PManager.Instance.Value("no.pelvimex.applications.installed");
            }
            else
            {
                LoadTableWithInstalledApplications(installedApplications);
            }
        }

        private void LoadTableWithInstalledApplications(List<string> installedApplications)
        {
            // Counts every entry, skipped ones included, and is passed as the row for the controls
            // placed in each row's own panel.
            var rowIndex = 0;

            tlpApplications.Controls.Clear();
            // The table is hidden and its layout suspended while rows are added; both are restored
            // after the loop.
            tlpApplications.Visible = false;
            tlpApplications.SuspendLayout();

            foreach (var buildID in installedApplications)
            {
                var col = 0;
                // An entry with a null or empty path, or with no master record, gets no row and is
                // never registered with UIBuildManager.
                var file = InstallInfoRegistryKeyFinder.GetFilePath(buildID);

                // could be invalid
                if (string.IsNullOrEmpty(file))
                {
                    rowIndex++;
                    continue;
                }

                var irr = InstalledApplicationManager.LoadMasterRecord(file);
                if (irr == null)
                {
                    rowIndex++;
                    continue;
                }

                var tableRow = new DTableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };

                // select language
                var language = "";
                language = CustomerFileSupport.GetLanguage(Properties.Settings.Default.MyLanguage, true);

                var applicationName = irr.Title(language);

                // The same object goes into the checkbox Tag and into UIBuildManager, so cb_Click
                // can remove exactly what was added.
                var uiInfo = new UIBuildIDStatusData(applicationName, buildID);

                // don't add checkbox if it's the only app they have installed
                if (installedApplications.Count > 1)
                {
                    
                    // The count includes skipped entries: with two subkeys, one of them invalid,
                    // the single shown row still gets a checkbox.
                    var cb = new CheckBox
                    {
                        Checked = true,
                        Dock = DockStyle.Fill,
                        Tag = uiInfo
                    };

                    cb.Click += cb_Click;
                    cb.Margin = new Padding(2, 0, 0, 0);

                    // With a checkbox the columns are checkbox 0 at 20 px, logo 1 at 20 px and
                    // label 2 taking the rest; without one, logo and label shift to 0 and 1.
                    tableRow.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20));

                    tableRow.Controls.Add(cb, col++, rowIndex);
                }

                
                // product logo
                var pb = new PictureBox
                {
                    Margin = new Padding(4,0,0,0),
                    Anchor = AnchorStyles.None,
                    SizeMode = PictureBoxSizeMode.Zoom
                };
                

                if (uiInfo.AppImage != null)
                {
                    pb.Image = uiInfo.AppImage;
                    pb.Size = new Size(uiInfo.AppImage.Size.Width, uiInfo.AppImage.Size.Height);
                }
                else
                {
                    // No application image: the empty logo box still reserves 16 by 16.
                    pb.Size = new Size(16, 16);   // default
                }

                // Registered as selected from the start, matching the checkbox's initial Checked
                // state.
                DownloadController.Instance.UIBuildManager.AddBuildID(uiInfo);

                var label = new Label {Font = LookAndFeel.font, ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label")), AutoSize = true,
                                       Text = applicationName, Dock = DockStyle.Fill, Margin = new Padding(0,5,0,0)};

                tableRow.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20));

                tableRow.Controls.Add(pb, col++, rowIndex);

                tableRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                tableRow.Controls.Add(label, col++, rowIndex);

                tlpApplications.Controls.Add(tableRow);
                rowIndex++;
            }
            tlpApplications.ResumeLayout();
            tlpApplications.Visible = true;
        }

        private void cb_Click(object sender, EventArgs e)
        {
            var cb = sender as CheckBox;
            // Only checkboxes built above use this handler, so the cast and Tag are set; CheckBox
            // flips Checked before raising Click, so Checked is already the new state.
            var uiInfo = cb.Tag as UIBuildIDStatusData;

            if (cb.Checked)
                DownloadController.Instance.UIBuildManager.AddBuildID(uiInfo);
            else
                DownloadController.Instance.UIBuildManager.RemoveBuildID(uiInfo);
        }
    }
}
