using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace appupdater.uicontrols
{
    /// <summary>
    /// A 400x300 billboard view: a docked WebBrowser that shows a local page or a URL.
    /// </summary>
    public class DBrowser : UserControl
    {
        private readonly WebBrowser _browser;

        public DBrowser()
        {
            _browser = new WebBrowser
            {
                Dock = DockStyle.Fill,
                ScrollBarsEnabled = false,
                IsWebBrowserContextMenuEnabled = false
            };
            Controls.Add(_browser);
        }

        protected override Size DefaultSize
        {
            get { return new Size(400, 300); }
        }

        /// <summary>
        /// The path or URL last given to Init, as given.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Navigates to an absolute URL, or to a file path made absolute; null or empty shows a
        /// blank page.
        /// </summary>
        public void Init(string pathOrUrl)
        {
            Url = pathOrUrl;
            Uri uri;
            if (string.IsNullOrEmpty(pathOrUrl))
                uri = new Uri("about:blank");
            else if (!Uri.TryCreate(pathOrUrl, UriKind.Absolute, out uri))
                uri = new Uri(Path.GetFullPath(pathOrUrl));
            _browser.Navigate(uri);
        }
    }
}
