namespace Update.ViewModels
{
    // Options for the dev/screenshot preview window (hidden --preview-* flags).
    // State drives which card is shown on first render; FakeUpdate mocks the update
    // line so it shows without a Squirrel release being packed.
    class PreviewOptions
    {
        /// <summary>
        /// Defaults to the Installed card when a preview flag sets no state.
        /// </summary>
        public InstallationState State { get; set; } = InstallationState.Installed;
        public bool FakeUpdate { get; set; }
    }
}
