using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace appupdater.utility
{
    /// <summary>
    /// Rule Info contains information about a single rule or dialog.
    /// </summary>
    public class Rule_Info
    {
        /// <summary>
        /// Attributes without an initializer stay null when absent from the XML; the other fields
        /// default to empty.
        /// </summary>
        [XmlAttribute]
        public string hash;						//hash of the zipfile
        public string url = "";
        public string zipfile_name = "";
        public string dll_name = "";
        public string class_name = "";
        public string xml_message_in = "";
        public string strings_file_name = "";
        public string settings_file_name = "";

        /// <summary>
        /// The ns_ fields are runtime state filled in after download.
        /// </summary>
        [NonSerialized, XmlIgnore] //string to save the installation path
        public string ns_saveZipDirectoryName = "";
        [NonSerialized, XmlIgnore]
        public string ns_saveZipFilePath = "";
        [NonSerialized, XmlIgnore]
        public string ns_xmlMessageOut = "";
        [NonSerialized, XmlIgnore]
        public bool ns_isValid = false;
        [NonSerialized, XmlIgnore]
        public long ns_errorCode;
        [NonSerialized, XmlIgnore]         //Flag for determining if this download was successful or not.
        public bool ns_bDownloadSuccessful = false;

        /// <summary>
        /// Returns the path to the local setting file for a specified rule.
        /// Return the full path.
        /// </summary>
        public string SettingPath
        {
            get
            {
                // Returns an empty string when no settings file is named, so callers can test with
                // IsNullOrEmpty.
                if (string.IsNullOrEmpty(this.settings_file_name))
                {
                    return "";
                }
                // Example: directory C:\r and file s.xml give C:\r\s.xml. If the directory is
                // empty, the result starts with "\".
                string settingPath = this.ns_saveZipDirectoryName + "\\" + this.settings_file_name;
                return settingPath;
            }
        }

        /// <summary>
        /// Returns the path to the local string pack file for a specified rule
        /// Return the full path.
        /// </summary>
        public string StringsPath
        {
            get
            {
                if (string.IsNullOrEmpty(this.strings_file_name))
                {
                    return "";
                }
                string stringPackPath = this.ns_saveZipDirectoryName + "\\" + this.strings_file_name;
                return stringPackPath;
            }
        }
    };


    /// <summary>
    /// Root of the rule manifest; its signature is checked before it is deserialized.
    /// </summary>
    public class Rule_Master
    {
        [XmlAttribute]
        public string hash;						//hash of the whole document
        public List<Rule_Info> rules = new List<Rule_Info>();
    }
}
