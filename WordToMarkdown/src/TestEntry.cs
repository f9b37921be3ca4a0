using DocumentFormat.OpenXml.Packaging;
using zalsaRen.Core;
using System;
using System.IO;
using System.Text;

namespace WordToMarkdown
{
    public class TestEntry
    {
        public static void Main(string[] args)
        {
            // The document is opened read-only and is not disposed in this entry point.
            var wordDocument = WordprocessingDocument.Open(args[0], false);

            var converter = new OpenXmlToMarkdownConverter();

            var outputPath = args[1];

            using (var writer = File.CreateText(outputPath))
            {
                // The paper width is A4 less its margins. A paragraph counts as code only when its
                // indent passes 10 mm, so a two-character first-line indent (8.5 mm at 12 pt) stays
                // body text. The prefix symbol stays null, and a null symbol adds nothing when
                // concatenated.
                writer.Write(converter.Convert(wordDocument, new GenerationOptions() { ReturnPattern = "\r\n", HostApplication = HostApplications.WPS, PaperWidth = 146.4, TreatAsCodeIndentationThreshold = 10 }));
            }
        }
    }
}
