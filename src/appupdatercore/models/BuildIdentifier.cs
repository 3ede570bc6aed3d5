using System.Drawing;
using appupdater.controllers;

namespace appupdatercore.models
{
    /// <summary>
    /// An installed application build, as the older UIBuildIDStatusData the download classes use,
    /// with the names the newer screens read.
    /// </summary>
    public class BuildIdentifier : UIBuildIDStatusData
    {
        /// <summary>
        /// The icon comes from executablePath, or from the updater itself when that has none.
        /// </summary>
        public BuildIdentifier(string name, string buildID, string executablePath)
            : base(name ?? "", buildID ?? "", executablePath ?? "", "false")
        {
            IconExtractionExecutablePath = executablePath;
        }

        public string ID { get { return BuildID; } }
        public string LocalizedApplicationName { get { return LocalizedAppName; } }
        public Image ApplicationIcon { get { return AppImage; } }
        public string IconExtractionExecutablePath { get; private set; }
        public bool SelectedForInstall { get; set; }
        public UpdateRecord UpdateRecord { get; set; }
        public bool HasUpdateRecord { get { return null != UpdateRecord; } }
    }
}
