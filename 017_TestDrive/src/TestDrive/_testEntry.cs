using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;
using zalsaRen.Checkers.DocumentKeyElementSequenceChecker;
namespace TestDrive
{
    class _testEntry
    {
        /// <summary>
        /// Builds a task for one document against the standard format template, registers only this
        /// checker, and runs it in dry mode.
        /// </summary>
        static void Main()
        {
            var task = new Task();
            task.FilePath = @"C:\Users\tester\Desktop\testFiles\9_debug.docx";
            task.taskType = "nkuB";
            task.taskSetting.StandardFormatDocumentPath = @"E:\Programs\ProjectEssayCompiler\TestDrive\zalsaRen\standard format.docx";
            task.Initialize();
            var act = new zalsaRenDocumentKeyElementSequenceChecker();
            task.AddAChecker(act);
            task.Run(TaskRunMode.Dry);
        }
    }
}
