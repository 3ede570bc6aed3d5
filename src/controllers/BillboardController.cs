/*
 * Downloads, verifies and rotates billboard HTML pages for display. BillboardController is a
 * lazily created singleton. BillboardLocation sets the master-list URL. StartDownloads then runs
 * DownloadThreadProc on a thread-pool thread, which fetches the master list, keeps the entries for
 * the user's language, and has each BillboardData download, signature-check and unzip its archive.
 * The worker then prunes the failed entries and raises the download-complete event.
 * KickStartAnimation starts a Windows Forms timer once pruning has run, and each tick raises the
 * animate event for the next billboard in round-robin order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using appupdater.utility;
using System.IO;
using System.Runtime.CompilerServices;
using appupdatercore.utility;


namespace appupdater.controllers
{
    /// <summary>
    /// One billboard archive: where it is fetched from, where it was saved and unzipped, and
    /// whether every step succeeded. IsValid stays false until Download finishes all its steps.
    /// </summary>
    class BillboardData
    {
        public string m_localizedURL = "";
        public string m_savedLocation = "";
        string m_rawURL = "";
        string m_zipFileName = "";
        string m_rawLang = "";
        string m_defaultHTMLPage;
        string m_downloadedHTMLPath = "";
        string m_hash = "";
        bool m_IsValid;

        public BillboardData(string rawURL,
             string zipFileName,
             string rawLang,
             string defaultHTMLPage,
             string hash)
        {
            // The download URL is the base with the archive name appended directly, so the base
            // must end in a separator. For example, "base/" and "a.zip" give "base/a.zip".
            m_localizedURL = rawURL + zipFileName;
            m_rawURL = rawURL;
            m_zipFileName = zipFileName;
            m_rawLang = rawLang;
            m_defaultHTMLPage = defaultHTMLPage;
            m_hash = hash;

        }

        /// <summary>
        /// Fetches the archive, writes it under a new timestamped temp folder, checks it against
        /// m_hash, unzips it beside itself and records the page path. Each failure is logged and
        /// returns early, leaving IsValid false so that OptimizeBillboardData later removes this
        /// entry.
        /// </summary>
        public void Download()
        {
            Logger.Instance.Info("Billboard download url = " + m_localizedURL);
            
            byte[] buffer = DownloadController.Instance.DownloadZipfile(m_localizedURL);
            if (buffer == null)
            {
                Logger.Instance.Error(m_localizedURL + "returned a null byte array");

                return;
            }

            try
            {
                string savedPath = HTMLPath(m_zipFileName);
                // Only the file-name part of the archive name is used, so any folder in the
                // archive name is dropped from the saved path.
                string filelocation = savedPath + "\\" + Path.GetFileName(m_zipFileName);

                System.IO.Directory.CreateDirectory(savedPath);
                m_savedLocation = filelocation;
                Logger.Instance.Info("Billboard zipped save location = " + m_savedLocation);

                System.IO.File.WriteAllBytes(m_savedLocation, buffer);
            }
            catch (Exception f)
            {
                Logger.Instance.Error(f.Message + f.StackTrace);
                return;
            }


            SignatureVerifier sv = new SignatureVerifier();
            // A failed check deletes the saved archive before anything is extracted from it.
            if (!sv.ValidateBillboardZipData(m_savedLocation, m_hash))
            {
                Logger.Instance.Error("Signature Failed on Billboard Zip data: " + m_savedLocation + ", hash = " + m_hash);
                System.IO.File.Delete(m_savedLocation);
                return;
            }

            
            // Extraction goes into the archive's own folder, and the page path is built from that
            // same folder, so the page is expected at the archive's root.
            Unzip(m_savedLocation);
            SaveDownloadedUnzippedHTMLFileName(m_savedLocation);

            // Reached only after the download, save, signature check and unzip have all completed.
            m_IsValid = true;
        }

        private void Unzip(string path)
        {
            FileInfo file = new FileInfo(path);
            ZipUtility.Unzip(path, file.DirectoryName);

            Logger.Instance.Info("Billboard unip paths = " + path + " to "+ file.DirectoryName);
              
        }

        private void SaveDownloadedUnzippedHTMLFileName(string path)
        {
            FileInfo file = new FileInfo(path);
            // Combines the unzip folder with the page name given at construction. For example,
            // folder ...\boards\promo and "index.html" give ...\boards\promo\index.html.
            m_downloadedHTMLPath = file.DirectoryName + "\\" + m_defaultHTMLPage;

            Logger.Instance.Info("Billboard download unzipped html file path: " + m_downloadedHTMLPath);
        }


        public bool IsValid
        {
            get
            {
                return (m_IsValid);
            }
        }

        /// <summary>
        /// Builds %TEMP%\appupdater\&lt;yyyy-MM-dd hh-mm-ss&gt;\boards\&lt;name without
        /// extension&gt;, for example ...\boards\promo for "promo.zip". The hh format is the
        /// 12-hour clock with no AM/PM marker, and calls within the same second share a timestamp
        /// folder.
        /// </summary>
        public string HTMLPath(string fileName)
        {
            string path = "";


            // The extension is removed with Replace, which strips every occurrence of that text,
            // so "a.zip.zip" becomes "a". A name with no extension gives an empty Extension, and
            // Replace then throws ArgumentException, which Download catches and logs.
            FileInfo file = new FileInfo(fileName);

            // remove the zip extension
            string strippedFileName = file.Name.Replace(file.Extension, "");
            
            path = System.IO.Path.GetTempPath()
                 + @"appupdater\"
                 + DateTime.Now.ToString("yyyy-MM-dd hh-mm-ss")
                 + @"\boards" + "\\" + strippedFileName;

            Logger.Instance.Info("Billboard html path = " + path);
            return (path);
        }

        public string DownloadedHTMLPath
        {
            get
            {
                return (m_downloadedHTMLPath);
            }
        }
    }


    class BillboardController
    {
        public delegate void NotifyBillboardDownloadCompleteDelegate(bool bComplete);
        public delegate void NotifyBillboardAnimateDelegate(BillboardData bd);

        public event NotifyBillboardDownloadCompleteDelegate NotifyBillboardDownloadCompleteEvent;
        public event NotifyBillboardAnimateDelegate NotifyBillboardAnimateEvent;

        string m_langSuffix = "";

        List<BillboardData> m_billboards = new List<BillboardData>();


        /// <summary>
        /// Index the next tick will show. It wraps around by the list count.
        /// </summary>
        public int m_billboardAnimateIndex = 0;
        System.Windows.Forms.Timer m_timerBillboards = new System.Windows.Forms.Timer();

        string m_urlToBillboards = "";
        /// <summary>
        /// Index shown on the previous tick. Starting at -1 guarantees the first tick raises the
        /// animate event.
        /// </summary>
        long m_PreviousIndex = -1;


        public BillboardController()
        {
            // The language code is resolved once, at construction, and is used both to filter
            // entries and to pick the default page.
            m_langSuffix = CustomerFileSupport.GetLanguage(Properties.Settings.Default.MyLanguage, false);
            m_timerBillboards.Tick += new EventHandler(Timer_Billboard_Tick);
            // The interval in milliseconds comes from configuration. Non-numeric text makes
            // Convert.ToInt32 throw, and a result below 1 makes the Interval setter throw, both
            // during singleton creation.
            m_timerBillboards.Interval = Convert.ToInt32(P5IManager.Instance.Value("billboard.animate.timer"));

        }

        /// <summary>
        /// Runs on the UI thread. While no animate handler is subscribed, the tick does nothing and
        /// the index does not advance.
        /// </summary>
        void Timer_Billboard_Tick(object sender, EventArgs e)
        {
            if (NotifyBillboardAnimateEvent != null)
            {
                BillboardData bd = m_billboards[m_billboardAnimateIndex];


                // The event fires only when the index changed. With a single billboard the index
                // stays 0, so only the first tick raises it.
                if (m_PreviousIndex != m_billboardAnimateIndex)
                {
                    UpdateNotifyBillboardAnimateEvent(bd);
                }

                m_PreviousIndex = m_billboardAnimateIndex;

                // Pre-increment, then modulo. With three billboards the index cycles 0, 1, 2, 0.
                // An empty list would already have thrown at the indexer above.
                m_billboardAnimateIndex = ++m_billboardAnimateIndex % m_billboards.Count;

            }
        }


        public void StartBillboardAnimation()
        {
            m_timerBillboards.Start();
        }

        public void StopBillboardAnimation()
        {
            m_timerBillboards.Stop();
        }

        /// <summary>
        /// Starts the timer only after OptimizeBillboardData has run and left at least one
        /// billboard, so the first tick has an entry to show.
        /// </summary>
        public void KickStartAnimation()
        {
            if (m_billboards.Count > 0 && m_bOptimizationComplete == true)
            {
                StartBillboardAnimation();
            }

        }

        public List<BillboardData> Billboards
        {
            get
            {
                return (m_billboards);
            }
        }


        /// <summary>
        /// Set by OptimizeBillboardData and required by KickStartAnimation.
        /// </summary>
        bool m_bOptimizationComplete = false;
        /// <summary>
        /// Set after the first full download pass. A later StartDownloads then only prunes the list
        /// again and re-raises the complete event, without downloading again.
        /// </summary>
        bool m_bDownloadOptimziation = false;

        
        
        /// <summary>
        /// Only adds the entry; nothing is downloaded until the worker runs. The language stored is
        /// the controller's own suffix, not a per-entry value.
        /// </summary>
        public void AddBillboard(
            string url,
            string zipFileName,
            string defaultHTMPage,
            string hash)
            
        {
            m_billboards.Add(
                new BillboardData(url, zipFileName,
                    m_langSuffix,
                    defaultHTMPage, hash));

        }

        /// <summary>
        /// Returns at once. The result arrives through NotifyBillboardDownloadCompleteEvent, whose
        /// handlers run on the thread-pool thread, not the UI thread.
        /// </summary>
        public void StartDownloads()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(DownloadThreadProc),
                                                this);
        }

      

        void UpdateNotifyBillboardAnimateEvent(BillboardData bd)
        {
            if (NotifyBillboardAnimateEvent != null)
            {
                NotifyBillboardAnimateEvent(bd);
            }
        }

        public void UpdateBillboardDownloadCompleteEvent(bool bCompleteEvent)
        {
            
            if (NotifyBillboardDownloadCompleteEvent != null)
            {
                NotifyBillboardDownloadCompleteEvent(bCompleteEvent);
            }
        }

        public static void DownloadThreadProc(Object state)
        {
            BillboardController instance = (BillboardController)state;
            if (instance.m_bDownloadOptimziation == true)
            {
                instance.UpdateBillboardDownloadCompleteEvent(instance.OptimizeBillboardData());
                
                return;
            }


            // A null master list reports false and leaves m_bDownloadOptimziation unset, so the
            // next StartDownloads requests the list again.
            Billboard_Master bm = 
                DownloadController.Instance.DownloadBillboards(instance.m_urlToBillboards);

            if (bm == null)
            {
                instance.UpdateBillboardDownloadCompleteEvent(false);
                return;
            }

            // Entries are appended to the existing list, so billboards added earlier through
            // AddBillboard are downloaded too.
            instance.ConvertBillboardsInfoToBillboardData(bm);
            instance.DownloadBillboardData();


            bool bOptimizationOk = instance.OptimizeBillboardData();

            instance.UpdateBillboardDownloadCompleteEvent(bOptimizationOk);
            instance.m_bDownloadOptimziation = true;
        }

        private void DownloadBillboardData()
        {
            foreach (BillboardData bd in m_billboards)
            {
                bd.Download();
            }

        }

        /// <summary>
        /// Keeps only entries whose lang exactly equals the controller's language code. The
        /// comparison is ordinal, so a difference in case excludes an entry.
        /// </summary>
        private void ConvertBillboardsInfoToBillboardData(Billboard_Master bm)
        {
            foreach (Billboard_Info bi in bm.billboards)
            {
                if (bi.lang == m_langSuffix)
                {
                    AddBillboard(bi.url, bi.zipfile_name, bi.html_file_name, bi.hash);
                }
            }
        }

        /// <summary>
        /// Removes the entries whose download failed and reports whether any remain. After each
        /// RemoveAt, both i and the bound step back so the item that shifted into slot i is still
        /// checked. For example, [valid, bad, bad, valid] ends with the two valid entries.
        /// </summary>
        private bool OptimizeBillboardData()
        {
            int howLong = m_billboards.Count;

            for (int i=0;i<howLong;i++)
            {
                BillboardData bd = m_billboards[i];

                if (bd.IsValid == false)
                {
                    Logger.Instance.Error("Remove invalid download billboard: " + bd.m_localizedURL);
                    m_billboards.RemoveAt(i);
                    i--;
                    howLong--;
                }
                                
            }

            m_bOptimizationComplete = true;

            return (m_billboards.Count > 0);

        }

        /// <summary>
        /// Path to the page bundled with the application for the current language, falling back to
        /// the English page when that file is missing. The fallback's existence is not checked.
        /// </summary>
        public string DefaultPath
        {
            get
            {
                string path = Application.StartupPath + "\\boards\\" + "updater_local_" + m_langSuffix + ".html";
                if (!File.Exists(path))
                {
                    path = Application.StartupPath + "\\boards\\" + "updater_local_en.html";
                }

                Logger.Instance.Info("Default Billboard path = " + path);
                return (path);
            }
        }

        /// <summary>
        /// Double-checked locking. volatile keeps other threads from reading a partly built
        /// instance, and the second null check under the lock stops two threads from both
        /// constructing one.
        /// </summary>
        static volatile BillboardController instance = null;
        static object syncRoot = new Object();

        public static BillboardController Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BillboardController();
                    }
                }


                return instance;
            }
        }

        /// <summary>
        /// Must be called before StartDownloads; otherwise DownloadBillboards receives an empty
        /// string.
        /// </summary>
        internal void BillboardLocation(string url)
        {
            m_urlToBillboards = url;
        }

        
    }

}
