using appupdater.controllers;
using System;
using System.Collections.Generic;
using System.IO;
using appupdatercore.utility;

namespace appupdater.utility
{
    /// <summary>
    /// Keep track of downloads for later cleanup
    /// This class can be moved to daemon though a function would need added to
    /// cleanup incomplete downloads for an accurate count
    /// </summary>
    class DownloadLargeFileCacheManager
    {
        /// <summary>
        /// Adding a chunk that is already tracked throws, because Dictionary.Add rejects duplicate
        /// keys; each Chunk_Info maps to one download.
        /// </summary>
        public void Add(DownloadLargeFile dlf, Chunk_Info ci)
        {
            m_dictDownloads.Add(ci, dlf);
        }

        /// <summary>
        /// The cancel flag is set before the downloads are cancelled so callers checking
        /// DownloadsAreCanceled stop starting new ones; the flag stays set until something resets
        /// it through the property.
        /// </summary>
        public void CancelAllDownloads(bool bClearCache)
        {
            // Set flag to prevent new downloads
            Logger.Instance.Error("Cancel All Downloads");
            m_bDownloadsAreCanceled = true;
            foreach (KeyValuePair<Chunk_Info, DownloadLargeFile> kvp in m_dictDownloads)
            {
                kvp.Value.CancelDownloadFileAsync();
            }

            // Without bClearCache the cancelled downloads stay tracked, so Find and
            // FindBadSignatures still see them.
            if (bClearCache)
            {
                Logger.Instance.Info("Download cache cleared");
                m_dictDownloads.Clear();
            }
        }

        public bool DownloadsAreCanceled
        {
            get { return m_bDownloadsAreCanceled; }
            set { m_bDownloadsAreCanceled = value; }
        }

        /// <summary>
        /// Returns null when the chunk is not tracked; the KeyNotFoundException from the indexer is
        /// swallowed.
        /// </summary>
        public DownloadLargeFile Find(Chunk_Info ci)
        {
            DownloadLargeFile dlf = null;
            try
            {
                dlf = m_dictDownloads[ci];
            }
            catch (Exception)
            {

            }

            return dlf;
        }

        /// <summary>
        /// Example use case for this function is the user updates the schema.xml and 
        /// wants to check for discrepancies
        /// </summary>
        /// <returns></returns>
        public List<KeyValuePair<Chunk_Info, DownloadLargeFile>> FindBadSignatures()
        {
            List<KeyValuePair<Chunk_Info, DownloadLargeFile>> listOfBadSignatures = new List<KeyValuePair<Chunk_Info, DownloadLargeFile>>();

            foreach (KeyValuePair<Chunk_Info, DownloadLargeFile> kvp in m_dictDownloads)
            {
                // Every tracked download is checked, and failing chunks are marked invalid as well
                // as returned, so the flag change persists on the manifest entries.
                if (!kvp.Value.IsValidSignature(true))
                {
                    kvp.Key.IsValid = false;
                    listOfBadSignatures.Add(kvp);
                }
            }

            return listOfBadSignatures;
        }

