/*
 * Loads one rule's settings and strings into two dictionaries when constructed, using the
 * customer, variant and language from application settings, and answers lookups from them: a
 * missing setting reads as an empty string, a missing string as its own key.
 */
using System;
using System.Collections.Generic;
using appupdater.Properties;
using appupdater.utility;

namespace appupdatercore.utility
{
    class RuleResourceManager
    {
        private Dictionary<string, string> setting_keys;
        private Dictionary<string, string> string_keys;

        public RuleResourceManager(string settingFile, string stringFile)
        {
            setting_keys = new Dictionary<string, string>();
            string_keys = new Dictionary<string, string>();

            LoadCustomerInfo(settingFile, stringFile);
        }

        private void LoadCustomerInfo(string settingFile, string stringFile)
        {
            // extract the customer
            string customer = Settings.Default.MyCustomer;
            // The generic customer, in any letter case, is matched as an empty customer, so
            // besides the defaults only modules with cust="" apply.
            if (customer.ToLower() == "generic")
                customer = "";

            string variant = Settings.Default.MyVariant;

            // see what language might be appropriate
            // this is a different step that requires customer information
            string language = CustomerFileSupport.GetLanguage(Settings.Default.MyLanguage, true);

            // Either file may be omitted; an empty name leaves its dictionary empty.
            if (!string.IsNullOrEmpty(settingFile))
            {
                CustomerFileSupport.LoadSettings(settingFile,
                customer, variant,
                setting_keys);
            }
            if (!string.IsNullOrEmpty(stringFile))
            {
                // load the actual strings / keys
                CustomerFileSupport.LoadStrings(stringFile,
                    customer, variant, language,
                    string_keys);
            }
        }

        public string P5IValue(string key)
        {
            string ret = "";
            try
            {
                // Any lookup failure, whether a missing key or a null key, is swallowed and yields
                // "".
                ret = setting_keys[key];
            }
            catch (System.Exception)
            {
            }

            return ret;
        }


        public string P5PValue(string key)
        {
            string ret;
            try
            {
                ret = string_keys[key];
            }
            catch (Exception)
            {
                // Falling back to the key itself makes an untranslated string show its name
                // instead of nothing.
                ret = key;
            }

            return ret;
        }
    }
}
