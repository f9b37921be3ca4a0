/*
 * Finds, in the standard document held by a task's settings, the model paragraph whose formatting
 * a document part must follow. GetStandardFormatByDocumentPart turns the part into lookup text and
 * searches the standard document's top-level body paragraphs for one carrying a matching
 * attribute. It caches each result per part in the task's StandardFormatDictionary. Any failed
 * lookup, and both acknowledgement parts, give the shared Undefined paragraph instead: left
 * aligned, zero indents, holding one run with empty run properties.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using zalsaRen.Core.DocumentStructure;

namespace zalsaRen.Core.DocumentStructure
{
    public static class StandardFormats
    {
        /// <summary>
        /// Shared by every caller and every task; the Undefined getter adds its run on first use.
        /// </summary>
        private static Paragraph _Undefined = new Paragraph
        {
            ParagraphProperties = new ParagraphProperties()
            {
                Indentation = new Indentation() { Left = "0", Right = "0" },
                Justification = new Justification() { Val = JustificationValues.Left },
            }
        };

        /// <summary>
        /// Appended to _Undefined at most once by the getter, after which it is that paragraph's
        /// child.
        /// </summary>
        private static Run _DefaultRun = new Run
        {
            RunProperties = new RunProperties()
        {}
        };

        /// <summary>
        /// levelIndex is read only for LviParagraph. The result is the paragraph inside the
        /// standard document itself, not a copy, and the cache hands out that same instance again,
        /// so changes to it are seen by later callers.
        /// </summary>
        public static Paragraph GetStandardFormatByDocumentPart(DocumentParts documentpart, int levelIndex, Task task)
        {
            // The dictionary is read under the same lock taken for the Add below, so a lookup
            // never reads it while another thread adds to it.
            lock (task.taskSetting.StandardFormatDictionary)
            {
                // Headings are not cached: each level has a paragraph of its own.
                if (documentpart != DocumentParts.LviParagraph && task.taskSetting.StandardFormatDictionary.ContainsKey(documentpart))
                {
                    return task.taskSetting.StandardFormatDictionary[documentpart];
                }
            }

            string queryString = documentpart.ToString();

            // These two parts are never looked up or cached and always get Undefined.
            if (documentpart == DocumentParts.Acknowledgement || documentpart == DocumentParts.AcknowledgementContent)
            {
                return Undefined;
            }

            if (documentpart == DocumentParts.LviParagraph)
            {
                // Example: level 2 gives the lookup text LviParagraph2.
                queryString += levelIndex.ToString();
            }

            WordprocessingDocument thisDocument = task.taskSetting.standardDocument;
            try
            {
                // Only direct child paragraphs of the body are searched, and values compare
                // case-insensitively, so "lviparagraph2" also matches. First throws when nothing
                // matches, and the catch turns that into Undefined.
                Paragraph parasFound = thisDocument.MainDocumentPart.Document.Body.Elements<Paragraph>().First
                    (o => o.GetAttributes().Any(x => x.LocalName == EnvironmentVariables.Constants.DocPartLocalName && x.Value.ToLowerInvariant() == queryString.ToLowerInvariant()));
                if (parasFound.ParagraphProperties == null)
                {
                    // Gives callers a properties object to read even when the model paragraph has
                    // none; this changes the standard document's tree in memory.
                    parasFound.ParagraphProperties = new ParagraphProperties();
                }

                lock (task.taskSetting.StandardFormatDictionary)
                {
                    if (documentpart != DocumentParts.LviParagraph)
                        task.taskSetting.StandardFormatDictionary.Add(documentpart, parasFound);
                }
                return parasFound;
            }
            catch
            {
                // Reached on no match and on any other failure, such as a task whose
                // standardDocument was never set.
                return Undefined;
            }
        }

        

        public static Paragraph Undefined
        {
            get
            {
                lock (_Undefined)
                {
                    // The run is added only while the paragraph has none, under a lock on the
                    // paragraph, so two first reads cannot both append it.
                    if (!_Undefined.Elements<Run>().Any())
                    {
                        _Undefined.AppendChild(_DefaultRun);
                    }

                }
                return _Undefined;
            }
        }
    }

}
