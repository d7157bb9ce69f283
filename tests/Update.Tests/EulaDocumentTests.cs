/*
 * Pins how EulaDocument.Parse splits licence text into typed blocks. Each case compares the parsed
 * result with an expected sequence of kinds and texts.
 */
using System.Linq;
using Update.ViewModels;
using Xunit;

namespace Update.Tests
{
    public class EulaDocumentTests
    {
        /// <summary>
        /// Flattens the blocks into "Kind:Text|Kind:Text…", so that a whole parse compares as a
        /// single string.
        /// </summary>
        static string Blocks(string text) =>
            string.Join("|", EulaDocument.Parse(text).Select(b => b.Kind + ":" + b.Text));

        [Fact]
        public void ParsesEachBlockKind()
        {
            string text = "END USER EULA\r\nLast updated: 1 May 2026\r\n\r\n**Your licence**\r\n"
                          + "You may install the app.\r\n- on your own PC\r\n\r\nPrivacy Matters\r\n\r\n1. FEES\r\n";

            // The all-caps first line becomes a recased Title, and the line right after it becomes
            // Meta. A **bold** line and the lines "PRIVACY MATTERS" and "1. FEES" come out as
            // upper-case Headings, and "- " starts a Bullet.
            Assert.Equal("Title:End User EULA|Meta:Last updated: 1 May 2026|Heading:YOUR LICENCE|"
                         + "Paragraph:You may install the app.|Bullet:on your own PC|Heading:PRIVACY MATTERS|Heading:1. FEES",
                         Blocks(text));
        }

        [Fact]
        public void EmptyTextHasNoBlocks()
        {
            Assert.Empty(EulaDocument.Parse(null));
            Assert.Empty(EulaDocument.Parse(" \n "));
        }

        [Fact]
        public void TitleKeepsMixedCaseAndMetaOnlyFollowsIt()
        {
            // Meta is recognised only directly after the title, so "Last updated" on a later line
            // stays a Paragraph.
            Assert.Equal("Title:Terms of Use|Paragraph:Intro text here.|Paragraph:Last updated today",
                         Blocks("Terms of Use\nIntro text here.\nLast updated today"));
        }

        [Fact]
        public void BulletsComeBeforeHeadingsAndNeedAMarkerAndSpace()
        {
            // "- TERMS" is all caps yet still a Bullet, so the bullet test wins over the heading
            // test. "•" also starts a bullet, while "-x" lacks the space and stays text.
            Assert.Equal("Title:T|Bullet:TERMS|Bullet:point|Paragraph:-x",
                         Blocks("T\n- TERMS\n\u2022 point\n-x"));
        }

        [Fact]
        public void ProseStaysParagraph()
        {
            string longCaps = new string('A', 71);
            // None of these blocks may be taken as a title or heading: an 81-character line,
            // sentence-ending text, a colon line, "OK", 71 capitals, an eight-word line and a
            // Title Case line.
            string text = new string('x', 81) + "\n\nShort but ends.\n\nSee: this\n\nOK\n" + longCaps
                          + "\n\nOne two three four five six seven eight\nTitle Case Line\nnext";

            Assert.Equal(new[] { "Paragraph" }, EulaDocument.Parse(text).Select(b => b.Kind.ToString()).Distinct());
        }
    }
}
