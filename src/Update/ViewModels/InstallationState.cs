namespace Update.ViewModels
{
    /// <summary>
    /// The card the installation dialog shows; a new dialog is ready to install.
    /// </summary>
    internal enum InstallationState
    {
        ReadyToInstall,
        Installing,
        Installed
    }
}
