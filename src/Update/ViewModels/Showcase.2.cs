using System;
using System.Collections.Generic;
using System.Linq;

namespace Update.ViewModels
{
    /// <summary>产品家族展示：安装/升级界面的卡片文案键与产品链接。</summary>
    internal static class Showcase
    {
        public const int ServiceCount = 24;

        /// <summary>DalmeLio / BackupKit 文案里点名的服务个数。</summary>
        private const int ServicesNamedInWorksWith = 5;

        // 展示名
        private static readonly Dictionary<string, string> DisplayNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["DalmeLio"] = "DalmeLio",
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
            ["DalmeLio"] = "https://product-a.example",
            ["BackupKit"] = "https://product-b.example",
            ["SNOQ"] = "https://product-c.example",
            ["RSSly"] = "https://product-d.example",
            ["TabChart"] = "https://product-e.example",
            ["UpWatchr"] = "https://product-f.example",
        };

        // 家族顺序
        private static readonly string[] FamilyOrder = new[] { "DalmeLio", "BackupKit", "SNOQ", "RSSly", "TabChart", "UpWatchr" };

        /// <summary>展示名；未知产品原样返回。</summary>
        public static string DisplayNameOf(string appName) =>
            DisplayNames.TryGetValue(appName ?? "", out var name) ? name : appName;

        /// <summary>产品官网；未知产品返回 null。</summary>
        public static string SiteOf(string appName) =>
            Sites.TryGetValue(appName ?? "", out var site) ? site : null;

        /// <summary>官网落地页 + 溯源参数 <c>referrer/utm_source/utm_medium/utm_campaign</c>。</summary>
        public static string LinkFor(string site, string fromApp)
        {
            // An empty or null site yields no link at all, so products without a landing page get
            // no link rather than a bare tracking query.
            if (string.IsNullOrEmpty(site)) return null;
            // A null source app becomes "unknown", so "DalmeLio" gives the tag "dalmelio-installer"
            // and null gives "unknown-installer".
            var slug = (fromApp ?? "unknown").ToLowerInvariant() + "-installer";
            return site + "/?referrer=" + slug + "&utm_source=" + slug + "&utm_medium=installer&utm_campaign=installer";
        }

        /// <summary>只留域名；非法 URL 原样回退。</summary>
        public static string HostOf(string site)
        {
            // Relative or malformed strings and null throw here, and the input is returned
            // unchanged instead.
            try { return new Uri(site).Host; }
            catch { return site; }
        }

        /// <summary>
        /// 家族卡片：DalmeLio 与 BackupKit 各有功能介绍与家族列表；其余产品走推广口径。
        /// </summary>
        public static AppShowcase For(string appName)
        {
            // Matching is case-insensitive and null falls to the promo card, so any unrecognised
            // product shows the two promoted apps.
            switch ((appName ?? "").ToLowerInvariant())
            {
                case "dalmelio":
                    return new AppShowcase
                    {
                        TaglineKey = "Showcase.DalmeLio.Tagline",
                        WorksWithKey = "Showcase.DalmeLio.WorksWith",
                        NamedServices = ServicesNamedInWorksWith,
                        Features = new[]
                        {
                            new ShowcaseFeature("ShowcaseTransfersIcon", "Showcase.DalmeLio.F1.Title", "Showcase.DalmeLio.F1.Body"),
                            new ShowcaseFeature("ShowcaseScheduleIcon", "Showcase.DalmeLio.F2.Title", "Showcase.DalmeLio.F2.Body"),
                            new ShowcaseFeature("ShowcaseOpenIcon", "Showcase.DalmeLio.F3.Title", "Showcase.DalmeLio.F3.Body"),
                            new ShowcaseFeature("ShowcaseLockIcon", "Showcase.DalmeLio.F4.Title", "Showcase.DalmeLio.F4.Body"),
                        },
                        Family = FamilyExcept("DalmeLio"),
                    };
                // The BackupKit card credits the DalmeLio team and leaves DalmeLio out of its family
                // list, since the credit already names it.
                case "backupkit":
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
                        ByTeamKey = "Showcase.Family.ByDalmelioTeam",
                        ByTeamApp = "DalmeLio",
                        Family = FamilyExcept("DalmeLio", "BackupKit"),
                    };
                // Other products get only a tagline and promo entries, with no features,
                // works-with text or family list.
                default:
                    return new AppShowcase
                    {
                        TaglineKey = "Showcase.Promo.Tagline",
                        Promo = new[]
                        {
                            new ShowcaseApp("DalmeLio", "Showcase.Promo.DalmeLio.Tagline"),
                            new ShowcaseApp("BackupKit", "Showcase.Promo.BackupKit.Tagline"),
                        },
                    };
            }
        }

        /// <summary>
        /// Keeps FamilyOrder sequence; with "DalmeLio" excluded this yields BackupKit, SNOQ, RSSly,
        /// TabChart, UpWatchr.
        /// </summary>
        private static IReadOnlyList<ShowcaseApp> FamilyExcept(params string[] exclude) =>
            FamilyOrder.Where(a => !exclude.Contains(a, StringComparer.OrdinalIgnoreCase))
                       .Select(a => new ShowcaseApp(a, null)).ToList();
    }
}
