using System;
using System.Xml.Serialization;

namespace appupdater.utility
{
	/// <summary>
	/// One downloaded chunk; its hash covers the raw bytes, not the base64 text.
	/// </summary>
	public class Chunk_Info
	{
		[XmlAttribute]
		public string hash = "";                    // the hash of the binary portion, not the base 64 encoded
		[XmlAttribute]
		public string suffix_number = "";
		[NonSerialized, XmlIgnore]
		public bool IsValid = false;
	};
}
