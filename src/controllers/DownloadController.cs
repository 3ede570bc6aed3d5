/*
 * Fetches update data over HTTP and turns it into exit codes or per-build state for the updater.
 * DownloadSmallFiles is the shared text fetch: it sends a no-cache request that asks for
 * compressed bodies, passes the response to DecompressWebResponse, and turns any thrown failure
 * into null after noting a 407 proxy answer. DownloadRules, DownloadBillboards,
 * IsInternetConnectionActive and the command-line check all build on it.
 * IsDownloadAvailableUsingCmdLine runs a fixed chain: connectivity probe, master record download,
 * lookup of the build ID's update URL, patch download and parse, then rule evaluation. Each step
 * stops with its own exit code when it fails. DownloadController is reached through a lazily
 * created shared instance that also holds the UI build-ID manager, while UIBuildIDStatusData
 * carries each build's name, icon, URLs, rules and download state for the UI.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Windows.Forms;
using System.IO.Compression;

using appupdater.utility;
using appupdater.common;
using au_common;
using appupdatercore.utility;
using appupdatercore.controllers;

namespace appupdater.controllers
{
    /// <summary>
    /// Per-call work keeps its state in locals; the fields hold the command-line flag, the proxy
    /// flag, a failure counter and the build-ID manager, which all callers of Instance share.
    /// </summary>
    class DownloadController
    {
        /// <summary>
        /// Returns the roaming application-data folder plus \Update\ with a trailing backslash,
        /// creating it first if absent, so callers can append file names directly.
        /// </summary>
        public String RootDownloadFolderPath()
        {
        String sPath;
            sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Update\\";
            if (System.IO.Directory.Exists(sPath) == false)
                    System.IO.Directory.CreateDirectory(sPath);
            return sPath;
        }
        /// <summary>
        /// Gives each chunk set its own folder under Update, named by the chunk file name up to its
        /// first dot; e.g. "app.part1.bin" gives ...\Update\app\.
        /// </summary>
        public String DownloadFolderPath(Application_Data ad)
        {
            String tempChunkName = "";
            // If ad or its file_chunk is null the name stays "" and the root Update folder is
            // used. A name without a dot makes Substring throw after the full name was already
            // stored, so the full name becomes the folder.
            try
            {
                tempChunkName = ad.file_chunk.chunk_file_name;
                tempChunkName = tempChunkName.Substring(0, tempChunkName.IndexOf("."));
            }
            catch (System.Exception) { }

            String sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Update\\" + tempChunkName + "\\";
            if (System.IO.Directory.Exists(sPath) == false)
                System.IO.Directory.CreateDirectory(sPath);
            return sPath;
        }
        
        /// <summary>
        /// The -prompt option overrides the stored value: the getter reports false while that
        /// option is present, even after the setter stored true.
        /// </summary>
        public bool IsCommandLineCheck
        {
            get
            {
                // always check for updates interactively when -prompt switch is given
                if (ApplicationController.Instance.CommandLineManager.HasGivenOption("prompt"))
                    return false;

                return m_bIsCommandLine;
            }
            set
            {
                m_bIsCommandLine = value;
            }
        }
        /// <summary>
        /// Returns the whole response body as bytes, or null for an empty URL or any failure.
        /// Failures are logged, not thrown, so callers must test for null.
        /// </summary>
        public byte[] DownloadZipfile(String url)
        {
            if( String.IsNullOrEmpty(url) )
                return null;

 
            Stream httpStream = null;
            HttpWebResponse response = null;
            byte[] bytes = null;
            try
            {
                // Create a 'WebRequest' object with the specified url. 


                WebRequest wrq = WebRequest.Create(url);
                // Reload bypasses any cached copy so every call sees the server's current file.
                wrq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.Reload);
                // Asking for gzip or deflate here means the body may arrive compressed; the request
                // unpacks it, so the bytes returned are the file itself.
                wrq.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");
                ((HttpWebRequest)wrq).AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                // An error status makes GetResponse throw a WebException, which lands in the catch
                // below and leaves bytes null.
                response = wrq.GetResponse() as HttpWebResponse;

                // Get the stream from the returned web response.

                httpStream = response.GetResponseStream();
                using (BinaryReader br = new BinaryReader(httpStream))
                {
                    // The body is read to its end: ContentLength is -1 when the server sends no
                    // length header, e.g. with chunked transfer, and counts the packed bytes of a
                    // compressed body.
                    MemoryStream ms = new MemoryStream();
                    // CopyTo drains the stream to its end; the BinaryReader is used only so the
                    // using block closes the stream.
                    br.BaseStream.CopyTo(ms);
                    bytes = ms.ToArray();
                }
            }
            catch (System.Exception ex)
            {
                Logger.Instance.Error(ex.Message + ex.StackTrace);
            }
            finally
            {
                // Response and stream are closed on every path, including after a failed read.
                if (response != null)
                    response.Close();
                if (httpStream != null)
                    httpStream.Close();

            }
            return bytes;
        }
        /// <summary>
        /// Reads a response body as text, undoing gzip or deflate by hand from the Content-Encoding
        /// header, since DownloadSmallFiles sets no AutomaticDecompression. Returns null for a null
        /// response or any status other than 200, leaving that response open for the caller; on
        /// success it closes the response itself.
        /// </summary>
        public String DecompressWebResponse(HttpWebResponse response)
        {
            if (response == null)
                return null;

            HttpStatusCode sc = response.StatusCode;
            if (HttpStatusCode.OK != sc)
                return null;



            Stream responseStream = response.GetResponseStream();
            // The encoding is matched ignoring case and by substring, so "GZIP" or "x-gzip" both
            // pick gzip; any other encoding is read unchanged.
            if (response.ContentEncoding.ToLower().Contains("gzip"))
            {
                responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
            }
            else if (response.ContentEncoding.ToLower().Contains("deflate"))
            {
                responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);
            }

            // Text is decoded with Encoding.Default, not with a charset taken from the response
            // headers.
            StreamReader streamReader = new StreamReader(responseStream, System.Text.Encoding.Default);
            String serverResponse = streamReader.ReadToEnd();

            streamReader.Close();
            responseStream.Close();

            response.Close();

            return serverResponse;
        }
        /// <summary>
        /// Returns "" for a null or empty URL and null when the request or read threw. Otherwise it
        /// returns the body, which is null for a non-200 answer and may be "".
        /// IsDownloadAvailableUsingCmdLine relies on the null-versus-empty split to choose
        /// different exit codes.
        /// </summary>
        public String DownloadSmallFiles(String url)
        {
            String returnResponse = "";
            if (String.IsNullOrEmpty(url))
                return "";

            SecurityProtocolType mySecurityProtocol = ServicePointManager.SecurityProtocol;

            Stream httpStream = null;
            HttpWebResponse response = null;
            try
            {
                // Create a 'WebRequest' object with the specified url. 
                WebRequest wrq = WebRequest.Create(url);
                wrq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.Reload);
                wrq.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");

                response = wrq.GetResponse() as HttpWebResponse;
                // httpStream is kept only so the finally block can close it; DecompressWebResponse
                // reads from the response itself.
                httpStream = response.GetResponseStream();
                returnResponse = DecompressWebResponse(response);

            }
            catch (System.Exception ex)
            {
                Logger.Instance.Error("URL: " + url + ", DownloadSmallFiles exception thrown: " + ex.Message + ex.StackTrace);
                // A 407 from a proxy sets ProxyAuthenticationRequired on this controller; other
                // failures leave that flag as it was.
                NoteProxyAuthenticationRequired(ex);
                returnResponse = null;
            }
            finally
            {
                if (httpStream != null)
                    httpStream.Close();
                if (response != null)
                    response.Close();
            }
            return returnResponse;
        }
        /// <summary>
        /// Fetches the rule master from ad.url_to_rules and parses it into rm. A missing URL gives
        /// update-not-found, and an empty or failed download gives the empty-rule-master code.
        /// Otherwise the parser's exit code is returned.
        /// </summary>
        public MeldanixExitCode DownloadRules(Application_Data ad, ref Rule_Master rm) 
        {
            String sURLToRules = ad.url_to_rules;
            if (String.IsNullOrEmpty(sURLToRules))
                return MeldanixExitCode.UpdateNotFound;

            // The download goes through the shared Instance, so a 407 is noted there even when
            // this method runs on another object.
            String sRules = Instance.DownloadSmallFiles(sURLToRules);

            if (String.IsNullOrEmpty(sRules))
            {
                Logger.Instance.Error("Empty rule master record");
                return MeldanixExitCode.EmptyRuleMasterRecord;
            }

            return PatchManager.LoadRuleMasterFromstring(sRules, ref rm);

        }
        /// <summary>
        /// Command-line check for one build ID, returning an exit code as an int. The connectivity
        /// probe runs first, so an offline machine reports internet-inactive instead of a download
        /// failure.
        /// </summary>
        public Int32 IsDownloadAvailableUsingCmdLine(String buildID)
        {
            //special case
            if (String.IsNullOrEmpty(buildID))
                return (Int32)MeldanixExitCode.InvalidModeOrBuildId;

            if (!IsInternetConnectionActive())
            {
                return (Int32)MeldanixExitCode.InternetInactive;
            }

            // The master record URL comes from the settings store under URL_MASTER_RECORD.
            String url = P5IManager.Instance.Value(AppConstants.URL_MASTER_RECORD);
            String masterUpdateRecord = DownloadSmallFiles(url);
            // null means the download threw, while "" means it came back empty; each maps to its
            // own code.
            if (masterUpdateRecord == null)
            {
                return (Int32)MeldanixExitCode.DllFailure;
            }
            if (masterUpdateRecord.Length == 0)
            {
                return (Int32)MeldanixExitCode.EmptyMasterRecord;
            }

            MasterUpdateRecord mur = null;
            try
            {
                // A bad signature on the master record has its own exit code; any other exception
                // from the loader reaches the caller.
                mur = MasterRecordManager.LoadMasterRecord(masterUpdateRecord);
            }
            catch (SignatureVerificationFailedException sex)
            {
                return (Int32)MeldanixExitCode.MasterRecordDataBadSignature;
            }

            if (mur == null)
                return (Int32)MeldanixExitCode.DllFailure;
            
            
            
            String urlToUpdate = "";
            // The first record whose BuildID equals buildID exactly, case included, supplies the
            // update URL. With no match, urlToUpdate stays empty and the method ends with
            // update-not-found.
            foreach (Record rec in mur.RecordList)
            {
                if (rec.BuildID == buildID)
                {
                    urlToUpdate = rec.Url;
                    break;
                }
            }
            // return rules processing exit codes
            if (!String.IsNullOrEmpty(urlToUpdate))
            {
                String patchData = DownloadSmallFiles(urlToUpdate);
                if (patchData == null)
                {
                    return (Int32)MeldanixExitCode.DllFailure;
                }
                if (patchData.Length == 0)
                {
                    return (Int32)MeldanixExitCode.EmptyPatchData;
                }

                PatchManager pm = new PatchManager();
                bool parsedResult = false;
                try
                {
                    // A signature failure on the patch data is reported apart from a parse that
                    // simply returned false.
                    parsedResult = pm.LoadApplicationUpdateFromString(patchData);
                }
                catch (SignatureVerificationFailedException sex)
                {
                    return (Int32)MeldanixExitCode.UpdateDataBadSignature;
                }

                if (!parsedResult)
                {
                    return (Int32)MeldanixExitCode.UpdateRecordParsenFaild;
                }
                else
                {
                    // Find may give null when the patch has no entry for this build ID;
                    // ApplyServerRulesToUpdate turns that into update-not-found.
                    Application_Data ad = pm.Find(buildID);
                    return (Int32)ApplyServerRulesToUpdate(ad);
                }
            }
            return (int)MeldanixExitCode.UpdateNotFound;

        }
        /// <summary>
        /// Runs the rule pipeline for one update: GetRules, then ApplyRules, then a scan for
        /// invalid rule info. Each step runs only while the result is still UpdateFound. E.g. if
        /// GetRules returns any other code, that code is returned as is and both later steps are
        /// skipped.
        /// </summary>
        MeldanixExitCode ApplyServerRulesToUpdate(
            Application_Data ad)
        {
            MeldanixExitCode exitCode = MeldanixExitCode.UpdateFound;
            if (ad != null)
            {
                exitCode = RulesController.Instance.GetRules(ad);
                if (exitCode == MeldanixExitCode.UpdateFound)
                {
                    exitCode = RulesController.Instance.ApplyRules();
                    if (exitCode == MeldanixExitCode.UpdateFound)
                    {
                        // An invalid rule info replaces the result with its own ns_errorCode, cast
                        // straight to the exit-code type.
                        Rule_Info ri = RulesController.Instance.AnyInvalidRuleInfoData();
                        if (ri != null)
                            exitCode = (MeldanixExitCode)ri.ns_errorCode;
                    }
                }
            }
            else
            {
                exitCode = MeldanixExitCode.UpdateNotFound;
            }
            return exitCode;
        }
        /// <summary>
        /// Any completed response counts as online, even an empty one; only a thrown request counts
        /// as offline. An empty probe URL setting makes DownloadSmallFiles return "", so that also
        /// reads as online.
        /// </summary>
        public bool IsInternetConnectionActive()
        {
            String sIsConnectedCheck = P5IManager.Instance.Value(AppConstants.URL_CHECK_INTERNET_IS_CONNECTED);
            String sResponse = DownloadSmallFiles(sIsConnectedCheck);
            if ( (sResponse == null) )
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns buildID unchanged unless the HKLM ProdVersion value qualifies. E.g. "6.2.1"
        /// replaces the given ID, while "7.0" or a missing value keeps it.
        /// </summary>
        public String GuessAtBuildID(String buildID)
        {
            // when the installed product reports major version 6, its installed version is used as the build ID
            String buildIDValidated = buildID;

            // An empty buildID returns at once without reading the registry.
            if (String.IsNullOrEmpty(buildID))
                return buildIDValidated;
#pragma warning disable RECOMMENDATIONS_EXCEPTION
            // Any registry failure is swallowed, and the input is kept.
            try
            {
                String prodVersionNumber = Win32.NativeMethods.GetHKLMRegistryValue("Software\\PelviMex\\PelviMex for Windows", "ProdVersion");
                if (String.IsNullOrEmpty(prodVersionNumber))
                    return buildIDValidated;
                String[] versionNumber = prodVersionNumber.Split(new char[] { '.' });
                if (versionNumber.Length > 0)
                {
                    // Only the first dot-separated part is compared, after trimming, so " 6.0"
                    // also matches.
                    if (versionNumber[0].Trim() == "6")
                    {
                        buildIDValidated = prodVersionNumber;
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
#pragma warning restore RECOMMENDATIONS_EXCEPTION

            return buildIDValidated;
        }
        private bool DoINeedIE7()
        {
            return (new appupdater.rules.requirement.InternetExplorer7()).IsRequired();
        }
        ///////////////////////////////////////////////////////////////
        // new UI stuff
        #region NEW ADD: supporting new UI
        public static DownloadController Instance
        {
            // Double-checked locking: the outer test skips the lock once the instance exists. The
            // inner test stops two threads that both passed the outer test from each building one.
            // The field is volatile, so no thread sees a partly built object.
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DownloadController();
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// Track any download failure between build IDs.
        /// </summary>
        /// <returns></returns>
        private bool IncrementAndDisplayDownloadFailure()
        {
            // The method always returns true.
            bool bIsOK = true;

            String sFailureInterval = P5IManager.Instance.Value("modulus.download.failure"); ;
            // Both settings must parse as integers, and the modulus must be non-zero or the modulo
            // below throws.
            long interval = Convert.ToInt32(sFailureInterval);

            String overflowTimeout = P5IManager.Instance.Value("counter.display.download.failure");
            long overflowTimeoutFromUtilityFile = Convert.ToInt32(overflowTimeout);

            // The counter wraps at the configured interval, and the message box appears each time
            // it lands on the display value. E.g. with interval 5 and display value 3, the box
            // shows on the 3rd, 8th and 13th failure.
            m_nGlobalDownloadFailure = (m_nGlobalDownloadFailure + 1) % interval;

            if (m_nGlobalDownloadFailure == overflowTimeoutFromUtilityFile)
            {
                System.Windows.Forms.MessageBox.Show("Make sure you fix me in DownloadController, I've timed out a bunch of times and you're not doing anything about it.");
            }

            return bIsOK;
        }
        /// <summary>
        /// verify and download billboards
        /// </summary>
        /// <param name="url"></param>
        public Billboard_Master DownloadBillboards(String url)
        {
            // Returns null for an empty URL or for an empty or failed download, which is logged.
            Billboard_Master bm = null;
            if (String.IsNullOrEmpty(url))
                return bm;

            String billboardData = Instance.DownloadSmallFiles(url);

            if (String.IsNullOrEmpty(billboardData))
            {
                Logger.Instance.Error("Empty billboard master record");
                return bm;
            }


            // Otherwise returns whatever LoadBillboardMaster leaves in bm; its return value is not
            // used here.
            PatchManager.LoadBillboardMaster(billboardData, ref bm);
            return bm;
        }
        /// <summary>
        /// Set when a request was answered 407 (Proxy Authentication Required).
        /// </summary>
        public bool ProxyAuthenticationRequired { get; set; }

        /// <summary>
        /// Sets ProxyAuthenticationRequired when a request failed on a 407 answer.
        /// </summary>
        public void NoteProxyAuthenticationRequired(Exception error)
        {
            // Only a WebException whose attached response is an HTTP 407 sets the flag. This
            // method never clears it, so it stays true for later checks.
            WebException webException = error as WebException;
            if (null != webException && webException.Response is HttpWebResponse
                && HttpStatusCode.ProxyAuthenticationRequired == ((HttpWebResponse)webException.Response).StatusCode)
                ProxyAuthenticationRequired = true;
        }

        public UIBuildIDManager UIBuildManager
        {
            get
            {
                return m_mgrBuildIDs;
            }
        }

        /// <summary>
        /// Created with the controller, so each controller, the shared instance included, carries
        /// one build-ID manager.
        /// </summary>
        UIBuildIDManager m_mgrBuildIDs = new UIBuildIDManager();
        static volatile DownloadController instance;
        static object syncRoot = new Object();
        private bool m_bIsCommandLine;
        #endregion
        /// <summary>
        /// After each increment this holds the remainder modulo the configured failure interval.
        /// </summary>
        long m_nGlobalDownloadFailure;
    }
    #region class UIBuildIDStatusData
    /// <summary>
    /// manage information associated with a given build ID
    /// </summary>
    public class UIBuildIDStatusData
    {
        // track download states for each build ID update
        public enum DownloadStates { None = 0, DownloadComplete, DownloadFailed, Waiting } ;

        public UIBuildIDStatusData() { }

        /// <summary>
        /// Calls Trim on the name, build ID and file path, so all three must be non-null.
        /// ShowMainUI is true only when showMainUI parses as a boolean true, such as "true" or
        /// "True".
        /// </summary>
        public UIBuildIDStatusData(String appLocalizedName, String buildID, String filePath, String showMainUI)
        {
            LocalizedAppName = appLocalizedName.Trim();
            BuildID = buildID.Trim();

            if (!Boolean.TryParse(showMainUI, out ShowMainUI))
            {
                ShowMainUI = false;
            }

            // The icon comes from filePath when that file exists and yields one; otherwise it
            // comes from this program's own executable.
            if (System.IO.File.Exists(filePath.Trim()))
            {
                System.Drawing.Icon ic = appupdater.Win32.NativeMethods.ExtractIcon(filePath.Trim(), true);

                if (ic != null)
                {
                    AppImage = ic.ToBitmap();
                }

            }

            if (AppImage == null)
            {
                System.Drawing.Icon ico = appupdater.Win32.NativeMethods.ExtractIcon(System.Windows.Forms.Application.ExecutablePath, true);
                AppImage = ico.ToBitmap();
            }
        }
        public Rule_Master RuleMaster
        {
            get
            {
                return m_Rules;
            }
            set
            {
                m_Rules = value;
            }
        }
        public Application_Data LocalAppData
        {
            get
            {
                return m_localAppData;
            }
            set
            {
                m_localAppData = value;
            }
        }
        public ChunkFileManager LocalChunkFileManager
        {
            get
            {
                return m_localChunkFileManager;
            }
            set
            {
                m_localChunkFileManager = value;
            }
        }
        /// <summary>
        /// Unlike the four-argument constructor, there is no fallback icon: AppImage stays null
        /// when the registry-derived icon path yields none, and ShowMainUI keeps its default false.
        /// </summary>
        public UIBuildIDStatusData(String appLocalizedName, String buildID)
        {
            LocalizedAppName = appLocalizedName;
            BuildID = buildID;

            System.Drawing.Icon ic = appupdater.Win32.NativeMethods.ExtractIcon(IconPathFromRegistry.InstalledIconName(buildID), true);

            if (ic != null)
            {
                AppImage = ic.ToBitmap();
            }
        }
        /// <summary>
        /// Takes the build ID from the first option present among r, d, h and c, in that order. ipc
        /// alone leaves it empty, and with none of these the method returns null. The name and path
        /// options fill the app name and executable path when given.
        /// </summary>
        public static UIBuildIDStatusData GetBuildIDStatusDataFromCommandLine()
        {
            String buildID = "";
            String appName = "";
            String appExeFilePath = "";
            String showMainUI = "false";

            if (ApplicationController.Instance.CommandLineManager.HasGivenOption("r"))
            {
                buildID = ApplicationController.Instance.CommandLineManager.GetGivenOptionFromString("r").Argument;
            }
            else if (ApplicationController.Instance.CommandLineManager.HasGivenOption("d"))
            {
                buildID = ApplicationController.Instance.CommandLineManager.GetGivenOptionFromString("d").Argument;
            }
            else if (ApplicationController.Instance.CommandLineManager.HasGivenOption("h"))
            {
                buildID = ApplicationController.Instance.CommandLineManager.GetGivenOptionFromString("h").Argument;
            }
            else if (ApplicationController.Instance.CommandLineManager.HasGivenOption("c"))
            {
                buildID = ApplicationController.Instance.CommandLineManager.GetGivenOptionFromString("c").Argument;
            }
            else if (ApplicationController.Instance.CommandLineManager.HasGivenOption("ipc"))
            {
                //force passing to IPC
                buildID = "";
            }
            else
            {
                return null;
            }
            if (ApplicationController.Instance.CommandLineManager.HasGivenOption("name"))
            {
                appName = ApplicationController.Instance.CommandLineManager.GetGivenOptionFromString("name").Argument;
            }
            if (ApplicationController.Instance.CommandLineManager.HasGivenOption("path"))
            {
                appExeFilePath = ApplicationController.Instance.CommandLineManager.GetGivenOptionFromString("path").Argument;
            }
            if (ApplicationController.Instance.CommandLineManager.HasGivenOption("show"))
            {
                showMainUI = "true";
            }

            return new appupdatercore.models.BuildIdentifier(appName, buildID, appExeFilePath);
        }
        /// <summary>
        /// True when Url is neither null nor empty.
        /// </summary>
        public bool IsUrlAvailable
        {
            get
            {
                return !String.IsNullOrEmpty(Url);
            }
        }
        public bool IsNextBuildIDAvailable
        {
            get
            {
                return !String.IsNullOrEmpty(NextVersionBuildID);
            }
        }
        /// <summary>
        /// Returns the text after the last '/'; e.g. "a/b/setup.exe" gives "setup.exe". With no
        /// slash LastIndexOf gives -1 and the whole string is returned.
        /// </summary>
        public String ExtractFileNameFromURL
        {
            get
            {
                if (String.IsNullOrEmpty(RemoteExeURL))
                    return "";

                int index = RemoteExeURL.LastIndexOf('/');
                return RemoteExeURL.Substring(index + 1);
            }
        }

        /// <summary>
        /// Stays null after the parameterless constructor, and after the two-argument one when no
        /// icon is found.
        /// </summary>
        public System.Drawing.Image AppImage;

        public String LocalizedAppName = "";
        public String BuildID = "";
        public String NextVersionBuildID = "";   // empty for promotional
        public String Url = "";                        // empty for promotional
        public String LocalExePath = "";
        public String RemoteExeURL = "";    // extracted from the map. used in chunk based update. Url for binary diff update
        public String Signature = "";

        public bool ShowMainUI;

        public long m_FileChunkSizeAlreadyDownloaded;
        public ChunkFileManager m_localChunkFileManager;

        appupdater.utility.Rule_Master m_Rules;
        /// <summary>
        /// Starts as None, the enum's zero value, until set.
        /// </summary>
        public UIBuildIDStatusData.DownloadStates State;
        appupdater.utility.Application_Data m_localAppData;
        
    }
#endregion
}
