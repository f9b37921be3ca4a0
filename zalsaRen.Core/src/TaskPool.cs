/*
 * Keeps a process-wide list of tasks, to which Initialize adds each task, and lets callers find
 * tasks by taskType or abort them. GetTask returns a deferred query, so it reflects the list at
 * the moment it is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using zalsaRen.Core;
using System.Threading.Tasks;

namespace zalsaRen.Core
{
    public static class TaskPool
    {
        internal static List<Task> TasksInPool = new List<Task>();

        public static IEnumerable<Task> GetTask(string taskType)
        {
            return TasksInPool.Where(o => o.taskType == taskType);
        }

        public static IEnumerable<Task> GetTask(Task task)
        {
            return GetTask(task.taskType);
        }

        public static void Kill()
        {

            // Each Kill takes only that task's own lock, so tasks can be aborted in parallel; the
            // shared list itself is not locked.
            Parallel.ForEach(TasksInPool, (o) =>
            {
                o.Kill();
            });
        }

        public static void Kill(string taskType)
        {
            Parallel.ForEach(GetTask(taskType), (o) =>
            {
                o.Kill();
            });
        }
    }
}
