using System;
using System.Windows.Markup;

namespace Update.Localization
{
    /// <summary>
    /// {loc:Loc Key} in XAML: the string table's text for Key in the installer's language.
    /// </summary>
    internal class LocExtension : MarkupExtension
    {
        public LocExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return InstallerLoc.L(Key);
        }
    }
}
