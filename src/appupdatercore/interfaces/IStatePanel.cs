using appupdatercore.models;

namespace appupdatercore.interfaces
{
    /// <summary>
    /// The body shown for one application state.
    /// </summary>
    public interface IStatePanel
    {
        StatePanelViewOptions Initialize(IMainForm mainForm, ISkin skin);
    }
}
