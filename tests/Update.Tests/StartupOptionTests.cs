/*
 * Checks how StartupOption turns command-line flags into its fields, including when the preview
 * options object is created.
 */
using Squirrel.Update;
using Update.ViewModels;
using Xunit;

namespace Update.Tests
{
    public class StartupOptionTests
    {
        [Fact]
        public void ReadsInstallFolderAndSilent()
        {
            var opt = new StartupOption(new[] { "--install=C:\\Releases", "--silent" });

            Assert.Equal("C:\\Releases", opt.target);
            Assert.True(opt.silentInstall);
            // Without a preview flag, preview stays null.
            Assert.Null(opt.preview);
        }

        [Fact]
        public void PreviewStateSetsTheStateAlone()
        {
            // The state name is parsed case-insensitively, so "installing" maps to Installing.
            var opt = new StartupOption(new[] { "--install=rel", "--preview-state=installing" });

            Assert.False(opt.silentInstall);
            Assert.Equal(InstallationState.Installing, opt.preview.State);
            Assert.False(opt.preview.FakeUpdate);
        }

        [Fact]
        public void PreviewUpdateKeepsTheInstalledState()
        {
            var opt = new StartupOption(new[] { "--preview-update" });

            // --preview-update sets only FakeUpdate, so State here is the default that
            // PreviewOptions starts with.
            Assert.Equal(InstallationState.Installed, opt.preview.State);
            Assert.True(opt.preview.FakeUpdate);
        }
    }
}
