/*
 * Shows one pre-check rule as a row in a user control: a wrapping message and, when the rule has a
 * URL, a link that starts that URL. The public constructor reads the "message" value from the p5p
 * file and the "url" value from the p5i file through a RuleResourceManager, then hands both to
 * LoadValues. LoadValues builds a one-row table split 80/20, puts the label and the optional link
 * in it, and keeps their maximum widths tied to the table's width as it resizes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using appupdater.common;
using appupdater.utility;
using appupdater.uicontrols;

namespace appupdater.formcontrols.PreCheck
{
    public partial class RuleRowControl : UserControl
    {

        /// <summary>
        /// Callers must use the path constructor; it chains here so the designer setup runs before
        /// padding and content are applied.
        /// </summary>
        private RuleRowControl()
        {
            InitializeComponent();
        }

        public RuleRowControl(string p5iPath, string p5pPath)
            : this()
        {
            //set some generic look and feel
            this.Padding = new Padding(10);
            var ruleResourceManager = new RuleResourceManager(p5iPath, p5pPath);
            LoadValues(ruleResourceManager.P5PValue("message"), ruleResourceManager.P5IValue("url"));
        }

        /// <summary>
        /// The sender's Tag holds the localized URL that LoadValues stored, so one handler serves
        /// the link without a field.
        /// </summary>
        private void linkToFixMe_Click(object sender, EventArgs e)
        {
            var link = sender as Control;
            string url = link.Tag as string;
            Process.Start(url);
        }

        private void LoadValues(string message, string url)
        {
            int colCount = 0;
            int rowCount = 0;
            var tlpRow = new DTableLayoutPanel();
            tlpRow.Dock = DockStyle.Fill;
            tlpRow.AutoSize = true;
            tlpRow.ColumnStyles.Clear();
            //no margins
            tlpRow.Margin = new Padding(0);
            tlpRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80));
            tlpRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));

            Label labelMessage = new Label();
            labelMessage.Font = LookAndFeel.font;
            labelMessage.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.label"));
            labelMessage.AutoSize = true;
            //this measurement needs to be made off DTableLayoutPanel since it has all the relevant widths
            labelMessage.MaximumSize = new Size((int)(tlpRow.Width * 0.8), 0);
            labelMessage.Dock = DockStyle.Fill;
            labelMessage.Text = message;
            tlpRow.Controls.Add(labelMessage, colCount++, rowCount);

            // The first cap is taken before the table is laid out, so it is recomputed on every
            // resize; a height of 0 leaves the height open so the text wraps, e.g. a 500-pixel
            // table caps the label at 400.
            tlpRow.SizeChanged += (a, b) =>
            {
                labelMessage.MaximumSize = new Size((int)(tlpRow.Width * 0.8), 0);
            };

            // With an empty or null URL no link is added and the 20% column stays empty.
            if (!string.IsNullOrEmpty(url))
            {
                LinkLabel linkToFixMe = new LinkLabel();
                linkToFixMe.Font = LookAndFeel.font;
                linkToFixMe.ForeColor = LookAndFeel.color(P5IManager.Instance.Value("color.url"));
                linkToFixMe.LinkColor = LookAndFeel.color(P5IManager.Instance.Value("color.url"));
                linkToFixMe.AutoSize = true;
                //this measurement needs to be made off DTableLayoutPanel since it has all the relevant widths
                linkToFixMe.MaximumSize = new Size((int)(tlpRow.Width * 0.2), 0);
                linkToFixMe.Dock = DockStyle.Fill;
                linkToFixMe.Text = P5PManager.Instance.Value("urltext.fix.me");
                linkToFixMe.Tag = URLHelper.LocalizedURL(url);
                linkToFixMe.Click += new EventHandler(linkToFixMe_Click);
                tlpRow.Controls.Add(linkToFixMe, colCount++, rowCount);
                // Keeps the link at 20% of the table width, e.g. 100 pixels of a 500-pixel table.
                tlpRow.SizeChanged += (a, b) =>
                {
                    linkToFixMe.MaximumSize = new Size((int)(tlpRow.Width * 0.2), 0);
                };
            }
            // The table is added only after all its children and resize handlers are set up.
            this.Controls.Add(tlpRow);
        }

    }
}
