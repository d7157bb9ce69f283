/*
 * Chooses one string table from InstallerStrings.All for the installer and serves lookups from it,
 * falling back to the en table and then to the key itself. Init picks a forced or OS-derived
 * language and sets the UI culture. L can also be called before Init, in which case it fixes the
 * en table. All state is static and set only once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Update.Localization
{
    /// <summary>
    /// 安装/升级器本地化。
    /// 选语言：OS UI 语言（zh: zh-Hant|zh -> 精确 -> 二字母 -> 单一区域变体）-> en（默认）。
    /// </summary>
    internal static class InstallerLoc
    {
        private const string DefaultLanguage = "en";

        /// <summary>当前语言代码。</summary>
        public static string Language { get; private set; } = DefaultLanguage;

        private static Dictionary<string, string> _current;
        private static Dictionary<string, string> _fallback;  // en 表 —— 当前语言缺键时回退
        private static bool _initialized;

        /// <param name="forcedLanguage">
        /// 非空且受支持时优先于系统语言。
        /// </param>
        public static void Init(string forcedLanguage = null)
        {
            // Once the flag is set, later calls do nothing. If L ran first, a later Init keeps en
            // even when a forced language is given.
            if (_initialized) return;
            ResolveFallback();
            // A forced language counts only if it is an exact key in InstallerStrings.All;
            // otherwise the OS language is detected.
            var resolved = !string.IsNullOrEmpty(forcedLanguage) && InstallerStrings.All.ContainsKey(forcedLanguage)
                ? forcedLanguage
                : DetectOsLanguage();
            Language = resolved ?? DefaultLanguage;
            // When Language is en, _current and _fallback are the same table.
            _current = InstallerStrings.All.TryGetValue(Language, out var table) ? table : _fallback;
            _initialized = true;
            try
            {
                // The culture is applied after _initialized is set, so an unknown culture name
                // still leaves the chosen string table in use.
                var ci = CultureInfo.GetCultureInfo(Language);
                Thread.CurrentThread.CurrentUICulture = ci;
                CultureInfo.DefaultThreadCurrentUICulture = ci;
            }
            catch { /* 不支持的区域标识 —— 保持进程区域 */ }
        }

        /// <summary>查字符串；当前语言 -> en 表 -> <paramref name="key"/> 本身。</summary>
        public static string L(string key)
        {
            EnsureInitialized();
            // An empty string in the current table counts as missing and falls through to en. An
            // empty en entry, however, is returned as is.
            if (_current != null && _current.TryGetValue(key, out var s) && !string.IsNullOrEmpty(s)) return s;
            return _fallback != null && _fallback.TryGetValue(key, out var f) ? f : key;
        }

        /// <summary>含格式占位的查询（{0}{1}）；格式失败退回未格式化串。</summary>
        public static string L(string key, params object[] args)
        {
            var template = L(key);
            // With no arguments the template is returned unformatted, so any braces stay literal.
            if (args == null || args.Length == 0) return template;
            // For example, "{0} of {1}" with one argument throws FormatException, and the raw
            // template is returned.
            try { return string.Format(template, args); }
            catch (FormatException) { return template; }
        }

        private static void ResolveFallback()
        {
            // A missing en table becomes an empty dictionary, so lookups then return the key
            // itself.
            _fallback = InstallerStrings.All.TryGetValue(DefaultLanguage, out var en) ? en : new Dictionary<string, string>();
        }

        private static void EnsureInitialized()
        {
            if (_initialized) return;
            ResolveFallback();
            _current = _fallback;
            _initialized = true;
        }

        /// <summary>OS UI 语言 -> 受支持代码；英语或无法匹配时返回 null（默认 en）。</summary>
        private static string DetectOsLanguage()
        {
            var os = CultureInfo.CurrentUICulture;
            if (os == null || string.IsNullOrEmpty(os.Name)) return null;

            var two = os.TwoLetterISOLanguageName;
            // English OS cultures return null so that Init falls back to en.
            if (string.Equals(two, DefaultLanguage, StringComparison.OrdinalIgnoreCase)) return null;

            var locales = InstallerStrings.All.Keys;
            if (string.Equals(two, "zh", StringComparison.OrdinalIgnoreCase))
            {
                var name = os.Name.ToLowerInvariant();
                // For example, zh-TW or zh-Hant-HK prefer zh-Hant, while zh-CN prefers zh. If
                // zh-Hant is absent, zh is used.
                var wantsHant = name.Contains("hant") || name.EndsWith("-tw") || name.EndsWith("-hk") || name.EndsWith("-mo");
                var preferred = wantsHant ? "zh-Hant" : "zh";
                if (System.Linq.Enumerable.Contains(locales, preferred)) return preferred;
                return System.Linq.Enumerable.Contains(locales, "zh") ? "zh" : null;
            }

            var exact = System.Linq.Enumerable.FirstOrDefault(locales, c => string.Equals(c, os.Name, StringComparison.OrdinalIgnoreCase));
            if (exact != null) return exact;         // en-US、zh-Hant 等精确标识
            var byTwo = System.Linq.Enumerable.FirstOrDefault(locales, c => string.Equals(c, two, StringComparison.OrdinalIgnoreCase));
            if (byTwo != null) return byTwo;         // ja、fr、de ...

            // 单一区域变体（如只有 pt-BR）：同二字母且仅一个候选才归属；多候选保持歧义 -> 回退 en。
            var regional = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(locales, c => c.StartsWith(two + "-", StringComparison.OrdinalIgnoreCase)));
            // For example, an OS culture of pt-PT with only pt-BR present gets pt-BR. With pt-BR
            // and pt-AO present, it gets null and falls back to en.
            return regional.Count == 1 ? regional[0] : null;
        }
    }
}
