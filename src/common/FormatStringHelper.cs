/*
 * Small string helpers that concatenate or join arrays and format a byte count with a localized KB
 * or MB label.
 */
using System;
using System.Text;
using appupdater.utility;
using appupdatercore.utility;

namespace appupdatercore.common
{
    public static class FormatStringHelper
    {
        /// <summary>
        /// Concatenates with no separator. A null element appends nothing, and a null array throws
        /// in the foreach.
        /// </summary>
        public static String ExtractStringArray(String[] array)
        {
            StringBuilder sb = new StringBuilder();
            foreach (String str in array)
            {
                sb.Append(str);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Joins the array with the separator between items, e.g. {"a","b"} and " " give "a b".
        /// </summary>
        public static String ExtractStringArray(String[] array, String separator)
        {
            return String.Join(separator, array);
        }

        public static string ReturnStrippedVersionNumber(string p)
        {
            return p;
        }

        public static String FormatKBorMB(this Int64 p)
        {
            // Unit labels are looked up by key, so the displayed text comes from that lookup's
            // content.
            String kb = P5PManager.Instance.Value("kb");
            String mb = P5PManager.Instance.Value("mb");
            String returnString = "0";

            // Divides by 1,000,000, not 1024. For example, 2,500,000 gives 2.5, shown as "2.5 "
            // plus the MB label, and 250,000 gives 0.25, shown as "250.0 " plus the KB label. The
            // decimal separator follows the current culture.
            double dkb = System.Convert.ToDouble(p)/1000000;
            returnString = String.Format("{0:F1} ", dkb >= 1 ? dkb : dkb * 1000);
            if (dkb >= 1)
            {
                returnString += mb;
            }
            else
            {
                returnString += kb;
            }

            return returnString;
        }
    }
}
