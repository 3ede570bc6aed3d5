namespace appupdater.remoting
{
    /// <summary>
    /// Contract for a separate download process, reached over .NET Remoting.
    /// </summary>
    public interface IRemoteDownload
    {
        //Check connection
        bool IsAlive();
        //Download a file
        long Download(string uuid, string urlZip, string saveToFolderPath, string hash);
        //Quit function
        void Quit();
    }
}
