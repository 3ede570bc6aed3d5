using System;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using appupdatercore.utility;

namespace appupdatercommon.utilities
{
	/// <summary>
	/// Colours, fonts and right-to-left text from the skin settings.
	/// </summary>
	static class LookAndFeelManager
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

		/// <summary>
		/// A known colour name or six hex digits RRGGBB, as <see cref="color"/> reads them.
		/// </summary>
		public static Color ColorFromString(string color)
		{
			return LookAndFeelManager.color(color);
		}

		/// <summary>
		/// Creates a font of the family from a style string, then adds sizeDelta points and the
		/// extra style flags.
		/// </summary>
		// Style format: size in points, then optional FontStyle names, comma-separated, e.g. "9",
		// "10.5,Bold" or "9,Bold,Italic"; null, empty or unreadable input reads as "9".
		public static Font CreateFont(FontFamily family, string style, int sizeDelta = 0, FontStyle extra = FontStyle.Regular)
		{
			float size = 9;
			FontStyle fontStyle = FontStyle.Regular;
			try
			{
				string[] parts = style.Split(',');
				size = float.Parse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
				for (int i = 1; i < parts.Length; i++)
					fontStyle |= (FontStyle)Enum.Parse(typeof(FontStyle), parts[i].Trim(), true);
			}
			catch
			{
				size = 9;
				fontStyle = FontStyle.Regular;
			}

			size = Math.Max(1, size + sizeDelta);
			family = family ?? FontFamily.GenericSansSerif;
			try
			{
				return new Font(family, size, fontStyle | extra);
			}
			catch (ArgumentException)
			{
				// The family lacks the requested style.
				return new Font(family, size);
			}
		}

		/// <summary>
		/// Prefixes the right-to-left embedding mark U+202B when isRtl is set.
		/// </summary>
		public static string GetRtlFormatted(bool isRtl, string text)
		{
			return isRtl ? "\u202B" + text : text;
		}

		/// <summary>
		/// The first installed family named in the comma-separated setting p5iKey, else the generic
		/// sans serif family.
		/// </summary>
		public static FontFamily FindInstalledFontFamily(string p5iKey)
		{
			string names = P5IManager.Instance.Value(p5iKey);
			if (string.IsNullOrEmpty(names))
				return FontFamily.GenericSansSerif;

			using (var installed = new InstalledFontCollection())
			{
				foreach (string name in names.Split(','))
				{
					foreach (FontFamily family in installed.Families)
					{
						if (string.Equals(family.Name, name.Trim(), StringComparison.OrdinalIgnoreCase))
							return new FontFamily(family.Name);
					}
				}
			}
			return FontFamily.GenericSansSerif;
		}
	}
}
