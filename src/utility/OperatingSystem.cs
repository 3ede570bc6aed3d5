using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;


namespace appupdater.utility {
    /// <summary>
    /// This class mimics the INI file that updater has used. The problem with
    /// the INI file is that there is no "generic" way to encode special characters
    /// and the strings that are used... so XML solves the problem.
    /// </summary>
    internal class OperatingSystem {
        /// <summary>
        /// Displays what operating system we are running on, could be windows obviously.
        /// </summary>
        public String Platform { get; private set; }
        /// <summary>
        /// The major version of the platform, this could be XP, vista, 7
        /// </summary>
        public String MajorVersion { get; private set; }

        /// <summary>
        /// The architecture of this system 32 bit, 64 bit.
        /// </summary>
        public String Architecture { get; private set; }

        private OperatingSystem() {
            /*
             * Let's read out OS infomation from XML.
             */
            List<pair> lst = new List<pair>();
            var serializer = new XmlSerializer(lst.GetType());
            // Opened relative to the current working directory, not the executable folder.
            using (Stream r = File.OpenRead("OS_Values.xml")) {
                lst = (List<pair>)serializer.Deserialize(r);
            }

            // Find returns null for a missing key, so reading Value throws; OS_Values.xml must
            // define every key looked up here.
            this.Platform = lst.Find(k => { return k.Key == "Platform"; }).Value;

            // Only Windows NT 5.1, 5.2, 6.0 and 6.1 are mapped; any other version leaves
            // MajorVersion null.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
                if (Environment.OSVersion.Version.Major == 5) {
                    if (Environment.OSVersion.Version.Minor == 1) {
                        this.MajorVersion = lst.Find(k => { return k.Key == "MajorVersion_5_1"; }).Value;
                    } else if (Environment.OSVersion.Version.Minor == 2) {
                        this.MajorVersion = lst.Find(k => { return k.Key == "MajorVersion_5_2"; }).Value;
                    }
                } else if (Environment.OSVersion.Version.Major == 6) {
                    if (Environment.OSVersion.Version.Minor == 0) {
                        this.MajorVersion = lst.Find(k => { return k.Key == "MajorVersion_6_0"; }).Value;
                    } else if (Environment.OSVersion.Version.Minor == 1) {
                        this.MajorVersion = lst.Find(k => { return k.Key == "MajorVersion_6_1"; }).Value;
                    }
                }
            }

            // Pointer size reflects the process, not the OS, so a 32-bit process on 64-bit Windows
            // reports Architecture_32.
            if (System.UIntPtr.Size == 4) {
                this.Architecture = lst.Find(k => { return k.Key == "Architecture_32"; }).Value;
            } else {
                this.Architecture = lst.Find(k => { return k.Key == "Architecture_64"; }).Value;
            }
        }

        public static OperatingSystem GetCurrentOperatingSystem() {
            return new OperatingSystem();
        }

        public bool IsXp() {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
                // Any NT 5.x counts, so 5.2 returns true here too.
                if (Environment.OSVersion.Version.Major == 5) {
                    return true;
                }
            }
            return false;
        }
    }

    public class pair {
        public String Key { get; set; }
        public String Value { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build pairs.
        /// </summary>
        public pair() { }
        public pair(String K, String V) {
            this.Key = K;
            this.Value = V;
        }
    }
}
