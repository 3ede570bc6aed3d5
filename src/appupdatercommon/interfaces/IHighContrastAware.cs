namespace appupdatercommon.interfaces
{
    /// <summary>
    /// A control that switches to system colours while high contrast is on.
    /// </summary>
    public interface IHighContrastAware
    {
        /// <summary>
        /// Turns high-contrast rendering on or off.
        /// </summary>
        void SetHighContrast(bool isHighContrast);
    }
}
