using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Forms;
using appupdater.common;
using appupdater.controllers;
using appupdater.remoting;
using appupdater.utility;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;
using au_common;

namespace appupdatercore.controllers
{
    /// <summary>
    /// Runs the updater: reads the request from the command line, moves the main window through
    /// its states and answers the buttons. Work that takes long runs on a worker; every state
    /// change and DownloadStatusChanged happen on the UI thread.
    /// </summary>
    public class ApplicationController
    {
        /// <summary>
        /// The IPC channel and object name other processes use with -ipc.
        /// </summary>
        public const string IpcChannelName = "appupdater-ipc";
        public const string IpcObjectUri = "RemoteDownload";

        private static ApplicationController instance;
        private readonly ISettings _settings;
        private readonly CommandLineManager _clm;
        private readonly NamedMutex _applicationDownloadMutex = new NamedMutex();
        private readonly List<BuildIdentifier> _downloads = new List<BuildIdentifier>();
        private readonly List<ChunkFileManager> _chunkManagers = new List<ChunkFileManager>();
        private IMainForm _form;
        private ApplicationStates _state;
        private int _exitCode;

        private ApplicationController(ISettings settings, CommandLineManager clm)
        {
            _settings = settings;
            _clm = clm;
        }

        public static ApplicationController Instance
        {
            get { return instance; }
        }

        public static void Initialize(ISettings settings, CommandLineManager clm)
        {
            instance = new ApplicationController(settings, clm);
        }

        public CommandLineManager CommandLineManager
        {
            get { return _clm; }
        }

        public ExecutionRequest ExecutionRequest { get; private set; }
        public event DownloadStatusChangedHandler DownloadStatusChanged;
        public bool LaunchWindowsUpdate { get; set; }
        public bool CancelIsAccept { get; set; }
        public string ProxyServerName { get; private set; }
        public string UsernameForDefaultProxy { get; set; }
        public string PasswordForDefaultProxy { get; set; }
        public bool InstallationSuccess { get; private set; }
        public appupdaterrules8.MeldanixExitCode[] DependencyFailures { get; private set; }
        public string CurrentErrorMessage { get; private set; }
        public Exception WorkerException { get; private set; }

        public string GetDefaultBillboardPath()
        {
            return BillboardController.Instance.DefaultPath;
        }

        /// <summary>
        /// Runs the whole request and returns when the run ends without ExitApplication.
        /// </summary>
        public void Start(string[] args, IMainForm mainForm)
        {
            ExecutionRequest = new ExecutionRequest(_clm);
            _form = mainForm;
            Form form = (Form)mainForm;
            SetProxy();

            switch (ExecutionRequest.Function)
            {
                case ExecutionRequest.PrimaryFunction.Check:
                    string buildID = ExecutionRequest.Builds.Length > 0 ? ExecutionRequest.Builds[0].BuildID : "";
                    ExitApplication(DownloadController.Instance.IsDownloadAvailableUsingCmdLine(buildID));
                    return;
                case ExecutionRequest.PrimaryFunction.IpcServer:
                    ChannelServices.RegisterChannel(new IpcChannel(IpcChannelName), false);
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteDownload), IpcObjectUri, WellKnownObjectMode.Singleton);
                    Logger.Instance.Info("IPC server: ipc://" + IpcChannelName + "/" + IpcObjectUri);
                    Application.Run();
                    return;
            }

            if (!ExecutionRequest.SkipManagedCheck && appupdater.rules.disable.domain.Domain.UseDomainTest()
                && 0 != new appupdater.rules.disable.domain.Domain().DisableAppupdater())
            {
                Logger.Instance.Info("Updates are managed on this machine; the updater ends.");
                ExitApplication(0);
                return;
            }

