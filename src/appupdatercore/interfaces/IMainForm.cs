using appupdatercore.models;

namespace appupdatercore.interfaces
{
    /// <summary>
    /// The main window as the controller drives it.
    /// </summary>
    public interface IMainForm
    {
        void SetViewState(ApplicationStates viewState);
        void InitializeNonUI();
        void MinimizeToTray();
        void ShowTrayIcon(bool visible);
        bool TrayIconVisbile { get; set; }
        void StartDownloadAnimation();
        void StopDownloadAnimation();
        void StartInstallAnimation();
        void StopInstallAnimation();
        void SetExtendedViewOption(string key, string option);
    }
}
