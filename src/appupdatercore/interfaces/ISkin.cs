using System;
using System.Drawing;
using System.Windows.Forms;
using appupdatercore.models;

namespace appupdatercore.interfaces
{
    /// <summary>
    /// The look of the window: chrome, fonts, margins and the state panels it builds.
    /// </summary>
    public interface ISkin
    {
        bool AllowBillboards { get; }
        bool AllowLearnMore { get; }
        int ChromeWidth { get; }
        int LeftMargin { get; }
        int ProgressHeight { get; }
        bool CustomRenderChecks { get; }
        Font PromptFont { get; }
        int ComputeClientElementWidth(int left);
        Image FailsafeImageFromFile(string filename);
        void AddClientControl(Control control);
        void Init(Form form);
        IStatePanel GetStatePanel(Type type, params object[] parameters);
        void SetStatePanelType(Type type);
        void UpdateViewWithStatePanelViewOptions(IStatePanel statePanel, StatePanelViewOptions viewOptions);
        void AcceptEnabled(bool enabled);
    }
}
