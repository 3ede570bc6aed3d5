using System;

using appupdater.controllers;
using appupdater.common;
using System.Net;
using System.IO;
using System.Collections.Generic;
using appupdatercore.utility;
using appupdatercore.common;
using appupdatercore.controllers;

namespace appupdater.utility
{
    //The ChunkFileManager knows the component parts of the overall large file.
    //It will know when all Chunks are downloaded and then combine the parts
    public class ChunkFileManager
    {
        private DownloadLargeFileCacheManager m_mgrDownloadCache = new DownloadLargeFileCacheManager();
        private string m_buildID = "";
        //Notify listeners about the downloads in aggregate.
        //combined download progress events from the components
        public delegate void TotalDownloadProgress(DownloadProgressData data);
        public event TotalDownloadProgress TotalDownloadProgressEvent;
        private UIBuildIDStatusData m_localStatusData;
        // Watches the progress of the downloads
        System.Windows.Forms.Timer m_timerFileSizeWatcher = new System.Windows.Forms.Timer();

        //WE need to track based on each aggregated chunk status
        private long m_downloadFileSize;
        private long m_downloadCummalativeSize;
        private long m_prevFileSize;
        /// <summary>
        /// Starts at 1 so that the first tick never sees current equal to previous (both 0) and
        /// treats a fresh download as stalled.
        /// </summary>
        private long m_curFileSize = 1;

        /// <summary>
        /// The stall watcher interval comes from "watch.file.size.timeout" in seconds, so a value
        /// of 30 gives a 30000 ms tick. The timer is only started by DownloadFileAsync, not here.
        /// </summary>
        public ChunkFileManager(UIBuildIDStatusData statusData)
        {
            DownloadLargeFileCacheManager.VerifyExistingChunkData(statusData);
            m_localStatusData = statusData;
            BuildID = statusData.BuildID;
            m_downloadFileSize = statusData.LocalAppData.file_size;
            // Starts from what earlier sessions already downloaded, so the progress text resumes
            // at the real total rather than at zero.
            m_downloadCummalativeSize = statusData.m_FileChunkSizeAlreadyDownloaded;
            
            int watchTimeout = Convert.ToInt32(P5IManager.Instance.Value("watch.file.size.timeout"));
            m_timerFileSizeWatcher.Interval = watchTimeout * 1000;
            m_timerFileSizeWatcher.Tick += new EventHandler(m_timerFileSizeWatcher_Tick);
        }
        
        /// <summary>
        /// Runs on the UI thread. When no progress arrived between two ticks, it cancels all chunk
        /// downloads while keeping the cache, and asks the UI for a retry; otherwise it reports
        /// that the download resumed.
        /// </summary>
        void m_timerFileSizeWatcher_Tick(object sender, EventArgs e)
        {
            if (m_curFileSize == m_prevFileSize)
            {
                m_timerFileSizeWatcher.Stop();
                CancelDownloadFileAsync(false);
                DownloadController.Instance.UIBuildManager.UpdateRetryDownloadEvent(m_localStatusData.BuildID);
            }
            else
            {
                DownloadController.Instance.UIBuildManager.UpdateResumeDownloadEvent(m_localStatusData.BuildID);
            }
            // Remembered after either branch, so the next tick compares against the size seen on
            // this tick.
            m_prevFileSize = m_curFileSize;
        }

        //Get the downloadsize aggregated (including each download chunk's delta of data received)
        private void m_dlf_DownloadProgressEvent(DownloadProgressData data)
        {
            // Each chunk reports only the bytes added since its own last event, so summing deltas
            // over every chunk gives the bytes received across all of them.
            m_downloadCummalativeSize += data.deltaDownloaded;
            FormatProgressData(data);
            if (TotalDownloadProgressEvent != null)
            {
                TotalDownloadProgressEvent(data);
            }
        }
        //Aggregate the data into the whole representation
        private void FormatProgressData(DownloadProgressData data)
        {

            //Improved the method of calculation the received size
            string byteReceivedFormattedSize = FormatStringHelper.FormatKBorMB(m_downloadCummalativeSize);
            string totalByteToReceiveFormattedSize = FormatStringHelper.FormatKBorMB(m_downloadFileSize);
            string formattedProgressString = P5PManager.Instance.Value("Download.Now") + "  " + byteReceivedFormattedSize + " / " + totalByteToReceiveFormattedSize;
            data.totalSize = totalByteToReceiveFormattedSize;
            data.formattedProgressString = formattedProgressString;

            //Fix the progress percentage
            double progressPercentage = 0.0;
            double totalFileSize = m_downloadFileSize;
            double receiveFileSize = m_downloadCummalativeSize;
            // This feeds the stall watcher; it changes only while some chunk keeps reporting
            // progress.
            m_curFileSize = m_downloadCummalativeSize;
            //We can get a numerical exception when the size is 0 so don't throw exceptions.
            try
            {
                // Double division never throws: a total of 0 would give NaN or infinity, which the
                // Convert.ToInt32 below throws on, so it counts as 0 percent.
                progressPercentage = totalFileSize == 0 ? 0.0 : receiveFileSize / totalFileSize;
            }
            catch (Exception exception)
            {
                progressPercentage = 0.0;
            }
            progressPercentage *= 100;
            // Example: 52428800 of 104857600 bytes gives 0.5, which becomes 50.
            data.percentageComplete = Convert.ToInt32(progressPercentage);
        }

