// Stand-in for the firmware (SMBIOS) tables reader, used to run appupdater on this machine:
// it reads the tables the Linux kernel exposes under /sys; what it cannot read is empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace appupdatercore.utility
{
    public class SMBIOSManager
    {
        public enum TYPES
        {
            SMB_TYPE_SYSTEM = 1,
            SMB_TYPE_OEM_STRINGS = 11
        }

        private const string DmiId = "/sys/class/dmi/id/";
        private const string DmiEntries = "/sys/firmware/dmi/entries/";

        public static SMBIOSManager Load()
        {
            return new SMBIOSManager();
        }

        public string T1_Product()
        {
            return ReadText(DmiId + "product_name");
        }

        public string T1_Manufacturer()
        {
            return ReadText(DmiId + "sys_vendor");
        }

        /// <summary>
        /// True when a string of any structure of that type contains one of the given strings.
        /// </summary>
        public bool FindAnyStringInAnyStructureOfType(int type, string[] strings, StringComparison comparison)
        {
            if (!Directory.Exists(DmiEntries))
                return false;
            foreach (string entry in Directory.GetDirectories(DmiEntries, type + "-*"))
            {
                foreach (string text in StructureStrings(Path.Combine(entry, "raw")))
                {
                    foreach (string wanted in strings)
                    {
                        if (text.IndexOf(wanted, comparison) >= 0)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The strings that follow a structure's formatted part (its length is byte 1).
        /// </summary>
        private static IEnumerable<string> StructureStrings(string rawPath)
        {
            byte[] raw;
            try
            {
                raw = File.ReadAllBytes(rawPath);
            }
            catch (Exception)
            {
                yield break;
            }
            int start = raw.Length > 1 ? raw[1] : raw.Length;
            for (int i = start; i < raw.Length; i++)
            {
                if (0 != raw[i])
                    continue;
                if (i > start)
                    yield return Encoding.ASCII.GetString(raw, start, i - start);
                start = i + 1;
            }
        }

        private static string ReadText(string path)
        {
            try
            {
                return File.ReadAllText(path).Trim();
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
