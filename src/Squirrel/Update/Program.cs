/*
 * Installs an app from a folder of release packages, either headless or behind a WPF dialog. Main
 * parses the command line into StartupOption and hands one shared Program either to SilentInstall
 * or to RunDialog. In the dialog case, the dialog's view model calls Install with the same
 * Program. Install does all of its work on a thread-pool task. It reports progress through the
 * ProgressSource it is given and signals failure by faulting the task.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using NeatView.Views;
using Squirrel.SimpleSplat;
using Update.Localization;
using Update.ViewModels;

namespace Squirrel.Update
{
    /// <summary>
    /// Update.exe's start, and the install of a release folder into %LocalAppData%\&lt;package name&gt;.
    /// </summary>
    public class Program : IEnableLogger
    {
        // lib/<framework>/<path of the file inside the app folder>
        static readonly Regex LibEntry = new Regex("^lib/([^/]+)/(.+)$");

        /// <summary>
        /// WPF requires the thread that creates and runs the Application to be single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            var opt = new StartupOption(args);
            var program = new Program();
            return opt.silentInstall ? SilentInstall(program, opt) : RunDialog(program, opt);
        }

        static int SilentInstall(Program program, StartupOption opt)
        {
            try
            {
                // GetFullPath resolves a relative --install value against the current directory,
                // and throws if --install was not given. GetAwaiter().GetResult() blocks and
                // rethrows the task's own exception rather than an AggregateException, so the
                // catch sees InstallationInUseException or a file error directly.
                program.Install(true, new ProgressSource(), Path.GetFullPath(opt.target), opt.exeName).GetAwaiter().GetResult();
                return 0;
            }
            catch (Exception ex)
            {
                // Only the message goes to standard error. The non-zero exit code is what tells a
                // caller that the install failed.
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        // Kept apart from Main so that the silent install never compiles a method that names WPF.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static int RunDialog(Program program, StartupOption opt)
        {
            // Application.Run shows the dialog and blocks until the application shuts down. Its
            // return value becomes the process exit code.
            var app = new Application();
            try
            {
                // The language is chosen before any view is built, so XAML {loc:Loc} lookups
                // already resolve in that language.
                InstallerLoc.Init();
                AppResources.Init(opt.target);
                var viewModel = new InstallationDialogViewModel(program, opt.target, opt.preview);
                var dialog = new Dialog(viewModel);
                // The dialog needs the view model to be built, and the view model is then told its
                // window, so these steps run in this order.
                viewModel.SetMainWindow(dialog);
                return app.Run(dialog);
            }
            catch (Exception ex)
            {
                MessageBox.Show(InstallerLoc.L("Installer.Unhandled.Lead") + "\n" + ex.Message,
                    InstallerLoc.L("Installer.Unhandled.Title"), MessageBoxButton.OK, MessageBoxImage.Error);
                return 1;
            }
        }

        /// <summary>
        /// Extracts the lib/&lt;framework&gt;/ files of the newest full package listed in
        /// sourceDirectory's RELEASES into %LocalAppData%\&lt;package name&gt;. Refuses while the
        /// app's executable (exeName, else &lt;package name&gt;.exe) runs.
        /// </summary>
        public Task Install(bool silentInstall, ProgressSource progressSource, string sourceDirectory, string exeName = null)
        {
            // Running on the thread pool keeps the dialog's UI thread responsive. Any exception
            // below faults the returned task instead of being thrown to the caller.
            return Task.Run(() =>
            {
                // A missing RELEASES file throws here, and First throws when there is no full
                // entry. Ordering is by SemanticVersion: with 1.9.0, 1.10.0 and a 1.11.0 delta,
                // the delta is dropped and 1.10.0 wins, which a plain string order would not give.
                var release = ReleaseEntry.ParseReleaseFile(File.ReadAllText(Path.Combine(sourceDirectory, "RELEASES")))
                                          .Where(e => !e.IsDelta)
                                          .OrderByDescending(e => e.Version)
                                          .First();

                string exe = exeName ?? release.PackageName + ".exe";
                // The running check comes before the install folder is created, so a refusal
                // leaves nothing on disk.
                if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe)).Length > 0)
                    throw new InstallationInUseException(exe + " is running.");

                string installFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), release.PackageName);
                this.Log().Info("Installing {0} into {1} (silent: {2})", release.Filename, installFolder, silentInstall);

                using (var package = new ZipArchive(File.OpenRead(Path.Combine(sourceDirectory, release.Filename))))
                {
                    // Entries outside lib/, such as the .nuspec, fail the pattern. An empty Name
                    // marks a folder entry ending in '/', so those are skipped too.
                    var files = package.Entries
                                       .Select(e => new { Entry = e, Match = LibEntry.Match(e.FullName) })
                                       .Where(f => f.Match.Success && f.Entry.Name.Length > 0)
                                       .ToList();
                    // The framework of the first matching entry in archive order is the only one
                    // kept. If nothing matched, framework is null, files stays empty and only
                    // progress 0 is raised.
                    string framework = files.Select(f => f.Match.Groups[1].Value).FirstOrDefault();
                    files = files.Where(f => f.Match.Groups[1].Value == framework).ToList();

                    progressSource.Raise(0);
                    for (int i = 0; i < files.Count; i++)
                    {
                        // Group 2 is the file's path inside the app folder. Zip paths use '/', so
                        // they are converted to the platform's separator before joining.
                        string path = Path.Combine(installFolder, files[i].Match.Groups[2].Value.Replace('/', Path.DirectorySeparatorChar));
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (var source = files[i].Entry.Open())
                        using (var target = File.Create(path))
                            source.CopyTo(target);
                        // Multiplying before dividing makes the last file give exactly 100. For
                        // example, 2 files give 50 then 100, and 3 files give 33, 66, 100.
                        progressSource.Raise((i + 1) * 100 / files.Count);
                    }
                }
            });
        }
    }
}
