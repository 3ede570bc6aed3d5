using System;
using Ionic.Zip;
using appupdatercore.utility;

namespace appupdater.utility
{
    /// <summary>
    /// Unpacks downloaded rule, billboard and IPC zips.
    /// </summary>
    public static class ZipUtility
    {
        /// <summary>
        /// Existing files are overwritten; false when the zip cannot be read or written out.
        /// </summary>
        public static bool Unzip(string zipFilePath, string targetDirectory)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(zipFilePath))
                {
                    zip.ExtractAll(targetDirectory, ExtractExistingFileAction.OverwriteSilently);
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Unzip failed: " + zipFilePath + ", " + e.Message);
                return false;
            }
        }
    }
}
