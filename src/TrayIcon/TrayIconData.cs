using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TrayIcon
{
    /// <summary>
    /// What DNotifyIcon shows: the form it belongs to, menu texts, icons and animation frames.
    /// </summary>
    public class TrayIconData
    {
        /// <summary>
        /// What the tray menu's Exit item does.
        /// </summary>
        public enum MenuHandlers
        {
            ExitApp
        }

        public MenuHandlers menuState;
        public Form myForm;
        /// <summary>
        /// The tray menu; null builds one with Show, Remind later and Exit.
        /// </summary>
        public ContextMenu myMenu;
        public string strExit;
        public string strRemindLater;
        public string strShow;
        public Icon defaultIcon;
        public string strTrayHoverText;
        public List<string> listInstallTrayIconPaths = new List<string>();
        public List<string> listDownloadTrayIconPaths = new List<string>();
        public List<string> listFlashTrayIconPaths = new List<string>();
    }
}
