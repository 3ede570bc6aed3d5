/*
 * Shows a dialog with a message, a caption, an action link and a quit button. The constructor
 * stores its arguments and, outside design mode, Init puts them on the controls, falling back to
 * the "header.title" text when the caption is null or empty. Clicking the link starts the stored
 * action with the stored command-line arguments. Clicking the quit button closes the form.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using appupdater.utility;

namespace appupdater.forms
{
    public partial class MessageBoxWithAction : Form
    {
        string m_caption, m_message, m_actionLinkText, m_action, m_commandLineArgs = "";
        public MessageBoxWithAction(string caption, string message, string actionLinkText, string action, string commandLineArgs)
        {
            InitializeComponent();
            m_caption = caption;
            m_message = message;
            m_actionLinkText = actionLinkText;
            m_action = action;
            m_commandLineArgs = commandLineArgs;
            // Init reads text through P5PManager.Instance, so it is skipped while the form is open
            // in the designer.
            if (!DesignMode)
            {
                Init();
            }
        }

        private void Init()
        {
            linkAction.AutoSize = true;
            linkAction.Click += new System.EventHandler(linkAction_Click);
            linkAction.Text = m_actionLinkText;
            btnQuit.Text = P5PManager.Instance.Value("button.quit");
            msg.Text = m_message;
            Text = m_caption;
            if (string.IsNullOrEmpty(m_caption))
            {
                Text = P5PManager.Instance.Value("header.title");
            }
            CenterToScreen();
        }

        private void linkAction_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from starting the process is logged and swallowed, so the dialog
                // stays open.
                Process.Start(m_action, m_commandLineArgs);
            }
            catch (Exception exception)
            {
                Logger.Instance.Error(exception.Message + exception.StackTrace);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
