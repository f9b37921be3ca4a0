using DocumentFormat.OpenXml.Packaging;
using zalsaRen.Core;
using System;
using System.IO;
using System.Text;

namespace WordToMarkdown
{
    public class TestEntry
    {
        public static void Main()
        {
            // The document is opened read-only and is not disposed in this entry point.
            var wordDocument = WordprocessingDocument.Open("C:\\Users\\miveto\\Desktop\\testfiles\\10.docx", false);

            var converter = new OpenXmlToMarkdownConverter();

            var defaultFileRoute = "C:\\Users\\miveto\\Desktop\\testfiles\\markdown.txt";

            using (var writer = File.CreateText(defaultFileRoute))
            {
                // Only the return pattern and host are set. The paper width defaults to 0 and the
                // prefix symbol to null, and a null symbol adds nothing when concatenated.
                writer.Write(converter.Convert(wordDocument, new GenerationOptions() { ReturnPattern = "\r\n", HostApplication = HostApplications.Wps }));
            }
        }
    }
}
