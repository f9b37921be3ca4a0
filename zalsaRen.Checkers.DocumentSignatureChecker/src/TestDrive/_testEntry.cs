/*
 * Console harness that opens the Word file named by the first argument read-only, builds its
 * document structure and runs only the signature checker against it.
 */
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
            // The second argument false opens the package without editing; with no arguments,
            // args[0] throws before anything runs.
            WordprocessingDocument document = WordprocessingDocument.Open(args[0], false);
            Task task = new Task();
            task.TaskObjectRoot = document;
            task.documentStructure = DocumentStructure.
                GenerateDocumentStructure(document, HostApplications.MsOffice2010);

            zalsaRen.Checkers.DocumentSignatureChecker.DocumentSignatureChecker checker = 
                new zalsaRen.Checkers.DocumentSignatureChecker.DocumentSignatureChecker();
            task.AddAChecker(checker);
            task.Run(TaskRunMode.Console);
        }
    }
}
