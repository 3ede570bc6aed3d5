/*
 * Builds localized URLs, either by joining a base, a language folder and a file name, or by
 * appending the user's language to a URL whose query ends in displaylang=.
 */
using System;
using appupdater.utility;
using appupdater.Properties;
using appupdatercore.utility;

namespace appupdatercore.common
{
    class URLHelper
    {
        public static string LocalizedURL(string url, string lang, string fileName)
        {
            return url + lang + "/" + fileName;
        }

        public static string LocalizedURL(string url)
        {
            // Only an exact trailing "displaylang=" gets the language appended. Any other URL is
            // returned unchanged.
            if (url.EndsWith("displaylang="))
                return url + Language;

            return url;
        }

        public static string Language
        {
            get
            {
                return CustomerFileSupport.GetLanguage(Settings.Default.MyLanguage, false);
            }
        }
    }
}
