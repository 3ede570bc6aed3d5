namespace appupdatercore.models
{
    /// <summary>
    /// The states the controller moves the main window through.
    /// </summary>
    public enum ApplicationStates
    {
        SelectApplicationsToUpdate,
        IdentifyLegacyApplications,
        CheckForUpdates,
        Proxy407,
        CheckingRules,
        EnumeratingLocalComponents,
        PromptForUpdates,
        DownloadingUpdates,
        DownloadNetworkProblem,
        UpdatesDownloaded,
        InstallingUpdates,
        InstallationComplete,
        Cancelled,
        Error,
        WindowsUpdateIssue,
        NoUpdatesFound
    }
}
