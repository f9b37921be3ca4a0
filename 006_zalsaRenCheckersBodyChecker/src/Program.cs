using System;
using zalsaRen.Core;
namespace zalsaRen.Checkers.BodyChecker
{
    class Program
    {
        static void Main(string[] args)
        {
            DateTime dt2 = new DateTime(2012, 10, 22);
            Console.WriteLine(100000000 / (DateTime.Now - dt2).TotalSeconds);

            // The file path, task type and settings are all assigned before Initialize, which
            // prepares the task from them.
            Task task = new Task();
            task.AddAChecker(new zalsaRenBodyChecker());
            task.FilePath = @"C:\Users\miveto\Desktop\基于android平台的文件检索及收藏加密功能的设计与实现.docx";
            task.taskType = "nkub";
            task.taskSetting = new TaskSettings()
            {
                StandardFormatDocumentPath = @"E:\Programs\ProjectEssayCompiler\TestDrive\zalsaRen\standard format.docx",
            };
            task.Initialize();
            // DetectionOnly runs the checkers to report findings.
            task.Run(TaskRunMode.DetectionOnly);
        }
    }
}
