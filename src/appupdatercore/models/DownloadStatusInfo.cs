namespace appupdatercore.models
{
    /// <summary>
    /// Progress of the build being downloaded.
    /// </summary>
    public class DownloadStatusInfo
    {
        public DownloadStatusInfo(BuildIdentifier build, long totalBytesDownloaded, long totalBytesToDownload)
        {
            Build = build;
            TotalBytesDownloaded = totalBytesDownloaded;
            TotalBytesToDownload = totalBytesToDownload;
        }

        public BuildIdentifier Build { get; private set; }
        public long TotalBytesDownloaded { get; private set; }
        public long TotalBytesToDownload { get; private set; }

        /// <summary>
        /// 0 when the total is unknown, e.g. 5 of 20 bytes gives 25.
        /// </summary>
        public int PercentBytesDownloaded
        {
            get { return TotalBytesToDownload <= 0 ? 0 : (int)(TotalBytesDownloaded * 100 / TotalBytesToDownload); }
        }
    }

    public delegate void DownloadStatusChangedHandler(DownloadStatusInfo status);
}
