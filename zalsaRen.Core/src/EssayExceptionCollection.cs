/*
 * Folds the raw essay messages into display entries. Merge first joins exceptions that share a
 * faulty element. Then, paragraph by paragraph, it groups run-level exceptions whose runs sit next
 * to each other into DisplayReadyEssayException entries, ordered with
 * EssayExceptionPositionComparer, and finally appends the paragraph-level exceptions. The result
 * is cached in mergedResult, so messages added to essayException after the first call are not
 * reflected. Exceptions on elements other than runs and paragraphs are not part of the merged
 * result.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace zalsaRen.Core
{
    /// <summary>
    /// Contains message from zalsaRen(tm) Core API components.
    /// Note: It is potentially costly to merge a stream of EssayException into a EssayExceptionCollection
    /// </summary>
    public class EssayExceptionCollection
    {
        /// <summary>
        /// Contains all zalsaRen messages(or EssayException).
        /// </summary>
        internal List<EssayException> essayException = new List<EssayException>();

        /// <summary>
        /// Filters lazily on each enumeration with exact equality, so an exception whose type holds
        /// several flags, as Merge produces, matches only that exact combination.
        /// </summary>
        public IEnumerable<EssayException> this[ExceptionType et]
        {
            get
            {
                return from ee in essayException where ee.exceptionType==et select ee;
            }
        }

        /// <summary>
        /// Null until the first Merge call; afterwards Merge returns it unchanged.
        /// </summary>
        internal IEnumerable<EssayException> mergedResult=null;

        /// <summary>
        /// Merges exceptions clustered on the same OpenXmlElement
        /// </summary>
        public IEnumerable<EssayException> Merge()
        {
            if (mergedResult != null)
                return mergedResult;
            // Keyed by element reference; the first exception seen for an element absorbs later
            // ones and is itself modified, so the originals in essayException change too.
            var byElement = new Dictionary<OpenXmlElement, EssayException>();
            var finalList = new List<EssayException>();
            foreach (EssayException exception in essayException)
            {
                if (byElement.ContainsKey(exception.faultyElement))
                {
                    var e = byElement[exception.faultyElement];
                    e.Description = e.Description + ";" + exception.Description;
                    e.exceptionType = e.exceptionType | exception.exceptionType;
                }
                else
                {
                    byElement.Add(exception.faultyElement, exception);
                }
            }
            // Deferred query; it is narrowed with Except as paragraphs are handled, so each run
            // exception is emitted once.
            var possibilityRun = from o in byElement.Values
                                 where o.faultyElement.LocalName == "r"
                                 select o;
            // A paragraph can be added once per run exception; later visits find no remaining
            // exceptions and are skipped.
            var paraList = new List<Paragraph>();
            foreach (EssayException ee in essayException)
            {
                // Only runs directly in a paragraph, or in a hyperlink directly in one, lead to
                // their paragraph.
                if (ee.faultyElement.LocalName == "r")
                {
                    if (ee.faultyElement.Parent.LocalName == "hyperlink")
                    {
                        if (ee.faultyElement.Parent.Parent.LocalName == "p")
                        {
                            paraList.Add(ee.faultyElement.Parent.Parent as Paragraph);
                        }
                    }
                    if (ee.faultyElement.Parent.LocalName == "p")
                    {
                        paraList.Add(ee.faultyElement.Parent as Paragraph);
                    }
                }
            }
            foreach (Paragraph p in paraList)
            {
                // Runs inside a hyperlink belong to the paragraph that holds the hyperlink.
                var ee=from o in possibilityRun where o.faultyElement.Ancestors<Paragraph>().FirstOrDefault() == p select o;
                var paragraphExceptions=ee.ToList();
                if (paragraphExceptions.Count == 0)
                    continue;
                if (paragraphExceptions.Count == 1)
                {
                    var d = new DisplayReadyEssayException();
                    d.Link(paragraphExceptions[0]);
                    finalList.Add(d);
                    possibilityRun = possibilityRun.Except(paragraphExceptions);
                    continue;
                }
                var possibilityRuns = new List<Run>();
                paragraphExceptions.Sort(new EssayExceptionPositionComparer());
                paragraphExceptions.ForEach(o=>possibilityRuns.Add(o.faultyElement as Run));
                possibilityRun = possibilityRun.Except(paragraphExceptions);
                // All runs of the paragraph in document order, hyperlink runs included; adjacency
                // is judged by index in this list.
                var actualRuns = p.Descendants<Run>().ToList();
                var entry = new DisplayReadyEssayException();
                var lastExc = paragraphExceptions[0];
                var currentRunIdx = actualRuns.IndexOf(possibilityRuns[0]);
                var lastRunNum = 0;
                // The first pass starts at the paragraph's first run; if that is not a problem
                // run, the outer loop jumps to the first problem run and retries.
                var lastRun = actualRuns[0];
                var nextProblemRun = possibilityRuns[0];
                var linkedCount = 0;
                var match = false;
                while (true)
                {
                    // Links problem runs while each is the very next run in actualRuns. Example:
                    // runs R0..R4 with problems on R1, R2 and R4 give one entry for R1 and R2,
                    // then one for R4.
                    while (nextProblemRun==lastRun)
                    {
                        // True only on the first link of a group, because lastExc was just set to
                        // this exception; it marks that the entry holds something before a gap
                        // closes it.
                        if (lastExc == paragraphExceptions[linkedCount] )
                        {
                            match = true;
                        }
                        entry.Link(paragraphExceptions[linkedCount]);
                        lastExc = paragraphExceptions[linkedCount];
                        currentRunIdx++;
                        linkedCount++;
                        // Ends this paragraph as soon as its last problem run is linked.
                        if (linkedCount == possibilityRuns.Count)
                        {
                            finalList.Add(entry);
                            break;
                        }
                        nextProblemRun = possibilityRuns[linkedCount];
                        lastRun = actualRuns[currentRunIdx];
                    }
                    if (linkedCount == possibilityRuns.Count)
                        break;
                    // A gap between problem runs ends this entry; the next group starts another.
                    if (match)
                    {
                        match = false;
                        finalList.Add(entry);
                        entry = new DisplayReadyEssayException();
                    }
                    if (linkedCount < paragraphExceptions.Count)
                    {
                        lastExc = paragraphExceptions[linkedCount];
                        currentRunIdx = actualRuns.IndexOf(possibilityRuns[linkedCount]);
                        nextProblemRun = possibilityRuns[linkedCount];
                        lastRun = actualRuns[currentRunIdx];
                        continue;
                    }
                    break;
                }
            }
            // Paragraph-level exceptions, as folded above, are appended; Union drops duplicates by reference.
            return mergedResult= finalList.Union(from paraException in byElement.Values where paraException.faultyElement.LocalName == "p" select paraException);
        }
    }
    public sealed class DisplayReadyEssayException : EssayException
    {
        public List<OpenXmlElement> linkedFaultyElement { get; set; }
        internal DisplayReadyEssayException()
        {
            linkedFaultyElement =new List<OpenXmlElement>();
        }

        /// <summary>
        /// Appends descriptions with ';' and ORs the types, while faultyElement, isError and task
        /// take the values of the most recently linked exception; linkedFaultyElement keeps every
        /// linked element in call order.
        /// </summary>
        public void Link(EssayException ee)
        {
            Description = Description == null ? ee.Description : Description + ";" + ee.Description;
            this.faultyElement = ee.faultyElement;
            this.exceptionType |= ee.exceptionType;
            this.isError = ee.isError;
            this.task = ee.task;
            linkedFaultyElement.Add(ee.faultyElement);
        }
    }

    class EssayExceptionPositionComparer : IComparer<EssayException>
    {
        /// <summary>
        /// Returns -1 when ee2's element is a later sibling of ee1's, otherwise 1; it never returns
        /// 0, and elements under different parents, such as a run inside a hyperlink, compare as 1.
        /// </summary>
        public int Compare(EssayException ee1, EssayException ee2)
        {
            var query = ee1.faultyElement.ElementsAfter();
            if (query.Contains(ee2.faultyElement))
            {
                return -1;
            }
            else
                return 1;
        }
    }
}
