/*
 * Plain XML-serializable records: a Billboard_Master holds a hash attribute and a list of
 * Billboard_Info entries, each naming a language, URL, zip file and HTML file.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace appupdater.utility
{
    public class Billboard_Info
    {
        [XmlAttribute]
        public string hash = "";				//hash of the zipfile
        public string lang = "";
        public string url = "";
        public string zipfile_name = "";
        public string html_file_name = "";
    }


    public class Billboard_Master
    {
        [XmlAttribute]
        public string hash = "";           //hash of the whole document
        public List<Billboard_Info> billboards = new List<Billboard_Info>();
    }
}
