namespace appupdatercore.models
{
    /// <summary>
    /// What a state panel wants from the skin's chrome: info link, checkbox and the two buttons.
    /// Both buttons are enabled unless a panel says otherwise.
    /// </summary>
    public class StatePanelViewOptions
    {
        public StatePanelViewOptions()
        {
            EnableAccept = true;
            EnableCancel = true;
            CheckboxChecked = true;
        }

        public bool ShowInfo { get; set; }
        public string InfoText { get; set; }
        public object InfoLink { get; set; }
        public bool ShowCheckbox { get; set; }
        public string CheckboxText { get; set; }
        public bool CheckboxChecked { get; set; }
        public bool ShowAccept { get; set; }
        public bool EnableAccept { get; set; }
        public string AcceptText { get; set; }
        public bool ShowCancel { get; set; }
        public bool EnableCancel { get; set; }
        public string CancelText { get; set; }
    }
}
