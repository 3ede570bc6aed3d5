namespace appupdater.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "" +
        "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase, appupdatercore.interfaces.ISettings {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("appupdater")]
        public string ModuleName {
            get {
                return ((string)(this["ModuleName"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("pcdroverrides.p5i")]
        public string OverrideFileName {
            get {
                return ((string)(this["OverrideFileName"]));
            }
            set {
                this["OverrideFileName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".xml")]
        public string ResourceExtension {
            get {
                return ((string)(this["ResourceExtension"]));
            }
            set {
                this["ResourceExtension"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LangIDsWithMELDANIXLangs.properties")]
        public string LangIDFileName {
            get {
                return ((string)(this["LangIDFileName"]));
            }
            set {
                this["LangIDFileName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProgRoot")]
        public string RegistryInstallPath {
            get {
                return ((string)(this["RegistryInstallPath"]));
            }
            set {
                this["RegistryInstallPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ProdVersion")]
        public string RegistryInstallVersion {
            get {
                return ((string)(this["RegistryInstallVersion"]));
            }
            set {
                this["RegistryInstallVersion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyCustomer {
            get {
                string result = (string)(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\PelviMex\\PelviMex for Windows", "CustomerToFake", null));
                if (result == null)
                    return (string)this["MyCustomer"];
                return result;
            }
            set {
                this["MyCustomer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyVariant {
            get {
                string result = (string)(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\PelviMex\\PelviMex for Windows", "VariantToFake", null));
                if (result == null)
                    return (string)this["MyVariant"];
                return result;
            }
            set {
                this["MyVariant"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MyBuildID {
            get {
                return ((string)(this["MyBuildID"]));
            }
            set {
                this["MyBuildID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Optimal")]
        public string MyLanguage {
            get {
                return ((string)(this["MyLanguage"]));
            }
            set {
                this["MyLanguage"] = value;
            }
        }
    }
}
