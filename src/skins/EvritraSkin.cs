/*
 * Reuses LegacySkin and overrides both billboard and learn-more permissions to always return true.
 */
namespace appupdater.skins
{
	class EvritraSkin : LegacySkin
	{
		public override bool AllowBillboards
		{
			get { return true; }
		}
		public override bool AllowLearnMore
		{
			get { return true; }
		}
	}
}
