using System.ComponentModel;
using System.Windows.Forms;

namespace appupdater.uicontrols
{
    /// <summary>
    /// The scrolling panel of the state panels.
    /// </summary>
    public class DPanel : Panel
    {
        /// <summary>
        /// Adds the panel to container, which then disposes it.
        /// </summary>
        public DPanel(IContainer container)
        {
            container.Add(this);
        }
    }
}
