/*
 * Shows one prompt with configurable Accept and Cancel buttons. The constructors store the texts,
 * and Initialize turns them into view options and lays out the prompt inside a scrolling table. A
 * null accept or cancel text hides that button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using appupdatercore.common;
using appupdatercore.models;
using appupdatercore.utility;
using appupdater.skins;
using appupdatercommon.utilities;
using appupdatercore.interfaces;
using appupdater.uicontrols;

namespace appupdater.statepanels
{
	public partial class GenericPromptStatePanel : StatePanelBase
	{
		private readonly string _promptText;
		private readonly string _acceptText;
		private readonly string _cancelText;

		/// <summary>
		/// This overload takes the localized cancel label, so the Cancel button is shown.
		/// </summary>
		public GenericPromptStatePanel(string promptText, string acceptText)
		{
			InitializeComponent();
			_promptText = promptText;
			_acceptText = acceptText;
			_cancelText = P5PManager.Instance.Value("button.cancel");
		}

		public GenericPromptStatePanel(string promptText, string acceptText, string cancelText)
		{
			InitializeComponent();
			_promptText = promptText;
			_acceptText = acceptText;
			_cancelText = cancelText;
		}

		public override StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin)
		{
			var options = base.Initialize(mainForm, skin);

			options.ShowInfo = true;
			options.InfoText = P5PManager.Instance.Value("footer.url.text");
			options.InfoLink = P5IManager.Instance.Value("url.footer");

			// Only null hides the button; an empty string still shows a button with no text.
			options.ShowCancel = _cancelText != null;
			options.CancelText = _cancelText;

			options.ShowAccept = _acceptText != null;
			options.AcceptText = _acceptText;

			// The height passed is Int32.MaxValue, so only the width limits the label: the client
			// width from the prompt's left edge, minus that offset again.
			var size = new Size(Skin.ComputeClientElementWidth(Prompt.Left) - Prompt.Left, Int32.MaxValue);

            SetupPromptLabel(Prompt, _promptText, size);

			TableScrollingHolder.Height = 150;
			TableScrollingHolder.Width = Skin.ComputeClientElementWidth(TableScrollingHolder.Left);

			var tableBackImagePath = P5IManager.Instance.Value("table.background.image");
			if (!string.IsNullOrEmpty(tableBackImagePath))
			{
				TableScrollingHolder.BackgroundImage = Image.FromFile(tableBackImagePath);
				TableScrollingHolder.BackgroundImageLayout = ImageLayout.Stretch;
			}

			// Replaces the designer's left margin of 20 with the skin's, keeping the designer's
			// top, right and bottom values.
			Prompt.Margin = new Padding(Skin.LeftMargin, 27, 2, 2);

			return options;
		}
	}
}
