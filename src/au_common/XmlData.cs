/*
 * Carries a rule check's result, pass flag and error code, as serializable XML fields.
 */
using System.Xml.Serialization;

namespace au_common
{
    public class XmlData
    {
        public long errorCode;
        public bool pass;
        public string urlFailureResolution = "";
    }
}
