using System;
using zalsaRen;
using DocumentFormat.OpenXml.Wordprocessing;
using zalsaRen.Checkers.AbstractChecker;

namespace zalsaRenAbstractChecker
{
    class _test
    {
        static void Main(string[] args)
        {
            Console.WriteLine("===================Task Information===================");

            AbstractChecker checker = new AbstractChecker();

            // init task
            string path1 = args[0];  //检测文件demo
            // Both paths come from the command line.
            string path2 = args[1]; //标准格式文件
            // The task type value is passed through as given and decides which check set the task
            // uses.
            string type = "nkuB";                                             //检测类型
            zalsaRen.Core.Task task = new zalsaRen.Core.Task();
            task.FilePath = path1;
            task.taskSetting.StandardFormatDocumentPath = path2;
            task.taskType = type;
            
            //init
            task.Initialize();
            // The checker is added after task.Initialize(), so it joins a task that already holds
            // the paths and type set above.
            task.AddAChecker(checker);

            //run
            task.Run(zalsaRen.Core.TaskRunMode.Console);
            


        }
    }
}
