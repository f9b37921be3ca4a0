/*
 * Compares the template paragraphs marked in the standard document with the matching paragraphs of
 * the checked document, and records a formatting exception when their text differs. Run takes the
 * marked paragraphs from the standard body and parses each one's doc-part attribute into a
 * DocumentParts key. It asks the task's document structure where that part sits, then compares the
 * text. Reference and Appendix paragraphs only need to start with the template text, while other
 * parts must match exactly after trimming.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;
using zalsaRen.Interop.FontServices;
using System.Linq;

namespace zalsaRen.Checkers.FixedDocumentElementChecker {
    public class FixedDocumentElementChecker : IEssayChecker {
        public void Run(Task task) {
            // Template paragraphs are selected only by the presence of an "exact" attribute in the
            // zalsaRen namespace; the attribute's value is never read.
            var fixedParagraphs = from para in task.taskSetting.standardDocument.MainDocumentPart.Document.Body.Elements<Paragraph>()
                         where (from attr in para.GetAttributes()
                                where attr.LocalName == Core.EnvironmentVariables.Constants.ExactAttributeLocalName &&
                                attr.NamespaceUri == Core.EnvironmentVariables.Constants.zalsaRenUri
                                select attr).Any()
                         select para;
            var fontManager = new Helper(task.TaskObjectRoot.MainDocumentPart.Document);
            foreach (var para in fixedParagraphs) {
                var docPartAttr = para.GetAttribute(Core.EnvironmentVariables.Constants.DocPartLocalName, Core.EnvironmentVariables.Constants.zalsaRenUri);
                var elementCount = 0;
                // The parse ignores case, and a value that names no DocumentParts member throws an
                // ArgumentException.
                var key = (DocumentParts)System.Enum.Parse(typeof(DocumentParts), docPartAttr.Value, true);
                var docIndex = task.documentStructure.GetDocumentKeyElementIndexByName(key, out elementCount);
                // A null index means the part was not located, so no exception is recorded for it.
                if (docIndex != null) {
                    var targetElement = task.documentStructure.AllParagraph[docIndex.Value];
                    if (key == DocumentParts.Reference || key == DocumentParts.Appendix) {
                        // This is a prefix test, so a template "References" accepts "References:"
                        // but rejects " References".
                        if (!targetElement.InnerText.StartsWith(para.InnerText)) {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, DocumentPartsExtensions.ToReadableChinese(key, -1) + "的写法错误" + para.InnerText, targetElement, task, true));
                        }
                    } else {
                        // Trimming both sides ignores outer whitespace, but inner spacing still
                        // has to match.
                        if (targetElement.InnerText.Trim() != para.InnerText.Trim()) {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, DocumentPartsExtensions.ToReadableChinese(key, -1) + "的写法应为" + para.InnerText, targetElement, task, true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Run checks for no cancellation, so this has nothing to stop.
        /// </summary>
        public void Cancel(Task task) {
        }

        /// <summary>
        /// The culture argument is ignored, so the same text comes back for any culture.
        /// </summary>
        public string GetDescription(string cultureInfo) {
            return "Checks texts for fixed parts of the document.";
        }

        public string GetName(string cultureInfo) {
            return "Document Fixed Parts Checker";
        }
    }
}
