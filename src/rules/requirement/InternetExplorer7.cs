/*
 * Reports that version 7 or later is required unless the setting is exactly "false" or the
 * registry major version is 7 or more; 6.0.2900 needs it, 11.0.9600 does not, and an unreadable
 * version counts as required.
 */
using System;
using appupdater.Win32;
using appupdater.utility;
using appupdatercore.utility;

namespace appupdater.rules.requirement
{
	class InternetExplorer7
	{
		public bool IsRequired()
		{
			string yes = P5IManager.Instance.Value("version.check.internetexplorer.seven");

			if (yes == "false")
				return false;

			try
			{
				string ver = NativeMethods.GetHKLMRegistryValue(@"Software\Microsoft\Internet Explorer", "Version");

				if (!string.IsNullOrEmpty(ver))
				{
					string[] segs = ver.Split('.');
					int major = Convert.ToInt32(segs[0].Trim());

					if (major >= 7)
						return false;
				}
			}
			catch (Exception)
			{
			}

			return true;
		}

	}
}
