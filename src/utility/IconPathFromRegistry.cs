/*
 * Finds the path of an installed application's executable, used as its icon. It reads the AppPath
 * value of the application's install-info subkey first, and if that is empty it falls back to an
 * older pair of HKLM values.
 */
using appupdater.Win32;

namespace appupdater.utility
{
    class IconPathFromRegistry
    {
        public static string InstalledIconName(string subkey)
        {
            var nameInfo = InstallInfoRegistryKeyFinder.GetAppPath(subkey);

            if (string.IsNullOrEmpty(nameInfo))
            {
                nameInfo = Legacy_InstalledIconName;
            }

            return nameInfo;
        }

        public static string Legacy_InstalledIconName
        {
            get
            {
                string prog_root = NativeMethods.GetHKLMRegistryValue(@"SOFTWARE\PelviMex\PelviMex for Windows", "ProgRoot");
                string prog_exe = NativeMethods.GetHKLMRegistryValue(@"SOFTWARE\PelviMex\PelviMex for Windows", "ProgExe");

                // Both values are needed, so if either one is missing or empty the result is ""
                // rather than a partial path.
                if (string.IsNullOrEmpty(prog_root) || string.IsNullOrEmpty(prog_exe))
                {
                    return "";
                }

                // The two values are joined with no separator added between them.
                return prog_root + prog_exe;
            }
        }
    }
}
