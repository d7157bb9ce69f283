using System;
using Mono.Options;
using Update.ViewModels;

namespace Squirrel.Update
{
    /// <summary>
    /// The command line: --install=DIR (the release folder), --silent, and the hidden
    /// --preview-state=STATE and --preview-update flags of the dialog's preview.
    /// </summary>
    public class StartupOption
    {
        public string target;
        public bool silentInstall;
        // Read by InstallWindow only; no option sets them.
        public string installPath;
        public string exeName;
        // Set when a preview flag is given.
        internal PreviewOptions preview;

        public StartupOption(string[] args)
        {
            new OptionSet
            {
                { "install=", v => target = v },
                { "silent", v => silentInstall = v != null },
                { "preview-state=", v => Preview().State = (InstallationState)Enum.Parse(typeof(InstallationState), v, true) },
                { "preview-update", v => Preview().FakeUpdate = v != null },
            }.Parse(args);
        }

        PreviewOptions Preview()
        {
            return preview ?? (preview = new PreviewOptions());
        }
    }
}
