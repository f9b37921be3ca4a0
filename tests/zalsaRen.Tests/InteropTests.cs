using System;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using zalsaRen.Core;
using zalsaRen.Interop;

namespace zalsaRen.Tests
{
    public class InteropTests
    {
        const string Styles = "<w:style w:type=\"paragraph\" w:default=\"1\" w:styleId=\"Normal\"><w:name w:val=\"Normal\"/><w:pPr><w:jc w:val=\"both\"/></w:pPr></w:style>" +
            "<w:style w:type=\"paragraph\" w:styleId=\"Heading1\"><w:name w:val=\"heading 1\"/><w:basedOn w:val=\"Normal\"/><w:pPr><w:jc w:val=\"center\"/><w:outlineLvl w:val=\"0\"/></w:pPr>" +
            "<w:rPr><w:rFonts w:ascii=\"黑体\" w:eastAsia=\"黑体\" w:hAnsi=\"黑体\"/><w:b/><w:color w:val=\"C00000\"/><w:sz w:val=\"32\"/></w:rPr></w:style>";

        static DocumentFormat.OpenXml.Packaging.WordprocessingDocument Document() => Docs.Open(
            "<w:p><w:pPr><w:pStyle w:val=\"Heading1\"/></w:pPr><w:r><w:t>绪论</w:t></w:r></w:p>" +
            "<w:p><w:pPr><w:spacing w:before=\"120\"/></w:pPr><w:r><w:rPr><w:rFonts w:ascii=\"Arial\" w:hAnsi=\"Arial\"/><w:i/><w:u w:val=\"single\"/><w:color w:val=\"0000FF\"/><w:sz w:val=\"28\"/></w:rPr><w:t>Hello</w:t></w:r></w:p>" +
            "<w:p><w:r><w:t>plain text</w:t></w:r></w:p>" +
            "<w:p><w:pPr><w:ind w:left=\"567\" w:right=\"1134\"/></w:pPr><w:r><w:t>缩进的段落。</w:t></w:r></w:p>",
            Docs.Styles("<w:rFonts w:ascii=\"Times New Roman\" w:eastAsia=\"宋体\" w:hAnsi=\"Times New Roman\"/><w:sz w:val=\"24\"/>", Styles,
                "<w:spacing w:after=\"0\" w:line=\"360\" w:lineRule=\"auto\"/>"));

        [Fact]
        public void RunInfoExReadsTheRunItsParagraphStyleAndTheDocDefaults()
        {
            using var doc = Document();
            var runs = doc.MainDocumentPart.Document.Body.Descendants<Run>().ToList();

            var heading = new RunInfoEx(doc, runs[0], HostApplications.MsOffice2010);
            Assert.Equal("黑体", heading["runfonts"]);
            Assert.Equal("32", heading["fontsize"]);
            Assert.True(heading["w:b"]);
            Assert.Equal("C00000", heading["color"]);

            var direct = new RunInfoEx(doc, runs[1], HostApplications.MsOffice2010);
            Assert.Equal("Arial", direct["runfonts"]);
            Assert.Equal("28", direct["FontSize"]);
            Assert.True(direct["italic"]);
            Assert.True(direct["underline"]);
            Assert.False(direct["bold"]);
            Assert.Equal("0000FF", direct["color"]);

            var plain = new RunInfoEx(doc, runs[2], HostApplications.MsOffice2010);
            Assert.Equal("Times New Roman", plain["runfonts"]);
            Assert.Equal("24", plain["fontsize"]);
            Assert.True(plain["fontsize"] == new RunInfoEx(doc, runs[3], HostApplications.MsOffice2010)["fontsize"]);
        }

        [Fact]
        public void ParagraphInfoExMergesTheSpacingOfTheParagraphWithTheDefaults()
        {
            using var doc = Document();
            var paragraph = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().ElementAt(1);

            SpacingBetweenLines spacing = new ParagraphInfoEx(doc, paragraph, HostApplications.MsOffice2010)["SpacingBetweenLines", true];

            Assert.Equal("120", spacing.Before.Value);
            Assert.Equal("0", spacing.After.Value);
            Assert.Equal("360", spacing.Line.Value);
        }

        [Fact]
        public void AlignmentHelperGivesIndentsInMillimetresAndTheCentreStatus()
        {
            using var doc = Document();
            var paragraphs = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().ToList();

            Assert.Equal(10.0, paragraphs[3].QParagraphEffectiveLeftIndentationInMilimeter(doc, 146.4, false, HostApplications.MsOffice2010), 1);
            Assert.Equal(20.0, DocumentAlignmentHelper.QParagraphEffectiveRightIndentationInMilimeter(paragraphs[3], doc), 1);
            Assert.Equal(ParagraphCenterStatus.WellCentered, DocumentAlignmentHelper.QParagraphCenterStatusEx(paragraphs[0], doc, 0, HostApplications.MsOffice2010));
            Assert.Equal(ParagraphCenterStatus.NotCentered, DocumentAlignmentHelper.QParagraphCenterStatusEx(paragraphs[2], doc, 0, HostApplications.MsOffice2010));
        }
    }
}
