namespace appupdatercore.models
{
    /// <summary>
    /// A downloaded billboard page.
    /// </summary>
    public class Billboard
    {
        public Billboard(string downloadHtmlPath)
        {
            DownloadHtmlPath = downloadHtmlPath;
        }

        public string DownloadHtmlPath { get; private set; }
    }
}
