/*
 * Holds one snapshot of a download's progress for display: percentage, formatted size and time
 * text, byte counters for the change since the last update, and finish and cancel flags.
 */
namespace appupdater.utility
{
    public class DownloadProgressData
    {
        public int percentageComplete = 0;
        public string byteReceivedSize = "";
        public string totalSize = "";
        public string localizedAppName = "";
        public string formattedProgressString = "";
        public string estimatedTimeRemaining = "";

        public long deltaDownloaded = 0;
        public long prevByteReceivedSize = 0;

        public bool Finished = false;
        public bool Canceled = false;
    }
}
