/*
 * Runs the WordToMarkdown console entry on a small saved document and compares the Markdown file
 * it writes with one exact string. The input mixes heading styles with outline levels, a decimal
 * list and a bullet list, bold and italic runs, an external hyperlink, an internal bookmark link,
 * a paragraph whose style is not defined, and an indented Chinese body paragraph. Main takes the
 * input and output paths as its two arguments.
 */
using System.IO;
using Xunit;

namespace zalsaRen.Tests
{
    public class WordToMarkdownTests
    {
        [Fact]
        public void TestEntryConvertsHeadingsListsEmphasisLinksAndBodyText()
        {
            // Heading1 and Heading2 carry outline levels 0 and 1, which the expected output shows
            // as one and two # marks on both sides of the text.
            const string styles =
                "<w:style w:type=\"paragraph\" w:default=\"1\" w:styleId=\"Normal\"><w:name w:val=\"Normal\"/></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"Heading1\"><w:name w:val=\"heading 1\"/><w:basedOn w:val=\"Normal\"/><w:pPr><w:outlineLvl w:val=\"0\"/></w:pPr><w:rPr><w:sz w:val=\"32\"/></w:rPr></w:style>" +
                "<w:style w:type=\"paragraph\" w:styleId=\"Heading2\"><w:name w:val=\"heading 2\"/><w:basedOn w:val=\"Normal\"/><w:pPr><w:outlineLvl w:val=\"1\"/></w:pPr><w:rPr><w:sz w:val=\"28\"/></w:rPr></w:style>";
            // numId 1 is a decimal list with level text %1. and numId 2 is a bullet list. The
            // expected output writes decimal items as the bare number followed directly by the
            // text, and bullets as dash items.
            const string numbering =
                "<w:abstractNum w:abstractNumId=\"0\"><w:lvl w:ilvl=\"0\"><w:start w:val=\"1\"/><w:numFmt w:val=\"decimal\"/><w:lvlText w:val=\"%1.\"/></w:lvl></w:abstractNum>" +
                "<w:abstractNum w:abstractNumId=\"1\"><w:lvl w:ilvl=\"0\"><w:start w:val=\"1\"/><w:numFmt w:val=\"bullet\"/><w:lvlText w:val=\"•\"/></w:lvl></w:abstractNum>" +
                "<w:num w:numId=\"1\"><w:abstractNumId w:val=\"0\"/></w:num><w:num w:numId=\"2\"><w:abstractNumId w:val=\"1\"/></w:num>";
            // A level-0 list paragraph for the given numbering instance.
            static string Item(int numId, string text) => "<w:p><w:pPr><w:numPr><w:ilvl w:val=\"0\"/><w:numId w:val=\"" + numId + "\"/></w:numPr></w:pPr><w:r><w:t>" + text + "</w:t></w:r></w:p>";
            // The hyperlink argument supplies the target for relationship rIdLink. The anchor-only
            // link has no relationship and comes out as plain text.
            string input = Docs.Save(
                "<w:p><w:pPr><w:pStyle w:val=\"Heading1\"/></w:pPr><w:r><w:t>Introduction</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:pStyle w:val=\"Heading2\"/></w:pPr><w:r><w:t>Background</w:t></w:r></w:p>" +
                Item(1, "first step") + Item(1, "second step") + Item(2, "apple") + Item(2, "pear") +
                "<w:p><w:r><w:t xml:space=\"preserve\">Some </w:t></w:r><w:r><w:rPr><w:b/></w:rPr><w:t>bold</w:t></w:r><w:r><w:t xml:space=\"preserve\"> and </w:t></w:r><w:r><w:rPr><w:i/></w:rPr><w:t>italic</w:t></w:r></w:p>" +
                "<w:p><w:r><w:t xml:space=\"preserve\">See </w:t></w:r><w:hyperlink r:id=\"rIdLink\"><w:r><w:t xml:space=\"preserve\">the </w:t></w:r><w:r><w:rPr><w:b/></w:rPr><w:t>site</w:t></w:r></w:hyperlink></w:p>" +
                "<w:p><w:hyperlink w:anchor=\"_Toc1\"><w:r><w:t>Introduction, page 1</w:t></w:r></w:hyperlink></w:p>" +
                "<w:p><w:pPr><w:pStyle w:val=\"Undefined\"/></w:pPr><w:r><w:t>A style the document does not define</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:ind w:firstLineChars=\"200\" w:firstLine=\"480\"/></w:pPr><w:r><w:t>这是正文段落。</w:t></w:r></w:p>",
                Docs.Styles("<w:rFonts w:ascii=\"Times New Roman\" w:eastAsia=\"宋体\" w:hAnsi=\"Times New Roman\"/><w:sz w:val=\"24\"/>", styles), numbering, hyperlink: "https://example.com/");
            // The output file sits beside the input with a .md extension.
            string output = Path.ChangeExtension(input, ".md");

            WordToMarkdown.TestEntry.Main(new[] { input, output });

            // Paragraphs are separated by a blank line using CRLF, and the file ends with one. The
            // link title repeats its Markdown text, bold marks included. The paragraph with an
            // undefined style comes out as plain text.
            Assert.Equal(string.Join("\r\n\r\n", "#Introduction#", "##Background##", "1first step", "2second step", "- apple", "- pear",
                "Some **bold** and *italic*", "See [the **site**](https://example.com/ \"the **site**\")",
                "Introduction, page 1", "A style the document does not define", "这是正文段落。") + "\r\n\r\n", File.ReadAllText(output));
        }
    }
}
