using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using appupdater.utility;
using appupdater.uicontrols;
using appupdater.controllers;
using appupdater.common;

namespace appupdater.controls.generic
{
    /// <summary>
    /// GenericHeader is the header for all generic UI's.
    /// </summary>
    public partial class GenericHeader : UserControl
    {
        public GenericHeader()
        {
            InitializeComponent();

            // LoadForm reads image files and settings, so it runs only outside the designer.
            // DesignMode is not yet set in the constructor, so LicenseManager tells.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
                LoadForm();
        }

        /// <summary>
        /// Load the header
        /// </summary>
        private void LoadForm()
        {
            BackgroundImage = Image.FromFile(P5IManager.Instance.Value("header.background.image"));
            BackgroundImageLayout = ImageLayout.Stretch;
            
            Dock = DockStyle.Fill;
            AutoSize = true;

            title.Text = P5PManager.Instance.Value("header.title");
            // This keeps the designer font family and sets it to 11 point bold.
            title.Font = new Font(title.Font.Name, 11, FontStyle.Bold);
            title.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label.title"));

            var size = AppController.Instance.MainForm.Size;
            pbMinimizeToTray.BackColor = Color.Transparent;
            pbMinimizeToTray.Image = Image.FromFile(P5IManager.Instance.Value("button.minimize.image"));
            pbMinimizeToTray.Cursor = Cursors.Hand;
            pbMinimizeToTray.SizeMode = PictureBoxSizeMode.StretchImage;

            pbCloseApp.BackColor = Color.Transparent;
            pbCloseApp.Image = Image.FromFile(P5IManager.Instance.Value("button.close.image"));
            pbCloseApp.Cursor = Cursors.Hand;
            pbCloseApp.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        /// <summary>
        /// Minimize to system tray.
        /// </summary>
        private void btnMinimizeToTray_Click(object sender, EventArgs e)
        {
            // block right clicks
            var mea = e as MouseEventArgs;
            // Only mouse clicks with a button other than the left are ignored. A Click that
            // arrives with plain EventArgs has no MouseEventArgs and goes through.
            if (mea != null)
                if (mea.Button != MouseButtons.Left)
                    return;

            // The tray icon is shown before minimizing so the window can be brought back from the
            // tray.
            AppController.Instance.MainForm.TrayIconVisbile = true;
            AppController.Instance.MainForm.WindowState = FormWindowState.Minimized;

        }
        private void btnMinimizeToTray_MouseEnter(object sender, EventArgs e)
        {
            // Each hover change loads the image file again from its configured path; the using
            // disposes the image it replaces, which frees that file and its handle.
            using (pbMinimizeToTray.Image)
                pbMinimizeToTray.Image = Image.FromFile(P5IManager.Instance.Value("button.minimize.image.hover"));
        }

        private void btnMinimizeToTray_MouseLeave(object sender, EventArgs e)
        {
            using (pbMinimizeToTray.Image)
                pbMinimizeToTray.Image = Image.FromFile(P5IManager.Instance.Value("button.minimize.image"));
        }
        private void btnCloseApp_MouseEnter(object sender, EventArgs e)
        {
            using (pbCloseApp.Image)
                pbCloseApp.Image = Image.FromFile(P5IManager.Instance.Value("button.close.image.hover"));
        }

        private void btnCloseApp_MouseLeave(object sender, EventArgs e)
        {
            using (pbCloseApp.Image)
                pbCloseApp.Image = Image.FromFile(P5IManager.Instance.Value("button.close.image"));
        }

        /// <summary>
        /// Closes App.
        /// </summary>
        private void btnCloseApp_Click(object sender, EventArgs e)
        {
            // block right clicks
            var mea = e as MouseEventArgs;
            if (mea != null)
                if (mea.Button != MouseButtons.Left)
                    return;

            // ask before quitting
            if (MessageBox.Show(P5PManager.Instance.Value("are.you.sure"),
                               P5PManager.Instance.Value("button.quit"),
                               MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // This runs only on Yes. No leaves the application running.
                Logger.Instance.Info("User has clicked the cancel button");
                // The tray icon is hidden before exiting so it does not stay in the tray after the
                // process ends.
                AppController.Instance.MainForm.TrayIconVisbile = false;
                AppController.Instance.ExitApplication(0);
            }
        }
    }
}