        /// <summary>
        /// Copied to every chunk download so their completion events carry this build's ID.
        /// </summary>
        public string BuildID
        {
            get { return m_buildID; }
            set { m_buildID = value; }
        }

        /* The downloadlargefile.xml contains a number of sections 
           FileChunks - alphanumberic string
           Size - filesize of large file
           Download - repeated section of URLs to each FileChunk
           Signature - file;length;hash

           This code transports the downloadlargefile.xml to a class that manages 
           the separate FileChunk downloads.  When the Updater knows that the Downloads
           have completed, this class will also re-compose the FileChunks into the
           original file.
         */
        public void UpdateDownloadComplete(string buildID, string saveFileName, UIBuildIDStatusData.DownloadStates state, Chunk_Info ci, DownloadLargeFile dlf)
        {
            // Stays true only once every chunk is valid and the joined file is written; only then
            // is the UI told the build finished.
            bool bNormalEvent = false;
            if (state == UIBuildIDStatusData.DownloadStates.DownloadComplete)
            {
                bNormalEvent = true;
                if (ci != null)
                {
                    //The completed file was from DownloadLargeFile, which functions independently of the chunks
                    ci.IsValid = true;
                    //We know that at least one download has completed.
                    //Now we must check to see if all downloads are omplete so we can compose the file.
                    bNormalEvent = VerifyAllFilesDownloaded();
                    if (bNormalEvent)
                    {
                        // Stops stall detection while the joined file is built and hashed; a failed
                        // join or hash starts it again so the next stalled tick asks for a retry.
                        m_timerFileSizeWatcher.Stop();
                        // May return saveFileName as empty
                        saveFileName = CombineFilesForName();
                        if ( string.IsNullOrEmpty(saveFileName) )
                        {
                            m_timerFileSizeWatcher.Start();
                            return;
                        }
                        // Archiving runs before the hash check, so it also sees a joined file that
                        // is deleted just after.
                        ArchiveFiles(saveFileName);
                        
                        // Validate the file if it is required
                        SignatureVerifier sv = new SignatureVerifier();
                        if (!sv.ValidateFileHash(File.ReadAllBytes(saveFileName), m_localStatusData.Signature))
                        {
                            Logger.Instance.Error("Chunk Manager failed file signature validation = " + saveFileName + ", hash = " + m_localStatusData.Signature);
                            File.Delete(saveFileName);
                            bNormalEvent = false;
                            // Retry the download again by resetting the watcher
                            m_timerFileSizeWatcher.Start();
                        }
                    }
                }
            }
            else
            {
                // A cancel from the stall watcher also ends in this branch. The flag keeps a
                // deliberate cancel from marking chunks damaged and asking for a retry.
                if (!m_mgrDownloadCache.DownloadsAreCanceled)
                {
                    dlf.MyDownloadState = DownloadLargeFile.DownloadState.Damaged;
                    DownloadController.Instance.UIBuildManager.UpdateRetryDownloadEvent(buildID);
                }
            }
            //Masking this until all downloads are complete.
            if (bNormalEvent)
            {
                // Not reached after a failed hash check, which clears bNormalEvent.
                DownloadController.Instance.UIBuildManager.UpdateDownloadComplete(buildID, saveFileName, UIBuildIDStatusData.DownloadStates.DownloadComplete);
            }
        }

        // Archives files if there is an archive command line option
        private void ArchiveFiles(string saveFileName)
        {
            if (ApplicationController.Instance.CommandLineManager.HasGivenOption("archive"))
            {
                ProcessLauncherManager.ArchiveFileNames(saveFileName);
            }
        }

        // Generates a full file name through all chunks, and returns it
        private string CombineFilesForName()
        {
            var dir = DownloadController.Instance.DownloadFolderPath(m_localStatusData.LocalAppData);
            return ProcessLauncherManager.CombineFiles(m_localStatusData.LocalAppData.file_chunk.chunk_file_name, dir);            
        }
        //Every Chunk_Info object in the list must have status: "Complete" for this to be true.
        //Return False for loop, because this defines the optional success path
        public bool VerifyAllFilesDownloaded()
        {
            Application_Data ad = this.m_localStatusData.LocalAppData;
            foreach (Chunk_Info ci in ad.file_chunk.chunks)
            {
                if (ci.IsValid == false)
                {
                    return false; // Not all files are downloaded yet: failing path
                }
            }
            return true; //Successfully downloaded all files:success path
        }

