namespace appupdatercore.models
{
    /// <summary>
    /// What the user asks of the current state.
    /// </summary>
    public enum ApplicationActions
    {
        Accept,
        Cancel,
        HideApplication
    }
}
