/*
 * A state panel that asks for proxy credentials, with a username and a password box whose label
 * text doubles as a gray italic placeholder. Initialize sets up the cancel, accept and info
 * buttons through the options it returns, fills the prompt with the proxy server name, sizes the
 * table and puts the placeholders in place. The Enter and Leave handlers switch each box between
 * its placeholder and real input. The TextChanged handlers enable Accept when either box holds
 * real input and copy the entered values into ApplicationController. The fonts and labels the
 * handlers rely on are set in Initialize.
 */
namespace appupdater.statepanels {
    using appupdater.uicontrols;
    using appupdater.Properties;
    using appupdatercommon;
    using appupdatercommon.ui;
    using appupdatercommon.utilities;
    using appupdatercore.controllers;
    using appupdatercore.models;
    using appupdatercore.utility;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class UserCredentialsPromptStatePanel : StatePanelBase {

        //
        // these objects exist so that we can reset them after making them italic
        //
        Font NormalTextBoxFont;
        Font ItalicTextBoxFont;
        /// <summary>
        /// Placeholder texts, also used to tell a placeholder apart from typed input.
        /// </summary>
        string UsernameLabel;
        string PasswordLabel;

        public UserCredentialsPromptStatePanel() {
            InitializeComponent();
        }

        public override StatePanelViewOptions Initialize(appupdatercore.interfaces.IMainForm mainForm, appupdatercore.interfaces.ISkin skin) {
            StatePanelViewOptions statePanelViewOptions = base.Initialize(mainForm, skin);
            statePanelViewOptions.ShowInfo = true;
            statePanelViewOptions.InfoText = P5PManager.Instance.Value("footer.url.text");
            statePanelViewOptions.InfoLink = P5IManager.Instance.Value("url.footer");

            statePanelViewOptions.ShowCancel = true;
            statePanelViewOptions.CancelText = P5PManager.Instance.Value("button.quit");

            statePanelViewOptions.ShowAccept = true;
            // Accept starts disabled; EnableAccept turns it on once a box holds real input.
            statePanelViewOptions.EnableAccept = false;
            statePanelViewOptions.AcceptText = P5PManager.Instance.Value("button.ok");

            // The width runs from the prompt's left edge to the client width the skin computes for
            // it, and the height is left unbounded so the height never limits the prompt text.
            Size labelSize = new Size(Skin.ComputeClientElementWidth(Prompt.Left) - Prompt.Left, Int32.MaxValue);
            // When no proxy server name is known, the placeholder is replaced with an empty string
            // rather than left in the text.
            string promptText = P5PManager.Instance.Value("proxy.407.prompt").Replace(@"{ProxyServerName}", ApplicationController.Instance.ProxyServerName ?? "");
            SetupPromptLabel(Prompt, promptText, labelSize);
            // The prompt is shown one size smaller than its current font, keeping the family and
            // style.
            Prompt.Font = new Font(Prompt.Font.FontFamily, Prompt.Font.Size - 1, Prompt.Font.Style);

            // Captured before LeaveTextBox below, which may replace the box font with the italic
            // one.
            NormalTextBoxFont = UsernameBox.Font;
            ItalicTextBoxFont = new Font(UsernameBox.Font.FontFamily, UsernameBox.Font.Size, FontStyle.Italic);

            TableScrollingHolder.Height = 140;
            TableScrollingHolder.Width = Skin.ComputeClientElementWidth(TableScrollingHolder.Left) - 10;
            string backgroundImage = P5IManager.Instance.Value("table.background.image");
            if (!string.IsNullOrEmpty(backgroundImage)) {
                TableScrollingHolder.BackgroundImage = System.Drawing.Image.FromFile(backgroundImage);
                TableScrollingHolder.BackgroundImageLayout = ImageLayout.Stretch;
            }
            UsernameLabel = P5PManager.Instance.Value("label.username");
            PasswordLabel = P5PManager.Instance.Value("label.password");
            // Both boxes start empty from the designer, so these calls show the placeholders
            // unmasked. Setting the text fires TextChanged while it equals the label, so Accept
            // stays disabled and empty credentials are stored.
            LeaveTextBox(UsernameBox, UsernameLabel, '\0');
            LeaveTextBox(PasswordBox, PasswordLabel, '*');

            return statePanelViewOptions;
        }

        private void UsernameBox_TextChanged(object sender, EventArgs e) {
            EnableAccept();
            // A box showing its label holds no credential, as in EnableAccept.
            ApplicationController.Instance.UsernameForDefaultProxy = UsernameBox.Text == UsernameLabel ? "" : UsernameBox.Text;
        }

        private void PasswordBox_TextChanged(object sender, EventArgs e) {
            EnableAccept();
            // Same rule as for the username: the placeholder stores an empty password.
            ApplicationController.Instance.PasswordForDefaultProxy = PasswordBox.Text == PasswordLabel ? "" : PasswordBox.Text;
        }

        private void EnableAccept() {
            // A box counts only when it is non-empty and differs from its label; typing exactly
            // the label text counts as empty. With username "bob" and the password still showing
            // its placeholder, Accept is enabled.
            bool textChangedUsername = !string.IsNullOrEmpty(UsernameBox.Text) && (UsernameBox.Text != UsernameLabel);
            bool textChangedPassword = !string.IsNullOrEmpty(PasswordBox.Text) && (PasswordBox.Text != PasswordLabel);
            bool textChangedAny = textChangedUsername || textChangedPassword;

            Skin.AcceptEnabled(textChangedAny);
        }

        private void PasswordBox_Leave(object sender, EventArgs e) {
            LeaveTextBox(PasswordBox, PasswordLabel, '*');
        }

        private void UsernameBox_Leave(object sender, EventArgs e) {
            LeaveTextBox(UsernameBox, UsernameLabel, '\0');
        }

        private void PasswordBox_Enter(object sender, EventArgs e) {
            EnterTextBox(PasswordBox, PasswordLabel, '*');
        }

        private void UsernameBox_Enter(object sender, EventArgs e) {
            EnterTextBox(UsernameBox, UsernameLabel, '\0');
        }

        /// <summary>
        /// Only an exact placeholder match is cleared, so real input survives focus changes;
        /// passing '\0' as the mask char shows plain text.
        /// </summary>
        private void EnterTextBox(TextBox box, string otherwise, char password) {
            if (box.Text == otherwise) {
                box.Text = @"";
            }
            box.Font = NormalTextBoxFont;
            box.PasswordChar = password;
            box.ForeColor = Prompt.ForeColor;
        }

        /// <summary>
        /// An empty box gets the placeholder with masking off so the label stays readable; a box
        /// with input gets its mask char and normal look back.
        /// </summary>
        private void LeaveTextBox(TextBox box, string otherwise, char password) {
            if (box.Text == "") {
                box.Font = ItalicTextBoxFont;
                box.Text = otherwise;
                box.PasswordChar = '\0';
                box.ForeColor = Color.Gray;
            }
            else {
                box.Font = NormalTextBoxFont;
                box.PasswordChar = password;
                box.ForeColor = Prompt.ForeColor;
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // Only the italic font was created by this panel. The normal font belongs to the text
            // box. The background image was loaded from file by Initialize.
            if (disposing) {
                ItalicTextBoxFont.Dispose();
                if (TableScrollingHolder.BackgroundImage != null) {
                    TableScrollingHolder.BackgroundImage.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.Prompt = new Label();
            this.UsernameBox = new System.Windows.Forms.TextBox();
            this.PasswordBox = new System.Windows.Forms.TextBox();
            this.TableScrollingHolder = new appupdater.uicontrols.DTableLayoutPanel(this.components);
            this.TableScrollingHolder.SuspendLayout();
            this.SuspendLayout();
            // 
            // Prompt
            // 
            this.Prompt.AutoSize = true;
            this.Prompt.Location = new System.Drawing.Point(20, 0);
            this.Prompt.Name = "Prompt";
            this.Prompt.Size = new System.Drawing.Size(77, 1);
            this.Prompt.TabIndex = 0;
            this.Prompt.Text = "credentials required";
            // 
            // UsernameBox
            // 
            this.UsernameBox.Location = new System.Drawing.Point(10, 0);
            this.UsernameBox.Name = "UsernameBox";
            this.UsernameBox.Size = new System.Drawing.Size(160, 24);
            this.UsernameBox.TabIndex = 0;
            this.UsernameBox.Text = "";
            this.UsernameBox.TextChanged += new System.EventHandler(this.UsernameBox_TextChanged);
            this.UsernameBox.Enter += new System.EventHandler(this.UsernameBox_Enter);
            this.UsernameBox.Leave += new System.EventHandler(this.UsernameBox_Leave);
            // 
            // PasswordBox
            // 
            this.PasswordBox.Location = new System.Drawing.Point(10, 0);
            this.PasswordBox.Name = "PasswordBox";
            this.PasswordBox.Size = new System.Drawing.Size(160, 24);
            this.PasswordBox.TabIndex = 0;
            this.PasswordBox.Text = "";
            this.PasswordBox.PasswordChar = '*';
            this.PasswordBox.TextChanged += new System.EventHandler(this.PasswordBox_TextChanged);
            this.PasswordBox.Enter += new System.EventHandler(this.PasswordBox_Enter);
            this.PasswordBox.Leave += new System.EventHandler(this.PasswordBox_Leave);
            //
            // TableScrollingHolder
            //
            this.TableScrollingHolder.AutoScroll = true;
            this.TableScrollingHolder.BackColor = System.Drawing.Color.Transparent;
            this.TableScrollingHolder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize, 50F));
            this.TableScrollingHolder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.TableScrollingHolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 270F));
            this.TableScrollingHolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 270F));
            this.TableScrollingHolder.Controls.Add(this.Prompt, 0, 0);
            this.TableScrollingHolder.SetColumnSpan(this.Prompt, 2);
            this.TableScrollingHolder.Controls.Add(this.UsernameBox, 0, 1);
            this.TableScrollingHolder.Controls.Add(this.PasswordBox, 1, 1);
            this.TableScrollingHolder.Location = new System.Drawing.Point(10, 10);
            this.TableScrollingHolder.Name = "TableScrollingHolder";
            this.TableScrollingHolder.Size = new System.Drawing.Size(480, 100);
            this.TableScrollingHolder.TabIndex = 1;
            // 
            // UserCredentialsPromptStatePanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.TableScrollingHolder);
            this.Name = "UserCredentialsPromptStatePanel";
            this.TableScrollingHolder.ResumeLayout(false);
            this.TableScrollingHolder.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private appupdater.uicontrols.DTableLayoutPanel TableScrollingHolder;
        private Label Prompt;
        private System.Windows.Forms.TextBox UsernameBox;
        private System.Windows.Forms.TextBox PasswordBox;
    }
}
