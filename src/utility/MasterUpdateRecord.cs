/*
 * Defines the master update record, which holds a schema string, a hash attribute and a list of
 * build IDs with their URLs, and loads or saves it as XML. Loading checks the signature through
 * SignatureVerifier unless the caller turns that off, then deserializes. A bad signature raises
 * SignatureVerificationFailedException, and any deserialization error is rethrown as
 * MalformedMasterUpdateRecord. Saving does not throw and shows the error in a message box instead.
 */
using System;
using System.IO;
using System.Text;

using System.Xml.Serialization;
using System.Collections.Generic;
using appupdater.controllers;
using System.Windows.Forms;
using appupdatercore.utility;

namespace appupdater.utility
{
    public class Record
    {
        public string BuildID = "";
        public string Url = "";
    }

    public class MasterUpdateRecord
    {
        public string Schema = "";
        /// <summary>
        /// XmlAttribute makes hash serialize as an attribute of the root element rather than as a
        /// child element.
        /// </summary>
        [XmlAttribute]
        public string hash;

        public List<Record> RecordList = new List<Record>();
    }

    public class MalformedMasterUpdateRecord : ApplicationException
    {
        public MalformedMasterUpdateRecord(string m) : base(m) { }
    }

    public class MasterRecordManager
    {
        public static MasterUpdateRecord LoadMasterRecord(string xml)
        {
            // The one-argument form always checks the signature.
            return LoadMasterRecord(xml, true);
        }

        public static MasterUpdateRecord LoadMasterRecord(string xml, bool validateSignature)
        {
            MasterUpdateRecord mrl = null;
            SignatureVerifier sv = new SignatureVerifier();
            if (!validateSignature || sv.ValidateMasterRecordSignature(xml))
            {
                try
                {
                    // The text is encoded as UTF-8 bytes so the serializer can read it from a
                    // stream.
                    byte[] buffer = Encoding.UTF8.GetBytes(xml);
                    XmlSerializer serializer = new XmlSerializer(typeof(MasterUpdateRecord), new Type[] {typeof(Record)});
                    using (Stream stream = new MemoryStream(buffer))
                    {
                        mrl = (MasterUpdateRecord)serializer.Deserialize(stream);
                    }
                }
                catch (Exception e)
                {
                    // Only the message is carried over; the caught exception is not attached as
                    // the inner exception.
                    throw new MalformedMasterUpdateRecord(e.Message);
                }
            }
            else
            {
                Logger.Instance.Error("Failed LoadMaster Signautre, xml = " + xml);
                throw new SignatureVerificationFailedException(typeof(MasterUpdateRecord).Name);
            }

            return mrl;
        }

        public static void SaveMasterRecord(MasterUpdateRecord mrl, string fileName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MasterUpdateRecord), new Type[] { typeof(Record) });
                using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    serializer.Serialize(stream, mrl);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
