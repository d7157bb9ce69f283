/*
 * Checks that the compiled WPF resources hold the icon, both logos and a parsable EULA for every
 * app in AppResources' private KnownApps list.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using Squirrel.Update;
using Update.ViewModels;
using Xunit;

namespace Update.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void EveryKnownAppHasItsIconLogosAndEula()
        {
            // KnownApps is private and static, so it is read through reflection.
            var knownApps = (string[])typeof(AppResources).GetField("KnownApps", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Update.g.resources is the assembly's compiled WPF resource stream. Its keys are
            // lower-case resource paths, which is why each app name is lower-cased below.
            var resources = new ResourceReader(typeof(Program).Assembly.GetManifestResourceStream("Update.g.resources"))
                .Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);

            foreach (string app in knownApps)
            {
                string folder = "resources/" + app.ToLowerInvariant() + "/";
                Assert.Contains(folder + "icon.ico", resources.Keys);
                Assert.Contains(folder + "logo-light.png", resources.Keys);
                Assert.Contains(folder + "logo-dark.png", resources.Keys);
                string eula = new System.IO.StreamReader((System.IO.Stream)resources[folder + "eula.txt"]).ReadToEnd();
                var kinds = EulaDocument.Parse(eula).Select(b => b.Kind).ToList();
                // Every EULA must start with a Title followed by a Meta line, and must contain at
                // least one Heading.
                Assert.Equal(new[] { EulaBlockKind.Title, EulaBlockKind.Meta }, kinds.Take(2).ToArray());
                Assert.Contains(EulaBlockKind.Heading, kinds);
            }
        }
    }
}
