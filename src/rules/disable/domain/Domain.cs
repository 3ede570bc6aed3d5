/*
 * Decides whether the updater should be disabled for the current user and machine.
 * DisableAppupdater runs four checks: admin group membership, domain membership, a preload log
 * file and an installed management client. It adds a negative flag value for each check that
 * fails, so 0 means no reason was found.
 */
using System;
using appupdater.utility;
using appupdatercore.utility;

namespace appupdater.rules.disable.domain
{
	class Domain
	{
		/// <summary>
		/// Each value is a distinct negative power of two, so every combination has its own sum;
		/// not admin and in domain gives -1 + -2 = -3.
		/// </summary>
		[Flags]
		enum Reason_To_Disable
		{

			OK = 0,
			NOT_ADMIN = -1,
			IN_DOMAIN = -2,
			MISSING_PRELOAD = -4,
			DOMAIN_APPLICATION_FOUND = -8
		}
		/// <summary>
		/// Stays true when the setting is missing or is not a valid Boolean, because the parse
		/// throws and the default is kept.
		/// </summary>
		public static bool UseDomainTest()
		{
			bool usesDomains = true;

			try
			{
				usesDomains = Boolean.Parse(P5IManager.Instance.Value("disable.appupdater.for.domain.user"));
			}
			catch (Exception)
			{
			}

			return usesDomains;
		}

		public int DisableAppupdater()
		{
			int returnValue = Cast (Reason_To_Disable.OK);

			if (!UserHasAdminRole())
			{
				returnValue += Cast (Reason_To_Disable.NOT_ADMIN);
			}
			
			if (UserIsInDomain( ))
			{
				returnValue += Cast (Reason_To_Disable.IN_DOMAIN);
			}

			if (!PreLoadExists( ))
			{
				returnValue += Cast (Reason_To_Disable.MISSING_PRELOAD);
			}

			if (DomainAppInstalled())
			{
				returnValue += Cast (Reason_To_Disable.DOMAIN_APPLICATION_FOUND);
			}

			return returnValue;

		}

		private bool UserHasAdminRole()
		{
			rules.diable.domain.HelperToFindUserInAdminGroup	helper = 
					new rules.diable.domain.HelperToFindUserInAdminGroup();

			return helper.IsInAdminGroup();
		}

		private bool UserIsInDomain()
		{
			HelperInDomain helper = new HelperInDomain();

			return helper.IsInDomain();
		}

		private bool PreLoadExists()
		{
			string path = @"C:\swtools\modules.log ";

			if (System.IO.File.Exists(path))
				return true;

			return false;
		}
		
		/// <summary>
		/// Returns true when the registry Path value leads to LDISCN32.EXE, with or without a
		/// joining backslash; any exception in the try block also ends in true, because the catch
		/// falls through.
		/// </summary>
		private bool DomainAppInstalled()
		{
			string reglocation64 = @"SOFTWARE\LANDesk\ManagementSuite\WinClient";
			string reglocation86 = @"SOFTWARE\Wow6432Node\LANDesk\ManagementSuite\WinClient";

			Microsoft.Win32.RegistryKey key = null;

			try
			{
				key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(reglocation64);

				if (key == null)
				{
					key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(reglocation86);

					if (key == null)
					{
						return false;
					}
				}
				string valuepath = key.GetValue("Path") as System.String;

				key.Close();

				if (string.IsNullOrEmpty(valuepath))
					return false;

				string path = valuepath + @"\LDISCN32.EXE";
				string path2 = valuepath + @"LDISCN32.EXE";

				if ((!System.IO.File.Exists(path)) && (!System.IO.File.Exists(path2)))
					return false;
			}
			catch (Exception)
			{
			}
			return true;
		}

		int Cast (Reason_To_Disable e )
		{
			return Convert.ToInt32(e);
		}
	}
}
