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
            tk.FilePath = args[0];
            tk.taskType = "lanvodor";
            tk.taskSetting = new TaskSettings()
            {
                StandardFormatDocumentPath = args[1]
            };
            // Initialize comes after the checker, file path, task type and settings are all
            // assigned, so it sees the finished configuration.
            tk.Initialize();
            // Console runs the check on the calling thread and lists the findings, so Main returns
            // only after checking ends.
            tk.Run(TaskRunMode.Console);
        }
    }
}
