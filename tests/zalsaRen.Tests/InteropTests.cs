/*
 * Tests for the interop helpers that resolve the effective formatting of runs and paragraphs in
 * documents built with Docs.Open. Covered are the RunInfoEx and ParagraphInfoEx indexers, the
 * FontServices helpers, and indents, centring and run widths measured in millimetres. Most tests
 * layer formatting in doc defaults, paragraph, character and table style chains, numbering levels
 * and direct properties, then check which layer wins. The last test checks that the per-document
 * cache of defaults lets the document be garbage collected.
 */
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
        /// <summary>
        /// Normal justifies paragraphs and is the default paragraph style. Heading1 is based on
        /// Normal, centres its paragraphs and sets 黑体, bold, a colour and size 32.
        /// </summary>
        const string Styles = "<w:style w:type=\"paragraph\" w:default=\"1\" w:styleId=\"Normal\"><w:name w:val=\"Normal\"/><w:pPr><w:jc w:val=\"both\"/></w:pPr></w:style>" +
            "<w:style w:type=\"paragraph\" w:styleId=\"Heading1\"><w:name w:val=\"heading 1\"/><w:basedOn w:val=\"Normal\"/><w:pPr><w:jc w:val=\"center\"/><w:outlineLvl w:val=\"0\"/></w:pPr>" +
            "<w:rPr><w:rFonts w:ascii=\"黑体\" w:eastAsia=\"黑体\" w:hAnsi=\"黑体\"/><w:b/><w:color w:val=\"C00000\"/><w:sz w:val=\"32\"/></w:rPr></w:style>";

        /// <summary>
        /// Four paragraphs: a Heading1 title; a paragraph with space before and a fully formatted
        /// Arial run; a plain paragraph; and a paragraph indented 567 twips left and 1134 right.
        /// The doc defaults give Times New Roman/宋体 at size 24 and 360 line spacing with no space
        /// after.
        /// </summary>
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

            // The heading run has no properties of its own, so every value comes from the Heading1
            // style.
            var heading = new RunInfoEx(doc, runs[0], HostApplications.MsOffice2010);
            Assert.Equal("黑体", heading["runfonts"]);
            Assert.Equal("32", heading["fontsize"]);
            // The indexer accepts several spellings of a key: w:b and bold, fontsize and FontSize.
            Assert.True(heading["w:b"]);
            Assert.Equal("C00000", heading["color"]);

            // Direct run properties win over the defaults, and bold reads false because nothing in
            // any layer sets it.
            var direct = new RunInfoEx(doc, runs[1], HostApplications.MsOffice2010);
            Assert.Equal("Arial", direct["runfonts"]);
            Assert.Equal("28", direct["FontSize"]);
            Assert.True(direct["italic"]);
            Assert.True(direct["underline"]);
            Assert.False(direct["bold"]);
            Assert.Equal("0000FF", direct["color"]);

            // A run without properties in a paragraph without a style gets the doc defaults.
            var plain = new RunInfoEx(doc, runs[2], HostApplications.MsOffice2010);
            Assert.Equal("Times New Roman", plain["runfonts"]);
            Assert.Equal("24", plain["fontsize"]);
            // Runs 2 and 3 get the same default size, so their values compare equal with ==.
            Assert.True(plain["fontsize"] == new RunInfoEx(doc, runs[3], HostApplications.MsOffice2010)["fontsize"]);
        }

        [Fact]
        public void ParagraphInfoExMergesTheSpacingOfTheParagraphWithTheDefaults()
        {
            using var doc = Document();
            var paragraph = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().ElementAt(1);

            // The second argument true asks for the merged value: before=120 comes from the
            // paragraph, and after=0 and line=360 come from the paragraph defaults.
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

            // 567 twips is 567/1440 inch, or 10.0 mm.
            Assert.Equal(10.0, paragraphs[3].QParagraphEffectiveLeftIndentationInMilimeter(doc, 146.4, false, HostApplications.MsOffice2010), 1);
            // 1134 twips is 20.0 mm.
            Assert.Equal(20.0, DocumentAlignmentHelper.QParagraphEffectiveRightIndentationInMilimeter(paragraphs[3], doc), 1);
            // Heading1's centre justification gives WellCentered, while the plain paragraph
            // inherits Normal's both justification and is NotCentered.
            Assert.Equal(ParagraphCenterStatus.WellCentered, DocumentAlignmentHelper.QParagraphCenterStatusEx(paragraphs[0], doc, 0, HostApplications.MsOffice2010));
            Assert.Equal(ParagraphCenterStatus.NotCentered, DocumentAlignmentHelper.QParagraphCenterStatusEx(paragraphs[2], doc, 0, HostApplications.MsOffice2010));
        }
        [Fact]
        public void RunFormattingFollowsTheStyleChainsAndNotTheParagraphMark()
        {
            // Root sets bold; Normal is based on Root and turns bold off; Heading1 turns it back
            // on and sets 黑体 and size 32; Heading2 turns it off again. EmphChar is based on
            // BaseChar and replaces its 仿宋 with 楷体 and its italic with none.
            const string styles = "<w:style w:type=\"paragraph\" w:styleId=\"Root\"><w:name w:val=\"Root\"/><w:rPr><w:b/></w:rPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:default=\"1\" w:styleId=\"Normal\"><w:name w:val=\"Normal\"/><w:basedOn w:val=\"Root\"/><w:rPr><w:rFonts w:ascii=\"宋体\" w:eastAsia=\"宋体\"/><w:b w:val=\"0\"/></w:rPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"Heading1\"><w:name w:val=\"heading 1\"/><w:basedOn w:val=\"Normal\"/><w:rPr><w:rFonts w:ascii=\"黑体\" w:eastAsia=\"黑体\"/><w:b/><w:sz w:val=\"32\"/></w:rPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"Heading2\"><w:name w:val=\"heading 2\"/><w:basedOn w:val=\"Heading1\"/><w:rPr><w:b w:val=\"0\"/></w:rPr></w:style>" +
                "<w:style w:type=\"character\" w:styleId=\"BaseChar\"><w:name w:val=\"Base Char\"/><w:rPr><w:rFonts w:eastAsia=\"仿宋\"/><w:i/></w:rPr></w:style>" +
                "<w:style w:type=\"character\" w:styleId=\"EmphChar\"><w:name w:val=\"Emph Char\"/><w:basedOn w:val=\"BaseChar\"/><w:rPr><w:rFonts w:eastAsia=\"楷体\"/><w:i w:val=\"0\"/></w:rPr></w:style>";
            // The third run uses EmphChar and sets only a cs font directly, which must not replace
            // the eastAsia font from the style.
            using var doc = Docs.Open(
                "<w:p><w:pPr><w:pStyle w:val=\"Heading2\"/></w:pPr><w:r><w:t>第二节</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:rPr><w:b/><w:sz w:val=\"36\"/></w:rPr></w:pPr><w:r><w:t>正文</w:t></w:r></w:p>" +
                "<w:p><w:r><w:rPr><w:rStyle w:val=\"EmphChar\"/><w:rFonts w:cs=\"Arial\"/></w:rPr><w:t>强调</w:t></w:r></w:p>", Docs.Styles("<w:sz w:val=\"24\"/>", styles));
            using var other = Docs.Open("<w:p><w:r><w:t>另一篇</w:t></w:r></w:p>");
            var runs = doc.MainDocumentPart.Document.Body.Descendants<Run>().ToList();
            var helper = new zalsaRen.Interop.FontServices.Helper(doc.MainDocumentPart.Document);
            // A helper for another document is created after the first, and the first must still
            // answer from its own document.
            new zalsaRen.Interop.FontServices.Helper(other.MainDocumentPart.Document);

            var heading = helper.GetRunInfo(runs[0]);
            // The Heading2 run takes its font from Heading1 and its bold from the nearest setting,
            // which is Heading2's off.
            Assert.Equal("黑体", heading.FontFamily.Font);
            Assert.False(heading.IsBold);
            // The style alone, with no run, resolves to not bold as well.
            Assert.False(helper.GetStyleInfo(helper.GetStyle("Heading2"), StyleValues.Paragraph).IsBold);
            var text = new RunInfoEx(doc, runs[1], HostApplications.MsOffice2010);
            // Bold and size 36 on the paragraph mark do not reach the run, which keeps size 24
            // from the defaults.
            Assert.False(text["bold"]);
            Assert.Equal("24", text["fontsize"]);
            var emphasis = new RunInfoEx(doc, runs[2], HostApplications.MsOffice2010);
            // 楷体 comes from EmphChar over BaseChar's 仿宋, and the italic from BaseChar is turned
            // off by EmphChar.
            Assert.Equal("楷体", emphasis["runfonts"]);
            Assert.False(emphasis["italic"]);
        }

        [Fact]
        public void RunInfoHelperTakesTableStylesAndTheNearestLayerThatSetsAProperty()
        {
            // Derived adds a colour to BoldBase's bold. Underlined sets a single underline.
            // TableGrid is a table style based on TableBold, adding size 18 to its bold.
            const string styles = "<w:style w:type=\"paragraph\" w:default=\"1\" w:styleId=\"Normal\"><w:name w:val=\"Normal\"/></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"Heading1\"><w:name w:val=\"heading 1\"/><w:rPr><w:sz w:val=\"32\"/></w:rPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"BoldBase\"><w:name w:val=\"Bold Base\"/><w:rPr><w:b/></w:rPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"Derived\"><w:name w:val=\"Derived\"/><w:basedOn w:val=\"BoldBase\"/><w:rPr><w:color w:val=\"0000FF\"/></w:rPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"Underlined\"><w:name w:val=\"Underlined\"/><w:rPr><w:u w:val=\"single\"/></w:rPr></w:style>" +
                "<w:style w:type=\"table\" w:styleId=\"TableBold\"><w:name w:val=\"Table Bold\"/><w:rPr><w:b/></w:rPr></w:style>" +
                "<w:style w:type=\"table\" w:styleId=\"TableGrid\"><w:name w:val=\"Table Grid\"/><w:basedOn w:val=\"TableBold\"/><w:rPr><w:sz w:val=\"18\"/></w:rPr></w:style>";
            // A one-run paragraph in the given style, with optional run properties.
            static string P(string style, string rPr, string text) => "<w:p><w:pPr><w:pStyle w:val=\"" + style + "\"/></w:pPr><w:r>" + rPr + "<w:t>" + text + "</w:t></w:r></w:p>";
            using var doc = Docs.Open(P("Heading1", "", "标题") + "<w:p><w:r><w:t>正文</w:t></w:r></w:p>" + P("Derived", "", "加粗") +
                P("Underlined", "<w:rPr><w:color w:val=\"FF0000\"/></w:rPr>", "下划线") + P("Underlined", "<w:rPr><w:u w:val=\"none\"/></w:rPr>", "无下划线") +
                "<w:tbl><w:tblPr><w:tblStyle w:val=\"TableGrid\"/></w:tblPr><w:tblGrid><w:gridCol w:w=\"2000\"/></w:tblGrid><w:tr><w:tc><w:p><w:r><w:t>表格</w:t></w:r></w:p></w:tc></w:tr></w:tbl>",
                Docs.Styles("<w:sz w:val=\"24\"/>", styles));
            var runs = doc.MainDocumentPart.Document.Body.Descendants<Run>().ToList();
            // This helper is built from the whole package rather than from the Document element.
            var helper = new zalsaRen.Interop.FontServices.RunInfoHelper(doc);

            // A plain paragraph uses Normal, which sets nothing, so the size 24 comes from the doc
            // defaults.
            Assert.Equal("24", helper.GetRunInfo(runs[1]).FontSize.Value);
            Assert.True(helper.GetRunInfo(runs[2]).IsBold);
            // A direct colour on the run leaves the style's underline in place.
            Assert.True(helper.GetRunInfo(runs[3]).IsUnderline);
            // A direct underline of none overrides the style's single underline.
            Assert.False(helper.GetRunInfo(runs[4]).IsUnderline);
            // A run in a table cell takes size 18 from TableGrid and bold from TableBold through
            // basedOn.
            Assert.Equal("18", helper.GetRunInfo(runs[5]).FontSize.Value);
            Assert.True(helper.GetRunInfo(runs[5]).IsBold);
        }

        [Fact]
        public void RunInfosCompareAndReadSettingsRunsByValue()
        {
            using var doc = Document();
            var run = doc.MainDocumentPart.Document.Body.Descendants<Run>().ElementAt(1);
            var helper = new zalsaRen.Interop.FontServices.Helper(doc.MainDocumentPart.Document);
            // A run built in memory, belonging to no document, as a settings run would be.
            var settingsRun = new Run(new RunProperties(new RunFonts { Ascii = "Arial" }, new Color { Val = "FF0000" }, new FontSize { Val = "28" },
                new VerticalTextAlignment { Val = VerticalPositionValues.Baseline }, new CharacterScale { Val = 100 }, new Spacing { Val = 0 }));

            // Two results of GetRunInfo for the same run compare equal through Equals.
            Assert.True(helper.GetRunInfo(run).Equals(helper.GetRunInfo(run)));
            // RunInfo built straight from a run reads its own size and colour without any
            // document.
            var fromSettings = new zalsaRen.Interop.FontServices.RunInfo(settingsRun);
            Assert.Equal("28", fromSettings.FontSize.Value);
            Assert.Equal("FF0000", fromSettings.Color.Value);
        }

        [Fact]
        public void RunWidthsCountHalfWidthCharactersAsHalfAndSkipLeadingFullWidthSpaces()
        {
            // At size 24, a character is 12 points. The first run has four half-width letters; the
            // second has two full-width spaces (U+3000) before two Chinese characters.
            using var doc = Docs.Open("<w:p><w:r><w:t>abcd</w:t></w:r><w:r><w:t>\u3000\u3000中文</w:t></w:r></w:p>", Docs.Styles("<w:sz w:val=\"24\"/>"));
            var runs = doc.MainDocumentPart.Document.Body.Descendants<Run>().ToList();
            // The width of one full-width character in millimetres: 12 pt × 2.54/7.2, which is
            // about 4.233 mm.
            double character = 12 * 2.54 / 7.2;

            // Four half-width letters count as two full characters, about 8.467 mm.
            Assert.Equal(2 * character, runs[0].GetRunCharacterLengthCountingWhiteSpace(doc), 3);
            // The leading full-width spaces are skipped, leaving two characters, also about 8.467
            // mm.
            Assert.Equal(2 * character, runs[1].GetRunCharacterLengthIgnoringStartingWhiteSpace(doc), 3);
        }

        [Fact]
        public void LeadingTabsAndCharacterIndentsMakeTheFirstLineIndent()
        {
            // Paragraphs one and two start with one and two tabs. The third sets both
            // character-based and twip-based indents. The last two are left-justified: one has a
            // custom tab stop, the other has tabs before and between its runs.
            using var doc = Docs.Open(
                "<w:p><w:r><w:tab/><w:t>正文</w:t></w:r></w:p>" +
                "<w:p><w:r><w:tab/><w:tab/><w:t>正文</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:ind w:leftChars=\"100\" w:left=\"240\" w:firstLineChars=\"200\" w:firstLine=\"480\"/></w:pPr><w:r><w:t>正文</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:tabs><w:tab w:val=\"left\" w:pos=\"840\"/></w:tabs><w:jc w:val=\"left\"/></w:pPr><w:r><w:t>标题</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:jc w:val=\"left\"/></w:pPr><w:r><w:tab/></w:r><w:r><w:t>标题</w:t></w:r><w:r><w:tab/></w:r><w:r><w:t>二</w:t></w:r></w:p>", Thesis.DefaultStyles);
            // Sets the default tab stop to 840 twips, which is 840/1440 × 25.4 ≈ 14.8 mm.
            doc.MainDocumentPart.DocumentSettingsPart.Settings.AppendChild(new DefaultTabStop { Val = 840 });
            var paragraphs = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().ToList();

            // One leading tab gives a first-line indent of one default tab stop, 14.8 mm.
            Assert.Equal(14.8, paragraphs[0].QParagraphEffectiveLeftIndentationInMilimeter(doc, 146.4, true), 1);
            // Two leading tabs give the same 14.8 mm as one.
            Assert.Equal(14.8, paragraphs[1].QParagraphEffectiveLeftIndentationInMilimeter(doc, 146.4, true), 1);
            // The twip values left 240 and firstLine 480 add up to 720 twips, or 12.7 mm.
            Assert.Equal(12.7, paragraphs[2].QParagraphEffectiveLeftIndentationInMilimeter(doc, 146.4, true), 1);
            // Left justification makes both paragraphs NotCentered, whether the tabs are tab stops
            // or tab characters.
            Assert.Equal(ParagraphCenterStatus.NotCentered, DocumentAlignmentHelper.QParagraphCenterStatusEx(paragraphs[3], doc, 0, HostApplications.MsOffice2010));
            Assert.Equal(ParagraphCenterStatus.NotCentered, DocumentAlignmentHelper.QParagraphCenterStatusEx(paragraphs[4], doc, 0, HostApplications.MsOffice2010));
        }

        [Fact]
        public void ParagraphPropertiesComeFromTheNextStyleTheStyleNumberingAndTheTableStyle()
        {
            // Heading1 names BodyText as its next style. BodyText sets space before 240, left
            // indent 720 and right justification. ListStyle only attaches numbering instance 1.
            // TableGrid gives cells a left indent of 360.
            const string styles = "<w:style w:type=\"paragraph\" w:default=\"1\" w:styleId=\"Normal\"><w:name w:val=\"Normal\"/><w:pPr><w:jc w:val=\"both\"/></w:pPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"Heading1\"><w:name w:val=\"heading 1\"/><w:basedOn w:val=\"Normal\"/><w:next w:val=\"BodyText\"/><w:pPr><w:jc w:val=\"center\"/></w:pPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"BodyText\"><w:name w:val=\"Body Text\"/><w:basedOn w:val=\"Normal\"/><w:pPr><w:spacing w:before=\"240\"/><w:ind w:left=\"720\"/><w:jc w:val=\"right\"/></w:pPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"ListStyle\"><w:name w:val=\"List Style\"/><w:pPr><w:numPr><w:numId w:val=\"1\"/></w:numPr></w:pPr></w:style>" +
                "<w:style w:type=\"table\" w:styleId=\"TableGrid\"><w:name w:val=\"Table Grid\"/><w:pPr><w:ind w:left=\"360\"/></w:pPr></w:style>";
            // Level 0 sets space before 120, left indent 600 and centre justification. Level 1
            // sets only left justification.
            const string numbering = "<w:abstractNum w:abstractNumId=\"0\">" +
                "<w:lvl w:ilvl=\"0\"><w:start w:val=\"1\"/><w:numFmt w:val=\"decimal\"/><w:lvlText w:val=\"%1.\"/><w:pPr><w:spacing w:before=\"120\"/><w:ind w:left=\"600\"/><w:jc w:val=\"center\"/></w:pPr></w:lvl>" +
                "<w:lvl w:ilvl=\"1\"><w:start w:val=\"1\"/><w:numFmt w:val=\"decimal\"/><w:lvlText w:val=\"%1.%2.\"/><w:pPr><w:jc w:val=\"left\"/></w:pPr></w:lvl></w:abstractNum><w:num w:numId=\"1\"><w:abstractNumId w:val=\"0\"/></w:num>";
            // Direct numbering of instance 1 at the given level.
            static string Numbered(int level) => "<w:pPr><w:numPr><w:ilvl w:val=\"" + level + "\"/><w:numId w:val=\"1\"/></w:numPr></w:pPr>";
            using var doc = Docs.Open(
                "<w:p><w:pPr><w:pStyle w:val=\"Heading1\"/></w:pPr><w:r><w:t>标题</w:t></w:r></w:p><w:p><w:r><w:t>正文。</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:pStyle w:val=\"ListStyle\"/></w:pPr><w:r><w:t>列表</w:t></w:r></w:p><w:p>" + Numbered(1) + "<w:r><w:t>二级</w:t></w:r></w:p>" +
                "<w:tbl><w:tblPr><w:tblStyle w:val=\"TableGrid\"/></w:tblPr><w:tblGrid><w:gridCol w:w=\"2000\"/></w:tblGrid><w:tr><w:tc>" +
                "<w:p><w:r><w:t>表格</w:t></w:r></w:p><w:p>" + Numbered(0) + "<w:r><w:t>表格列表</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:pStyle w:val=\"ListStyle\"/></w:pPr><w:r><w:t>表格样式列表</w:t></w:r></w:p></w:tc></w:tr></w:tbl>",
                Docs.Styles("<w:sz w:val=\"24\"/>", styles, "<w:spacing w:after=\"0\"/>"), numbering);
            var paragraphs = doc.MainDocumentPart.Document.Body.Descendants<Paragraph>().ToList();
            // Justification, space before and left indent are read through three different
            // helpers, one for each asserted property.
            object Justification(int i) => ((Justification)zalsaRen.Interop.ParagraphStyle.ParagraphPropertiesHelper.QParagraphPropertiesSingleValueProperty("Justification", paragraphs[i], doc)).Val.Value;
            string Before(int i) => ((SpacingBetweenLines)new ParagraphInfoEx(doc, paragraphs[i])["SpacingBetweenLines", true]).Before.Value;
            string Left(int i) => zalsaRen.Interop.ParagraphStyle.ParagraphIndentation.GetHierachicalParagraphIndentationEx(paragraphs[i], doc).Left.Value;

            // The unstyled paragraph after the heading gets BodyText's properties: right, before
            // 240, left 720.
            Assert.Equal(JustificationValues.Right, Justification(1));
            Assert.Equal("240", Before(1));
            Assert.Equal("720", Left(1));
            // ListStyle gives no level, and the paragraph takes level 0's centre justification and
            // space before.
            Assert.Equal(JustificationValues.Center, Justification(2));
            Assert.Equal("120", Before(2));
            // Level 1 sets no indent, and the directly numbered paragraph reports a left indent of
            // 0.
            Assert.Equal("0", Left(3));
            // A plain paragraph in a cell takes TableGrid's indent of 360.
            Assert.Equal("360", Left(4));
            // A numbered paragraph in a cell takes the level's 600 in place of the table style's
            // 360.
            Assert.Equal("600", Left(5));
            // A ListStyle paragraph in a cell still takes level 0's centre justification and space
            // before.
            Assert.Equal(JustificationValues.Center, Justification(6));
            Assert.Equal("120", Before(6));
        }

        [Fact]
        public void DefaultsCachedForADocumentDoNotKeepItAlive()
        {
            // The document is created and queried inside a local function, so once it returns, the
            // weak reference is the only reference left.
            static WeakReference Query()
            {
                var doc = Document();
                _ = new ParagraphInfoEx(doc, doc.MainDocumentPart.Document.Body.Elements<Paragraph>().First())["SpacingBetweenLines", true];
                return new WeakReference(doc);
            }
            var document = Query();
            // Collecting, running finalizers and collecting again gives unreachable objects every
            // chance to be reclaimed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // A live document here would mean the cached defaults still hold a strong reference to
            // it.
            Assert.False(document.IsAlive);
        }
    }
}
