// Stand-in for an application's update installer, used to run appupdater on this machine.
// What a real installer leaves behind for the updater: an InstallInfo registry key per installed
// build, pointing at an InstalledApplicationRecord XML and at an exe for the icon.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace SampleInstaller
{
    public static class Installer
    {
        /// <summary>
        /// Line that starts the key=value install data the generator appends to a copy of this exe.
        /// </summary>
        public const string TrailerMarker = "#APPUPDATER-SAMPLE-INSTALLER-TRAILER";

        /// <summary>
        /// Under HKLM; one subkey per installed build, named by the build ID.
        /// </summary>
        public const string InstallInfoKey = @"SOFTWARE\PelviMex\InstallInfo";

        public const string RecordFileName = "InstalledApplicationRecord.xml";
        public const string AppFileName = "sampleapp.exe";

        /// <summary>
        /// $APPUPDATER_SAMPLE_HOME, or ~/.appupdater-sample.
        /// </summary>
        public static string DefaultInstallDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("APPUPDATER_SAMPLE_HOME");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".appupdater-sample");
                }
                return dir;
            }
        }

        public static byte[] BuildTrailer(IDictionary<string, string> values)
        {
            StringBuilder text = new StringBuilder("\n" + TrailerMarker + "\n");
            foreach (KeyValuePair<string, string> pair in values)
            {
                text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        /// <summary>
        /// The key=value lines after the last marker in the file, or null when there is none.
        /// </summary>
        public static Dictionary<string, string> ReadTrailer(byte[] file)
        {
            int start = FindTrailer(file);
            if (start < 0)
            {
                return null;
            }
            start += TrailerMarker.Length + 2;
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in Encoding.UTF8.GetString(file, start, file.Length - start).Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return values;
        }

        /// <summary>
        /// The file with its trailer, if any, replaced by one holding these values.
        /// </summary>
        public static byte[] WithTrailer(byte[] file, IDictionary<string, string> values)
        {
            int end = FindTrailer(file);
            if (end < 0)
            {
                end = file.Length;
            }
            byte[] tail = BuildTrailer(values);
            byte[] result = new byte[end + tail.Length];
            Buffer.BlockCopy(file, 0, result, 0, end);
            Buffer.BlockCopy(tail, 0, result, end, tail.Length);
            return result;
        }

        private static int FindTrailer(byte[] file)
        {
            // Latin-1 maps each byte to one char, so the index found is a byte offset.
            return Encoding.GetEncoding(28591).GetString(file).LastIndexOf("\n" + TrailerMarker + "\n", StringComparison.Ordinal);
        }

        /// <summary>
        /// Installs newBuild into installDir/newBuild (a copy of appExeSource as the app exe and
        /// its record XML), registers it under InstallInfo, then removes oldBuild if given.
        /// </summary>
        public static void Install(string oldBuild, string newBuild, string name, string installDir, string appExeSource)
        {
            string appDir = Path.Combine(installDir, newBuild);
            Directory.CreateDirectory(appDir);
            // The installed app: this exe again, marked to act as the app (see Program.Main).
            string appPath = Path.Combine(appDir, AppFileName);
            Dictionary<string, string> app = new Dictionary<string, string>();
            app["app"] = newBuild;
            app["name"] = name;
            File.WriteAllBytes(appPath, WithTrailer(File.ReadAllBytes(appExeSource), app));
            string recordPath = Path.Combine(appDir, RecordFileName);
            WriteRecord(recordPath, newBuild, name);

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(InstallInfoKey + "\\" + newBuild))
            {
                key.SetValue("Path", recordPath);
                key.SetValue("AppPath", appPath);
                key.Flush();
            }

            if (!string.IsNullOrEmpty(oldBuild) && oldBuild != newBuild)
            {
                Uninstall(oldBuild, installDir);
            }
        }

        /// <summary>
        /// Removes the build's InstallInfo key and its folder under installDir, if present.
        /// </summary>
        public static void Uninstall(string build, string installDir)
        {
            Registry.LocalMachine.DeleteSubKeyTree(InstallInfoKey + "\\" + build, false);
            string appDir = Path.Combine(installDir, build);
            if (Directory.Exists(appDir))
            {
                Directory.Delete(appDir, true);
            }
        }

        /// <summary>
        /// InstalledApplicationRecord, schema 2, one name with the no-language ID "".
        /// </summary>
        private static void WriteRecord(string path, string build, string name)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter xml = XmlWriter.Create(path, settings))
            {
                xml.WriteStartElement("InstalledApplicationRecord");
                xml.WriteElementString("BuildID", build);
                xml.WriteElementString("Customer", "");
                xml.WriteElementString("Variant", "");
                xml.WriteElementString("Schema", "2");
                xml.WriteStartElement("ApplicationNames");
                xml.WriteStartElement("LocalizedName");
                xml.WriteElementString("LanguageID", "");
                xml.WriteElementString("AppName", name);
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
        }
    }
}
