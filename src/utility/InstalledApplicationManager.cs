/*
 * Loads and saves an installed application's record as XML with XmlSerializer, reading either from
 * an in-memory byte buffer or from a file. LocalizedName is passed as an extra known type so that
 * the list of per-language names round-trips. No method throws: each one shows the exception
 * message in a message box, and the two loaders then return null, so callers must check for it.
 */
using System.IO;
using System;
using appupdater.utility;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace appupdater.utility
{
    class InstalledApplicationManager
    {
        public static InstalledApplicationRecord LoadMasterRecord(byte[] buffer)
        {
            InstalledApplicationRecord iar = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(InstalledApplicationRecord), new Type[] { typeof(LocalizedName) });
                using (Stream stream = new MemoryStream(buffer))
                {
                    iar = (InstalledApplicationRecord)serializer.Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            // This is null when the buffer could not be deserialized.
            return iar;
        }

        public static InstalledApplicationRecord LoadMasterRecord(string fileName)
        {
            InstalledApplicationRecord iar = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(InstalledApplicationRecord), new Type[] { typeof(LocalizedName) });
                // The file is opened read-only with shared read, so other readers can open it at
                // the same time.
                using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    iar = (InstalledApplicationRecord)serializer.Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            return iar;
        }

        public static void SaveMasterRecord(InstalledApplicationRecord iar, string fileName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(InstalledApplicationRecord), new Type[] { typeof(LocalizedName) });
                // FileMode.Create replaces any existing content of the file before the record is
                // written.
                using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    serializer.Serialize(stream, iar);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }
}
