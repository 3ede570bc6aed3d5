/*
 * Converts XmlData to and from XML text with XmlSerializer. The two methods share no state, so
 * text produced by Serialize can be read back by Deserialize.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace au_common
{
    public class XmlMessage
    {
        public static XmlData Deserialize(string xml)
        {
            XmlData xd = null;

            XmlSerializer s = new XmlSerializer(typeof(XmlData));
            XmlReaderSettings settings = new XmlReaderSettings();
            // Prohibit makes the reader throw on any DOCTYPE, and a null resolver stops external
            // resources from being fetched while parsing.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (TextReader reader = new StringReader(xml))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                // Malformed or empty text, or a different root element, makes this throw
                // InvalidOperationException; CallRule catches it and marks the rule failed.
                xd = (XmlData)s.Deserialize(xmlReader);
            }

            return xd;
        }

        public static String Serialize(XmlData xd)
        {
            String xml = "";

            XmlSerializer s = new XmlSerializer(typeof(XmlData));
            using (StringWriter writer = new StringWriter())
            {
                s.Serialize(writer, xd);
                xml = writer.ToString();
            }

            return (xml);
        }
    }
}
