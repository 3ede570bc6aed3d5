/*
 * Shows download progress for updates. Initialize sets the footer and cancel options, hides
 * Accept, lays out the panel and logo, and subscribes to the controller's DownloadStatusChanged
 * event. Each status update then drives the progress bar, the application name, the build icon and
 * the prompt text. The subscription and the loaded images are released in the designer's Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using appupdatercommon.utilities;
using appupdatercore;
using appupdatercore.common;
using appupdatercore.controllers;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;
using appupdater.skins;
using appupdater.uicontrols;

namespace appupdater.statepanels
{
	public partial class DownloadingUpdatesStatePanel : StatePanelBase
	{
		public DownloadingUpdatesStatePanel()
		{
			InitializeComponent();
		}

		public override StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin)
		{
			var options = base.Initialize(mainForm, skin);

			options.ShowInfo = true;
			options.InfoText = P5PManager.Instance.Value("footer.url.text");
			options.InfoLink = P5IManager.Instance.Value("url.footer");

			options.ShowCancel = true;
			options.CancelText = P5PManager.Instance.Value("button.cancel");

			options.ShowAccept = false;

			DisplayPanel.BackColor = Color.Transparent;

			var tableBackImagePath = P5IManager.Instance.Value("table.background.image");

			if (!string.IsNullOrEmpty(tableBackImagePath))
			{
				// Image.FromFile keeps the file open until the image is disposed, which Dispose
				// does.
				DisplayPanel.BackgroundImage = Image.FromFile(tableBackImagePath);
				DisplayPanel.BackgroundImageLayout = ImageLayout.Stretch;
			}

			DisplayPanel.Padding = new Padding(4);
			DisplayPanel.Width = Skin.ComputeClientElementWidth(DisplayPanel.Left);

			Logo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
			Logo.BackColor = Color.Transparent;
			// Sets the margin so the logo's left edge lands at the skin's left margin: a
			// LeftMargin of 20 with the logo at X 10 gives a margin of 10.
			Logo.Margin = new Padding(skin.LeftMargin - Logo.Location.X, 10, 0, 0);

            SetupPromptLabel(Prompt, P5PManager.Instance.Value("downloading"));

			if(CustomerFileSupport.IsRTLLanguage)
			{
				Progress.RightToLeft = RightToLeft.Yes;
				Progress.RightToLeftLayout = true;                
			}

			// This runs after SetupPromptLabel, so the bar sits right under the prompt as it was
			// set up.
			Progress.Top = Prompt.Bottom;
			Progress.Style = ProgressBarStyle.Marquee;
			Progress.MarqueeAnimationSpeed = 1;
			// Leaves the same gap on both sides of the bar: with a panel width of 471 and Left 10,
			// the width is 471 - 20 = 451.
			Progress.Width = DisplayPanel.Width - Progress.Left * 2;
			Progress.Height = Skin.ProgressHeight;

			ApplicationName.Text = "";

			ApplicationController.Instance.DownloadStatusChanged += DownloadStatusChanged;

			return options;
		}

		private void DownloadStatusChanged(DownloadStatusInfo status)
		{
			try
			{
				// A null status resets the bar to the indeterminate marquee and clears the name,
				// icon and prompt.
				if (status == null)
				{
					Progress.Style = ProgressBarStyle.Marquee;
					Progress.MarqueeAnimationSpeed = 1;

					Prompt.Text = "";
					ApplicationName.Text = "";
					BuildLogo.Image = null;
					return;
				}

				var percent = status.PercentBytesDownloaded;
				// Zero or negative percent means nothing measurable yet, so the bar stays a
				// marquee instead of showing an empty bar.
				if (percent <= 0)
				{
					Progress.Style = ProgressBarStyle.Marquee;
					Progress.MarqueeAnimationSpeed = 1;
				}
				else
				{
					Progress.Style = ProgressBarStyle.Continuous;
					Progress.Minimum = 0;
					Progress.Maximum = 100;
					// ProgressBar.Value throws outside Minimum..Maximum, so the value is clamped:
					// 130 becomes 100. The text below still shows the unclamped percent.
					Progress.Value = Math.Max(0, Math.Min(100, percent));
				}

				ApplicationName.Text = status.Build.LocalizedApplicationName;
				BuildLogo.Image = status.Build.ApplicationIcon;

				var formattedAmount = string.Format("{0} / {1} ({2}%)", status.TotalBytesDownloaded.FormatKBorMB(), status.TotalBytesToDownload.FormatKBorMB(), percent);

				Prompt.Text = LookAndFeelManager.GetRtlFormatted(CustomerFileSupport.IsRTLLanguage, P5PManager.Instance.Value("downloading") + formattedAmount);
			}
			catch (Exception ex)
			{
				Logger.Instance.Error("DownloadingUpdatesStatePanel.DownloadStatusChanged choked: " + ex);
			}
		}
	}
}
