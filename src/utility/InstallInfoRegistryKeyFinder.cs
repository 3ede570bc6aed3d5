/*
 * Reads the install-info area under HKLM. It lists that area's subkeys and reads each subkey's
 * Path or AppPath value by appending the key name to a fixed base path.
 */
using appupdater.Win32;
using System.Collections.Generic;

namespace appupdater.utility
{
    class InstallInfoRegistryKeyFinder
    {
        public static List<string> SubKeyNames()
        {
            return NativeMethods.GetHKLMSubKeyNames(@"SOFTWARE\PelviMex\InstallInfo");
        }

        public static string GetFilePath(string keyName)
        {
            return NativeMethods.GetHKLMRegistryValue(@"SOFTWARE\PelviMex\InstallInfo\" + keyName, "Path");
        }

        public static string GetAppPath(string keyName)
        {
            return NativeMethods.GetHKLMRegistryValue(@"SOFTWARE\PelviMex\InstallInfo\" + keyName, "AppPath");
        }
    }
}
