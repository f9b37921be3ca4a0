using System.Collections.Generic;
using System.Linq;
using Xunit;
using zalsaRen.Core;

// Some tests change the working directory, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zalsaRen.Tests
{
    /// <summary>Runs a checker through a Task as its console entry joins them, and returns the findings as the console lists them.</summary>
    static class Check
    {
        public static List<string> Findings(Thesis thesis, IEssayChecker checker)
        {
            using var task = thesis.Initialize(checker);
            task.Run(TaskRunMode.Shell);
            return task.GetEssayExceptionCollectionSnapShot().Merge().Select(e => e.ToString()).ToList();
        }
    }
}
