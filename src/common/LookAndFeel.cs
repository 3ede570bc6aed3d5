using System;
using System.Drawing;

namespace appupdater.common
{
	class LookAndFeel
	{
		public static Font font
		{
			get
			{
				return new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
			}
		}
		public static Color color(string value)
		{
			Color c = Color.FromName(StringValue(value));

			if (c.IsKnownColor)
				return c;

			try
			{
				// Unknown names are read as six hex digits RRGGBB with alpha forced to FF, e.g.
				// "336699" gives opaque 0xFF336699; shorter, null or non-hex input gives black.
				string txt = StringValue(value).Substring(0, 6);

				c = Color.FromArgb(Convert.ToInt32("FF" + txt, 16));
			}
			catch
			{
				c = Color.Black;
			}

			return c;
		}

		/// <summary>
		/// The markers "NULL" and "EMPTY" map to null and an empty string; anything else passes
		/// through unchanged.
		/// </summary>
		public static string StringValue(string value)
		{
			if (value == "NULL")
				return null;

			if (value == "EMPTY")
				return "";

			return value;
		}

	}
}
