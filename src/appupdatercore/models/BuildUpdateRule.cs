using appupdater.utility;

namespace appupdatercore.models
{
    /// <summary>
    /// A rule of an update record after it ran.
    /// </summary>
    public class BuildUpdateRule
    {
        public BuildUpdateRule(Rule_Info info)
        {
            Info = info;
        }

        public Rule_Info Info { get; private set; }
        public bool ExecutePassed { get { return Info.ns_isValid; } }
        public int ExecuteErrorCode { get { return (int)Info.ns_errorCode; } }
        public string SettingsPath { get { return Info.SettingPath; } }
        public string StringsPath { get { return Info.StringsPath; } }
        public string XmlMessageIn { get { return Info.xml_message_in; } }
    }
}
