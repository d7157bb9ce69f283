/*
 * Saves the installer's error-report choice as a small JSON object in the install folder, together
 * with a UTC timestamp and the app version. Any failure is logged as a warning and never reaches
 * the caller.
 */
using Squirrel.SimpleSplat;
using System.Globalization;
using System.IO;
using System.Text;

namespace Update.ViewModels
{
    // The install dialog's optional "Share crash and error reports" checkbox. The choice
    // is stored beside the installed app together with a timestamp and the version.
    class InstallChoices : IEnableLogger
    {
        public const string FileName = "install-choices.json";

        public void Write(string installFolder, bool errorReports, string version)
        {
            try
            {
                string path = Path.Combine(installFolder, FileName);
                // The invariant culture keeps the digits and separators the same whatever the
                // user's locale is.
                string stamp = System.DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                string json = "{\"errorReports\": " + (errorReports ? "true" : "false")
                              + ", \"at\": \"" + stamp + "\", \"version\": \"" + JsonText(version) + "\"}";
                // UTF8Encoding(false) writes no byte-order mark, so the file starts with the
                // opening brace.
                File.WriteAllText(path, json, new UTF8Encoding(false));
                this.Log().Info("Wrote {0}: errorReports={1}", path, errorReports);
            }
            catch (System.Exception ex)
            {
                this.Log().WarnException("Could not write install-choices.json into " + installFolder, ex);
            }
        }

        /// <summary>
        /// Escapes only backslashes and double quotes, and turns null into an empty string.
        /// Backslashes are doubled first, so the backslashes added for quotes are not doubled
        /// again.
        /// </summary>
        static string JsonText(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
