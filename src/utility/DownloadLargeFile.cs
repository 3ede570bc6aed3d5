using System;
using System.Net;
using System.ComponentModel;
using System.Threading;
using System.IO;

using appupdater.common;
using appupdatercore.utility;
using appupdatercore.common;

namespace appupdater.utility
{
    //The DownloadLargeFile handles the events called when each individual chunk of the current state
    public class DownloadLargeFile
    {
        /// <summary>
        /// Damaged covers a cancel, a network error, a hash mismatch and a failed start alike;
        /// ChunkFileManager retries on it.
        /// </summary>
        public enum DownloadState { None, Start, Damaged, Finished };

        public delegate void DownloadProgress(DownloadProgressData data);
        public event DownloadProgress DownloadProgressEvent;

        public delegate void UpdateCompleteDelegate(string buildID, string saveFileName, controllers.UIBuildIDStatusData.DownloadStates state, Chunk_Info ci, DownloadLargeFile dlf);
        public event UpdateCompleteDelegate UpdateCompleteEvent;

        private void UpdateDownloadProgress(DownloadProgressData data)
        {
            if (DownloadProgressEvent != null)
            {
                DownloadProgressEvent(data);
            }
        }

        private void UpdateComplete(string buildID, string saveFileName, controllers.UIBuildIDStatusData.DownloadStates state, Chunk_Info ci)
        {
            if (UpdateCompleteEvent != null)
            {
                UpdateCompleteEvent(buildID, saveFileName, state, ci, this);
            }
        }
        #region Member Attributes
        private WebClient m_webClient;
        /// <summary>
        /// Starts at 1 so the first tick does not see two zero sizes and cancel at once.
        /// </summary>
        private Int64 m_prevFileSize = 0;
        private Int64 m_curFileSize = 1;

        // Times the file size to see if the download hangs
        System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        //Track the name of the file being worked on (not required but easier debugging)
        private string m_launchFileName = "";

        //Track the ID of this Large File
        private string m_buildID = "";

        private string m_signature = "";

        private Chunk_Info m_cacheChunkInfo = null;

        //Retry fields used to reinitialize the DownloadLargeFile
        //but not every time because it only needs tiny data for signing.
        //primarily fills the onetime configuration. 
        private string m_retryURL = "";
        private string m_retryFileName = "";
        private string m_retrySignature = "";
        private string m_folderPathCache = "";
        private Int64 m_prevByteReceivedSize = 0;
        #endregion

        private DownloadState m_DownloadState = DownloadState.None;
        #region Constructor, Properties
        public DownloadLargeFile()
        {
            m_webClient = new WebClient();
            SetCacheControl(m_webClient);
            // Anonymous credentials are sent, which FTP chunk URLs need.
            m_webClient.Credentials = new NetworkCredential("anonymous", "");
            m_webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(m_webClient_DownloadFileCompleted);
            m_webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(m_webClient_DownloadProgressChanged);
            int watchTimeout = Convert.ToInt32(P5IManager.Instance.Value("watch.file.size.timeout"));
            m_timer.Interval = watchTimeout * 1000;
            m_timer.Tick += new EventHandler(m_timer_Tick);
        }

        public DownloadState MyDownloadState
        {
            get { return m_DownloadState; }
            set { m_DownloadState = value; }
        }
        #endregion
        /// <summary>
        /// Any failure to read or parse the setting falls back to sending no-cache, so the header
        /// is sent unless it is set to false.
        /// </summary>
        private void SetCacheControl(WebClient wc)
        {
            try
            {
                if (Boolean.Parse(P5IManager.Instance.Value("largefile.webclient.use.nocache.header")))
                {
                    wc.Headers.Add(HttpRequestHeader.CacheControl, "no-cache");
                }
            }
            catch(Exception error)
            {
                wc.Headers.Add(HttpRequestHeader.CacheControl, "no-cache");
            }
        }

        #region Event Management
        /// <summary>
        /// Cancels the download when the file on disk did not grow between two ticks. m_timer is
        /// never enabled here, so this stays inactive unless other code starts it.
        /// </summary>
        void m_timer_Tick(object sender, EventArgs e)
        {
            FileInfo mfile = new FileInfo(m_launchFileName);
            m_curFileSize = mfile.Length;
            if (m_curFileSize == m_prevFileSize)
            {
                CancelDownloadFileAsync();
            }
            m_prevFileSize = m_curFileSize;
        }
        
        void m_webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            //Improved the method of calculation the received size
            string byteReceivedFormattedSize = FormatStringHelper.FormatKBorMB(e.BytesReceived);
            string totalByteToReceiveFormattedSize = FormatStringHelper.FormatKBorMB(e.TotalBytesToReceive);
            string formattedProgressString = P5PManager.Instance.Value("Download.Now") + "  " + byteReceivedFormattedSize + " / " + totalByteToReceiveFormattedSize;
                
