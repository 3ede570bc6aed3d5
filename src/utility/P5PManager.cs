/*
 * Serves display strings for the configured module, customer, variant and language from one shared
 * instance. The first read of Instance builds it; the constructor resolves the language through
 * CustomerFileSupport.GetLanguage and hands the key dictionary to CustomerFileSupport.LoadStrings
 * with the file name "strings_" plus module plus extension. Value looks a key up, expands
 * placeholder tokens through TokenReplace, which itself calls Value for the tokens' keys, and
 * trims the result.
 */
using System;
using System.Collections.Generic;
using appupdater.utility;
using Properties = appupdater.Properties;

namespace appupdatercore.utility {

    internal class P5PManager {
        private static object syncRoot = new Object();
        private static volatile P5PManager instance = null;
        private String module = Properties.Settings.Default.ModuleName;
        private String ext = Properties.Settings.Default.ResourceExtension;

        private Dictionary<string, String> keys = new Dictionary<string, string>();

        private P5PManager() {
            LoadStringWithCustomerVariantLanguage();
        }

        private void LoadStringWithCustomerVariantLanguage() {
            String customer = "";
            String variant = "";
            String language = "";


            customer = Properties.Settings.Default.MyCustomer;
            if (customer.ToLower() == "generic") {
                customer = "";
            }
            variant = Properties.Settings.Default.MyVariant;
            language = CustomerFileSupport.GetLanguage(Properties.Settings.Default.MyLanguage, true);
            String stringsFileName = "strings_" + module + ext;

            CustomerFileSupport.LoadStrings(stringsFileName, customer, variant, language, keys);
        }


        public String Value(String key) {
            String k;

            try {
                k = keys[key];

                // Tokens are filled in by nested Value calls, so a token whose key is missing
                // becomes the key name; for example "{title}" turns into "title".
                k = TokenReplace(k);
                k = k.Trim();
            } catch (Exception) {
                k = key;
            }

            return k;
        }

        public String TokenReplace(String source) {
            if (source.Contains("{title}")) {
                source = source.Replace("{title}", Value("title"));
            }
            if (source.Contains("{shortTitle}")) {
                source = source.Replace("{shortTitle}", Value("shortTitle"));
            }
            if (source.Contains("{majorVersion}")) {
                // The form with a leading space goes first, so "Product {majorVersion} Setup"
                // becomes "Product Setup" with a single space; a token at the start loses its
                // trailing space instead.
                source = source.Replace(" {majorVersion}", "");
                source = source.Replace("{majorVersion} ", "");
                source = source.Replace("{majorVersion}", "");
            }
            if (source.Contains("{StartMenuFolder}")) {
                source = source.Replace("{StartMenuFolder}", Value("startMenuFolderName"));
            }
            if (source.Contains("{BackgroundMon.title}")) {
                source = source.Replace("{BackgroundMon.title}", Value("settings.BackgroundMon.title"));
            }
            // Checked before Value trims, so only an exact "null" in any case, not " null ",
            // becomes empty.
            if (source.ToLower() == "null") {
                source = "";
            }

            return source;
        }


        public static P5PManager Instance {
            get {
                if (instance == null) {
                    /*
                     * C# by default is not thread safe, so we need to lock
                     * around this section to ensure that only 1 thread can
                     * construct this object.
                     * docs: http://msdn.microsoft.com/en-us/library/ff650316.aspx
                     */
                    lock (syncRoot) {
                        // Same double-checked creation as the settings singleton.
                        if (instance == null) {
                            instance = new P5PManager();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