            if (ExecutionRequest.VisibleUI)
            {
                form.Shown += delegate { EnumerateLocalComponents(); };
                Application.Run(form);
            }
            else
            {
                // A silent run keeps the window hidden; the handle lets the tray and the workers
                // reach the UI thread.
                IntPtr handle = form.Handle;
                _form.InitializeNonUI();
                _form.ShowTrayIcon(true);
                form.BeginInvoke(new MethodInvoker(EnumerateLocalComponents));
                Application.Run();
            }
        }

        /// <summary>
        /// Ends the process with exitCode and never returns.
        /// </summary>
        public void ExitApplication(int exitCode)
        {
            Logger.Instance.Info("Exit application: " + exitCode);
            foreach (ChunkFileManager manager in _chunkManagers)
                manager.CancelDownloadFileAsync(false);
            if (null != _form)
                _form.TrayIconVisbile = false;
            Logger.Instance.ShutDown();
            Environment.Exit(exitCode);
        }

        /// <summary>
        /// The header's close button: asks first, then stops downloads and exits.
        /// </summary>
        public void UserRequestExit()
        {
            if (DialogResult.Yes == MessageBox.Show(P5PManager.Instance.Value("are.you.sure"),
                                                    P5PManager.Instance.Value("button.quit"),
                                                    MessageBoxButtons.YesNo))
                ExitApplication(0);
        }

        /// <summary>
        /// The Accept, Cancel and minimise buttons, in the current state.
        /// </summary>
        public void UpdateAction(ApplicationActions action)
        {
            if (ApplicationActions.HideApplication == action)
            {
                _form.MinimizeToTray();
                return;
            }
            bool accept = ApplicationActions.Accept == action;
            switch (_state)
            {
                case ApplicationStates.SelectApplicationsToUpdate:
                case ApplicationStates.IdentifyLegacyApplications:
                    if (!accept)
                        break;
                    ExecutionRequest.Builds = Array.FindAll(ExecutionRequest.Builds, b => b.SelectedForInstall);
                    CheckForUpdates();
                    return;
                case ApplicationStates.Proxy407:
                    if (!accept)
                        break;
                    UseProxyCredentialsOrDirectConnection();
                    // Repeats the step that met the 407: the download once it has started.
                    if (_downloads.Count > 0)
                        DownloadUpdates();
                    else
                        CheckForUpdates();
                    return;
                case ApplicationStates.CheckingRules:
                    if (!accept)
                        break;
                    CheckForUpdates();
                    return;
                case ApplicationStates.PromptForUpdates:
                    if (!accept && !CancelIsAccept)
                        break;
                    DownloadUpdates();
                    return;
                case ApplicationStates.DownloadNetworkProblem:
                    if (!accept)
                        break;
                    DownloadUpdates();
                    return;
                case ApplicationStates.UpdatesDownloaded:
                    if (!accept)
                        break;
                    LaunchInstall();
                    return;
                case ApplicationStates.WindowsUpdateIssue:
                    // Either button ends the run; the skin sets LaunchWindowsUpdate for the one
                    // that means "update".
                    if (LaunchWindowsUpdate)
                        StartWindowsUpdate();
                    ExitApplication(_exitCode);
                    return;
                case ApplicationStates.InstallationComplete:
                    _exitCode = InstallationSuccess ? (int)MeldanixExitCode.UpdateNotFound : (int)MeldanixExitCode.UpdateFound;
                    break;
            }
            if (accept)
                return;
            ExitApplication(_exitCode);
        }

        private void SetState(ApplicationStates state)
        {
            _state = state;
            CancelIsAccept = false;
            _form.SetViewState(state);
        }

        /// <summary>
        /// Uses the builds of the command line, else every application registered under
        /// InstallInfo, else the older product's key.
        /// </summary>
        private void EnumerateLocalComponents()
        {
            SetState(ApplicationStates.EnumeratingLocalComponents);
            if (ExecutionRequest.Builds.Length > 0)
            {
                CheckForUpdates();
                return;
            }

            var builds = new List<BuildIdentifier>();
            string language = CustomerFileSupport.GetLanguage(_settings.MyLanguage, true);
            foreach (var buildID in InstallInfoRegistryKeyFinder.SubKeyNames())
            {
                var file = InstallInfoRegistryKeyFinder.GetFilePath(buildID);
                // could be invalid
                if (string.IsNullOrEmpty(file))
                    continue;
                var irr = InstalledApplicationManager.LoadMasterRecord(file);
                if (irr == null)
                    continue;
                builds.Add(new BuildIdentifier(irr.Title(language), buildID, InstallInfoRegistryKeyFinder.GetAppPath(buildID)) { SelectedForInstall = true });
            }
            if (builds.Count > 0)
            {
                ExecutionRequest.Builds = builds.ToArray();
                if (ExecutionRequest.Function == ExecutionRequest.PrimaryFunction.Update)
                    CheckForUpdates();
                else
                    SetState(ApplicationStates.SelectApplicationsToUpdate);
                return;
            }

            // The older product keeps its version where GuessAtBuildID reads it.
            string legacyBuild = DownloadController.Instance.GuessAtBuildID("legacy");
            if ("legacy" != legacyBuild)
                ExecutionRequest.Builds = new[] { new BuildIdentifier(P5PManager.Instance.Value("application.name"), legacyBuild, IconPathFromRegistry.Legacy_InstalledIconName) { SelectedForInstall = true } };
            SetState(ApplicationStates.IdentifyLegacyApplications);
        }

        private enum CheckResult { UpdatesFound, NoUpdates, NoConnection, LostConnection, BadSignature, Proxy407, RulesFailed }

        private void CheckForUpdates()
        {
            SetState(ApplicationStates.CheckForUpdates);
            var worker = new BackgroundWorker();
            worker.DoWork += ThreadCheckForUpdates_DoWork;
            worker.RunWorkerCompleted += ThreadCheckForUpdates_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. The order matters: matching sets each build's Url, which
        /// DownloadPatchData fetches.
        /// </summary>
        private void ThreadCheckForUpdates_DoWork(object sender, DoWorkEventArgs e)
        {
            DownloadController.Instance.ProxyAuthenticationRequired = false;
            if (!DownloadController.Instance.IsInternetConnectionActive())
            {
                e.Result = FailedOrProxy407(CheckResult.NoConnection);
                return;
            }
            string bRecord = DownloadMasterRecordFromInternet();
            // A null or empty download is reported as "no update found", not as an error.
            if (String.IsNullOrEmpty(bRecord))
            {
                e.Result = FailedOrProxy407(CheckResult.NoUpdates);
                return;
            }
            MasterUpdateRecord internetURLRecord = null;
            try
            {
                internetURLRecord = MasterRecordManager.LoadMasterRecord(bRecord);
            }
            catch (SignatureVerificationFailedException)
            {
                Logger.Instance.Error("Check for updates failed to load Master Record, signature failure.");
                e.Result = CheckResult.BadSignature;
                return;
            }
            if (internetURLRecord == null)
            {
                e.Result = CheckResult.NoUpdates;
                return;
            }
            MatchInternetBuildIDWithInstalledBuildIDForPatchURL(internetURLRecord);
            e.Result = DownloadPatchData();
        }

        /// <summary>
        /// A request that failed on a 407 answer shows the proxy prompt instead of its own result.
        /// </summary>
        private static CheckResult FailedOrProxy407(CheckResult result)
        {
            return DownloadController.Instance.ProxyAuthenticationRequired ? CheckResult.Proxy407 : result;
        }

        private void ThreadCheckForUpdates_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A command-line run ends quietly with nothing to do or after a failed check, unless
            // -prompt is given.
            if (DownloadController.Instance.IsCommandLineCheck && (e.Error != null
                || Array.IndexOf(new object[] { CheckResult.NoConnection, CheckResult.LostConnection, CheckResult.BadSignature, CheckResult.NoUpdates }, e.Result) >= 0))
            {
                ExitApplication((int)MeldanixExitCode.UpdateNotFound);
                return;
            }
            if (e.Error != null)
            {
                Logger.Instance.Error("Check for updates worker reported an error. " + e.Error);
                WorkerException = e.Error;
                _exitCode = (int)MeldanixExitCode.DownloadException;
                SetState(ApplicationStates.Error);
                return;
            }
            switch ((CheckResult)e.Result)
            {
                case CheckResult.NoConnection:
                case CheckResult.LostConnection:
                    CurrentErrorMessage = P5PManager.Instance.Value(CheckResult.NoConnection == (CheckResult)e.Result ? "interenet.connection.required" : "Lost.Connectivity");
                    _exitCode = (int)MeldanixExitCode.InternetInactive;
                    SetState(ApplicationStates.Cancelled);
                    break;
                case CheckResult.BadSignature:
                    DependencyFailures = new[] { appupdater.utility.OperatingSystem.GetCurrentOperatingSystem().IsXp()
                        ? appupdaterrules8.MeldanixExitCode.missing_dependency_winxp_sp2
                        : appupdaterrules8.MeldanixExitCode.missing_dependency_dotnet35sp1 };
                    _exitCode = (int)MeldanixExitCode.MasterRecordDataBadSignature;
                    SetState(ApplicationStates.WindowsUpdateIssue);
                    break;
                case CheckResult.Proxy407:
                    SetState(ApplicationStates.Proxy407);
                    break;
                case CheckResult.RulesFailed:
                    SetState(ApplicationStates.CheckingRules);
                    break;
                case CheckResult.NoUpdates:
                    _exitCode = (int)MeldanixExitCode.UpdateNotFound;
                    SetState(ApplicationStates.NoUpdatesFound);
                    break;
                default:
                    SetState(ApplicationStates.PromptForUpdates);
                    if (ExecutionRequest.Automated)
                        DownloadUpdates();
                    break;
            }
        }

        /// <summary>
        /// If the master record lists a build ID twice, the last matching Url wins.
        /// </summary>
        private void MatchInternetBuildIDWithInstalledBuildIDForPatchURL(MasterUpdateRecord internetURLRecord)
        {
            foreach (BuildIdentifier installedBuildID in ExecutionRequest.Builds)
            {
                installedBuildID.Url = "";
                foreach (Record rec in internetURLRecord.RecordList)
                {
                    if (rec.BuildID == installedBuildID.BuildID)
                    {
                        installedBuildID.Url = rec.Url;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches each matched build's update record and keeps the entry for this build and
        /// operating system. A record that fails its signature is skipped.
        /// </summary>
        private CheckResult DownloadPatchData()
        {
            List<string> excludeDirectories = new List<string>();
            bool found = false;
            foreach (BuildIdentifier installedBuildID in ExecutionRequest.Builds)
            {
                installedBuildID.UpdateRecord = null;
                if (installedBuildID.IsUrlAvailable)
                {
                    string sPatchFile = DownloadController.Instance.DownloadSmallFiles(installedBuildID.Url);
                    if (string.IsNullOrEmpty(sPatchFile))
                    {
                        Logger.Instance.Error("Lost connectivity: " + installedBuildID.Url);
                        return FailedOrProxy407(CheckResult.LostConnection);
                    }
                    PatchManager pm = new PatchManager();
                    try
                    {
                        pm.LoadApplicationUpdateFromString(sPatchFile);
                    }
                    catch (SignatureVerificationFailedException)
                    {
                        // A patch file failed signature, no reason to exit just continue processing.
                        continue;
                    }
                    // Only a patch entry for the exact installed build is used.
                    Application_Data ad = pm.Find(installedBuildID.BuildID);
                    if (ad != null)
                    {
                        // This may end the process if another instance already holds this
                        // download.
                        CheckApplicationMutex(ad.file_chunk.chunk_file_name, installedBuildID.LocalizedAppName);
                        BuildDirectoryDeleteExclusionList(excludeDirectories, ad);
                        AssignUpdateInformation(installedBuildID, ad);
                        found = true;
                        // If precheck has been turned on, are there any bad rules?
                        if (PreCheckFails(installedBuildID))
                            return CheckResult.RulesFailed;
                    }
                }
            }
            // Prevent orphaned files in this directory.
            DownloadLargeFileCacheManager.DeleteOrphanedDownloads(excludeDirectories);
            return found ? CheckResult.UpdatesFound : CheckResult.NoUpdates;
        }

        /// <summary>
        /// Lock fails when the same download file name is already held. The message box appears
        /// only with the d or r options, and the process then exits.
        /// </summary>
        private void CheckApplicationMutex(string downloadFileName, string localizedAppName)
        {
            Logger.Instance.Info("Check for duplicate file: " + downloadFileName + ", App Name = " + localizedAppName);
            bool ok = _applicationDownloadMutex.Lock(downloadFileName);
            if (!ok)
            {
                Logger.Instance.Error("Duplication detected: " + downloadFileName + ", App Name = " + localizedAppName);
                string txt = P5PManager.Instance.Value("duplicate.download.message");
                string cap = P5PManager.Instance.Value("duplicate.download.caption");
                string msg = string.Format(txt, downloadFileName);
                if (CommandLineManager.HasGivenOption("d") ||
                    CommandLineManager.HasGivenOption("r"))
                {
                    MessageBox.Show(msg, cap);
                }
                ExitApplication((int)MeldanixExitCode.InstanceWithDuplicateDownload);
            }
        }

        /// <summary>
        /// Active only with the precheck option; each rule's result is kept on the build's record.
        /// </summary>
        private bool PreCheckFails(BuildIdentifier build)
        {
            if (!ExecutionRequest.Precheck)
                return false;
            Application_Data ad = build.UpdateRecord.Data;
            MeldanixExitCode meldanixExitCode = RulesController.Instance.GetRules(ad);
            // Rules are applied only when GetRules reports UpdateFound.
            if (meldanixExitCode == MeldanixExitCode.UpdateFound)
            {
                RulesController.Instance.ApplyRules();
                foreach (Rule_Info ri in RulesController.Instance.RuleMaster.rules)
                    build.UpdateRecord.Rules.Add(new BuildUpdateRule(ri));
                RulesController.Instance.PreCheckHasFailed = null != RulesController.Instance.AnyInvalidRuleInfoData();
                return RulesController.Instance.PreCheckHasFailed;
            }
            return false;
        }

        /// <summary>
        /// chunk_file_name must contain a dot. Example: "abc.part1.bin" adds "abc".
        /// </summary>
        private static void BuildDirectoryDeleteExclusionList(List<string> excludeDirectories, Application_Data ad)
        {
            string fileSpec = ad.file_chunk.chunk_file_name;
            if (!string.IsNullOrEmpty(fileSpec))
            { // Download to same cache directory as update package is stored
                Logger.Instance.Info("Building Directory Exclusion list = " + fileSpec);
                excludeDirectories.Add(fileSpec.Substring(0, fileSpec.IndexOf(".")));
            }
        }

        private static void AssignUpdateInformation(BuildIdentifier installedBuildID, Application_Data ad)
        {
            installedBuildID.NextVersionBuildID = ad.update_to;
            installedBuildID.Signature = ad.hash;
            installedBuildID.LocalAppData = ad;
            installedBuildID.UpdateRecord = new UpdateRecord(ad);
        }

        private string DownloadMasterRecordFromInternet()
        {
            // The master record URL comes from the P5I configuration.
            string sMaster = P5IManager.Instance.Value(AppConstants.URL_MASTER_RECORD);
            return DownloadController.Instance.DownloadSmallFiles(sMaster);
        }

        /// <summary>
        /// Starts, or after a network problem resumes, one chunked download per selected build
        /// with an update. Chunks already on disk and valid are kept.
        /// </summary>
        private void DownloadUpdates()
        {
            SetState(ApplicationStates.DownloadingUpdates);
            DownloadController.Instance.ProxyAuthenticationRequired = false;
            _form.StartDownloadAnimation();
            UIBuildIDManager manager = DownloadController.Instance.UIBuildManager;
            if (0 == _downloads.Count)
            {
                _downloads.AddRange(Array.FindAll(ExecutionRequest.Builds, b => b.SelectedForInstall && b.HasUpdateRecord));
                foreach (BuildIdentifier build in _downloads)
                    manager.AddBuildID(build);
                manager.DownloadCompleteEvent += delegate { OnDownloadsComplete(); };
                manager.RetryDownloadEvent += delegate { OnDownloadProblem(); };
                if (ExecutionRequest.ShowBillboards)
                    StartBillboardDownloads();
            }
            _chunkManagers.Clear();
            foreach (BuildIdentifier build in _downloads)
            {
                if (UIBuildIDStatusData.DownloadStates.DownloadComplete == build.State)
                    continue;
                build.State = UIBuildIDStatusData.DownloadStates.Waiting;
                foreach (Chunk_Info ci in build.LocalAppData.file_chunk.chunks)
                    ci.IsValid = false;
                build.m_FileChunkSizeAlreadyDownloaded = 0;
                ChunkFileManager chunkManager = new ChunkFileManager(build);
                long downloaded = build.m_FileChunkSizeAlreadyDownloaded;
                BuildIdentifier current = build;
                chunkManager.TotalDownloadProgressEvent += delegate(DownloadProgressData data)
                {
                    downloaded += data.deltaDownloaded;
                    RaiseDownloadStatusChanged(new DownloadStatusInfo(current, downloaded, current.LocalAppData.file_size));
                };
                _chunkManagers.Add(chunkManager);
                RaiseDownloadStatusChanged(new DownloadStatusInfo(build, downloaded, build.LocalAppData.file_size));
                chunkManager.DownloadFileAsync("", build.ExtractFileNameFromURL, build.Signature);
                // Every chunk was already on disk: join them without a transfer.
                if (chunkManager.VerifyAllFilesDownloaded())
                    chunkManager.UpdateDownloadComplete(build.BuildID, "", UIBuildIDStatusData.DownloadStates.DownloadComplete, build.LocalAppData.file_chunk.chunks[0], null);
            }
        }

        private void RaiseDownloadStatusChanged(DownloadStatusInfo status)
        {
            if (null != DownloadStatusChanged)
                DownloadStatusChanged(status);
        }

        private void OnDownloadProblem()
        {
            if (ApplicationStates.DownloadingUpdates != _state)
                return;
            foreach (ChunkFileManager manager in _chunkManagers)
                manager.CancelDownloadFileAsync(false);
            _form.StopDownloadAnimation();
            SetState(DownloadController.Instance.ProxyAuthenticationRequired ? ApplicationStates.Proxy407 : ApplicationStates.DownloadNetworkProblem);
        }

        private void OnDownloadsComplete()
        {
            if (ApplicationStates.DownloadingUpdates != _state)
                return;
            _form.StopDownloadAnimation();
            SetState(ApplicationStates.UpdatesDownloaded);
            if (ExecutionRequest.Automated)
                LaunchInstall();
        }

        /// <summary>
        /// Fetches the billboards of each downloading build on a pool thread; the form shows them
        /// as they arrive.
        /// </summary>
        private void StartBillboardDownloads()
        {
            string language = CustomerFileSupport.GetLanguage(_settings.MyLanguage, false);
            foreach (BuildIdentifier build in _downloads)
            {
                BuildIdentifier current = build;
                System.Threading.ThreadPool.QueueUserWorkItem(delegate
                {
                    Billboard_Master bm = DownloadController.Instance.DownloadBillboards(current.LocalAppData.url_to_billboards);
                    if (null == bm)
                        return;
                    foreach (Billboard_Info bi in bm.billboards)
                    {
                        if (bi.lang != language)
                            continue;
                        BillboardData data = new BillboardData(bi.url, bi.zipfile_name, bi.lang, bi.html_file_name, bi.hash);
                        data.Download();
                        if (!data.IsValid)
                            continue;
                        lock (current.UpdateRecord.BillboardSyncRoot)
                            current.UpdateRecord.Billboards.Add(new Billboard(data.DownloadedHTMLPath));
                    }
                });
            }
        }

        /// <summary>
        /// Launches every downloaded installer in list order on a worker, this updater's own build
        /// last, because launching it ends this application.
        /// </summary>
        private void LaunchInstall()
        {
            SetState(ApplicationStates.InstallingUpdates);
            _form.StartInstallAnimation();
            var worker = new BackgroundWorker();
            worker.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                // Stays null unless this updater's own build is in the list.
                BuildIdentifier toSetLast = null;
                bool success = true;
                foreach (BuildIdentifier tmp in _downloads)
                {
                    //if its the updater we want to set to the bottom of the sort to we dont interrupt any other install process
                    if (tmp.BuildID == _settings.MyBuildID)
                    {
                        Logger.Instance.Info("Appupdater update has been detected, changing sort order so it will be last to update");
                        toSetLast = tmp;
                    }
                    else if (tmp.State == UIBuildIDStatusData.DownloadStates.DownloadComplete)
                    {
                        success &= ProcessLauncherManager.LaunchProcess(tmp.LocalExePath, true, 0, tmp.BuildID);
                        DownloadController.Instance.UIBuildManager.UpdateInstallCompleteEvent(tmp.BuildID);
                    }
                }
                e.Result = success;
                if ((toSetLast != null) && (toSetLast.State == UIBuildIDStatusData.DownloadStates.DownloadComplete))
                {
                    // The message is shown before launching because the application exits right
                    // after that launch.
                    MessageBox.Show(P5PManager.Instance.Value("shutdown.message"));
                    ProcessLauncherManager.LaunchProcess(toSetLast.LocalExePath, false, 500, toSetLast.BuildID);
                    ExitApplication(0);
                }
            };
            worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                InstallationSuccess = null == e.Error && (bool)e.Result;
                _form.StopInstallAnimation();
                SetState(ApplicationStates.InstallationComplete);
                if (ExecutionRequest.Automated)
                    UpdateAction(ApplicationActions.Cancel);
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Starts the Windows Update client; wupdmgr.exe where wuauclt is older than version 7.
        /// </summary>
        private void StartWindowsUpdate()
        {
            string sCmd = Path.Combine(Environment.SystemDirectory, "wuauclt.exe");
            string sCmdLine = "/ShowWindowsUpdate";
            int majorVersion = File.Exists(sCmd) ? FileVersionInfo.GetVersionInfo(sCmd).FileMajorPart : 0;
            if (majorVersion > 0 && majorVersion < 7)
            {
                sCmd = Path.Combine(Environment.SystemDirectory, "wupdmgr.exe");
                sCmdLine = "";
            }
            if (!File.Exists(sCmd))
                sCmd = "wuauclt.exe";
            try
            {
                Process.Start(new ProcessStartInfo(sCmd, sCmdLine) { UseShellExecute = false });
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Windows Update could not start: " + e.Message);
            }
        }

        /// <summary>
        /// -proxy host:port sets the proxy of every request; without it the system's is used.
        /// </summary>
        private void SetProxy()
        {
            if (_clm.HasGivenOption("proxy"))
            {
                ProxyServerName = _clm.GetGivenOptionFromString("proxy").Argument;
                WebRequest.DefaultWebProxy = new WebProxy("http://" + ProxyServerName);
                return;
            }
            Uri master;
            if (null != WebRequest.DefaultWebProxy
                && Uri.TryCreate(P5IManager.Instance.Value(AppConstants.URL_MASTER_RECORD), UriKind.Absolute, out master)
                && !WebRequest.DefaultWebProxy.IsBypassed(master))
                ProxyServerName = WebRequest.DefaultWebProxy.GetProxy(master).Authority;
        }

        /// <summary>
        /// After a 407: the credentials given for the proxy when there are any, else no proxy.
        /// </summary>
        private void UseProxyCredentialsOrDirectConnection()
        {
            if (!string.IsNullOrEmpty(UsernameForDefaultProxy) && null != WebRequest.DefaultWebProxy)
                WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(UsernameForDefaultProxy, PasswordForDefaultProxy);
            else
                WebRequest.DefaultWebProxy = new WebProxy();
        }
    }
}
