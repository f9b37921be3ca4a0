using System.IO;
using DocumentFormat.OpenXml.Packaging;

namespace zalsaRen.Tests
{
    /// <summary>Builds small .docx documents from WordprocessingML fragments.</summary>
    static class Docs
    {
        public const string Ns = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:zr=\"http://www.vendor.example/zalsaRen\"";

        public static string Styles(string runDefaults, string styles = "") =>
            "<w:styles " + Ns + "><w:docDefaults><w:rPrDefault><w:rPr>" + runDefaults + "</w:rPr></w:rPrDefault><w:pPrDefault><w:pPr/></w:pPrDefault></w:docDefaults>" + styles + "</w:styles>";

        /// <summary>An in-memory, editable document.</summary>
        public static WordprocessingDocument Open(string body, string styles = null, string numbering = null)
        {
            var stream = new MemoryStream();
            using (var doc = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                Write(main, "<w:document " + Ns + "><w:body>" + body + "</w:body></w:document>");
                Write(main.AddNewPart<StyleDefinitionsPart>(), styles ?? Styles(""));
                Write(main.AddNewPart<DocumentSettingsPart>(), "<w:settings " + Ns + "/>");
                if (numbering != null)
                    Write(main.AddNewPart<NumberingDefinitionsPart>(), "<w:numbering " + Ns + ">" + numbering + "</w:numbering>");
            }
            stream.Position = 0;
            return WordprocessingDocument.Open(stream, true);
        }

        static void Write(OpenXmlPart part, string xml)
        {
            using (var writer = new StreamWriter(part.GetStream(FileMode.Create)))
                writer.Write(xml);
        }
    }
}
