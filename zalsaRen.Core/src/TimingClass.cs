/*
 * Measures user-mode CPU time of one thread of the current process between StartTimer and
 * StopTimer; Task prints it for each checker.
 */
using System;
using System.Diagnostics;
namespace zalsaRen.Core
{
    class TimingClass
    {
        public TimingClass()
        {
            StartTime = new TimeSpan(0);
            Duration = new TimeSpan(0);
        }

        private TimeSpan StartTime;
        public TimeSpan Duration;
        public void StartTimer()
        {
            // A full collection runs and pending finalizers finish before the start reading is
            // taken, so that work falls outside the measured span.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Threads[0] is the first thread the process reports; CPU time spent on other threads
            // is not counted.
            StartTime = Process.GetCurrentProcess().Threads[0].UserProcessorTime;

        }

        public TimeSpan ShowDuration()
        {
            Console.WriteLine(Duration);
            return Duration;
        }

        public void StopTimer()
        {
            // Without a prior StartTimer, StartTime is zero and Duration is that thread's whole
            // user CPU time.
            Duration = Process.GetCurrentProcess().Threads[0].UserProcessorTime.Subtract(StartTime);

        }
    }

}
