using System.Windows.Forms;
using appupdatercommon.interfaces;

namespace appupdatercommon.utilities
{
    /// <summary>
    /// Passes the system high-contrast setting to every high-contrast-aware control of a tree.
    /// </summary>
    public class HighContrasterManager
    {
        /// <summary>
        /// Calls SetHighContrast on root and every control below it.
        /// </summary>
        public void DisplayColorScheme(Control root)
        {
            Apply(root, SystemInformation.HighContrast);
        }

        private static void Apply(Control control, bool isHighContrast)
        {
            if (control == null)
                return;

            var aware = control as IHighContrastAware;
            if (aware != null)
                aware.SetHighContrast(isHighContrast);

            foreach (Control child in control.Controls)
                Apply(child, isHighContrast);
        }
    }
}
