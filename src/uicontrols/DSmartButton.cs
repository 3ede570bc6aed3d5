/*
 * A smart button whose pressed color is read from the skin's "color.button.pressed" value on each
 * call.
 */
namespace appupdater.uicontrols {
    using appupdatercommon.ui.controls;
    using appupdatercommon.utilities;
    using appupdatercore.utility;
    using System.Drawing;
    using System.Windows.Forms;

    public class DSmartButton : AbstractSmartButton {       
        protected override Color GetDownColor() {
            return LookAndFeelManager.ColorFromString(P5IManager.Instance.Value("color.button.pressed"));
        }

    }
}
