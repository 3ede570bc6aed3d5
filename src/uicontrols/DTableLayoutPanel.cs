using System.ComponentModel;
using System.Windows.Forms;

namespace appupdater.uicontrols
{
    /// <summary>
    /// The table layout panel of the skins and state panels.
    /// </summary>
    public class DTableLayoutPanel : TableLayoutPanel
    {
        public DTableLayoutPanel()
        {
        }

        /// <summary>
        /// Adds the panel to container, which then disposes it.
        /// </summary>
        public DTableLayoutPanel(IContainer container)
        {
            container.Add(this);
        }
    }
}
