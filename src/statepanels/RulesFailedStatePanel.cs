using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using appupdater.uicontrols;
using appupdatercommon.utilities;
using appupdatercore.common;
using appupdatercore.controllers;
using appupdatercore.interfaces;
using appupdatercore.models;
using appupdatercore.utility;
using System.Security.Permissions;
using System.Xml;

namespace appupdater.statepanels
{
    public partial class RulesFailedStatePanel : StatePanelBase
    {
        public RulesFailedStatePanel()
        {
            this.InitializeComponent();
        }

        public override StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin)
        {
            var options = base.Initialize(mainForm, skin);

            options.ShowInfo = true;
            options.InfoText = P5PManager.Instance.Value("footer.url.text");
            options.InfoLink = P5IManager.Instance.Value("url.footer");

            options.ShowCancel = true;
            options.CancelText = P5PManager.Instance.Value("button.quit");

            options.ShowAccept = true;
            options.AcceptText = P5PManager.Instance.Value("button.retry.download");

            this.Logo.Image = Image.FromFile(P5IManager.Instance.Value("mainform.logo.image"));
            this.Logo.BackColor = Color.Transparent;
            // Unlike the ready-to-download panel, only the holder's width is set here; its height
            // keeps the designer value.
            this.SetupPromptLabel(this.Prompt, P5PManager.Instance.Value("label.requirements.for.download"));

            this.TableScrollingHolder.Width = this.Skin.ComputeClientElementWidth(this.TableScrollingHolder.Left);

            var tableImageFile = P5IManager.Instance.Value("table.background.image");
            if (!string.IsNullOrEmpty(tableImageFile))
            {
                this.TableScrollingHolder.BackgroundImage = Image.FromFile(tableImageFile);
                this.TableScrollingHolder.BackgroundImageLayout = ImageLayout.Stretch;
            }

            this.RulesTable.BackColor = Color.Transparent;
            this.RulesTable.AutoSize = true;
            this.RulesTable.Margin = new Padding(5);
            // Caps the table 20 pixels narrower than its holder with unbounded height, so many
            // failed rules scroll vertically inside the holder.
            this.RulesTable.MaximumSize = new Size(this.TableScrollingHolder.Width - 20, int.MaxValue);

            foreach (BuildIdentifier build in ApplicationController.Instance.ExecutionRequest.Builds)
            {
                // Builds without a rules URL are skipped even when they have rules.
                if (build.SelectedForInstall && build.HasUpdateRecord && !string.IsNullOrEmpty(build.UpdateRecord.RulesUrl))
                {
                    foreach (BuildUpdateRule rule in build.UpdateRecord.Rules)
                    {
                        if (!rule.ExecutePassed)
                        {
                            // Each failing rule gets its own auto-sized row no wider than the
                            // table, and the single-column table stacks these rows in the order
                            // found.
                            UserControl ruleRow = new UserControl()
                            {
                                Padding = new Padding(0),
                                AutoSize = true,
                                Dock = DockStyle.Fill,
                                BackColor = Color.Transparent,
                                MaximumSize = new Size(this.RulesTable.MaximumSize.Width, int.MaxValue)
                            };

                            RuleResourceManager ruleRsrc = new RuleResourceManager(rule.SettingsPath,rule.StringsPath);

                            // The && chain means IsBizClientMachine, which decodes XML and reads
                            // SMBIOS, runs only when the customer setting and the error code
                            // already match. The customer is compared in lower case here.
                            if (Properties.Settings.Default.MyCustomer.ToLowerInvariant() == "contoso" &&
                                rule.ExecuteErrorCode == -39 && IsBizClientMachine(rule.XmlMessageIn))
                            {
                                string businessUrl = P5PManager.Instance.Value("url.not.authorized.business");
                                // The business URL fills the message's "{url}" placeholder and is
                                // also the fix-me link target.
                                SetupRuleRow(ruleRow, P5PManager.Instance.Value("error.not.authorized.business").Replace("{url}", businessUrl), businessUrl);
                            }
                            else
                            {
                                // The rule's own resources give the message text and the fix-me
                                // URL; an empty URL leaves the row without a link.
                                SetupRuleRow(ruleRow, ruleRsrc.P5PValue("message"), ruleRsrc.P5IValue("url"));
                            }
                            this.RulesTable.Controls.Add(ruleRow);
                        }
                    }
                }
            }

            return options;
        }

