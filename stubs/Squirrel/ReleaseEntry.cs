// Stand-in for the Squirrel library's ReleaseEntry (the library is not served here): reads the
// entries of a RELEASES file, with only the members that Update.exe calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NuGet;

namespace Squirrel
{
    public class ReleaseEntry
    {
        // <package name>-<version>[-full|-delta].nupkg; the name ends before the first "-<digit>".
        static readonly Regex FileNamePattern = new Regex(
            @"^(?<name>.+?)-(?<version>\d+(\.\d+)*(-[0-9A-Za-z.]+?)??)(-(?<kind>full|delta))?\.nupkg$",
            RegexOptions.IgnoreCase);

        public string Filename { get; private set; }
        public string PackageName { get; private set; }
        public SemanticVersion Version { get; private set; }
        public bool IsDelta { get; private set; }

        /// <summary>
        /// One entry for each non-blank line "&lt;SHA1&gt; &lt;file name&gt; &lt;size&gt;".
        /// </summary>
        public static IEnumerable<ReleaseEntry> ParseReleaseFile(string releasesContent)
        {
            return releasesContent
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(l => !string.IsNullOrWhiteSpace(l))
                .Select(ParseEntry)
                .ToList();
        }

        static ReleaseEntry ParseEntry(string line)
        {
            var fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            var m = fields.Length == 3 ? FileNamePattern.Match(fields[1]) : Match.Empty;
            if (!m.Success)
                throw new FormatException("Invalid release entry: " + line);

            return new ReleaseEntry
            {
                Filename = fields[1],
                PackageName = m.Groups["name"].Value,
                Version = SemanticVersion.Parse(m.Groups["version"].Value),
                IsDelta = m.Groups["kind"].Value.Equals("delta", StringComparison.OrdinalIgnoreCase),
            };
        }
    }
}
