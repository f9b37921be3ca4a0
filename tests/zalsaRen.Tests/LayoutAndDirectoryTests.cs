/*
 * Runs the paper-layout and table-of-contents checkers over Thesis documents, first untouched and
 * then with one line or the section properties altered, and compares what Check.Findings returns
 * with exact strings. Each test builds a Thesis, edits named lines through its indexer and string
 * Replace, and passes it with a fresh checker. The expected strings hold messages, an @ and the
 * text of the paragraph the finding points at. Nothing follows the @ when a finding concerns the
 * whole document.
 */
using Xunit;
using zalsaRen.Checkers.DirectoryChecker;
using LayoutChecker = zalsaRen.Checkers.PaperLayoutAndParagraphAlignment.PaperLayoutAndParagraphAlignmentChecker;

namespace zalsaRen.Tests
{
    public class LayoutAndDirectoryTests
    {
        [Fact]
        public void LayoutAndDirectoryCheckersReportNothingOnAThesisThatFollowsTheTemplate()
        {
            // An untouched Thesis is the baseline: the other tests change one thing each and
            // expect only the findings that change causes.
            Assert.Empty(Check.Findings(new Thesis(), new LayoutChecker()));
            Assert.Empty(Check.Findings(new Thesis(), new DirectoryChecker()));
        }

        [Fact]
        public void LayoutCheckerReportsLetterPaperAndUnequalMarginsAndStopsThere()
        {
            // Only the width and height attributes of pgSz are replaced, so the margins still
            // match each other.
            var letter = new Thesis { SectionProperties = Thesis.Page.Replace("w:w=\"11906\" w:h=\"16838\"", "w:w=\"12240\" w:h=\"15840\"") };
            // This acknowledgement text lacks its first-line indent, yet no indent finding is
            // expected: the width and height faults are joined into one finding, and the checker
            // stops before looking at any paragraph.
            letter["acknowledgement.text"] = Thesis.P("", (Thesis.Text, "感谢导师的指导。"));
            Assert.Equal(new[] { "纸张宽度设置错误，对齐检查无法继续;纸张高度设置错误，对齐检查无法继续@" }, Check.Findings(letter, new LayoutChecker()));

            // Left stays 1800 while right becomes 1440, which alone gives the unequal-margin
            // finding; the paper size is untouched.
            var margins = new Thesis { SectionProperties = Thesis.Page.Replace("w:right=\"1800\"", "w:right=\"1440\"") };
            Assert.Equal(new[] { "纸张左右边距不一致，对齐检查无法继续@" }, Check.Findings(margins, new LayoutChecker()));
        }

        [Fact]
        public void LayoutCheckerReportsAContentParagraphWithoutTheFirstLineIndentAndAHeadingNotCentred()
        {
            var thesis = new Thesis();
            thesis["acknowledgement.text"] = Thesis.P("", (Thesis.Text, "感谢导师的指导。"));
            // The second chapter heading becomes left-aligned while the first stays centred, so it
            // no longer matches the earlier paragraph of its kind.
            thesis["h2"] = thesis["h2"].Replace(Thesis.Center, Thesis.Left);
            // A left-aligned list paragraph whose run sits inside a tracked insertion is added
            // before the references title; the expected findings hold nothing for it.
            thesis.Insert("reference", "revised", "<w:p><w:pPr><w:numPr><w:ilvl w:val=\"1\"/><w:numId w:val=\"1\"/></w:numPr><w:jc w:val=\"left\"/></w:pPr>" +
                "<w:ins w:id=\"1\" w:author=\"审阅人\" w:date=\"2020-01-01T00:00:00Z\"><w:r>" + Thesis.Text + "<w:t>修订后加入的列表项。</w:t></w:r></w:ins></w:p>");

            var findings = Check.Findings(thesis, new LayoutChecker());

            // Order matters here: the acknowledgement finding comes first, then the heading
            // finding, whose two messages share one entry separated by a semicolon.
            Assert.Equal(new[] { "致谢内容首行应当缩进2字符@感谢导师的指导。", "自适应::本段与本类段落的上一个对齐情况不一致;段落对齐设置错误，应当为Center@相关技术" }, findings);
        }

        [Fact]
        public void DirectoryCheckerReportsATitleWithoutItsSpacesAndAnEntryInAnotherFont()
        {
            var thesis = new Thesis();
            // The title is written without its two spaces; DocumentStructure strips spaces, so it
            // is still found as the table of contents title, and the directory checker reports its
            // spelling.
            thesis["menu"] = Thesis.P(Thesis.Center, (Thesis.Title, "目录"));
            // Only the run properties of the 1.1 entry change, to another font in all three slots;
            // its tab and page-number runs keep the body text style.
            thesis["menu.2"] = thesis["menu.2"].Replace(Thesis.Text + "<w:t xml:space=\"preserve\">1.1 研究背景",
                "<w:rPr><w:rFonts w:ascii=\"楷体\" w:eastAsia=\"楷体\" w:hAnsi=\"楷体\"/><w:sz w:val=\"24\"/></w:rPr><w:t xml:space=\"preserve\">1.1 研究背景");

            // The last entry is rebuilt as a hyperlink to a bookmark, with the same other font, so
            // an entry wrapped in a hyperlink is checked as well.
            thesis["menu.3"] = "<w:p><w:hyperlink w:anchor=\"_Toc3\"><w:r><w:rPr><w:rFonts w:ascii=\"楷体\" w:eastAsia=\"楷体\" w:hAnsi=\"楷体\"/><w:sz w:val=\"24\"/></w:rPr><w:t>参考文献</w:t></w:r>" +
                "<w:r><w:tab/></w:r><w:r>" + Thesis.Text + "<w:t>3</w:t></w:r></w:hyperlink></w:p>";

            Assert.Equal(new[] { "此处 的字体不正确@1.1 研究背景", "此处 的字体不正确@参考文献", "目录中间缺少空格或多空格@目录" }, Check.Findings(thesis, new DirectoryChecker()));
        }
    }
}
