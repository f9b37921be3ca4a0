using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;
using zalsaRen.Checkers.DocumentKeyElementSequenceChecker;
namespace TestDrive
{
    class _testEntry
    {
        /// <summary>
        /// Builds a task for one document against the standard format template, registers only this
        /// checker, runs it and lists its findings.
        /// </summary>
        static void Main(string[] args)
        {
            var task = new Task();
            task.FilePath = args[0];
            task.taskType = "nkuB";
            task.taskSetting.StandardFormatDocumentPath = args[1];
            task.Initialize();
            var checker = new zalsaRenDocumentKeyElementSequenceChecker();
            task.AddAChecker(checker);
            task.Run(TaskRunMode.Console);
        }
    }
}
