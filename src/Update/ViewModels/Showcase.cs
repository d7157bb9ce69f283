using System.Collections.Generic;

namespace Update.ViewModels
{
    /// <summary>
    /// Resource keys for one feature card. The icon key is looked up in the theme resources, and
    /// the title and body keys in the localised strings.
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
    /// A sibling or promo app, named by its internal app name. Display name and site are derived
    /// through Showcase each time they are read.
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

    /// <summary>
    /// Per-app showcase configuration. Collections default to empty arrays rather than null, so
    /// callers can enumerate them without null checks.
    /// </summary>
    class AppShowcase
    {
        public string TaglineKey { get; set; }
        public string WorksWithKey { get; set; }
        /// <summary>
        /// Number of services the WorksWith string names itself; the remainder out of 24 is passed
        /// as the format argument.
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
}
