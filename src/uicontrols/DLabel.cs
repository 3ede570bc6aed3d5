/*
 * A Label that also implements ITitleLabel, with only an empty constructor of its own.
 */
namespace appupdater.uicontrols {

    using appupdatercore.interfaces;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;
    using appupdatercommon;
    using appupdatercore.translucency;
    using appupdatercore.utility;

    internal class DLabel : Label, ITitleLabel {
        public DLabel() {
        }
    }
}
