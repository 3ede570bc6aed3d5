namespace appupdatercommon.models
{
    /// <summary>
    /// Process exit codes of the updater itself, below the rule and download codes.
    /// </summary>
    public enum AppUpdaterReturn
    {
        UnhandledException = -100
    }
}
