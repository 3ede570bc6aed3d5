// Stand-in for the update server's publishing step, used to run appupdater on this machine.
// Generates the server folder (master record, update records, installer chunks, rules,
// billboards, public key) from stubs/sample/apps.xml; formats as the updater's XmlSerializer
// models read them (src/utility/MasterUpdateRecord.cs, PatchManifestUpdate.cs, Chunk_Info.cs,
// PatchManifest.cs, BillboardInfo.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace UpdateServerStub
{
    public static class Generator
    {
        public const int DefaultChunkSize = 16384;
        public const int DefaultInstallerSize = 100000;

        /// <summary>
        /// The OS strings PatchManager.Find compares with: Windows 7, and the empty major version
        /// the updater computes on a host it does not map (Linux, Windows 8 and later).
        /// </summary>
        public static readonly string[] OsNames = { "Windows 7 x86", "Windows 7 x64", "Windows  x86", "Windows  x64" };

        private const string RuleSettingsFile = "settings_samplerule.xml";
        private const string RuleStringsFile = "strings_samplerule.xml";
        private const string BillboardHtmlFile = "billboard.html";

        private static readonly string[] GeneratedDirs = { "records", "chunks", "installers", "desc", "rules", "billboards" };
        private static readonly string[] GeneratedFiles = { "master.xml", "publickey.xml", "ping.txt", "support.html" };

        public static List<XmlElement> LoadApps(string sampleDir, out XmlElement sample)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(sampleDir, "apps.xml"));
            sample = doc.DocumentElement;
            List<XmlElement> apps = new List<XmlElement>();
            foreach (XmlElement app in sample.SelectNodes("app"))
            {
                apps.Add(app);
            }
            return apps;
        }

        public static void Generate(string sampleDir, string root, int port)
        {
            string baseUrl = "http://127.0.0.1:" + port + "/";
            XmlElement sample;
            List<XmlElement> apps = LoadApps(sampleDir, out sample);
            int chunkSize = IntAttribute(sample, "chunkSize", DefaultChunkSize);

            Clean(root);
            using (Signer signer = new Signer())
            {
                // Every build gets a record, so a build with nothing to update to finds its record
                // with no Application_Data for it ("no update") in both the UI check and -c.
                List<string> builds = new List<string>();
                foreach (XmlElement app in apps)
                {
                    string build = app.GetAttribute("build");
                    builds.Add(build);
                    Update update = null;
                    if (app.GetAttribute("updateTo") != "")
                    {
                        update = GenerateUpdate(app, root, baseUrl, chunkSize, signer);
                    }
                    signer.WriteSignedRecord(UpdateRecord(update, baseUrl), Path.Combine(root, "records", build + ".xml"));
                }
                foreach (XmlElement app in apps)
                {
                    string updateTo = app.GetAttribute("updateTo");
                    if (updateTo != "" && !builds.Contains(updateTo))
                    {
                        builds.Add(updateTo);
                        signer.WriteSignedRecord(UpdateRecord(null, baseUrl), Path.Combine(root, "records", updateTo + ".xml"));
                    }
                }

                StringBuilder master = new StringBuilder();
                using (XmlWriter xml = Writer(master))
                {
                    xml.WriteStartElement("MasterUpdateRecord");
                    xml.WriteElementString("Schema", "1");
                    xml.WriteStartElement("RecordList");
                    foreach (string build in builds)
                    {
                        xml.WriteStartElement("Record");
                        xml.WriteElementString("BuildID", build);
                        xml.WriteElementString("Url", baseUrl + "records/" + build + ".xml");
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                signer.WriteSignedRecord(master.ToString(), Path.Combine(root, "master.xml"));
                WriteText(Path.Combine(root, "publickey.xml"), signer.PublicKeyXml);
            }
            WriteText(Path.Combine(root, "ping.txt"), "ok\n");
            WriteText(Path.Combine(root, "support.html"), Html("PelviMex support",
                "This is the support page of the stand-in update server on this machine."));
        }

        /// <summary>
        /// What an update record says of one app's update.
        /// </summary>
        private sealed class Update
        {
            public string Build;
            public string UpdateTo;
            public string Hash;
            public int Size;
            public int ChunkSize;
            public int SuffixLength;
            public string SetupName;
            public List<string[]> Chunks = new List<string[]>();
            public string RulesUrl = "";
            public string BillboardsUrl = "";
        }

        /// <summary>
        /// Writes the installer, its chunks, the description page, rules and billboards of one
        /// app's update.
        /// </summary>
        private static Update GenerateUpdate(XmlElement app, string root, string baseUrl, int chunkSize, Signer signer)
        {
            string build = app.GetAttribute("build");
            string updateTo = app.GetAttribute("updateTo");
            Update update = new Update();
            update.Build = build;
            update.UpdateTo = updateTo;
            update.ChunkSize = chunkSize;

            // The installer: this build's copy of sampleinstaller.exe, padded, with its install data.
            Dictionary<string, string> trailer = new Dictionary<string, string>();
            trailer["oldBuild"] = build;
            trailer["newBuild"] = updateTo;
            trailer["name"] = app.GetAttribute("name");
            trailer["installDir"] = app.GetAttribute("installDir");
            trailer["fail"] = app.GetAttribute("installerFails") == "true" ? "true" : "false";
            byte[] exe = File.ReadAllBytes(typeof(SampleInstaller.Installer).Assembly.Location);
            byte[] tail = SampleInstaller.Installer.BuildTrailer(trailer);
            int size = Math.Max(IntAttribute(app, "installerSize", DefaultInstallerSize), exe.Length + tail.Length);
            byte[] installer = new byte[size];
            // Padding of fixed pseudo-random bytes, so every chunk differs from the others.
            new Random(size).NextBytes(installer);
            Buffer.BlockCopy(exe, 0, installer, 0, exe.Length);
            Buffer.BlockCopy(tail, 0, installer, size - tail.Length, tail.Length);

            // chunk_file_name must hold a dot; the part before the first one names the download
            // folder and the download mutex, so it is unique per update.
            string setupName = "setup-" + updateTo.Replace('.', '_') + ".exe";
            WriteBytes(Path.Combine(root, "installers", setupName), installer);
            update.SetupName = setupName;
            update.Size = size;
            update.Hash = Signer.FileHash(installer);
            int chunkCount = (size + chunkSize - 1) / chunkSize;
            update.SuffixLength = Math.Max(3, chunkCount.ToString().Length);
            for (int i = 0; i < chunkCount; i++)
            {
                byte[] chunk = new byte[Math.Min(chunkSize, size - i * chunkSize)];
                Buffer.BlockCopy(installer, i * chunkSize, chunk, 0, chunk.Length);
                string suffix = (i + 1).ToString().PadLeft(update.SuffixLength, '0');
                WriteBytes(Path.Combine(root, "chunks", setupName + "." + suffix), chunk);
                update.Chunks.Add(new string[] { Signer.FileHash(chunk), suffix });
            }

            XmlElement description = (XmlElement)app.SelectSingleNode("description");
            WriteText(Path.Combine(root, "desc", "en", updateTo + ".html"), Html(app.GetAttribute("name") + " " + updateTo,
                description == null ? "" : description.InnerText));

            XmlNodeList rules = app.SelectNodes("rule");
            if (rules.Count > 0)
            {
                update.RulesUrl = baseUrl + "rules/" + build + ".xml";
                StringBuilder master = new StringBuilder();
                using (XmlWriter xml = Writer(master))
                {
                    xml.WriteStartElement("Rule_Master");
                    xml.WriteStartElement("rules");
                    int n = 0;
                    foreach (XmlElement rule in rules)
                    {
                        string zipName = build + "-rule" + (++n) + ".zip";
                        XmlElement input = (XmlElement)rule.SelectSingleNode("*").CloneNode(true);
                        string fixUrl = Resolve(baseUrl, rule.GetAttribute("fixUrl"));
                        input.SetAttribute("url", fixUrl);
                        Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
                        files["samplerule.dll"] = File.ReadAllBytes(typeof(samplerule.RequirementRule).Assembly.Location);
                        files[RuleSettingsFile] = Encoding.UTF8.GetBytes(P5I("url", fixUrl));
                        files[RuleStringsFile] = Encoding.UTF8.GetBytes(P5P("message", rule.GetAttribute("message")));
                        byte[] zip = Zip(files);
                        WriteBytes(Path.Combine(root, "rules", zipName), zip);

                        xml.WriteStartElement("Rule_Info");
                        xml.WriteAttributeString("hash", Signer.FileHash(zip));
                        xml.WriteElementString("url", baseUrl + "rules/");
                        xml.WriteElementString("zipfile_name", zipName);
                        xml.WriteElementString("dll_name", "samplerule.dll");
                        xml.WriteElementString("class_name", "RequirementRule");
                        xml.WriteElementString("xml_message_in", input.OuterXml);
                        xml.WriteElementString("strings_file_name", RuleStringsFile);
                        xml.WriteElementString("settings_file_name", RuleSettingsFile);
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                signer.WriteSignedRecord(master.ToString(), Path.Combine(root, "rules", build + ".xml"));
            }

            XmlNodeList billboards = app.SelectNodes("billboard");
            if (billboards.Count > 0)
            {
                update.BillboardsUrl = baseUrl + "billboards/" + build + ".xml";
                StringBuilder master = new StringBuilder();
                using (XmlWriter xml = Writer(master))
                {
                    xml.WriteStartElement("Billboard_Master");
                    xml.WriteStartElement("billboards");
                    int n = 0;
                    foreach (XmlElement billboard in billboards)
                    {
                        string zipName = build + "-billboard" + (++n) + ".zip";
                        Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
                        files[BillboardHtmlFile] = Encoding.UTF8.GetBytes(Html(billboard.GetAttribute("title"), billboard.InnerText));
                        byte[] zip = Zip(files);
                        WriteBytes(Path.Combine(root, "billboards", zipName), zip);

                        xml.WriteStartElement("Billboard_Info");
                        xml.WriteAttributeString("hash", Signer.FileHash(zip));
                        xml.WriteElementString("lang", "en");
                        xml.WriteElementString("url", baseUrl + "billboards/");
                        xml.WriteElementString("zipfile_name", zipName);
                        xml.WriteElementString("html_file_name", BillboardHtmlFile);
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                signer.WriteSignedRecord(master.ToString(), Path.Combine(root, "billboards", build + ".xml"));
            }

            return update;
        }

        /// <summary>
        /// An Application_Update with one Application_Data per OS string for the update, or none
        /// (the "no update" answer) when update is null.
        /// </summary>
        private static string UpdateRecord(Update update, string baseUrl)
        {
            StringBuilder record = new StringBuilder();
            using (XmlWriter xml = Writer(record))
            {
                xml.WriteStartElement("Application_Update");
                xml.WriteElementString("schema", "1");
                xml.WriteStartElement("Applications");
                foreach (string os in update == null ? new string[0] : OsNames)
                {
                    xml.WriteStartElement("Application_Data");
                    xml.WriteAttributeString("hash", update.Hash);
                    xml.WriteElementString("file_size", update.Size.ToString());
                    xml.WriteElementString("cur_version", update.Build);
                    xml.WriteElementString("update_to", update.UpdateTo);
                    xml.WriteElementString("OS", os);
                    xml.WriteElementString("url_to_description", baseUrl + "desc/");
                    xml.WriteElementString("file_name_for_description", update.UpdateTo + ".html");
                    xml.WriteElementString("url_to_billboards", update.BillboardsUrl);
                    xml.WriteElementString("url_to_rules", update.RulesUrl);
                    xml.WriteElementString("patches", "");
                    xml.WriteStartElement("file_chunk");
                    xml.WriteElementString("file_suffix_length", update.SuffixLength.ToString());
                    xml.WriteElementString("total_file_chunks", update.Chunks.Count.ToString());
                    xml.WriteElementString("chunk_size_in_bytes", update.ChunkSize.ToString());
                    xml.WriteElementString("chunk_file_url", baseUrl + "chunks/");
                    xml.WriteElementString("chunk_file_name", update.SetupName);
                    xml.WriteStartElement("chunks");
                    foreach (string[] chunk in update.Chunks)
                    {
                        xml.WriteStartElement("Chunk_Info");
                        xml.WriteAttributeString("hash", chunk[0]);
                        xml.WriteAttributeString("suffix_number", chunk[1]);
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                xml.WriteFullEndElement();
                xml.WriteEndElement();
            }
            return record.ToString();
        }

        /// <summary>
        /// A P5I settings file: one default/default module of key elements.
        /// </summary>
        private static string P5I(string key, string value)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter xml = Writer(text))
            {
                xml.WriteStartElement("settings");
                xml.WriteStartElement("module");
                xml.WriteAttributeString("cust", "default");
                xml.WriteAttributeString("var", "default");
                xml.WriteStartElement("key");
                xml.WriteAttributeString("name", key);
                xml.WriteAttributeString("value", value);
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            return text.ToString();
        }

        /// <summary>
        /// A P5P strings file: one default/default/en module of string/substring elements.
        /// </summary>
        private static string P5P(string key, string value)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter xml = Writer(text))
            {
                xml.WriteStartElement("strings");
                xml.WriteStartElement("module");
                xml.WriteAttributeString("cust", "default");
                xml.WriteAttributeString("var", "default");
                xml.WriteAttributeString("lang", "en");
                xml.WriteStartElement("string");
                xml.WriteStartElement("substring");
                xml.WriteAttributeString("name", key);
                xml.WriteString(value);
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            return text.ToString();
        }

        private static byte[] Zip(Dictionary<string, byte[]> files)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    foreach (KeyValuePair<string, byte[]> file in files)
                    {
                        using (Stream entry = zip.CreateEntry(file.Key).Open())
                        {
                            entry.Write(file.Value, 0, file.Value.Length);
                        }
                    }
                }
                return memory.ToArray();
            }
        }

        private static string Html(string title, string text)
        {
            string t = System.Security.SecurityElement.Escape(title);
            return "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + t + "</title></head>\n<body><h1>" + t
                + "</h1>\n<p>" + System.Security.SecurityElement.Escape(text) + "</p></body></html>\n";
        }

        private static XmlWriter Writer(StringBuilder output)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            settings.NewLineChars = "\n";
            return XmlWriter.Create(output, settings);
        }

        private static string Resolve(string baseUrl, string url)
        {
            return url.Contains("://") ? url : baseUrl + url;
        }

        private static int IntAttribute(XmlElement element, string name, int fallback)
        {
            string value = element.GetAttribute(name);
            return value == "" ? fallback : int.Parse(value);
        }

        private static void Clean(string root)
        {
            Directory.CreateDirectory(root);
            foreach (string dir in GeneratedDirs)
            {
                if (Directory.Exists(Path.Combine(root, dir)))
                {
                    Directory.Delete(Path.Combine(root, dir), true);
                }
            }
            foreach (string file in GeneratedFiles)
            {
                File.Delete(Path.Combine(root, file));
            }
        }

        private static void WriteBytes(string path, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        private static void WriteText(string path, string text)
        {
            WriteBytes(path, new UTF8Encoding(false).GetBytes(text));
        }
    }
}
