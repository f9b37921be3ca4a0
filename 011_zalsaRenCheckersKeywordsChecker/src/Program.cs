using DocumentFormat.OpenXml.ExtendedProperties;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Wordprocessing;
using zalsaRen.Core;
using zalsaRen.Interop;
using System.ComponentModel.Design;

namespace zalsaRen.Checkers.KeywordsChecker
{
    class Program
    {
        static void Main(string[] args)
        {
            zalsaRen.Core.Task tk = new zalsaRen.Core.Task();
            tk.AddAChecker(new zalsaRenKeywordsChecker());
            tk.FilePath = @"C:\Users\sampleuser\Desktop\9.docx";
            tk.taskType = "lanvodor";
            tk.taskSetting = new TaskSettings()
            {
                StandardFormatDocumentPath = @"D:\zalsaRen\standard format.docx"
            };
            // Initialize comes after the checker, file path, task type and settings are all
            // assigned, so it sees the finished configuration.
            tk.Initialize();
            // CheckSync runs the check on the calling thread, so Main returns only after checking
            // ends.
            tk.Run(TaskRunMode.CheckSync);
        }
    }
}