        /// <summary>
        /// Returns true only if the decoded input holds a machines list and the product,
        /// manufacturer and OEM checks all pass. A decode result of null, a missing machines node
        /// or any exception, which goes to Program.GeneralException, gives false.
        /// </summary>
        private static bool IsBizClientMachine(string xmlInput)
        {
            try
            {
                string filter = SimpleObfuscatingUtility.Decode(xmlInput);
                if (filter == null)
                {
                    Logger.Instance.Error("IsBizClientMachine: Could not decode rule's xml input");
                    return false;
                }

                var xr = new XmlDocument();
                xr.LoadXml(filter);
                // The manufacturers and oemstrings nodes may be absent; their checks then pass.
                XmlNode manufacturers = xr.SelectSingleNode("/values/biz/manufacturers");
                XmlNode machines = xr.SelectSingleNode("/values/biz/machines");
                XmlNode OEMStrings = xr.SelectSingleNode("/values/biz/oemstrings");

                if (machines == null)
                {
                    Logger.Instance.Error("IsBizClientMachine: No list of biz-client systems in xml input");
                    return false;
                }

                // These are delimiter-prefixed lists
                string goodMachines  = machines == null ? null : machines.InnerText.Trim();
                string goodManf      = manufacturers == null ? null : manufacturers.InnerText.Trim();
                string goodOemString = OEMStrings == null ? null : OEMStrings.InnerText.Trim();

                SMBIOSManager s = SMBIOSManager.Load();

                // A product that only contains a listed entry still matches, because Match tests
                // for a substring.
                if (!Match(goodMachines, s.T1_Product()))
                    return false;

                if (!Match(goodManf, s.T1_Manufacturer()))
                    return false;

                // A missing or empty OEM list gives null and skips this check; otherwise any
                // listed string found in any OEM-strings structure, ignoring case, passes.
                string[] oemstrarr = ParseDelimiterPrefixedStringToArray(goodOemString);
                if (oemstrarr != null && !s.FindAnyStringInAnyStructureOfType((int)SMBIOSManager.TYPES.SMB_TYPE_OEM_STRINGS,oemstrarr,StringComparison.OrdinalIgnoreCase))
                        return false;

                Logger.Instance.Debug("Running on a BizClient");
                return true;
            }
            catch (Exception e) {
                Program.GeneralException(e);
            }
            return false;
        }

