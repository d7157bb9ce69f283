/*
 * Checks Showcase's per-app settings against the English string table, and the helpers that build
 * product links and show host names.
 */
using System.Linq;
using Update.Localization;
using Update.ViewModels;
using Xunit;

namespace Update.Tests
{
    public class ShowcaseTests
    {
        [Theory]
        [InlineData("FTPie")]
        [InlineData("BackupKit")]
        [InlineData("RSSly")]
        public void EveryShowcaseKeyIsInTheEnglishTable(string app)
        {
            var cfg = Showcase.For(app);
            // Optional keys can be null, so they are dropped before the lookup.
            var keys = new[] { cfg.TaglineKey, cfg.WorksWithKey, cfg.ByTeamKey }
                .Concat(cfg.Features.SelectMany(f => new[] { f.TitleKey, f.BodyKey }))
                .Concat(cfg.Promo.Select(p => p.TaglineKey))
                .Where(k => k != null)
                .ToList();

            Assert.NotEmpty(keys);
            // Only the English table is checked; other languages fall back to it for any key they
            // lack.
            Assert.All(keys, k => Assert.True(InstallerStrings.All["en"].ContainsKey(k), k));
            // Every family and promo entry must have a site, or LinkFor would have nothing to link
            // to.
            Assert.All(cfg.Family.Concat(cfg.Promo), a => Assert.NotNull(a.Site));
        }

        [Fact]
        public void LinksCarryTheSourceAppAndFallBack()
        {
            // The link is built from the target's site plus referrer and tracking parameters, all
            // named after the source app in lower case with "-installer" appended.
            Assert.Equal("https://product-a.example/?referrer=backupkit-installer&utm_source=backupkit-installer&utm_medium=installer&utm_campaign=installer",
                         Showcase.LinkFor(Showcase.SiteOf("FTPie"), "BackupKit"));
            // A null source app becomes "unknown".
            Assert.StartsWith("https://x.example/?referrer=unknown-installer&", Showcase.LinkFor("https://x.example", null));
            // An app with no site gives no link at all.
            Assert.Null(Showcase.LinkFor(Showcase.SiteOf("Algify"), "FTPie"));
        }

        [Fact]
        public void HostOfKeepsTheDomainOrTheInput()
        {
            // HostOf keeps only the domain of a URL, returns input that is not a URL unchanged,
            // and maps null to null.
            Assert.Equal("product-b.example", Showcase.HostOf("https://product-b.example"));
            Assert.Equal("not a url", Showcase.HostOf("not a url"));
            Assert.Null(Showcase.HostOf(null));
        }
    }
}
