/*
 * Runs the real install against zip packages built in a private temp folder. LocalApplicationData
 * is redirected into that folder, and it is deleted after each test. The tests cover picking the
 * newest full package, file layout, the progress sequence, failure without RELEASES, and refusal
 * while the app runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Squirrel.Update;
using Xunit;

namespace Update.Tests
{
    public class InstallTests : IDisposable
    {
        readonly string _root = Path.Combine(Path.GetTempPath(), "update-tests-" + Guid.NewGuid().ToString("N"));
        readonly string _releases;
        readonly string _localAppData;

        public InstallTests()
        {
            _releases = Directory.CreateDirectory(Path.Combine(_root, "releases")).FullName;
            _localAppData = Path.Combine(_root, "data");
            // Under Mono, LocalApplicationData follows XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _localAppData);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Each package holds a .nuspec that must not be copied and two lib/net48 files, one of
        /// them in a subfolder. The exe's content is the version string, so a test can tell which
        /// package was installed.
        /// </summary>
        void Package(string fileName, string exeContent)
        {
            using (var zip = ZipFile.Open(Path.Combine(_releases, fileName), ZipArchiveMode.Create))
            {
                Write(zip, "FTPie.nuspec", "<package />");
                Write(zip, "lib/net48/FTPie.exe", exeContent);
                Write(zip, "lib/net48/Assets/readme.txt", "assets");
            }
        }

        static void Write(ZipArchive zip, string name, string content)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                writer.Write(content);
        }

        void ReleaseFolder()
        {
            Package("FTPie-1.9.0-full.nupkg", "1.9.0");
            Package("FTPie-1.10.0-full.nupkg", "1.10.0");
            Package("FTPie-1.11.0-delta.nupkg", "delta");
            // The blank line must be skipped by the parser, and the newer delta entry must be
            // ignored in favour of 1.10.0.
            File.WriteAllText(Path.Combine(_releases, "RELEASES"),
                "0123abcd FTPie-1.9.0-full.nupkg 100\n" +
                "4567ef01 FTPie-1.10.0-full.nupkg 100\n\n" +
                "89abcdef FTPie-1.11.0-delta.nupkg 10\n");
        }

        [Fact]
        public void SilentStartInstallsTheNewestFullPackage()
        {
            ReleaseFolder();

            // Going through Main covers option parsing and the exit code as well as the install
            // itself.
            int exitCode = Program.Main(new[] { "--install=" + _releases, "--silent" });

            Assert.Equal(0, exitCode);
            string app = Path.Combine(_localAppData, "FTPie");
            Assert.Equal("1.10.0", File.ReadAllText(Path.Combine(app, "FTPie.exe")));
            Assert.Equal("assets", File.ReadAllText(Path.Combine(app, "Assets", "readme.txt")));
            Assert.False(File.Exists(Path.Combine(app, "FTPie.nuspec")));
        }

        [Fact]
        public async Task InstallRaisesProgressUpTo100()
        {
            ReleaseFolder();
            var progress = new List<int>();
            var source = new ProgressSource();
            source.Progress += (sender, p) => progress.Add(p);

            await new Program().Install(false, source, _releases);

            // The two lib/net48 files give 0 before copying, then 50 and 100.
            Assert.Equal(new[] { 0, 50, 100 }, progress);
        }

        [Fact]
        public void SilentStartFailsWithoutReleases()
        {
            // No RELEASES file was written, so the install fails before the data folder is ever
            // created.
            int exitCode = Program.Main(new[] { "--install=" + _releases, "--silent" });

            Assert.NotEqual(0, exitCode);
            Assert.False(Directory.Exists(_localAppData));
        }

        [Fact]
        public async Task InstallRefusesWhileTheAppRuns()
        {
            ReleaseFolder();
            // The test process's own name is used as the exe name, so the running check always
            // finds a match.
            string running = Process.GetCurrentProcess().ProcessName + ".exe";

            await Assert.ThrowsAsync<InstallationInUseException>(() => new Program().Install(false, new ProgressSource(), _releases, running));
            Assert.False(Directory.Exists(_localAppData));
        }
    }
}
