namespace TestDrive
{
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using zalsaRen.Core;
    using zalsaRen.Core.DocumentStructure;
    using System.IO.Packaging;

    class _testEntry
    {
        static void Main(string[] args)
        {
            // Opened read-only, because the checker only reads the document and records its
            // findings on the task.
            WordprocessingDocument document = WordprocessingDocument.Open(args[0], false);
            DocumentFormat.OpenXml.Wordprocessing.Document doc = document.MainDocumentPart.Document;

            NumberingInstance numberingInstance;
            Level level;

            Task t = new Task();
            t.TaskObjectRoot = document;
            // The checker reads the cover lines from this structure, so it has to be built before
            // Run is called.
            t.documentStructure = DocumentStructure.
                GenerateDocumentStructure(document, HostApplications.MsOffice2010);

            zalsaRen.Checkers.DocumentSignatureChecker.DocumentSignatureChecker s = 
                new zalsaRen.Checkers.DocumentSignatureChecker.DocumentSignatureChecker();
            t.AddAChecker(s);
            t.Run(TaskRunMode.Console);
        }
    }
}
