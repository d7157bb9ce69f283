/*
 * Reads the installer's RELEASES file through Init to work out which app is being installed. It
 * then exposes that app's name, newest full-release version and website, and puts its logo, icon
 * and EULA text into the WPF application resources. Init must run before the static properties or
 * AsksForErrorReports are read; until then they are null or false. LogoFor and AppIconFor load
 * bundled images from pack URIs under Resources/<app name>/ and can be called on their own.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using NeatView.Misc;
using NuGet;
using Squirrel;

namespace Update.ViewModels
{
    public static class AppResources
    {
        public static string AppName { get; private set; }
        public static string Version { get; private set; }
        public static string WebsiteUrl { get; private set; }

        /// <summary>
        /// True if this app asks for error reports on installation failure.
        /// </summary>
        public static bool AsksForErrorReports =>
                AppName != null && ErrorReportApps.Contains(AppName, StringComparer.OrdinalIgnoreCase);

        public static void Init(string path)
        {
            // The path is the install folder, and the existence check comes before any parsing so
            // that a missing file gives a readable message.
            var releases = Path.Combine(path, "RELEASES");

            if (!File.Exists(releases))
            {
                throw new Exception("RELEASES file not found in " + path +
                                    ".\n\nPlease delete the folder '" + path +
                                    "' and retry the installation. If the issue persists, contact support.");
            }

            // The name is the second space-separated field of the first non-blank line that yields
            // one, cut at its first hyphen: a line such as 'SHA1 FTPie-1.2.0-full.nupkg 1234'
            // gives 'FTPie'. A line with a single field yields null and is skipped.
            var appName = File.ReadLines(releases)
                              .Where(l => !string.IsNullOrWhiteSpace(l))
                              .Select(
                                  l => l.Split(' ').ElementAtOrDefault(1)?.Split('-').FirstOrDefault())
                              .FirstOrDefault(n => !string.IsNullOrWhiteSpace(n));

            // A null name from an empty or malformed file also fails here, because it matches no
            // entry.
            if (!KnownApps.Contains(appName, StringComparer.OrdinalIgnoreCase))
            {
                throw new Exception("Unrecognized application name '" + appName +
                                    "' detected in RELEASES file.\n\nPlease delete the folder '" + path +
                                    "' and retry the installation. If the issue persists, contact support.");
            }

            // This takes the spelling stored in KnownApps, so a name read as 'ftpie' is stored as
            // 'FTPie'. The case-sensitive switch in ResolveWebsiteUrl relies on that spelling.
            AppName = KnownApps.First(k => k.Equals(appName, StringComparison.OrdinalIgnoreCase));
            Version = ResolveVersion(releases);
            WebsiteUrl = ResolveWebsiteUrl(AppName);

            // The logo follows the light or dark skin active when Init runs, and the stored image
            // does not change with a later skin switch.
            Application.Current.Resources["Logo"] = LogoFor(AppName);
            Application.Current
                       .Resources["Icon"] = new BitmapImage(
                new Uri("pack://application:,,,/Resources/" + AppName + "/icon.ico", UriKind.Absolute));

            StreamResourceInfo sri = Application.GetResourceStream(
                new Uri(
                    "pack://application:,,,/Resources/" + AppName + "/Eula.txt",
                    UriKind.Absolute));

            // Eula is only set when a resource stream is returned.
            if (sri != null)
            {
                using (var reader = new StreamReader(sri.Stream))
                {
                    Application.Current.Resources["Eula"] = reader.ReadToEnd();
                }
            }
        }

        public static BitmapImage LogoFor(string appName)
        {
            string variant = AppSkin.Current.IsDark ? "dark" : "light";
            return new BitmapImage(
                new Uri(
                    "pack://application:,,,/Resources/" + appName + "/logo-" + variant + ".png",
                    UriKind.Absolute));
        }

        /// <summary>
        /// Smallest frame of the app's icon.ico whose width is at least <paramref name="size"/>;
        /// falls back to the largest available frame if none qualify.
        /// </summary>
        public static ImageSource AppIconFor(string appName, int size)
        {
            // Frames are sorted by ascending pixel width, so the first frame at least size wide is
            // the smallest that fits. With frames of 16, 32 and 48, a size of 24 gives 32 and a
            // size of 64 falls back to 48.
            var frames = new IconBitmapDecoder(
                                     new Uri(
                                         "pack://application:,,,/Resources/" + appName + "/icon.ico",
                                         UriKind.Absolute),
                                     BitmapCreateOptions.None,
                                     BitmapCacheOption.OnLoad)
                             .Frames.OrderBy(f => f.PixelWidth).ToList();

            return frames.FirstOrDefault(f => f.PixelWidth >= size) ?? frames.Last();
        }

        private static string ResolveVersion(string releasesFile)
        {
            try
            {
                // Delta packages are skipped, and the highest version among full releases wins. An
                // empty list gives null.
                return ReleaseEntry.ParseReleaseFile(File.ReadAllText(releasesFile))
                                   .Where(e => !e.IsDelta)
                                   .OrderByDescending(e => e.Version)
                                   .Select(e => e.Version.ToString())
                                   .FirstOrDefault();
            }
            catch
            {
                // Any read or parse failure leaves Version null instead of making Init fail.
                return null;
            }
        }

        private static string ResolveWebsiteUrl(string appName)
        {
            // Matching is case-sensitive. Algify is known but has no case here, so its WebsiteUrl
            // is null.
            switch (appName)
            {
                case "FTPie":
                    return "https://app1.example";
                case "SNOQ":
                    return "https://app2.example";
                case "RSSly":
                    return "https://app3.example";
                case "UpWatchr":
                    return "https://app4.example";
                case "TabChart":
                    return "https://app5.example";
                case "BackupKit":
                    return "https://app6.example";
                default:
                    return null;
            }
        }

        /// <summary>
        /// These are the names accepted from RELEASES, in the spelling used for resource folders.
        /// </summary>
        private static readonly string[] KnownApps =
        {
            "FTPie", "Algify", "RSSly", "SNOQ", "TabChart", "UpWatchr", "BackupKit"
        };

        /// <summary>
        /// Apps that ask for error reports on installation failure.
        /// </summary>
        private static readonly string[] ErrorReportApps =
        {
            "FTPie", "BackupKit", "RSSly", "TabChart"
        };
    }
}
