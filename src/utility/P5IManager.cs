/*
 * Holds one shared set of settings values for the configured module, customer and variant, keyed
 * by name. The first read of Instance builds the object; its constructor passes the key
 * dictionary, the file name "settings_" plus module plus extension, and the customer and variant
 * to CustomerFileSupport.LoadSettings. After that, Value and ValueAsBool only read that
 * dictionary.
 */
using System;
using System.Collections.Generic;
using appupdater.utility;
using Properties = appupdater.Properties;

namespace appupdatercore.utility {

    internal class P5IManager {
        private static object syncRoot = new Object();
        private static volatile P5IManager instance = null;
        private readonly String module = Properties.Settings.Default.ModuleName;
        private readonly String ext = Properties.Settings.Default.ResourceExtension;

        private Dictionary<string, String> keys = new Dictionary<string, string>();

        private P5IManager() {
            LoadCustomerInfo();
        }

        private void LoadCustomerInfo() {
            String customer = Properties.Settings.Default.MyCustomer;
            // A customer of "generic" in any case, such as "Generic", is passed on as an empty
            // string.
            if (customer.ToLower() == "generic") {
                customer = "";
            }
            String variant = Properties.Settings.Default.MyVariant;
            String settingsFileName = "settings_" + module + ext;

            CustomerFileSupport.LoadSettings(settingsFileName, customer, variant, keys);
        }

        public String Value(String key) {
            // Any lookup failure, such as a missing key, returns the key itself, so Value("x")
            // with no "x" entry gives "x".
            try {
                return keys[key];
            } catch (Exception) {
                return key;
            }
        }

        /// <summary>
        /// True only for a value that reads "true", in any case.
        /// </summary>
        public bool ValueAsBool(String key) {
            bool result;
            return Boolean.TryParse(Value(key), out result) && result;
        }

        public static P5IManager Instance {
            get {
                if (instance == null) {
                    /*
                     * C# by default is not thread safe, so we need to lock
                     * around this section to ensure that only 1 thread can
                     * construct this object.
                     * docs: http://msdn.microsoft.com/en-us/library/ff650316.aspx
                     */
                    lock (syncRoot) {
                        // Checked again inside the lock because a second thread may have waited
                        // here while the first built the instance; volatile on the field lets
                        // readers outside the lock see the finished object.
                        if (instance == null) {
                            instance = new P5IManager();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
