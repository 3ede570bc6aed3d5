/*
 * Footer strip with OK and Cancel buttons and a link label, skinned at run time from values
 * supplied by two managers. LoadForm sets images, texts and colours, then subscribes to the
 * download controller's list-count event. The handler moves each count onto the UI thread before
 * UpdateOk enables OK only for a non-zero count, and Dispose removes that subscription. Cancel
 * hides the tray icon and exits with code 1, OK moves the application to the FoundUpdates view
 * state, and the link opens a configured target.
 */
namespace appupdater.controls.generic
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Diagnostics;

	using appupdater.common;
	using appupdater.controllers;
	using appupdater.utility;

	public partial class CheckForUpdateFooter : UserControl
	{
        /// <summary>
        /// Matches UpdateOk so it can be passed to Control.Invoke when the count event is raised
        /// off the UI thread.
        /// </summary>
        delegate void UpdateOkButton(long count);
        UpdateOkButton UpdateOkButtonCallback;

		public CheckForUpdateFooter()
		{
			InitializeComponent();

            // Skinning reads images and text through the managers at run time, so it is skipped
            // in the designer. DesignMode is not yet set while the constructor runs.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
			    this.LoadForm();
            }
		}

		void LoadForm()
		{
            // Image.FromFile throws when the path does not name a readable image, and that
            // exception leaves LoadForm and therefore the constructor.
            BackgroundImage = Image.FromFile(P5IManager.Instance.Value("footer.background.image"));
            BackgroundImageLayout = ImageLayout.Stretch;

			this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoSize = true;

			labelURL.Text = P5PManager.Instance.Value("footer.url.text");
            labelURL.Click += new EventHandler(labelURL_Click);
            // The same colour value is used for the link and for both buttons' text.
            labelURL.LinkColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            labelURL.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));

            btnCancel.BackgroundImage = System.Drawing.Image.FromFile(P5IManager.Instance.Value("button.background.image"));
			this.btnCancel.Text = P5PManager.Instance.Value("button.cancel");
            this.btnCancel.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));
            
            // Transparent, flat and borderless, so the stretched background image alone forms the
            // button face.
            this.btnCancel.BackColor = Color.Transparent;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;

            btnOk.BackgroundImage = Image.FromFile(P5IManager.Instance.Value("button.background.image"));
			this.btnOk.Text = P5PManager.Instance.Value("button.ok");
            this.btnOk.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.button"));

            this.btnOk.BackColor = Color.Transparent;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = FlatStyle.Flat;
            this.btnOk.BackgroundImageLayout = ImageLayout.Stretch;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;

            // Assigned before the subscription below, so the Invoke path never sees a null
            // callback.
            UpdateOkButtonCallback = new UpdateOkButton(this.UpdateOk);

            //Enabledisable the OK button based on the listbox
            DownloadController.Instance.UIBuildManager.ListItemCountEvent += new UIBuildIDManager.ListItemCount(UIBuildManager_ListItemCountEvent); 
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing with a new delegate for the same method removes the earlier one.
                // Without this the singleton's event keeps this control reachable and calls it
                // after disposal. components stays null, so this must not depend on it.
                DownloadController.Instance.UIBuildManager.ListItemCountEvent -= new UIBuildIDManager.ListItemCount(UIBuildManager_ListItemCountEvent);
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        void UIBuildManager_ListItemCountEvent(long count)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the raising thread until UpdateOk has run on the UI thread.
                this.Invoke(UpdateOkButtonCallback, new object[] { count });
            }
            else
            {
                this.UpdateOk(count);
            }
        }

        /// <summary>
        /// Example: count 0 disables OK, count 3 enables it; until the first event the button keeps
        /// the designer's enabled state.
        /// </summary>
        void UpdateOk(long count)
        {
            if (count == 0)
            {
                this.btnOk.Enabled = false;
            }
            else
            {
                this.btnOk.Enabled = true;
            }	
        }

        void labelURL_Click(object sender, EventArgs e)
        {
            // The link target is read from P5IManager, the source of the images and colours, while
            // the label text comes from P5PManager.
            Process.Start(P5IManager.Instance.Value(AppConstants.URL_FOOTER));
        }

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Logger.Instance.Info("User has clicked the cancel button");
			AppController.Instance.MainForm.TrayIconVisbile = false;
			AppController.Instance.ExitApplication(1);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Reachable only while the last reported list count was non-zero, since UpdateOk
			// disables the button otherwise.
			AppController.Instance.Action(AppController.ViewStates.FoundUpdates);
		}
	}
}
