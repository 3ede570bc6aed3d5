namespace appupdatercore.translucency
{
    /// <summary>
    /// Marks the label that shows the window title.
    /// </summary>
    public interface ITitleLabel
    {
        string Text { get; set; }
    }
}
