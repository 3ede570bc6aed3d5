using System;
using System.Text;
using appupdater.utility;

namespace appupdater.common
{
    public class FormatStringHelper
    {
        public static String ExtractStringArray(String[] array)
        {
            StringBuilder sb = new StringBuilder();
            foreach (String str in array)
            {
                sb.Append(str);
            }

            return sb.ToString();
        }

        public static string ReturnStrippedVersionNumber(string p)
        {
            return p;
        }

        public static String FormatKBorMB(Int64 p)
        {
            String kb = P5PManager.Instance.Value("kb");
            String mb = P5PManager.Instance.Value("mb");
            String returnString = "0";

            double dkb = System.Convert.ToDouble(p)/1000000;
            returnString = String.Format("{0:F1} ", dkb);
            if (dkb > 0)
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
