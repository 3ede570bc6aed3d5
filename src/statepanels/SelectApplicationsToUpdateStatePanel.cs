/*
 * Lists the applications in the controller's execution request and lets the user choose which to
 * update. Initialize sets the buttons, and Accept is shown only when the request has builds.
 * LoadForm then builds one row per build that has an icon extraction path. When the request has
 * more than one build, each row gets a checkbox. Clicking it writes the new state back to that
 * build's SelectedForInstall.
 */
using System.Drawing;
using System.Windows.Forms;
using appupdatercommon.utilities;
using appupdatercore;
using appupdatercore.controllers;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;
using appupdater.skins;
using appupdater.uicontrols;

namespace appupdater.statepanels
{
	public partial class SelectApplicationsToUpdateStatePanel : StatePanelBase
	{
		public SelectApplicationsToUpdateStatePanel()
		{
			InitializeComponent();
		}

		public override StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin)
		{
			var options = base.Initialize(mainForm, skin);

			// False when Builds is null or empty; this decides both Accept and the empty-state
			// message.
			var hasBuilds = ApplicationController.Instance.ExecutionRequest.Builds != null && ApplicationController.Instance.ExecutionRequest.Builds.Length > 0;

			options.ShowInfo = true;
			options.InfoText = P5PManager.Instance.Value("footer.url.text");
			options.InfoLink = P5IManager.Instance.Value("url.footer");

			options.ShowCancel = true;
			options.CancelText = P5PManager.Instance.Value("button.cancel");

			options.ShowAccept = hasBuilds;
			options.AcceptText = P5PManager.Instance.Value("button.ok");

			Logo.Margin = new Padding(skin.LeftMargin, 17, 0, 0);

			LoadForm(hasBuilds);

			return options;
		}

		private void LoadForm(bool hasBuilds)
		{
			SetupPromptLabel(Prompt, P5PManager.Instance.Value("prompt.available.updates"));

			Logo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
			Logo.BackColor = Color.Transparent;

			TableScrollingHolder.BackColor = Color.Transparent;
			TableScrollingHolder.Width = Skin.ComputeClientElementWidth(TableScrollingHolder.Left);
			// Stretches the holder from its top to the panel's bottom so the list scrolls inside
			// the remaining space.
			TableScrollingHolder.Height = Height - TableScrollingHolder.Top;

			ApplicationsTable.AutoSize = true;
			ApplicationsTable.BackColor = Color.Transparent;

			var tableBackImagePath = P5IManager.Instance.Value("table.background.image");
			if (!string.IsNullOrEmpty(tableBackImagePath))
			{
				ApplicationsTable.BackgroundImage = Image.FromFile(tableBackImagePath);
				ApplicationsTable.BackgroundImageLayout = ImageLayout.Stretch;
			}

			ApplicationsTable.Padding = new Padding(4);

			// With no builds, the prompt becomes a "none installed" message and no rows are added.
			if (!hasBuilds)
			{
				Prompt.Text = P5PManager.Instance.Value("no.pelvimex.applications.installed");
				return;
			}

			// The table is hidden and its layout suspended while rows are added, then resumed and
			// shown once, after the loop.
			ApplicationsTable.Controls.Clear();
			ApplicationsTable.Visible = false;
			ApplicationsTable.SuspendLayout();

			// Display any results with associated information
			for (int i = 0; i < ApplicationController.Instance.ExecutionRequest.Builds.Length; ++i)
			{
				var buildInfo = ApplicationController.Instance.ExecutionRequest.Builds[i];

				// Builds without an icon extraction path get no row and no checkbox, so their
				// SelectedForInstall cannot be changed here.
				if (!string.IsNullOrEmpty(buildInfo.IconExtractionExecutablePath))
				{
					var column = 0;

					var subTable = new DTableLayoutPanel();
					subTable.Dock = DockStyle.Fill;
					subTable.AutoSize = true;

					// The count includes skipped builds: with two builds where one lacks a path,
					// the one row shown still gets a checkbox.
					if (ApplicationController.Instance.ExecutionRequest.Builds.Length > 1)
					{
						var check = new DCheckBox();
						check.Checked = buildInfo.SelectedForInstall;
						check.Dock = DockStyle.Fill;
						// The tag carries the build so that BuildCheckbox_Click can update it.
						check.Tag = buildInfo;
						check.Click += BuildCheckbox_Click;

						if (Skin.CustomRenderChecks)
						{
							check.CheckedImage = Skin.FailsafeImageFromFile(P5IManager.Instance.Value("button.check.checked.image"));
							check.UncheckedImage = Skin.FailsafeImageFromFile(P5IManager.Instance.Value("button.check.unchecked.image"));
							check.CustomRender = true;
							check.BackColor = Color.White;
							// In custom rendering, the checkbox is sized to the checked image.
							check.ImageSize = new Size(check.CheckedImage.Width, check.CheckedImage.Height);
							check.Size = check.ImageSize;
							check.CheckAlign = ContentAlignment.BottomLeft;
						}
						else
						{
							check.Size = new Size(20, 20);
							check.CheckAlign = ContentAlignment.MiddleCenter;
						}

						check.Margin = new Padding(2, 0, 0, 0);

						// Adds 2 for the checkbox's left margin: a 20-pixel box gets a 22-pixel
						// column.
						subTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, check.Size.Width + 2));
						subTable.Controls.Add(check, column++, i);
					}

					var image = new PictureBox();
					image.Margin = new Padding(4, 0, 0, 0);
					image.Anchor = AnchorStyles.None;
					image.Dock = DockStyle.None;
					image.SizeMode = PictureBoxSizeMode.Zoom;

					if (buildInfo.ApplicationIcon != null)
					{
						image.Image = buildInfo.ApplicationIcon;
						// The icon keeps its own size. Without an icon, an empty 16x16 box holds
						// the space.
						image.Size = buildInfo.ApplicationIcon.Size;
					}
					else
					{
						image.Size = new Size(16, 16);
					}

                    var label = new Label();
				    label.Font = Skin.PromptFont;
					label.Anchor = AnchorStyles.Top | AnchorStyles.Left;
					label.ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label"));
					label.AutoSize = true;
					label.Text = buildInfo.LocalizedApplicationName;
					label.Margin = new Padding(0, 1, 0, 0);

					// column is 0 or 1 here, so the icon goes into the column after the checkbox
					// when there is one.
					subTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20));
					subTable.Controls.Add(image, column++, i);

					subTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
					subTable.Controls.Add(label, column++, i);

					ApplicationsTable.Controls.Add(subTable);
				}
			}

			ApplicationsTable.ResumeLayout();
			ApplicationsTable.Visible = true;
		}

		/// <summary>
		/// Copies the checkbox's Checked value, read when the click is handled, into the build
		/// stored in its Tag. A sender that isn't a CheckBox, or a Tag that isn't a
		/// BuildIdentifier, is ignored.
		/// </summary>
		private void BuildCheckbox_Click(object sender, System.EventArgs e)
		{
			var check = sender as CheckBox;
			if (check == null)
			{
				return;
			}

			var info = check.Tag as BuildIdentifier;
			if (info == null)
			{
				return;
			}

			info.SelectedForInstall = check.Checked;
		}
	}
}
