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
            zalsaRen.Core.Task task = new zalsaRen.Core.Task();
            task.AddAChecker(new zalsaRenKeywordsChecker());
            task.FilePath = args[0];
            task.taskType = "lanvodor";
            task.taskSetting = new TaskSettings()
            {
                StandardFormatDocumentPath = args[1]
            };
            // Initialize comes after the checker, file path, task type and settings are all
            // assigned, so it sees the finished configuration.
            task.Initialize();
            // Console runs the check on the calling thread and lists the findings, so Main returns
            // only after checking ends.
            task.Run(TaskRunMode.Console);
        }
    }
}
