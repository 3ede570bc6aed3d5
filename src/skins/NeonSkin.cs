/*
 * Styles the Accept and Cancel buttons on top of the legacy skin: both get one fill colour and a
 * 75x31 minimum size, Accept gets a bold font, and the learn-more option is turned off.
 */
using System.Drawing;
using System.Windows.Forms;

namespace appupdater.skins
{
	internal class NeonSkin : LegacySkin
	{
		public NeonSkin()
		{
		
		}

		public override void Init(Form form)
		{
			// The base setup runs first, so the settings below override whatever it assigned.
			base.Init(form);

			Accept.BackColor = Color.FromArgb(8, 157, 200);
			Cancel.BackColor = Color.FromArgb(8, 157, 200);

			Accept.Size = new Size(75, 31);
			Cancel.Size = new Size(75, 31);

			// With GrowOnly, the 75x31 size acts as a floor: a button only widens or heightens
			// when its content needs more room.
			Accept.AutoSize = true;
			Accept.AutoSizeMode = AutoSizeMode.GrowOnly;
			Cancel.AutoSize = true;
			Cancel.AutoSizeMode = AutoSizeMode.GrowOnly;

			Accept.Font = new Font(ButtonFont, FontStyle.Bold);
		}

		public override bool AllowLearnMore
		{
			get { return false; }
		}
	}
}
