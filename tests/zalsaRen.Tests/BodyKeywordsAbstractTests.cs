/*
 * Tests for the body, keywords and abstract checkers. Each test builds a thesis that follows the
 * template, changes one or two paragraphs, runs a single checker and compares its findings with
 * the expected list. Each finding is written as description@text, and several descriptions on one
 * element are joined with ';'. The template-run test is different: it edits a temporary copy of
 * the template document, points a task at that copy and expects no findings.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using zalsaRen.Core;
using zalsaRen.Checkers.AbstractChecker;
using zalsaRen.Checkers.BodyChecker;
using zalsaRen.Checkers.KeywordsChecker;

namespace zalsaRen.Tests
{
    public class BodyKeywordsAbstractTests
    {
        /// <summary>
        /// Run properties that put a run in 楷体 at w:sz 24, which is 12 points because
        /// WordprocessingML sizes are in half-points.
        /// </summary>
        const string Kaiti = "<w:rPr><w:rFonts w:ascii=\"楷体\" w:eastAsia=\"楷体\" w:hAnsi=\"楷体\"/><w:sz w:val=\"24\"/></w:rPr>";

        [Fact]
        public void EachCheckerReportsNothingOnAThesisThatFollowsTheTemplate()
        {
            // An untouched thesis must give an empty list for each checker, so every finding in
            // the other tests comes from the edit that test makes.
            Assert.Empty(Check.Findings(new Thesis(), new zalsaRenBodyChecker()));
            Assert.Empty(Check.Findings(new Thesis(), new zalsaRenKeywordsChecker()));
            Assert.Empty(Check.Findings(new Thesis(), new AbstractChecker()));
        }

        [Fact]
        public void BodyCheckerReportsARunInAnotherFontAndALatinParagraphWithOtherLineSpacing()
        {
            var thesis = new Thesis();
            // Replaces the first body paragraph with a single 楷体 run while keeping the template
            // spacing and indent, so only the font differs.
            thesis["body.1"] = Thesis.P(Thesis.Spacing + Thesis.Indent, (Kaiti, "论文格式检查是一项繁琐的工作。"));
            thesis["body.3"] = thesis["body.3"].Replace("w:line=\"360\"", "w:line=\"480\"");
            thesis["body.2"] = thesis["body.2"].Replace("w:line=\"360\"", "w:line=\"480\"");
            // Adding w:before=240 to the template spacing makes the paragraph's spacing differ
            // only by space before, which the expected list reports as a line-spacing finding.
            thesis.Insert("reference", "body.4", Thesis.P(Thesis.Spacing.Replace("<w:spacing ", "<w:spacing w:before=\"240\" ") + Thesis.Indent, (Thesis.Text, "Spacing before a paragraph counts too.")));
            // Dropping w:afterLines leaves the spacing after given in points only, and the
            // expected list has no finding for this paragraph.
            thesis.Insert("reference", "body.5", Thesis.P(Thesis.Spacing.Replace(" w:afterLines=\"0\"", "") + Thesis.Indent, (Thesis.Text, "Spacing given in points only is the same.")));

            // The findings come in document order, with the font finding from body.1 ahead of the
            // spacing findings.
            Assert.Equal(new[] { "字体错误楷体@论文格式检查是一项繁琐的工作。", "该段行距错误@Office Open XML is the format of the documents.", "该段行距错误@Spacing before a paragraph counts too." },
                Check.Findings(thesis, new zalsaRenBodyChecker()));
        }

        [Fact]
        public void KeywordsCheckerReportsALabelInAnotherFontAndAnIndentedKeywordLine()
        {
            var thesis = new Thesis();
            // The Chinese keyword line has no paragraph properties, and its label run is in 楷体.
            thesis["keywordsCN"] = Thesis.P("", (Kaiti, "关键词："), (Thesis.Text, "格式检查；论文"));
            // The English line gets a left indent of 420 and a 楷体 label, so both the label run and
            // the whole paragraph can be reported.
            thesis["keywordsEN"] = Thesis.P("<w:ind w:left=\"420\"/>", (Kaiti, "Keywords:"), (Thesis.Text, " format checking; thesis"));

            // The two findings on the English label run are merged into one entry joined by ';',
            // and the indented paragraph gets its own entry keyed by its full text.
            Assert.Equal(new[] { "关键词格式错误@关键词：", "关键词格式错误;关键词格式错误@Keywords:", "关键词格式错误@Keywords: format checking; thesis" },
                Check.Findings(thesis, new zalsaRenKeywordsChecker()));
        }

        [Fact]
        public void KeywordsCheckerTakesTheFirstTemplateRunWhenNoneStartsWithTheLabel()
        {
            // A copy under a fresh GUID name keeps the shared template file unchanged.
            string template = Path.Combine(Path.GetTempPath(), "zalsaRen-" + Guid.NewGuid() + ".docx");
            File.Copy(Thesis.Template, template);
            using (var doc = WordprocessingDocument.Open(template, true))
            {
                // Finds the template paragraph holding the label text, renames the label to 键词 in
                // every text of it, then puts a new leading run with 关 in front. After this the
                // label is still spelled out across runs, but no single run starts with it.
                var keywords = doc.MainDocumentPart.Document.Body.Descendants<Text>().First(t => t.Text == "关键词：").Ancestors<Paragraph>().First();
                foreach (var text in keywords.Descendants<Text>())
                    text.Text = text.Text.Replace("关键词", "键词");
                keywords.Elements<Run>().First().InsertBeforeSelf(new Run(new Text("关")));
            }
            // The standard document path and the checker are set before Initialize and Run, so the
            // task compares the thesis with the edited template copy.
            using var task = new Task { FilePath = new Thesis().Save() };
            task.taskSetting.StandardFormatDocumentPath = template;
            task.AddAChecker(new zalsaRenKeywordsChecker());
            task.Initialize();
            task.Run(TaskRunMode.Shell);

            // The thesis itself follows the template, so an empty snapshot shows the checker still
            // found a template run to compare with.
            Assert.Empty(task.GetEssayExceptionSnapShot());
        }

        [Fact]
        public void AbstractCheckerReportsATitleWrittenOtherwiseAndABoldRun()
        {
            var thesis = new Thesis();
            // The title is written as 摘要 without the two spaces the template uses (摘  要), and the
            // body line ends in a run with the label formatting.
            thesis["abstractCN"] = Thesis.P(Thesis.Center, (Thesis.Title, "摘要"));
            thesis["abstractCN.text"] = Thesis.P(Thesis.Indent, (Thesis.Text, "本文研究"), (Thesis.Label, "论文格式的自动检查。"));

            // The bold-run finding comes before the title finding even though the title paragraph
            // comes first in the document.
            Assert.Equal(new[] { "此处是否加粗出现错误@论文格式的自动检查。", "摘  要两字的内容不正确@摘要" },
                Check.Findings(thesis, new AbstractChecker()));
        }
    }
}