        /// <summary>
        /// Rebuilds the downloaded-byte count from zero by hashing every chunk in the manifest that
        /// exists on disk. Bad chunks are deleted and end the session; missing chunks are skipped
        /// so an interrupted chunk can be resumed.
        /// </summary>
        public static void VerifyExistingChunkData(UIBuildIDStatusData installedBuildID)
        {
            string absolute_path = DownloadController.Instance.DownloadFolderPath(installedBuildID.LocalAppData);
            string filename = installedBuildID.LocalAppData.file_chunk.chunk_file_name;
            // Reset first so the count reflects only chunks that pass the hash check in this run.
            installedBuildID.m_FileChunkSizeAlreadyDownloaded = 0;

            Logger.Instance.Info("Verify Chunk Data = " + absolute_path + ", " + filename);

            SignatureVerifier sv = new SignatureVerifier();
            bool continueDownloadSession = true;    // determine if we should continue the download session
            string lastFile = "";                   // if we stop the session, record some data for edge case check
            Chunk_Info lastCI = null;
            long lastLength = 0;

            // only want to verify chunk data that is in our install manifest
            foreach (Chunk_Info ci in installedBuildID.LocalAppData.file_chunk.chunks)
            {
                string chunkFileName = filename + "." + ci.suffix_number;
                // The folder path is joined without a separator, so DownloadFolderPath must end
                // with one; chunk 3 of "data.bin" becomes "<folder>data.bin.3".
                string fullPath = absolute_path + chunkFileName;
                if (File.Exists(fullPath))
                {
                    byte[] dataToCheck = File.ReadAllBytes(fullPath);
                    if (sv.ValidateFileHash(dataToCheck, ci.hash))
                    {
                        Logger.Instance.Info("Chunk data is valid = " + fullPath);
                        ci.IsValid = true;
                        // Example: two valid chunks of 1000 and 500 bytes give 1500 here, before
                        // the last-chunk step below may subtract 500.
                        installedBuildID.m_FileChunkSizeAlreadyDownloaded += dataToCheck.Length;
                        lastFile = fullPath;
                        lastCI = ci;
                        lastLength = dataToCheck.Length;
                    }
                    else
                    {
                        Logger.Instance.Error("Delete bad chunk data: " + fullPath);
                        try
                        {
                            File.Delete(fullPath);
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error("Error Deleting file: " + fullPath);
                            Logger.Instance.Error(ex.Message + ex.StackTrace);
                        }

                        ci.IsValid = false;
                        // One bad chunk means the last-chunk step is skipped, but the loop still
                        // checks and cleans the remaining chunks.
                        continueDownloadSession = false;
                    }
                }
                else
                {
                    // missing file, just keep going
                    // we will resume a previous chunk file that was left off to finish
                }
            }

            // Runs only when every existing chunk passed its hash; lastFile is empty and lastCI
            // null when none did, so nothing is deleted then.
            if (continueDownloadSession)
            {
                EdgeCaseBetweenDownloadAndInstallEventsOnRestart(installedBuildID, lastFile, lastCI, lastLength);
            }
        }

        /// <summary>
        /// Always drops the last valid chunk, its flag and its bytes, so it is fetched again
        /// instead of being installed and failing the chunk after it.
        /// </summary>
        private static void EdgeCaseBetweenDownloadAndInstallEventsOnRestart(UIBuildIDStatusData installedBuildID, string lastFile, Chunk_Info lastCI, long lastLength)
        {
            // edge case: check to see if last chunk was downloaded but had install vent missed if so, we need to decrement the build status and
            // delete the file since it would fail an install immediately which causes the next chunk to fail
            if (File.Exists(lastFile) && lastCI != null)
            {
                Logger.Instance.Error("Edge case detected the DownloadAndInstallEventsOnRestart, delete chunk: " + lastFile);
                // File.Delete is not guarded here, so a locked file throws out of
                // VerifyExistingChunkData.
                File.Delete(lastFile);
                lastCI.IsValid = false;
                installedBuildID.m_FileChunkSizeAlreadyDownloaded -= lastLength;
            }
        }

        /// <summary>
        /// This routine will be used by UI during boot process to cleanup download space.
        /// This is low priority to do as it is a failure case.
        /// </summary>
        /// <param name="excludeDirectories"></param>
        public static void DeleteOrphanedDownloads(List<string> excludeDirectories)
        {
            // Go through root directory, go thorugh each directory, return full paths
            string root = DownloadController.Instance.RootDownloadFolderPath();
            DirectoryInfo di = new DirectoryInfo(root);
            DirectoryInfo[] directories = di.GetDirectories();

            foreach (DirectoryInfo directoryInfo in directories)
            {
                if (excludeDirectories.Contains(directoryInfo.Name))
                {
                    continue;
                }

                FileInfo[] fi = directoryInfo.GetFiles();
                if (fi.Length > 0)
                {
                    FileInfo fi0 = fi[0];
                    DateTime creationTime = fi0.CreationTime;
                    DateTime theDayAfterCreationTime = DateTime.Now;

                    // The age comes from the setting; Convert.ToInt32 throws if it is not a number.
                    int numDaysUntilDelete = Convert.ToInt32(P5IManager.Instance.Value("days.delete.orphan.downloads"));
                    creationTime = creationTime.AddDays(numDaysUntilDelete);
                    if (creationTime.Date < theDayAfterCreationTime.Date)
                    {
                        Logger.Instance.Info("Deleting orphaned downloads: " + root + directoryInfo.Name);
                        // The root path is joined with the folder name without a separator, so
                        // RootDownloadFolderPath must end with one.
                        Directory.Delete(root + directoryInfo.Name, true);
                    }
                }
            }
        }

        private Dictionary<Chunk_Info, DownloadLargeFile> m_dictDownloads = new Dictionary<Chunk_Info, DownloadLargeFile>();

        private bool m_bDownloadsAreCanceled = false;
    }
}
