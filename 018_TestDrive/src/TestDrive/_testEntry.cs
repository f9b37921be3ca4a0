namespace TestDrive
{
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using zalsaRen.Core;
    using zalsaRen.Core.DocumentStructure;
    using zalsaRen.Core.SchemaSpecification;
    using System.IO.Packaging;
    using System.Windows;

    class _testEntry
    {
        static void Main()
        {
            // Opened read-only, because the checker only reads the document and records its
            // findings on the task.
            WordprocessingDocument document = WordprocessingDocument.Open(@"g:\testdrive\2.docx", false);
            DocumentFormat.OpenXml.Wordprocessing.Document doc = document.MainDocumentPart.Document;

            NumberingInstance numberingInstance;
            Level level;

            Task t = new Task();
            t.TaskObjectRoot = document;
            // The checker reads the cover lines from this structure, so it has to be built before
            // Run is called.
            t.documentStructure = DocumentStructure.
                GenerateDocumentStructure(document, HostApplications.Word);

            zalsaRen.Checkers.DocumentSignatureChecker.DocumentSignatureChecker s = 
                new zalsaRen.Checkers.DocumentSignatureChecker.DocumentSignatureChecker();
            s.Run(t);
        }
    }
}
