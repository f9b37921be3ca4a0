using zalsaRen.Checkers.PaperLayoutAndParagraphAlignment;
using zalsaRen.Core;
using System;

namespace zalsaRen.PaperLayoutAndParagraphAlignmentChecker
{
    class _testEntry
    {
        /// <summary>
        /// Manual harness that runs only this checker against the document and the standard format
        /// file named on the command line.
        /// </summary>
        static void Main(string[] args)
        {
            Console.WriteLine("===================Task Information===================");
            Task task = new Task();

            task.FilePath = args[0];
            // The task type chooses which standard rules Initialize loads, so it must be set
            // before Initialize.
            task.taskType = "nkuB";
            task.taskSetting.StandardFormatDocumentPath = args[1];
            task.Initialize();
            task.AddAChecker(new zalsaRen.Checkers.PaperLayoutAndParagraphAlignment.PaperLayoutAndParagraphAlignmentChecker());
            task.Run(TaskRunMode.Console);
        }
    }
}
