/*
 * Builds a task for the document named by the first argument and the standard document named by
 * the second. It registers the body checker, initializes the task and then runs it at the console.
 */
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

            Task task = new Task();
            task.AddAChecker(new zalsaRenBodyChecker());
            task.FilePath = args[0];
            task.taskType = "nkub";
            task.taskSetting = new TaskSettings()
            {
                StandardFormatDocumentPath = args[1],
            };
            task.Initialize();
            // Console runs the checkers and lists the findings.
            task.Run(TaskRunMode.Console);
        }
    }
}
