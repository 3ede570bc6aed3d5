using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using appupdater.Win32;
using System.IO;
using appupdater.Properties;
using au_common;
using appupdater.utility;

namespace appupdatercore.utility
{
    class CustomerFileSupport
    {
        /// <summary>
        /// Get application path of the parent application
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationPath()
        {
            // The relative path is resolved against the process's current directory when a file
            // under it is opened, not against the executable's folder; the registry path is used
            // only if this comes back null or empty.
            string path = _UseRelativePath();
            
            if (string.IsNullOrEmpty(path))
            {
                path = _GetApplicationPathFromRegistry();
            }

            return path;
        }

        /// <summary>
        /// Gets the application path from the registry of the parent application
        /// </summary>
        /// <returns></returns>
        static string _GetApplicationPathFromRegistry()
        {
            // Reads the value named by the RegistryInstallPath setting under the HKLM key named by
            // RegistryInstallKey.
            return NativeMethods.GetHKLMRegistryValue(
                Settings.Default.RegistryInstallKey,
                Settings.Default.RegistryInstallPath);
        }

        /// <summary>
        /// Use relative path is intended to give the developer the option of using
        /// hard coded relative path instead of getting the path from the registry
        /// </summary>
        /// <returns></returns>
        static string _UseRelativePath()
        {
            // Ends with a backslash because callers append file names to it directly, e.g. the
            // OverrideFileName setting.
            return "..\\..\\bin\\";
        }


        /// <summary>
        /// Gets the application version by means of reading the overrides file of the parent application
        /// Returns the application version from the from the overrides file. If hard coded relative
        /// path is not enabled, get application version from the registry.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetApplicationVersionFromOverridesFile(string filePath)
        {
            // An empty result means the overrides file could not be read or parsed, and only then
            // is the registry version used.
            string versionNumber = _UseRelativePathApplicationVersion();
            
            if( string.IsNullOrEmpty(versionNumber))
            {
                versionNumber = _GetApplicationVersionFromRegistry();
            }
            return versionNumber;
        }

        /// <summary>
        /// Get application version number from registry of the parent application
        /// </summary>
        /// <returns></returns>
        static string _GetApplicationVersionFromRegistry()
        {
            // Same HKLM key as the install path, but the value named by RegistryInstallVersion.
            return NativeMethods.GetHKLMRegistryValue(
                Settings.Default.RegistryInstallKey,
                Settings.Default.RegistryInstallVersion);

        }

        /// <summary>
        /// Returns the application version from the from the overrides file 
        /// </summary>
        /// <returns></returns>
        static string _UseRelativePathApplicationVersion()
        {
            // The overrides file sits in the relative folder: "..\\..\\bin\\" followed by the
            // OverrideFileName setting.
            string overrideFile = _UseRelativePath() + 
                Settings.Default.OverrideFileName; 
            string versionNumber="";
            string major = "0";
            string minor = "0";
            string buildID = "0";
            string revision = "00";
            char[] splitter = { '=' };
            try
            {
                using (TextReader tr = File.OpenText(overrideFile))
                {
                    string line = tr.ReadLine();
                    while (line != null)
                    {
                        // Matching uses a lowercased, trimmed copy so key names are
                        // case-insensitive, while the value is cut from the original line and
                        // keeps its case. Any line containing '*' is ignored whatever key it
                        // names.
                        string stripped = line.ToLower().Trim();
                        // The branches are exclusive and tested in this order, so a line naming
                        // two keys sets only the first; a key repeated later in the file
                        // overwrites the earlier value.
                        if (stripped.Contains("majorversion") && (!stripped.Contains("*")))
                        {
                            // Split at the first '=' only, so "Revision = 1=2" gives "1=2". A
                            // matching line without '=' has one token, tokens[1] throws, and the
                            // catch turns the whole file's result into an empty string.
                            string[] tokens = line.Split(splitter, 2);
                            major = tokens[1].Trim();
                        }
                        else if (stripped.Contains("minorversion") && (!stripped.Contains("*")))
                        {
                            string[] tokens = line.Split(splitter, 2);
                            minor = tokens[1].Trim();
                        }
                        else if (stripped.Contains("buildid") && (!stripped.Contains("*")))
                        {
                            string[] tokens = line.Split(splitter, 2);
                            buildID = tokens[1].Trim();
                        }
                        else if (stripped.Contains("revision") && (!stripped.Contains("*")))
                        {
                            string[] tokens = line.Split(splitter, 2);
                            revision = tokens[1].Trim();
                        }
                        line = tr.ReadLine();
                    }
                }
                // Built only after the whole file was read without error; a missing file or a bad
                // line leaves versionNumber empty, which sends the caller to the registry.
                versionNumber = major + "." + minor + "." + buildID 
                    + "." + revision;
            }
            catch (System.Exception)
            {
            }

            return versionNumber;
        }


