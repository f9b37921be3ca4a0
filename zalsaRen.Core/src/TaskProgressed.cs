/*
 * Event data carrying a task's current state and its reported progress percentage.
 */
namespace zalsaRen.Core
{
    public class TaskProgressed : System.EventArgs
    {
        public TaskState CurrentState;
        public int ReportedPercentage;
    }
}
