/*
 * Contract for a checker that a Task runs over its document, plus the task's life-cycle states and
 * run modes.
 */
using System;

namespace zalsaRen.Core
{
    public interface IEssayChecker
    {
        void Run(Task task);
        void Cancel(Task task);

        String GetDescription(String cultureInfo);
        String GetName(String cultureInfo);
    }

    /// <summary>
    /// Task sets Uninitialized in its constructor, Ready in Initialize, Running in DebugRun and
    /// Aborted in Kill.
    /// </summary>
    public enum TaskState { Uninitialized, Ready, Running, Aborted, Terminated, Finished, BugCheck };
    public enum TaskRunMode { Shell, Console };

}
