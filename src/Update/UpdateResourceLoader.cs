/*
 * Loads one embedded .resources set from an assembly and looks up each string first under a
 * culture-suffixed key, then under the bare key. The suffix is the two-letter language code,
 * except for Chinese, which is folded into zh-CN or zh-TW by region.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Update
{
    internal class UpdateResourceLoader
    {
        private readonly Assembly assembly;
        private readonly string baseName;
        /// <summary>
        /// Stays null when the manifest resource is absent, and GetString then returns empty for
        /// every key.
        /// </summary>
        private ResourceSet resourceSet;

        public UpdateResourceLoader(Assembly assembly, string baseName)
        {
            this.assembly = assembly;
            this.baseName = baseName;
            // For example, base name "Update.Properties.Resources" opens the manifest resource
            // "Update.Properties.Resources.resources".
            string resName = baseName + ".resources";
            System.IO.Stream stream = assembly.GetManifestResourceStream(resName);
            if (stream != null)
            {
                resourceSet = new ResourceSet(stream);
            }
        }

        public string GetCultureStringPrefix(CultureInfo culture = null)
        {
            // A null culture falls back to the current thread culture.
            CultureInfo activeCulture = culture;
            if (activeCulture == null)
            {
                activeCulture = CultureInfo.CurrentCulture;
            }
            string lang = activeCulture.TwoLetterISOLanguageName;
            if (lang == "zh")
            {
                // The region is the second dash-separated part of the name: "zh-SG" gives "zh-CN"
                // and "zh-HK" gives "zh-TW". A name like "zh-Hans-CN" yields "Hans", which takes
                // the default branch.
                string[] parts = activeCulture.Name.Split('-');
                if (parts.Length > 1)
                {
                    switch (parts[1])
                    {
                        case "CN":
                        case "SG":
                        case "MY":
                            return "zh-CN";
                        case "TW":
                        case "HK":
                        case "MO":
                            return "zh-TW";
                        default:
                            return "zh-TW";
                    }
                }
                return "zh-TW";
            }
            // Other cultures use only the language, so "ja-JP" and "ja" both give "ja".
            return lang;
        }

        public string GetString(string name, CultureInfo culture = null)
        {
            if (resourceSet == null)
            {
                return string.Empty;
            }
            string prefix = GetCultureStringPrefix(culture);
            // For example, "Install" under ja-JP tries "Install-ja", then "Install", and finally
            // returns empty.
            string localizedName = name + "-" + prefix;
            string value = resourceSet.GetString(localizedName);
            if (value != null)
            {
                return value;
            }
            value = resourceSet.GetString(name);
            if (value != null)
            {
                return value;
            }
            return string.Empty;
        }
    }
}
