/*
 * Test helper that builds minimal .docx packages from WordprocessingML fragments. Open writes the
 * package into a MemoryStream and reopens it for editing. Save writes it to a uniquely named file
 * in the temporary folder. Both share Write, which always adds the main document, styles and
 * settings parts and adds numbering and a hyperlink relationship only when given.
 */
using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;

namespace zalsaRen.Tests
{
    /// <summary>Builds small .docx documents from WordprocessingML fragments.</summary>
    static class Docs
    {
        /// <summary>
        /// Namespace declarations for the w and r prefixes, placed on each root element so that the
        /// fragments passed in can use w: without declaring it.
        /// </summary>
        public const string Ns = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"";

        /// <summary>
        /// Wraps the run and paragraph defaults in docDefaults and appends any style elements.
        /// Empty arguments give empty rPr and pPr, which means no defaults at all.
        /// </summary>
        public static string Styles(string runDefaults, string styles = "", string paragraphDefaults = "") =>
            "<w:styles " + Ns + "><w:docDefaults><w:rPrDefault><w:rPr>" + runDefaults + "</w:rPr></w:rPrDefault><w:pPrDefault><w:pPr>" + paragraphDefaults + "</w:pPr></w:pPrDefault></w:docDefaults>" + styles + "</w:styles>";

        /// <summary>An in-memory, editable document.</summary>
        public static WordprocessingDocument Open(string body, string styles = null, string numbering = null)
        {
            var stream = new MemoryStream();
            // Write disposes the package it created, which saves its parts into the stream.
            Write(stream, body, styles, numbering, null, null, null);
            // Rewinds the stream so the reopened package reads from the start.
            stream.Position = 0;
            return WordprocessingDocument.Open(stream, true);
        }

        /// <summary>Writes the document to a new file in the temporary folder and returns its path.</summary>
        public static string Save(string body, string styles = null, string numbering = null, string title = null, string creator = null, string hyperlink = null)
        {
            // A GUID in the name keeps files from concurrent tests apart.
            string path = Path.Combine(Path.GetTempPath(), "zalsaRen-" + Guid.NewGuid() + ".docx");
            using (var stream = File.Create(path))
                Write(stream, body, styles, numbering, title, creator, hyperlink);
            return path;
        }

        static void Write(Stream stream, string body, string styles, string numbering, string title, string creator, string hyperlink)
        {
            using (var doc = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                Write(main, "<w:document " + Ns + "><w:body>" + body + "</w:body></w:document>");
                // With no styles given, the styles part still exists but holds empty defaults.
                Write(main.AddNewPart<StyleDefinitionsPart>(), styles ?? Styles(""));
                Write(main.AddNewPart<DocumentSettingsPart>(), "<w:settings " + Ns + "/>");
                if (numbering != null)
                    Write(main.AddNewPart<NumberingDefinitionsPart>(), "<w:numbering " + Ns + ">" + numbering + "</w:numbering>");
                if (hyperlink != null)
                    main.AddHyperlinkRelationship(new Uri(hyperlink), true, "rIdLink");
                // Title and creator may be null.
                doc.PackageProperties.Title = title;
                doc.PackageProperties.Creator = creator;
            }
        }

        /// <summary>
        /// FileMode.Create truncates the part stream, and the xml text is written as is, with no
        /// validation.
        /// </summary>
        static void Write(OpenXmlPart part, string xml)
        {
            using (var writer = new StreamWriter(part.GetStream(FileMode.Create)))
                writer.Write(xml);
        }
    }
}
