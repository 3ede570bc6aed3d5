namespace appupdatercore.interfaces
{
    /// <summary>
    /// The application settings the controller is started with.
    /// </summary>
    public interface ISettings
    {
        string MyBuildID { get; set; }
        string MyLanguage { get; set; }
    }
}
