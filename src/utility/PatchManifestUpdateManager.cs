/*
 * Loads an update manifest (Application_Update) from a file or from a signed XML string into the
 * PatchManager's m_data, then lets Find pick the entry for a version and the current OS. Static
 * helpers verify and deserialize billboard and rule master XML, returning exit codes, and
 * serialize these types back to files. String inputs are checked with SignatureVerifier before
 * deserializing; a bad manifest signature throws SignatureVerificationFailedException, while bad
 * master signatures return an exit code. File and parse errors are either shown in a message box
 * or logged, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using au_common;
using appupdatercore.utility;

namespace appupdater.utility
{
    class PatchManager
    {

        #region Methods

        /// <summary>
        /// Set only when a load succeeds; until then Find returns null, and a failed later load
        /// keeps the previous manifest.
        /// </summary>
        private Application_Update m_data;

        /// <summary>
        /// Finds the application data for the version number and the current operating system
        /// </summary>
        /// <param name="versionNumber"></param>
        /// <returns></returns>
        public Application_Data Find(string versionNumber)
        {
            if (m_data != null)
            {
                OperatingSystem os = OperatingSystem.GetCurrentOperatingSystem();
                // The OS key is the platform, major version and architecture joined by single
                // spaces, compared exactly and case-sensitively against each entry's OS.
                string myOS = os.Platform + " " + os.MajorVersion + " " + os.Architecture;

                foreach (Application_Data appData in m_data.Applications)
                {
                    // The version match ignores case, and the first entry matching both is
                    // returned; a null versionNumber throws here once a manifest is loaded.
                    if ((appData.cur_version.ToLower() == versionNumber.ToLower())
                        && (appData.OS == myOS))
                        return appData;
                }
            }
            return null;
        }


        /// <summary>
        /// Reads a whole Application_Update document into m_data and returns true only on success.
        /// </summary>
        public bool LoadApplicationDataFromFile(string path)
        {
            bool ret = false;
            try
            {
                // A missing file returns false without any message.
                if (!File.Exists(path))
                {
                    return ret;
                }
                // Extra types handed to XmlSerializer for the nested list, patch and chunk
                // classes.
                Type[] types = { typeof(List<Application_Data>), typeof(Binary_Patch), typeof(File_Chunk), typeof(Chunk_Info), typeof(List<Chunk_Info>) };
                XmlSerializer s = new XmlSerializer(typeof(Application_Update), types);
                using (Stream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    m_data = (Application_Update)s.Deserialize(fs);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user in a message box and false is returned.
                MessageBox.Show(ex.Message);
            }
            return ret;
        }



        public bool LoadApplicationUpdateFromString(string xml)
        {
            bool ret = false;
            // Null or empty input returns false without verifying.
            if (string.IsNullOrEmpty(xml))
            {
                return ret;
            }

            SignatureVerifier verifier = new SignatureVerifier();

            // The signature is checked on the raw string before any parsing.
            if (verifier.ValidateApplicationUpdateSignature(xml))
            {
                try
                {
                    Type[] types = { typeof(List<Application_Data>), typeof(Binary_Patch), typeof(File_Chunk), typeof(Chunk_Info), typeof(List<Chunk_Info>) };
                    XmlSerializer s = new XmlSerializer(typeof(Application_Update), types);
                    using (Stream fs = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
                    {
                        m_data = (Application_Update)s.Deserialize(fs);
                        ret = true;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else
            {
                // A bad signature throws instead of returning false, so callers must catch
                // SignatureVerificationFailedException separately from the false result for bad
                // XML.
                throw new SignatureVerificationFailedException(typeof(Application_Update).Name);
            }

            return ret;
        }



        /// <summary>
        /// Saves only the application data xml into a specified file
        /// </summary>
        /// <param name="path"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SaveApplicationDataToFile(string path, Application_Data data)
        {
            bool ret = false;
            try
            {
                Type[] types = { typeof(Binary_Patch), typeof(List<Binary_Patch>), typeof(File_Chunk), typeof(Chunk_Info), typeof(List<Chunk_Info>) };
                // The root element is Application_Data, so the file holds one entry rather than a
                // full update document.
                XmlSerializer s = new XmlSerializer(typeof(Application_Data), types);
                // FileMode.Create truncates an existing file, and FileShare.None keeps others from
                // opening it while writing.
                using (Stream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    s.Serialize(fs, data);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return ret;
        }


        /// <summary>
        /// Parses and loads the xml into the PatchUpdate manager.
        /// This extracts the billboard master from the application update.
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="bm"></param>
        /// <returns></returns>
        public static MeldanixExitCode LoadBillboardMaster(string xml, ref Billboard_Master bm)
        {
            // Each failure returns its own exit code and leaves bm untouched; bm is assigned only
            // after a successful parse, and success is reported as UpdateFound.
            if (string.IsNullOrEmpty(xml))
            {
                Logger.Instance.Error("Billboard Master XML is NULL");
                return MeldanixExitCode.EmptyBillboardMasterRecord;
            }

            SignatureVerifier verifier = new SignatureVerifier();

            if (verifier.ValidateBillboardMaster(xml))
            {
                Type[] types = { typeof(Billboard_Info) };
                XmlSerializer s = new XmlSerializer(typeof(Billboard_Master), types);
                try
                {
                    using (Stream fs = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml), true))
                    {
                        bm = (Billboard_Master)s.Deserialize(fs);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ex.Message);
                    return MeldanixExitCode.InvalidBillboardMasterRecordFormat;
                }
            }
            else
            {
                // The log entry includes the full XML that failed.
                Logger.Instance.Error("Failed to validate billboard master signature: " + xml);
                return MeldanixExitCode.InvalidBillboardMasterRecordSignature;
            }

            return MeldanixExitCode.UpdateFound;
        }

        /// <summary>
        /// saveRuleMasterToFile && saveApplicationUpdateToFile are identical, only the object that is passed in
        /// is different
        /// </summary>
        public static bool SaveBillboardMasterToFile(string path, Billboard_Master bm)
        {
            bool ret = false;
            try
            {
                Type[] types = { typeof(Billboard_Info), typeof(List<Billboard_Info>), typeof(Billboard_Info) };
                XmlSerializer s = new XmlSerializer(typeof(Billboard_Master), types);
                using (Stream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    s.Serialize(fs, bm);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                // Write errors are shown in a message box and reported as false.
                MessageBox.Show(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Saves only the application data xml into a specified file
        /// </summary>
        /// <param name="path"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SaveApplicationUpdateToFile(string path, Application_Update data)
        {
            bool ret = false;
            try
            {
                // Writes the whole update document, including every Application_Data entry with
                // its patches and chunks.
                Type[] types = { typeof(Application_Data), typeof(List<Application_Data>), typeof(Binary_Patch), typeof(File_Chunk), typeof(Chunk_Info), typeof(List<Chunk_Info>) };
                XmlSerializer s = new XmlSerializer(typeof(Application_Update), types);
                using (Stream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    s.Serialize(fs, data);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return ret;
        }


        /// <summary>
        /// Parses and loads the xml into the PatchUpdate manager.
        /// This extracts the rule master from the application update.
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="rm"></param>
        /// <returns></returns>
        public static MeldanixExitCode LoadRuleMasterFromstring(string xml, ref Rule_Master rm)
        {
            // Same sequence as LoadBillboardMaster, except that empty input is returned without
            // being logged.
            if (string.IsNullOrEmpty(xml))
            {
                return (MeldanixExitCode.EmptyRuleMasterRecord);
            }

            SignatureVerifier verifier = new SignatureVerifier();

            if (verifier.ValidateRuleMasterSignature(xml))
            {
                Type[] types = { typeof(Rule_Info) };
                XmlSerializer s = new XmlSerializer(typeof(Rule_Master), types);
                try
                {
                    using (Stream fs = new MemoryStream(Encoding.UTF8.GetBytes(xml), true))
                    {
                        rm = (Rule_Master)s.Deserialize(fs);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ex.Message);
                    return (MeldanixExitCode.InvalidRuleMasterRecordFormat);
                }
            }
            else
            {
                Logger.Instance.Error("Failed to validate rule master signature: " + xml);
                return (MeldanixExitCode.InvalidRuleMasterRecordSignature);
            }

            return (MeldanixExitCode.UpdateFound);
        }


        /// <summary>
        /// saveRuleMasterToFile && saveApplicationUpdateToFile are identical, only the object that is passed in
        /// is different
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="rm"></param>
        public static void SaveRuleMasterToFile(string filePath, Rule_Master rm)
        {
            /* Try to serialize candidate xml and save out*/
            Type[] types = { typeof(Rule_Info) };
            // The serializer is built outside the try, so a failure constructing it propagates,
            // while write failures are only logged; the void return gives callers no success flag.
            XmlSerializer _XMLSerializer = new XmlSerializer(typeof(Rule_Master), types);
            try
            {
                using (FileStream _FileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    _XMLSerializer.Serialize(_FileStream, rm);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message);

            }
        }

        #endregion
    }

    /// <summary>
    /// The message reads "Signature verification failed for " plus the component, e.g.
    /// "Application_Update" from LoadApplicationUpdateFromString.
    /// </summary>
    public class SignatureVerificationFailedException : ApplicationException
    {
        public SignatureVerificationFailedException(string component)
            : base("Signature verification failed for " + component)
        {
        }
    }
}