            DownloadProgressData data = new DownloadProgressData();
            data.byteReceivedSize = byteReceivedFormattedSize;
            // The delta is against this chunk's last report and is reset on every new download, so
            // a retry does not count bytes twice in the manager's sum.
            data.deltaDownloaded = e.BytesReceived - m_prevByteReceivedSize;
            m_prevByteReceivedSize = e.BytesReceived;
            data.totalSize = totalByteToReceiveFormattedSize;
            data.formattedProgressString = formattedProgressString;
            data.percentageComplete = e.ProgressPercentage;
            UpdateDownloadProgress(data);

        }
        //Called when the download of this chunk has finished, failed or was cancelled
        void m_webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            m_timer.Enabled = false;
            DownloadProgressData data = new DownloadProgressData();
            // A chunk whose hash fails is deleted and reported as failed, just like a cancel or a
            // network error.
            if ((e.Cancelled == true) || e.Error != null || ValidateDownloadedFile() == false )
            {
                controllers.DownloadController.Instance.NoteProxyAuthenticationRequired(e.Error);
                data.Canceled = true;
                MyDownloadState = DownloadState.Damaged;
                UpdateDownloadProgress(data);
                UpdateComplete(m_buildID, "", controllers.UIBuildIDStatusData.DownloadStates.DownloadFailed, m_cacheChunkInfo);
            }
            else
            {
                data.Finished = true;
                MyDownloadState = DownloadState.Finished;
                UpdateDownloadProgress(data);
                UpdateComplete(m_buildID, m_launchFileName, controllers.UIBuildIDStatusData.DownloadStates.DownloadComplete, m_cacheChunkInfo);
            }
        }

        /// <summary>
        /// Use this to reference the validation code of downloaded file.
        /// </summary>
        /// <returns></returns>
        private bool ValidateDownloadedFile()
        {
            // A missing file passes this check; the cancel and error flags above cover that case.
            if (File.Exists(m_launchFileName))
            {
                SignatureVerifier sv = new SignatureVerifier();
                if (sv.ValidateFileHash(File.ReadAllBytes(m_launchFileName), m_signature) == false)
                {
                    File.Delete(m_launchFileName);
                    return false;
                }
            }
            return true;
        } 
        #endregion
        //Once we have a signature then we can verify against the assembled smaller files
        public bool IsValidSignature(bool bDeleteFile)
        {
            // The folder path and file name are joined without a separator, the same way the
            // download built the save path. A chunk file that is missing counts as a bad one.
            string chunkFile = m_folderPathCache + m_retryFileName;
            SignatureVerifier sv = new SignatureVerifier();
            if (!File.Exists(chunkFile) || sv.ValidateFileHash(File.ReadAllBytes(chunkFile), m_retrySignature) == false)
            {
                if (bDeleteFile)
                {
                    File.Delete(chunkFile);
                }
                return false;
            }
            return true;
        }

        //Retry download using some existing internal config members when a damaged file event happens.
        public String RetryDownloadAysnc()
        {
            return DownloadFileAsync(m_retryURL, m_retryFileName, m_retrySignature, m_folderPathCache, m_cacheChunkInfo);
        }
        /// <summary>
        /// Stores the chunk so completion events and retries report which chunk they belong to.
        /// </summary>
        public String DownloadFileAsync(string url, string fileName, string signature, string path, Chunk_Info ci)
        {
            m_cacheChunkInfo = ci;
            return DownloadFileAsync(url, fileName, signature, path);
        }
        //This is also used by the ChunkFileManager as it has no knowledge of the Chunk_Info directly.
        public String DownloadFileAsync(String url, String fileName, string signature, string path)
        {
            //STEP 1: When not cached must get the data and put the local path and filename together.
            string saveFile = path + fileName;

            m_launchFileName = saveFile;
            m_signature = signature;

            //Needed because we are keeping the ChunkFileManager working closely with the
            //DownloadLargeFile object.
            m_retryURL = url;
            m_retryFileName = fileName;
            m_retrySignature = signature;
            m_folderPathCache = path;
            m_prevByteReceivedSize = 0;
            //STEP 2: DownloadFileAsync
            try
            {
                MyDownloadState = DownloadState.Start;
                Uri baseUri = new Uri(url);
                m_webClient.DownloadFileAsync(baseUri, saveFile);
            }
            catch (Exception error)
            {
                // A bad URL or a busy WebClient lands here. The state becomes Damaged, but no
                // completion event is raised, so the manager learns of it only through the retry
                // check.
                m_launchFileName = "";
                MyDownloadState = DownloadState.Damaged;
            }
            return path;
        }

        public void CancelDownloadFileAsync()
        {
            m_timer.Enabled = false;
            try
            {
                // Only a busy client is cancelled, so an idle download does not raise a completion
                // event.
                if (m_webClient.IsBusy)
                {
                    m_webClient.CancelAsync();
                }
            }
            catch (Exception error)
            {
                //Ignore any errors because we are simply stopping the asyncdownload
            }
        }
        //This is to stash the build ids being workedon by this large file process.
        //It will be used to routout events from the chunk file manager to the UiBuildManager as
        //it has no knowledge of that construct only the signals from the chunk file manager
        public string BuildID
        {
            get { return m_buildID; }
            set { m_buildID = value; }
        }
    }
}
