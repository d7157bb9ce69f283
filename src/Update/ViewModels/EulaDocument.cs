using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Update.ViewModels
{
    // Turns the plain-text EULA into typed blocks the installer can lay out, rather
    // than running prose in a textbox. It copes with two document shapes: terms with a
    // title line and paragraphs with headings set in ALL CAPS, and markdown-style text
    // ("**bold**" headings, "- bullet" lists). The document structure is derived from
    // the text rather than persisted.
    internal static class EulaDocument
    {
        /// <summary>
        /// Upper bound for the first non-empty line to count as the title; a longer opening line
        /// falls through to the other checks instead.
        /// </summary>
        const int MaxTitleLength = 80;
        const int MaxCapsHeadingLength = 70;
        const int MaxTitleCaseHeadingLength = 50;
        const int MaxTitleCaseHeadingWords = 7;

        public static IReadOnlyList<EulaBlock> Parse(string text)
        {
            var blocks = new List<EulaBlock>();
            if (string.IsNullOrWhiteSpace(text))
                return blocks;

            // Normalises CRLF and lone CR to LF before splitting, so line-neighbour checks behave
            // alike for Windows, old Mac and Unix text. Lines are trimmed, so a whitespace-only
            // line counts as blank.
            var lines = text
                .Replace("\r\n", "\n")
                .Replace('\r', '\n')
                .Split('\n')
                .Select(l => l.Trim())
                .ToList();

            for (int i = 0; i < lines.Count; i++)
            {
                string raw = lines[i];
                if (raw.Length == 0)
                    continue;

                // Checked before stripping markdown, because StripMarkdown removes the asterisks.
                // The length above 4 keeps "****" or "**x" from counting as a bold heading.
                bool wasBold = raw.Length > 4 && raw.StartsWith("**", StringComparison.Ordinal)
                               && raw.EndsWith("**", StringComparison.Ordinal);
                string line = StripMarkdown(raw);
                if (line.Length == 0)
                    continue;

                // The first surviving line of up to 80 characters always becomes the title,
                // whatever its shape.
                if (blocks.Count == 0 && line.Length <= MaxTitleLength)
                {
                    blocks.Add(new EulaBlock { Kind = EulaBlockKind.Title, Text = TidyTitle(line) });
                    continue;
                }

                // A "Last updated" line is kept as metadata only when it directly follows the
                // title block; later on it is treated as ordinary text.
                if (blocks.Count == 1 && blocks[0].Kind == EulaBlockKind.Title
                    && line.StartsWith("Last updated", StringComparison.OrdinalIgnoreCase))
                {
                    blocks.Add(new EulaBlock { Kind = EulaBlockKind.Meta, Text = line });
                    continue;
                }

                // Bullets are tested before headings, so "- TERMS" stays a bullet even though it
                // is all caps.
                if (IsBullet(line))
                {
                    blocks.Add(new EulaBlock { Kind = EulaBlockKind.Bullet, Text = line.Substring(1).Trim() });
                    continue;
                }

                // Blank-neighbour tests use the raw trimmed lines, not blocks, so a line stripped
                // to nothing by StripMarkdown does not count as blank here.
                bool prevBlank = i == 0 || lines[i - 1].Length == 0;
                bool nextBlank = i == lines.Count - 1 || lines[i + 1].Length == 0;

                if (wasBold || IsCapitalised(line) || (prevBlank && nextBlank && IsTitleCaseHeading(line)))
                {
                    // A **bold** line, a short ALL CAPS line or a stand-alone short line
                    // becomes a heading, shown upper-cased.
                    blocks.Add(new EulaBlock { Kind = EulaBlockKind.Heading, Text = line.ToUpper(CultureInfo.InvariantCulture) });
                }
                else
                {
                    blocks.Add(new EulaBlock { Kind = EulaBlockKind.Paragraph, Text = line });
                }
            }

            return blocks;
        }

        static string StripMarkdown(string line)
        {
            return line.Replace("**", "").Replace("__", "").Trim();
        }

        static bool IsBullet(string line)
        {
            // Needs a marker plus whitespace plus at least one more character. "-x" or "**bold**"
            // are therefore not bullets, and a lone "- " is rejected.
            return line.Length > 2 && (line[0] == '-' || line[0] == '*' || line[0] == '\u2022') && char.IsWhiteSpace(line[1]);
        }

        static bool IsCapitalised(string line)
        {
            // Long all-caps lines stay paragraphs, so shouted clauses over 70 characters don't
            // turn into headings.
            if (line.Length > MaxCapsHeadingLength)
                return false;

            var letters = line.Where(char.IsLetter).ToList();
            // Needs at least three letters, so "1.", "A)" or "OK" stay prose. Non-letters are
            // ignored, so "SECTION 2: FEES" qualifies.
            return letters.Count >= 3 && letters.All(c => !char.IsLower(c));
        }

        // A paragraph standing on its own, short and letter-led, is a title the document
        // never wrote as markdown. Conservative on purpose: a line too long to be a title,
        // one that ends like a sentence, or one holding a colon, an address or a link
        // stays prose.
    
        static bool IsTitleCaseHeading(string line)
        {
            // Callers never pass an empty line, so line[0] is in range. A line led by punctuation
            // or a quote is not a heading.
            if (line.Length > MaxTitleCaseHeadingLength || !char.IsLetterOrDigit(line[0]))
                return false;

            char last = line[line.Length - 1];
            if (".:;,!?".IndexOf(last) >= 0)
                return false;

            if (line.IndexOf(':') >= 0 || line.IndexOf('@') >= 0
                || line.IndexOf("http", StringComparison.OrdinalIgnoreCase) >= 0)
                return false;

            // Counts space-separated words only; "Data  Protection" is 2 words because empty
            // entries are dropped.
            return line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length <= MaxTitleCaseHeadingWords;
        }

        static string TidyTitle(string line)
        {
            // Mixed-case titles are kept as written; only an all-caps or caseless title is
            // recased.
            if (line.Any(char.IsLower))
                return line;

            // ToTitleCase leaves all-caps words alone, hence the lowercasing first. "END USER
            // EULA" becomes "End User Eula", then the regex restores "EULA".
            string title = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(line.ToLowerInvariant());
            return Regex.Replace(title, @"\bEula\b", "EULA");
        }
    }
}