        /// <summary>
        /// Gets customer locale from overrides file.
        /// The value of customer will be 'generic' if the customer specified is not available.
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="variant"></param>
        /// <param name="lang"></param>
        public static void GetCustomerLocaleFromOverridesFile(ref string customer,
            ref string variant, ref string lang)
        {
            // The outputs are cleared first, so a key missing from the file comes back as an empty
            // string.
            customer = "";
            variant = "";
            lang = "";

            // There is no try here: a missing or unreadable overrides file throws to the caller.
            string fileName = CustomerFileSupport.GetApplicationPath() + Settings.Default.OverrideFileName;
            using (TextReader tr = File.OpenText(fileName))
            {
                string line = tr.ReadLine();

                while (line != null)
                {
                    // The line is lowercased before values are cut, so customer, variant and
                    // language all come back lowercase.
                    line = line.ToLower().Trim();
                   
                    // These are independent ifs, so a line containing several key names sets each
                    // of them, and a key named again later overwrites the earlier value; lines
                    // containing '*' are skipped.
                    if (line.Contains("customer") && (!line.Contains("*")))
                    {
                        // Takes everything after the first '='; with no '=' IndexOf gives -1, so
                        // the whole line is taken, e.g. a bare "customer" line yields the value
                        // "customer".
                        customer = line.Substring(line.IndexOf("=") + 1);
                    }

                    if (line.Contains("variant") && (!line.Contains("*")))
                    {
                        variant = line.Substring(line.IndexOf("=") + 1);
                    }

                    if (line.Contains("language") && (!line.Contains("*")))
                    {
                        lang = line.Substring(line.IndexOf("=") + 1);
                        lang = lang.Trim();
                        {
                            // A language value starting with '#' is commented out, so lang is
                            // left empty without mapping.
                            if (lang.Length > 0 && lang[0] == '#')
                            {
                                lang = "";
                                // The next line must be read before continue, because continue
                                // skips the ReadLine at the bottom of the loop; without it the
                                // same line would be tested forever.
                                line = tr.ReadLine();
                                continue;
                            }
                        }
                       
                        // "optimal" is resolved through MapLanguages.FindLanguage(true); any other
                        // value passes through unchanged.
                        lang = GetLanguage(lang.Trim(), true);
                    }

                    line = tr.ReadLine();
                }
            }
            // The final trims remove spaces left after '=', as in "variant = pro".
            customer = customer.Trim();
            variant = variant.Trim();
            lang = lang.Trim();
        }

        /// <summary>
        /// True when the UI language is written right to left (Arabic, Hebrew, Persian, Urdu).
        /// </summary>
        public static bool IsRTLLanguage
        {
            get
            {
                // The ?? turns a null mapped language into "" before splitting; "optimal" is
                // mapped here with English not stripped.
                string lang = GetLanguage(Settings.Default.MyLanguage, false) ?? "";
                // Only the primary subtag is compared, case-insensitively: "he-IL" and "AR_sa"
                // give "he" and "ar" and return true, "en-US" gives "en" and returns false, and ""
                // stays "" and returns false.
                return Array.IndexOf(new[] { "ar", "he", "fa", "ur" }, lang.Split('-', '_')[0].ToLower()) >= 0;
            }
        }

        /// <summary>
        /// Does language mapping if lnaguage is defined
        /// </summary>
        /// <param name="language"></param>
        /// <param name="bStripEnglish"></param>
        /// <returns></returns>
        public static string GetLanguage(string language, bool bStripEnglish)
        {
            //check if the language is specified as null, empty or 'optimal'
            string lang = language;
            // Null or empty becomes "", "optimal" in any letter case is resolved by
            // MapLanguages.FindLanguage, and any other value is returned exactly as given, without
            // trimming or lowercasing.
            if (string.IsNullOrEmpty(lang))
            {
                lang = "";
            }
            else if (lang.ToLower() == "optimal")
            {
                // bStripEnglish is only passed through to FindLanguage.
                lang = MapLanguages.FindLanguage(bStripEnglish);
            }
            else
            {
                lang = language;
            }
            return lang;
        }

