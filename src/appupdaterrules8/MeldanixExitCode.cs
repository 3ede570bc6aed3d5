namespace appupdaterrules8
{
    /// <summary>
    /// Prerequisites that an update can find missing; each names the Windows Update it needs.
    /// </summary>
    public enum MeldanixExitCode
    {
        missing_dependency_winxp_sp2,
        missing_dependency_dotnet35sp1
    }
}