        //Loop thru the list of Chunk_Info and see if a "Start" state exists.
        //This check cannot rely on the GUI to tell the truth, so check Retry funciton
        //This verification must check all values before it can determine a success path
        public bool WeNeedARetryEvent()
        {
            Application_Data ad = this.m_localStatusData.LocalAppData;
            //If no "Start" then request retry
            bool bIsAllNotStarted = true;
            //If some "Damaged" then request retry
            bool bIsNoneDamaged = true;
            DownloadLargeFile dlf;
            foreach (Chunk_Info ci in ad.file_chunk.chunks)
            {
                if (ci.IsValid == false)
                {
                    // Expects the cache to hold a download for every chunk, so it must run after
                    // DownloadFileAsync has filled the cache.
                    dlf = m_mgrDownloadCache.Find(ci);
                    if (dlf.MyDownloadState == DownloadLargeFile.DownloadState.Start)
                    {
                        if (bIsAllNotStarted)
                        {
                            bIsAllNotStarted = false; //we have found one that started
                        }
                    }
                    if (dlf.MyDownloadState == DownloadLargeFile.DownloadState.Damaged)
                    {
                        if (bIsNoneDamaged)
                        {
                            bIsNoneDamaged = false; //we have found one that is damaged
                        }
                    }
                }
            }
            // retry when nothing has started and at least one download is damaged
            if (bIsAllNotStarted && !bIsNoneDamaged)
            {
                return true;
            }
            return false;
        }

        // This is called from the DownloadController in the download() method
        public string DownloadFileAsync(string url, string fileName, string signature /* not used at llc level */)
        {
            string downloadPath = "";
            // The chunk data is only used when no url is given
            if (string.IsNullOrEmpty(url))
            {

                Application_Data ad = this.m_localStatusData.LocalAppData;
                File_Chunk fc = ad.file_chunk;

                // Cleared before new downloads start, so failures in this round are treated as
                // real and trigger retries.
                m_mgrDownloadCache.DownloadsAreCanceled = false;
                
                // Get the folder path
                string folderPath = DownloadController.Instance.DownloadFolderPath(this.m_localStatusData.LocalAppData);

                /* The "main" traversal message loop (for downloads) 
                 * 1. CreateDownloadProducts - Fills the Cache with the Chunk_Info objects and DowlanodLargeFiles objects
                 * 2. StartAllDownloads - Goes through the Dictionary and sets each DLF to Start for each entry that Chunk_Info isn't valid.
                 * 3. DownloadLargeFile - Do async downloads of the chunks of the large file
                 * 4. m_wb_DownloadProgressChanged - Track the progress of the
                 * 5. UpdateProgressBars called on timer
                 * 6. Download_Complete called when each DownloadLargeFile object has completed downloading.
                 * 7. RunTimerCheck - PerformFinalVerifyAndDownloadManagement - Looking for damaged downloads, are we finished, or need to retry?
                 *                   - Used to allow all downloads to be be damaged for WebClient (Requires IE to not be busy, so must wait)
                 *                   - Retry needed because of this requirement.
                 * 8. Wait for Retry Button or while downloads exist.
                 */
                // Start the timer (if it isn't running)
                m_timerFileSizeWatcher.Start();
                // Every chunk gets a cache entry and events, including chunks already valid, so
                // the later lookups by Chunk_Info find them. Only chunks that are not valid are
                // downloaded.
                foreach (Chunk_Info ci in fc.chunks)
                {
                    string chunkFileName = ComposeChunkFileName(fc, ci);
                    string chunkUrl      = ComposeChunkUrl(fc, ci);
                    DownloadLargeFile dlf = new DownloadLargeFile();
                    dlf.BuildID = BuildID;
                    dlf.DownloadProgressEvent += new DownloadLargeFile.DownloadProgress(m_dlf_DownloadProgressEvent);
                    dlf.UpdateCompleteEvent += new DownloadLargeFile.UpdateCompleteDelegate(UpdateDownloadComplete);
                    this.m_mgrDownloadCache.Add(dlf, ci);

                    // Do an Async download
                    if (ci.IsValid == false)
                    {
                        // Each chunk is checked against its own hash when it completes; the joined
                        // file is checked against the build signature afterwards.
                        dlf.DownloadFileAsync(chunkUrl, chunkFileName, ci.hash, folderPath, ci);
                    }//end the validity loop
                }//end the foreach
            }
            return downloadPath;
        }//end DownloadFileAsyc

        private string ComposeChunkUrl(File_Chunk fc, Chunk_Info ci)
        {
            // The URL is a plain concatenation, so chunk_file_url must end with its own separator.
            return fc.chunk_file_url + ComposeChunkFileName(fc, ci);
        }
        //example: Setup.exe.001
        private string ComposeChunkFileName(File_Chunk fc, Chunk_Info ci)
        {
            return fc.chunk_file_name + '.' + ci.suffix_number;            
        }

        /// <summary>
        /// When bClearCache is false the downloads stay cached, so a retry can find and restart
        /// them. The stall watcher stops too; DownloadFileAsync starts it again.
        /// </summary>
        public void CancelDownloadFileAsync(bool bClearCache)
        {
            m_timerFileSizeWatcher.Stop();
            m_mgrDownloadCache.CancelAllDownloads(bClearCache);
        }
    }//end class
}//end namespace
