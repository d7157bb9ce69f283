/*
 * Supplies the per-app content of the installer dialog. For matches the installing app's name
 * without regard to case and returns a new AppShowcase of resource keys, feature cards and lists
 * of other apps. The helpers turn app names into display names, site roots, referral links and
 * bare host names. Two app names get a full card with features and a family list. Every other
 * name, null included, gets the promo card. The view model resolves the keys into localised text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Update.ViewModels
{
    /// <summary>
    /// Holds keys only. IconKey names a theme resource, and the title and body keys are
    /// localisation keys.
    /// </summary>
    class ShowcaseFeature
    {
        public ShowcaseFeature(string iconKey, string titleKey, string bodyKey)
        {
            IconKey = iconKey;
            TitleKey = titleKey;
            BodyKey = bodyKey;
        }

        public string IconKey { get; }
        public string TitleKey { get; }
        public string BodyKey { get; }
    }

    /// <summary>
    /// DisplayName and Site are recomputed on each read from Showcase's tables. Site is null for an
    /// app that has no entry there.
    /// </summary>
    class ShowcaseApp
    {
        public ShowcaseApp(string appName, string taglineKey = null)
        {
            AppName = appName;
            TaglineKey = taglineKey;
        }

        public string AppName { get; }
        public string DisplayName => Showcase.DisplayNameOf(AppName);
        public string Site => Showcase.SiteOf(AppName);
        public string TaglineKey { get; }
    }

    class AppShowcase
    {
        public string TaglineKey { get; set; }
        public string WorksWithKey { get; set; }
        /// <summary>
        /// Subtracted from Showcase.ServiceCount to fill the works-with text.
        /// </summary>
        public int NamedServices { get; set; }
        public string ByTeamKey { get; set; }
        public string ByTeamApp { get; set; }
        public IReadOnlyList<ShowcaseFeature> Features { get; set; } = new ShowcaseFeature[0];
        public IReadOnlyList<ShowcaseApp> Family { get; set; } = new ShowcaseApp[0];
        public IReadOnlyList<ShowcaseApp> Promo { get; set; } = new ShowcaseApp[0];

        public bool HasFeatures => Features.Count > 0;
        public bool HasPromo => Promo.Count > 0;
    }

    /// <summary>产品家族展示：安装/升级界面的卡片文案键与产品链接。</summary>
    internal static class Showcase
    {
        /// <summary>
        /// The view model formats ServiceCount minus a card's NamedServices into the works-with
        /// text.
        /// </summary>
        public const int ServiceCount = 24;

        /// <summary>FTPie / BackupKit 文案里点名的服务个数。</summary>
        private const int ServicesNamedInWorksWith = 5;

        // 展示名
        private static readonly Dictionary<string, string> DisplayNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["FTPie"] = "FTPie",
            ["BackupKit"] = "BackupKit",
            ["SNOQ"] = "Snoq",
            ["RSSly"] = "RSSly",
            ["TabChart"] = "TabChart",
            ["UpWatchr"] = "UpWatchr",
            ["Algify"] = "Algify",
        };

        // 产品官网
        private static readonly Dictionary<string, string> Sites = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["FTPie"] = "https://product-a.example",
            ["BackupKit"] = "https://product-b.example",
            ["SNOQ"] = "https://product-c.example",
            ["RSSly"] = "https://product-d.example",
            ["TabChart"] = "https://product-e.example",
            ["UpWatchr"] = "https://product-f.example",
        };

        // 家族顺序
        private static readonly string[] FamilyOrder = new[] { "FTPie", "BackupKit", "SNOQ", "RSSly", "TabChart", "UpWatchr" };

        /// <summary>展示名；未知产品原样返回。</summary>
        public static string DisplayNameOf(string appName) =>
            DisplayNames.TryGetValue(appName ?? "", out var name) ? name : appName;

        /// <summary>产品官网；未知产品返回 null。</summary>
        public static string SiteOf(string appName) =>
            Sites.TryGetValue(appName ?? "", out var site) ? site : null;

        /// <summary>官网落地页 + 溯源参数 <c>referrer/utm_source/utm_medium/utm_campaign</c>。</summary>
        public static string LinkFor(string site, string fromApp)
        {
            // A null or empty site gives a null link. The row then has no URL, and OpenLink
            // ignores it.
            if (string.IsNullOrEmpty(site)) return null;
            // A null source app becomes "unknown", so "FTPie" gives the tag "ftpie-installer"
            // and null gives "unknown-installer".
            var slug = (fromApp ?? "unknown").ToLowerInvariant() + "-installer";
            // A trailing slash on site would give a double slash, because "/?" is appended to it
            // as it stands. The result has the form site +
            // "/?referrer=x-installer&utm_source=x-installer&utm_medium=installer&utm_campaign=installer".
            return site + "/?referrer=" + slug + "&utm_source=" + slug + "&utm_medium=installer&utm_campaign=installer";
        }

        /// <summary>只留域名；非法 URL 原样回退。</summary>
        public static string HostOf(string site)
        {
            // The Uri constructor throws on null or relative text, and the input is then returned
            // as it stands.
            try { return new Uri(site).Host; }
            catch { return site; }
        }

        /// <summary>
        /// 家族卡片：FTPie 与 BackupKit 各有功能介绍与家族列表；其余产品走推广口径。
        /// </summary>
        public static AppShowcase For(string appName)
        {
            // Null becomes an empty string, which falls to the default promo card.
            switch ((appName ?? "").ToLowerInvariant())
            {
                case "ftpie":
                    // The first full card leaves only itself out of the family list, so it shows
                    // the other five apps in FamilyOrder.
                    return new AppShowcase
                    {
                        TaglineKey = "Showcase.FTPie.Tagline",
                        WorksWithKey = "Showcase.FTPie.WorksWith",
                        NamedServices = ServicesNamedInWorksWith,
                        Features = new[]
                        {
                            new ShowcaseFeature("ShowcaseTransfersIcon", "Showcase.FTPie.F1.Title", "Showcase.FTPie.F1.Body"),
                            new ShowcaseFeature("ShowcaseScheduleIcon", "Showcase.FTPie.F2.Title", "Showcase.FTPie.F2.Body"),
                            new ShowcaseFeature("ShowcaseOpenIcon", "Showcase.FTPie.F3.Title", "Showcase.FTPie.F3.Body"),
                            new ShowcaseFeature("ShowcaseLockIcon", "Showcase.FTPie.F4.Title", "Showcase.FTPie.F4.Body"),
                        },
                        Family = FamilyExcept("FTPie"),
                    };
                // The BackupKit card credits the FTPie team and leaves FTPie out of its family
                // list, since the credit already names it.
                case "backupkit":
                    // Uses the same NamedServices as the first card, so both works-with texts get
                    // the same number.
                    return new AppShowcase
                    {
                        TaglineKey = "Showcase.BackupKit.Tagline",
                        WorksWithKey = "Showcase.BackupKit.WorksWith",
                        NamedServices = ServicesNamedInWorksWith,
                        Features = new[]
                        {
                            new ShowcaseFeature("ShowcaseScheduleIcon", "Showcase.BackupKit.F1.Title", "Showcase.BackupKit.F1.Body"),
                            new ShowcaseFeature("ShowcaseLockIcon", "Showcase.BackupKit.F2.Title", "Showcase.BackupKit.F2.Body"),
                            new ShowcaseFeature("ShowcaseRestoreIcon", "Showcase.BackupKit.F3.Title", "Showcase.BackupKit.F3.Body"),
                            new ShowcaseFeature("ShowcaseBellIcon", "Showcase.BackupKit.F4.Title", "Showcase.BackupKit.F4.Body"),
                        },
                        ByTeamKey = "Showcase.Family.ByFtpieTeam",
                        ByTeamApp = "FTPie",
                        Family = FamilyExcept("FTPie", "BackupKit"),
                    };
                default:
                    // Any other app, including one listed in FamilyOrder, gets no works-with line,
                    // features, family list or by-team line. It gets only the shared tagline and
                    // the two full-card apps as promo rows.
                    return new AppShowcase
                    {
                        TaglineKey = "Showcase.Promo.Tagline",
                        Promo = new[]
                        {
                            new ShowcaseApp("FTPie", "Showcase.Promo.FTPie.Tagline"),
                            new ShowcaseApp("BackupKit", "Showcase.Promo.BackupKit.Tagline"),
                        },
                    };
            }
        }

        /// <summary>
        /// Keeps FamilyOrder sequence; with "FTPie" excluded this yields BackupKit, SNOQ, RSSly,
        /// TabChart, UpWatchr.
        /// </summary>
        private static IReadOnlyList<ShowcaseApp> FamilyExcept(params string[] exclude) =>
            FamilyOrder.Where(a => !exclude.Contains(a, StringComparer.OrdinalIgnoreCase))
                       .Select(a => new ShowcaseApp(a, null)).ToList();
    }
}
