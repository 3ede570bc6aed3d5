namespace appupdater.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// HKLM key of the parent application, holding RegistryInstallPath and RegistryInstallVersion.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\PelviMex\\PelviMex for Windows")]
        public string RegistryInstallKey
        {
            get { return ((string)(this["RegistryInstallKey"])); }
        }
    }
}
