using System.Drawing;

namespace appupdatercore.models
{
    /// <summary>
    /// Sizes a skin sets for its footer controls.
    /// </summary>
    public class SkinChromeOptions
    {
        public SkinChromeOptions()
        {
            ButtonSize = new Size(75, 23);
        }

        public Size ControlGroupInset { get; set; }
        public Size ButtonSize { get; set; }
    }
}
