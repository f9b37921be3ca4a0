/*
 * Checks that a document's key elements follow the order of the standard template, and that every
 * required element is present, adding each problem to the task as an exception. Run compares each
 * adjacent pair in the document's sequence by the standard's order. For a pair in the wrong order,
 * it finds the document element ranked latest in the standard before the second element and
 * reports that the second element should directly follow it. It then reports standard elements
 * missing from the document, unless their template paragraph is marked conditional.
 */
using System;
using System.Linq;
using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Checkers.DocumentKeyElementSequenceChecker
{
    public class zalsaRenDocumentKeyElementSequenceChecker : zalsaRen.Core.IEssayChecker
    {
        public void Run(Core.Task task)
        {
            #region Distribute to method
            var keyElementSequence = task.documentStructure.documentElementSequence;
            var standardElementSequence = task.taskSetting.standardDocumentKeyElementSequence;

            // Stopping one short keeps i + 1 in range, so an empty or one-element sequence checks
            // no pairs.
            for (var i = 0; i < keyElementSequence.documentKeyElmentSequence.Count() - 1; i++)

                if (!(DocumentKeyElementSequence.Compare(keyElementSequence.documentKeyElmentSequence[i], keyElementSequence.documentKeyElmentSequence[i + 1], standardElementSequence) > 0))
                {
                    // Example: with standard A,B,C,D and document A,C,B, the pair (C,B) fails and
                    // this keeps only A, so B should follow A. IndexOf gives -1 for elements not
                    // in the standard, so these always qualify.
                    var placedBeforeSuccessor = from o in keyElementSequence.documentKeyElmentSequence where standardElementSequence.documentKeyElmentSequence.IndexOf(o) < standardElementSequence.documentKeyElmentSequence.IndexOf(keyElementSequence.documentKeyElmentSequence[i + 1]) select o;

                    // Nothing ranks before the successor, for example the standard's first
                    // element, so there is no predecessor to name.
                    if (placedBeforeSuccessor.Count() == 0)
                    {
                        continue;
                    }
                    var currentIndex = placedBeforeSuccessor.Max(o => standardElementSequence.documentKeyElmentSequence.IndexOf(o));
                    DocumentParts previousElementOfCurrentSwitchingElement;


                    // If only non-standard elements qualified, currentIndex is -1 and indexing
                    // throws, so the catch falls back to the document's first element.
                    try
                    {
                        previousElementOfCurrentSwitchingElement = standardElementSequence.documentKeyElmentSequence[currentIndex];
                        if (currentIndex > standardElementSequence.documentKeyElmentSequence.IndexOf(keyElementSequence.documentKeyElmentSequence[i + 1]))
                        {
                            previousElementOfCurrentSwitchingElement = keyElementSequence.documentKeyElmentSequence[0];
                        }

                    }
                    catch
                    {
                        previousElementOfCurrentSwitchingElement = keyElementSequence.documentKeyElmentSequence[0];
                    }

                    var errorStr = "错误关键字顺序:" + (keyElementSequence.documentKeyElmentSequence[i + 1].ToReadableChinese(0) + "应当紧贴" + previousElementOfCurrentSwitchingElement.ToReadableChinese(0) + "之后出现");
                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.ElementSequence, errorStr, task.documentStructure.NoWherePointer, task, true));
                }

            // Except removes duplicates and keeps the standard's order.
            var missingElements = standardElementSequence.documentKeyElmentSequence.Except(keyElementSequence.documentKeyElmentSequence);
            foreach (var missingElement in missingElements)
            {
                // A template paragraph with an attribute whose local name is "conditional" marks
                // the element as optional, so its absence is not reported.
                if (standardElementSequence.documentKeyElementParagraphDictionary[missingElement].GetAttributes().Where(o => o.LocalName == "conditional").Count() == 0)
                {
                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Element, "缺少关键元素" + missingElement.ToReadableChinese(0), task.documentStructure.NoWherePointer, task, true));
                }
            }
            #endregion
        }

        public void Cancel(Core.Task task)
        {
        }

        public string GetDescription(string cultureInfo)
        {
            return "Checks document key elements' orders, and ensures all required parts presence in the document.";
        }

        public string GetName(string cultureInfo)
        {
            return "Document Element Order Checker";
        }
    }
}