        public static void LoadSettings(string fileName, string customer, string variant,
            Dictionary<string, string> d)
        {
            try
            {
                XmlDocument ruleFile = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                ruleFile.XmlResolver = null;
                ruleFile.Load(fileName);
                // GetElementsByTagName finds module elements at any depth, not just under the
                // root.
                XmlNodeList settingsTags = ruleFile.GetElementsByTagName("module");

                // read them hierarchically
                XmlNode[] nodes = new XmlNode[3];
                // Slot 0 takes cust="default" var="default", slot 1 the customer with
                // var="default", slot 2 the customer with the given variant. Values must match
                // exactly, case included; if several modules fit one slot the last in the document
                // wins, and modules missing either attribute are ignored.
                foreach (XmlNode node in settingsTags)
                {
                    if (node.Attributes["cust"] != null
                        && node.Attributes["var"] != null)
                    {
                        // A module that fits several slots, as when customer is itself "default",
                        // is placed only in the first branch that matches.
                        if (node.Attributes["cust"].Value == "default"
                            && node.Attributes["var"].Value == "default")
                            nodes[0] = node;
                        else if (node.Attributes["cust"].Value == customer
                        && node.Attributes["var"].Value == "default")
                            nodes[1] = node;
                        else if (node.Attributes["cust"].Value == customer
                            && node.Attributes["var"].Value == variant)
                            nodes[2] = node;
                    }
                }
                // Applied general to specific, so a customer value overrides the default and a
                // variant value overrides both; e.g. timeout=30 in the default module and
                // timeout=60 in the customer module leaves 60.
                foreach (XmlNode node in nodes)
                {
                    if (node == null)
                        continue;
                    AddSettings(node, d);
                }
            }
            catch (System.Exception)
            {
                // Any failure, including a missing file or malformed XML, ends the whole process
                // at once with the InvalidSettingsSchema exit code, so callers never see an
                // exception.
                Environment.ExitCode = (int)MeldanixExitCode.InvalidSettingsSchema;
                Environment.Exit(Environment.ExitCode);
            }
        }

        static void AddSettings(XmlNode node, IDictionary<string, string> d)
        {
            // A null dictionary makes this a no-op.
            if (d == null)
                return;

            XmlNodeList nodeList = node.ChildNodes;
            foreach (XmlNode child in nodeList)
            {
                // Only direct children named key are read; nested elements are not searched.
                if (child.Name == "key")
                {
                    // Both attributes are trimmed; a key missing either one is skipped rather than
                    // stored with null.
                    string name = child.Attributes["name"] == null
                        ? null
                        : child.Attributes["name"].Value.Trim();
                    string value = child.Attributes["value"] == null
                        ? null
                        : child.Attributes["value"].Value.Trim();

                    if (name != null && value != null)
                        AddOrReplace(d, name, value);
                }
            }
        }

        /// <summary>
        /// Unlike LoadSettings there is no catch, so load or parse errors propagate to the caller.
        /// </summary>
        public static void LoadStrings(string fileName, string customer,
            string variant, string language,
            Dictionary<string, string> d)
        {
            // Open the document
            XmlDocument ruleFile = new XmlDocument();
            ruleFile.XmlResolver = null;
            ruleFile.Load(fileName);

            // find the module nodes
            XmlNodeList modules = ruleFile.GetElementsByTagName("module");

            // Six slots, general to specific: default/default/en, default/default/language,
            // customer/default/en, customer/default/language, customer/variant/en,
            // customer/variant/language. English fills in under each level and the requested
            // language overrides it.
            XmlNode[] myNodes = new XmlNode[6];
            foreach (XmlNode mod in modules)
            {
                if (mod.Attributes["cust"] != null
                    && mod.Attributes["var"] != null
                    && mod.Attributes["lang"] != null)
                {
                    // This test stands apart from the else-if chain below, so when language is
                    // "en" a default English module fills both slot 0 and slot 1.
                    if (mod.Attributes["cust"].Value == "default"
                        && mod.Attributes["var"].Value == "default"
                        && mod.Attributes["lang"].Value == "en")
                        myNodes[0] = mod;

                    if (mod.Attributes["cust"].Value == "default"
                        && mod.Attributes["var"].Value == "default"
                        && mod.Attributes["lang"].Value == language)
                        myNodes[1] = mod;
                    else if (mod.Attributes["cust"].Value == customer
                        && mod.Attributes["var"].Value == "default"
                        && mod.Attributes["lang"].Value == "en")
                        myNodes[2] = mod;
                    else if (mod.Attributes["cust"].Value == customer
                        && mod.Attributes["var"].Value == "default"
                        && mod.Attributes["lang"].Value == language)
                        myNodes[3] = mod;
                    else if (mod.Attributes["cust"].Value == customer
                        && mod.Attributes["var"].Value == variant
                        && mod.Attributes["lang"].Value == "en")
                        myNodes[4] = mod;
                    else if (mod.Attributes["cust"].Value == customer
                        && mod.Attributes["var"].Value == variant
                        && mod.Attributes["lang"].Value == language)
                        myNodes[5] = mod;
                }
            }

            // Empty slots are skipped and later slots overwrite earlier keys; because English and
            // language alternate, a variant's English module (slot 4) overrides the customer's
            // French text (slot 3) for the same key when language is "fr".
            foreach (XmlNode mod in myNodes)
            {
                if (mod != null)
                    AddStrings(mod, d);
            }
        }

