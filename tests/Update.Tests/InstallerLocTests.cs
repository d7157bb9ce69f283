/*
 * Tests how InstallerLoc picks a language from the UI culture or a forced choice, and how string
 * lookup falls back. Init keeps its choice for the whole process, so most cases run in a throwaway
 * AppDomain. There, an optional setup delegate can first edit InstallerStrings.All.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Update.Localization;
using Xunit;

namespace Update.Tests
{
    public class InstallerLocTests
    {
        // InstallerLoc initialises once per process, so each case runs in an AppDomain of its own:
        // the optional setup, then Init(forced) under the given UI culture. Returns the chosen
        // language followed by L of each key.
        static string[] InitInDomain(string uiCulture, string forced, CrossAppDomainDelegate setup, params string[] keys)
        {
            // Passing the current setup information lets the new domain load the same test and app
            // assemblies.
            var domain = AppDomain.CreateDomain(uiCulture, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack delegates take no arguments, so the culture, the forced language and
                // the keys travel through the domain's data slots.
                domain.SetData("args", new[] { uiCulture, forced }.Concat(keys).ToArray());
                if (setup != null)
                    domain.DoCallBack(setup);
                domain.DoCallBack(RunInit);
                return (string[])domain.GetData("result");
            }
            finally
            {
                // Unloading discards the domain's initialised InstallerLoc, so the next case
                // starts fresh.
                AppDomain.Unload(domain);
            }
        }

        static void RunInit()
        {
            var args = (string[])AppDomain.CurrentDomain.GetData("args");
            var saved = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(args[0]);
            try
            {
                InstallerLoc.Init(args[1]);
                var result = new[] { InstallerLoc.Language }.Concat(args.Skip(2).Select(k => InstallerLoc.L(k)));
                AppDomain.CurrentDomain.SetData("result", result.ToArray());
            }
            finally
            {
                // The thread's culture is restored even if Init throws, because the same thread
                // goes back to the test runner.
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        static string LanguageFor(string uiCulture, string forced = null) => InitInDomain(uiCulture, forced, null)[0];

        [Fact]
        public void InitFollowsTheSystemLanguage()
        {
            Assert.Equal(new[] { "de", "Installieren" }, InitInDomain("de-DE", null, null, "Installer.Install"));
        }

        [Fact]
        public void ChineseSystemsChooseTraditionalOrSimplified()
        {
            // Chinese is split by region: Taiwan and Hong Kong map to zh-Hant, and mainland China
            // maps to zh.
            Assert.Equal("zh-Hant", LanguageFor("zh-TW"));
            Assert.Equal("zh-Hant", LanguageFor("zh-HK"));
            Assert.Equal("zh", LanguageFor("zh-CN"));
        }

        [Fact]
        public void RegionalTablesMatchExactlyOrAlone()
        {
            Assert.Equal("pt-BR", LanguageFor("pt-BR"));
            // No pt-PT table exists, so the neutral pt table is chosen rather than pt-BR.
            Assert.Equal("pt", LanguageFor("pt-PT"));
            // English always gets the default table, and an unmatched language falls back to it.
            Assert.Equal("en", LanguageFor("en-GB"));
            Assert.Equal("en", LanguageFor("ka-GE"));
            // With only a regional table for a language, any region of it takes that table.
            Assert.Equal(new[] { "ms-BN" }, InitInDomain("ms-MY", null,
                () => InstallerStrings.All["ms-BN"] = InstallerStrings.All["id"]));
        }

        [Fact]
        public void ForcedLanguageWinsWhenSupported()
        {
            Assert.Equal("ja", LanguageFor("fr-FR", "ja"));
            // "xx" has no table, so the forced choice is ignored and the system's fr is used.
            Assert.Equal("fr", LanguageFor("fr-FR", "xx"));
        }

        [Fact]
        public void MissingStringsFallBackToEnglishThenToTheKey()
        {
            // Blanking the German text must fall back to the English "Install". A key found in no
            // table is returned as-is.
            var result = InitInDomain("de-DE", null, () => InstallerStrings.All["de"]["Installer.Install"] = "",
                "Installer.Install", "No.Such.Key");

            Assert.Equal(new[] { "de", "Install", "No.Such.Key" }, result);
        }

        [Fact]
        public void FormatFailureGivesTheTemplate()
        {
            // This runs in the test's own domain without Init. "{0} of {1}" is not a key, so it
            // serves as its own template, and with one argument for two placeholders formatting
            // fails and the template comes back unchanged.
            Assert.Equal("Version 1.2", InstallerLoc.L("Installer.Version", "1.2"));
            Assert.Equal("{0} of {1}", InstallerLoc.L("{0} of {1}", "one"));
        }
    }
}
