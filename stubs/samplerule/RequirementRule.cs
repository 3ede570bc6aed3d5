// Stand-in for a downloadable requirement rule, used to run appupdater on this machine.
// The updater loads this assembly from the unzipped rule folder and calls
// samplerule.RequirementRule.IsRequirementMet (class "<AssemblyName>.<class_name>").
using System.IO;
using System.Xml;

namespace samplerule
{
    /// <summary>
    /// Input (xml_message_in):
    ///   &lt;requirement errorCode="-29" url="http://fix.me/"&gt;
    ///     &lt;mustExist&gt;/path/that/must/exist&lt;/mustExist&gt;
    ///     &lt;mustNotExist&gt;/path/that/must/not/exist&lt;/mustNotExist&gt;
    ///   &lt;/requirement&gt;
    /// Any number of mustExist / mustNotExist entries (files or folders); every one must hold.
    /// errorCode (default -29, MissingFiles) is reported when one does not; url becomes
    /// urlFailureResolution. Output: &lt;XmlData&gt;&lt;errorCode/&gt;&lt;pass/&gt;&lt;urlFailureResolution/&gt;&lt;/XmlData&gt;.
    /// </summary>
    public static class RequirementRule
    {
        public static void IsRequirementMet(string xmlIn, out string xmlOut)
        {
            long errorCode = -29;
            string url = "";
            bool pass = false;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xmlIn);
                XmlElement root = doc.DocumentElement;
                if (root.HasAttribute("errorCode"))
                {
                    errorCode = long.Parse(root.GetAttribute("errorCode"));
                }
                url = root.GetAttribute("url");
                pass = true;
                foreach (XmlElement check in root.SelectNodes("mustExist|mustNotExist"))
                {
                    string path = check.InnerText.Trim();
                    bool exists = File.Exists(path) || Directory.Exists(path);
                    if (exists != (check.Name == "mustExist"))
                    {
                        pass = false;
                    }
                }
            }
            catch (System.Exception)
            {
                pass = false;
            }

            XmlDocument result = new XmlDocument();
            XmlElement data = result.CreateElement("XmlData");
            result.AppendChild(data);
            data.AppendChild(result.CreateElement("errorCode")).InnerText = pass ? "0" : errorCode.ToString();
            data.AppendChild(result.CreateElement("pass")).InnerText = pass ? "true" : "false";
            data.AppendChild(result.CreateElement("urlFailureResolution")).InnerText = pass ? "" : url;
            xmlOut = result.OuterXml;
        }
    }
}