        /// <summary>
        /// The list's first character is its delimiter. For example, list ";ModelA;ModelB" and
        /// match "modelb x2" split into "ModelA" and "ModelB", and the second is found in the match
        /// ignoring case, so the result is true. An empty list matches everything; an empty match
        /// matches nothing.
        /// </summary>
        private static bool Match(string list, string match)
        {
            if (string.IsNullOrEmpty(list))
            {
                Logger.Instance.Debug("IsBizClientMachine: Matching to an empty list, everything is a match.");
                return true;
            }

            if (string.IsNullOrEmpty(match))
            {
                Logger.Instance.Debug("IsBizClientMachine: The match string is empty, nothing is a match");
                return false;
            }

            //
            // First character of list tells what to use as delimiter in the rest of it
            //
            // Empty entries are dropped, as in ParseDelimiterPrefixedStringToArray: an empty entry
            // is found in every value.
            string[] listarr = list.Substring(1).Split(new[] { list[0] }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in listarr)
            {
                if (match.IndexOf(item,StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Logger.Instance.Debug("IsBizClientMachine: Matched to item " + item);
                    return true;
                }
            }

            Logger.Instance.Debug("IsBizClientMachine: " + match + "does not match any in " + list);
            return false;
        }

        /// <summary>
        /// Splits like Match does, so ",a,,b" gives "a" and "b"; null or empty input gives null,
        /// which the caller treats as no OEM filter.
        /// </summary>
        private static string[] ParseDelimiterPrefixedStringToArray(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            return text.Substring(1).Split(new[] { text[0] }, StringSplitOptions.RemoveEmptyEntries);

        }
        /// <summary>
        /// Lays out one rule row: the message in an 80 percent column and, if a URL is given, the
        /// fix-me link in a 20 percent column. Both widths come from the row's width at this point;
        /// with a width of 460 the label is capped at 368 and the link at 92. A height of 0 in
        /// MaximumSize leaves height free, so the auto-sized labels wrap.
        /// </summary>
        private void SetupRuleRow(UserControl ruleRow, string message, string url)
        {
            int col=0, row=0;

            DTableLayoutPanel layout = new DTableLayoutPanel()
            {
                Dock = DockStyle.Fill,
                AutoSize = true,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };
            layout.ColumnStyles.Clear();
            layout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            layout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            layout.Width = ruleRow.Width;

            Label msgLabel = new Label();

            msgLabel.Font = this.Skin.PromptFont;
            // Under the customer setting, messages longer than 180 characters drop two points in
            // font size so they take fewer lines; this comparison is case-sensitive.
            if (message.Length > 180 && Properties.Settings.Default.MyCustomer == "contoso")
            {
                Font msgFont = new Font(msgLabel.Font.FontFamily, msgLabel.Font.Size - 2, msgLabel.Font.Style);
                msgLabel.Font = msgFont;
            }
            msgLabel.ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.label"));
            msgLabel.AutoSize = true;
            msgLabel.MaximumSize = new Size((int)(layout.Width * (80.0/100.0)), 0);
            msgLabel.Text = message;
            msgLabel.Margin = new Padding(0);
            msgLabel.Padding = new Padding(0);
            layout.Controls.Add(msgLabel, col++, row);
            // Re-applies the 80 percent cap when the table resizes, so the message keeps wrapping
            // to the new width.
            layout.SizeChanged += delegate(object o, EventArgs e) {
                msgLabel.MaximumSize = new Size((int)(layout.Width * (80.0/100.0)), 0);
            };

            if (!string.IsNullOrEmpty(url))
            {
                LinkLabel linkToFixMe = new LinkLabel()
                {
                    Font = this.Skin.PromptFont,
                    ForeColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.url")),
                    LinkColor = LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.url")),
                    AutoSize = true,
                    MaximumSize = new Size((int)(layout.Width * (20.0/100.0)), 0),
                    Dock = DockStyle.Fill,
                    Text = P5PManager.Instance.Value("urltext.fix.me"),
                    Tag = URLHelper.LocalizedURL(url),
                    Margin = new Padding(0),
                    Padding = new Padding(0)
                };

                // Under the customer setting, link text over 10 characters drops one point so it
                // fits the narrow 20 percent column.
                if (linkToFixMe.Text.Length > 10 && Properties.Settings.Default.MyCustomer == "contoso")
                {
                    Font fixedFont = new Font(linkToFixMe.Font.FontFamily, linkToFixMe.Font.Size - 1, linkToFixMe.Font.Style);
                    linkToFixMe.Font = fixedFont;
                }

                linkToFixMe.Click += FixMeClicked;
                layout.Controls.Add(linkToFixMe, col++, row);
                layout.SizeChanged += delegate(object o, EventArgs e) {
                    linkToFixMe.MaximumSize = new Size((int)(layout.Width * (20.0/100.0)), 0);
                };
            }
            ruleRow.Controls.Add(layout);
        }

        /// <summary>
        /// Ignores mouse buttons other than the left, and senders that are not controls or carry no
        /// string Tag, then passes the URL to Process.Start.
        /// </summary>
        private static void FixMeClicked(object sender, EventArgs e)
        {
            var me = e as MouseEventArgs;
            if (me != null && me.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            var control = sender as Control;
            if (control == null)
                return;

            var webaddress = control.Tag as String;
            if (webaddress == null)
                return;

            Process.Start(webaddress);
        }

        protected override void Dispose(bool disposing)
        {
            // The container holds the panels that InitializeComponent created with it, so they are
            // disposed here.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The logo and the background image were loaded from file by Initialize.
            if (disposing)
            {
                if (this.Logo.Image != null)
                    this.Logo.Image.Dispose();
                if (this.TableScrollingHolder.BackgroundImage != null)
                    this.TableScrollingHolder.BackgroundImage.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
