using System;
using System.Globalization;
using System.IO;

namespace appupdater.utility {

    /// <summary>
    /// This class will create a mapping of language ids to language codes that the
    /// p5p file can look at and get the language code that it uses.
    /// </summary>
    internal class MapLanguages {

        /// <summary>
        /// This method will find an two letter lower case language for ever language
        /// the user has.
        /// </summary>
        /// <param name="bStripEnglish">Should we strip off the English tag.</param>
        /// <returns>The language code to use.</returns>
        public static String FindLanguage(bool bStripEnglish) {
            // Stays empty when no line in the table matches the current UI culture, so callers get
            // "" for an unknown language as well as for stripped English.
            String lang = "";
            Char[] splitToken = { '=' };
            CultureInfo uiCulture = CultureInfo.CurrentUICulture;
            // Must have 4 digits after the '#' so we get leading zeroes 
            String ourCulture = string.Format("0x{0:X4}", uiCulture.LCID);

            using (TextReader tr = File.OpenText(Properties.Settings.Default.LangIDFileName)) {

                while (true) {
                    String strLine = tr.ReadLine();
                    if (strLine == null) {
                        break;
                    }
                    String sl = strLine.ToLower().Trim();
                    // Splits on the first '=' only, so a value may itself contain '='; a line with
                    // no '=' (a blank one too) gives one element and is skipped.
                    String[] strArr = sl.Split(splitToken, 2);
                    if (strArr.Length < 2) {
                        continue;
                    }
                    string lcidStr = strArr[0].Trim();
                    string langStr = strArr[1].Trim();
                    if (lcidStr.ToLower() == ourCulture.ToLower()) {
                        // Keeps the text before the first '#', so "0x0409=en # English" yields
                        // "en"; a value without '#' is kept whole.
                        int commentIndex = langStr.IndexOf('#');
                        lang = (commentIndex < 0 ? langStr : langStr.Substring(0, commentIndex)).Trim();
                        break;
                    }
                }
            }

            if (lang == "en") {
                if (bStripEnglish) {
                    lang = "";
                }
            }

            return lang;
        }

    }
}
