using zalsaRen.Checkers.PaperLayoutAndParagraphAlignment;
using zalsaRen.Core;
using System;

namespace zalsaRen.PaperLayoutAndParagraphAlignmentChecker
{
    class _testEntry
    {
        /// <summary>
        /// Manual harness that runs only this checker against one local document and a standard
        /// format file.
        /// </summary>
        static void Main()
        {
            Console.WriteLine("===================Task Information===================");
            Task tsk = new Task();

            tsk.FilePath = @"C:\Users\sampleuser\Desktop\基于android平台的文件检索及收藏加密功能的设计与实现.docx";
            // The task type chooses which standard rules Initialize loads, so it must be set
            // before Initialize.
            tsk.taskType = "nkuB";
            tsk.taskSetting.StandardFormatDocumentPath = @"E:\Programs\ProjectEssayCompiler\TestDrive\zalsaRen\standard format.docx";
            tsk.Initialize();
            tsk.AddAChecker(new zalsaRen.Checkers.PaperLayoutAndParagraphAlignment.PaperLayoutAndParagraphAlignmentChecker());
            tsk.Run(TaskRunMode.WINFORM);
        }
    }
}
