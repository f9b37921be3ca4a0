/*
 * Builds one task from the two command-line arguments, attaches a single directory checker to it
 * and runs it in console mode.
 */
using System;
using zalsaRen.Core;
namespace zalsaRen.Checkers.DirectoryChecker
{
    public class Program
    {
        /// <summary>
        /// 主方法
        /// </summary>
        /// <param name="args">系统参数</param>
        static void Main(string[] args)
        {
            Console.WriteLine("===================Task Information===================");
            DirectoryChecker oneChecker = new DirectoryChecker();
            zalsaRen.Core.Task task = new zalsaRen.Core.Task();
            // Two arguments are required, the file path first and the standard format document
            // path second; with fewer, indexing args throws IndexOutOfRangeException before
            // anything runs.
            task.FilePath = args[0];

            task.taskSetting.StandardFormatDocumentPath = args[1];
            task.taskType = "nkuB"; 
            task.Initialize();
            task.AddAChecker(oneChecker);
            // TaskRunMode.Console runs the task to completion and lists the findings.
            task.Run(TaskRunMode.Console);
        }
    }
}
