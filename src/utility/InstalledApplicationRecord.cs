using System.Collections.Generic;

namespace appupdater.utility
{
    public class LocalizedName
    {
        public string LanguageID = "";
        public string AppName = "";
    }

    public class InstalledApplicationRecord
    {
        // Language specific title
        public string Title(string language)
        {
            string appTitle = "";
            string noLangApp = "";
            foreach (LocalizedName ln in ApplicationNames)
            {
                // Special case for single field XMLs
                if (string.IsNullOrEmpty(ln.LanguageID))
                {
                    noLangApp = ln.AppName;
                }

                // An entry with a null LanguageID throws here, since IsNullOrEmpty accepts null
                // but the next check still calls ToLower.
                if (ln.LanguageID.ToLower() == language.ToLower())
                {
                    appTitle = ln.AppName;
                    break;
                }
            }

            // An exact language match wins even when it comes after the fallback entry; an empty
            // match falls back too.
            if (!string.IsNullOrEmpty(appTitle))
                return appTitle;

            return noLangApp;
        }

        public string BuildID = "";
        public string Customer = "";
        public string Variant = "";

        /// <summary>
        /// Version 2.0 of the InstalledApplicationRecord contains separate nodes for each language rather than a single appname element.
        /// </summary>
        public string Schema = "1";

        public List<LocalizedName> ApplicationNames = new List<LocalizedName>();
    }
}