        static void AddStrings(XmlNode node, IDictionary<string, string> d)
        {
            if (d == null)
                return;

            foreach (XmlNode stringNode in node.ChildNodes)
            {
                // Only string elements whose single child is a substring element are used; the key
                // is that substring's trimmed name attribute.
                if (stringNode.Name == "string"
                    && stringNode.HasChildNodes
                    && stringNode.ChildNodes.Count == 1
                    && stringNode.FirstChild.Name == "substring")
                {
                    string key = stringNode.FirstChild.Attributes["name"] == null
                        ? null
                        : stringNode.FirstChild.Attributes["name"].Value.Trim();
                    // The value is taken only when the substring holds exactly one text node, and
                    // it is kept untrimmed; empty substrings, or ones containing elements or other
                    // node kinds, are skipped.
                    if (stringNode.FirstChild.HasChildNodes
                        && stringNode.FirstChild.ChildNodes.Count == 1
                        && stringNode.FirstChild.FirstChild.NodeType == XmlNodeType.Text)
                    {
                        string value = stringNode.FirstChild.FirstChild.Value;

                        if (key != null && value != null)
                            AddOrReplace(d, key, value);
                    }

                }
            }
        }

        static void AddOrReplace(IDictionary<string, string> d, string key, string value)
        {
            if (d == null)
                return;

            // Last write wins: a repeated key replaces the earlier value instead of throwing as
            // Dictionary.Add would.
            if (d.ContainsKey(key))
                d[key] = value;
            else
                d.Add(key, value);
        }

        /// <summary>
        /// Loads the property bag in the file specified
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="d"></param>
        public static void LoadKeys(string fileName, Dictionary<string, string> d )
        {
            // A missing or unnamed file quietly leaves d unchanged.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return;

            // using reads the content of the file, and closes it automatically when the current scope exits
            using (TextReader tr = File.OpenText(fileName))
            {
                RemoveHeader(tr);
                ExtractKeyPair(tr, d);
            }
        }

        /// <summary>
        /// Extract the key pair from the specified file
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="d"></param>
        static void ExtractKeyPair(TextReader tr, IDictionary<string, string> d)
        {
            // A null dictionary returns before anything is read.
            if (d == null)
                return;

            string line = tr.ReadLine();
            char[] splitter = { '=' };
            while (line != null)
            {
                line = line.Trim();
                // Split at the first '=' only: "  Path = a=b " gives key "Path" and value "a=b";
                // lines without '=' are ignored.
                string[] tokens = line.Split(splitter, 2);
                if (tokens.Length > 1)
                {
                    tokens[0] = tokens[0].Trim();
                    tokens[1] = tokens[1].Trim();
                    // Only a key that is empty or exactly "#" is skipped, as in "= x" or "# = x".
                    if (tokens[0].Length == 0 || tokens[0] == "#")
                    {
                        line = tr.ReadLine();
                        continue;
                    }
                    // A repeated key overwrites the earlier value.
                    if (d.ContainsKey(tokens[0]))
                    {
                        d[tokens[0]] = tokens[1];
                    }
                    else
                    {
                        d.Add(tokens[0], tokens[1]);
                    }
                }

                line = tr.ReadLine();
            }
        }


        /// <summary>
        /// Remove the header from the file specified
        /// </summary>
        /// <param name="tr"></param>
        public static void RemoveHeader(TextReader tr)
        {
            string line = tr.ReadLine();

            while (line != null)
            {
                line = line.Trim();
                if (line.Contains("*/"))
                    break;

                line = tr.ReadLine();
            }
        }
    }
}
