using System;
using System.Windows.Forms;

namespace TrayIcon
{
    /// <summary>
    /// The updater's tray icon, with its menu, hover text and install, download and flash
    /// animations.
    /// </summary>
    public class DNotifyIcon
    {
        /// <summary>
        /// NotifyIcon.Text accepts at most 63 characters.
        /// </summary>
        private const int MaxTextLength = 63;

        private readonly TrayIconData _data;

        public DNotifyIcon(TrayIconData data)
        {
            _data = data;
            NotifyIcon = new NotifyIcon
            {
                Icon = data.defaultIcon,
                ContextMenu = data.myMenu ?? CreateMenu()
            };
            TrayHoverText = data.strTrayHoverText;
            NotifyIcon.DoubleClick += (sender, e) => ShowForm();

            InstallIconAnimation = new IconAnimation(NotifyIcon, data.defaultIcon, data.listInstallTrayIconPaths);
            DownloadIconAnimation = new IconAnimation(NotifyIcon, data.defaultIcon, data.listDownloadTrayIconPaths);
            FlashIconAnimation = new IconAnimation(NotifyIcon, data.defaultIcon, data.listFlashTrayIconPaths);
        }

        public NotifyIcon NotifyIcon { get; private set; }

        public IconAnimation InstallIconAnimation { get; private set; }

        public IconAnimation DownloadIconAnimation { get; private set; }

        public IconAnimation FlashIconAnimation { get; private set; }

        /// <summary>
        /// Sets the hover text, cut to the 63 characters the tray allows.
        /// </summary>
        public string TrayHoverText
        {
            set
            {
                string text = value ?? string.Empty;
                NotifyIcon.Text = text.Length > MaxTextLength ? text.Substring(0, MaxTextLength) : text;
            }
        }

        /// <summary>
        /// Shows the default icon.
        /// </summary>
        public void NormalIcon()
        {
            NotifyIcon.Icon = _data.defaultIcon;
        }

        /// <summary>
        /// Show, Remind later and Exit. Remind later and Exit both close the form, which ends the
        /// run and leaves the update for a later one.
        /// </summary>
        private ContextMenu CreateMenu()
        {
            return new ContextMenu(new[]
            {
                new MenuItem(_data.strShow, (sender, e) => ShowForm()),
                new MenuItem(_data.strRemindLater, (sender, e) => CloseForm()),
                new MenuItem(_data.strExit, (sender, e) => CloseForm())
            });
        }

        private void ShowForm()
        {
            Form form = _data.myForm;
            if (form == null)
                return;
            form.Show();
            form.WindowState = FormWindowState.Normal;
            form.Activate();
        }

        private void CloseForm()
        {
            if (_data.myForm != null)
                _data.myForm.Close();
        }
    }
}
