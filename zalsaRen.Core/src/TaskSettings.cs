/*
 * Per-task settings: fixed host, threshold and paper width values, plus the standard document that
 * formats are compared against and the cache StandardFormats fills from it.
 */
using System;
using System.Collections.Generic;
using zalsaRen.Core.DocumentStructure;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
namespace zalsaRen.Core
{
    public class TaskSettings
    {
        public readonly HostApplications hostApp = HostApplications.MsOffice2010;
        public readonly double threshold = 0;
        public readonly double paperWidth = 146.40;
        public DocumentKeyElementSequence standardDocumentKeyElementSequence = new DocumentKeyElementSequence();
        public Dictionary<DocumentParts, Paragraph> StandardFormatDictionary = new Dictionary<DocumentParts, Paragraph>();
        /// <summary>
        /// A relative path, resolved against the current working directory.
        /// </summary>
        public String StandardFormatDocumentPath = @"..\standardFormat.docx";

        /// <summary>
        /// Not opened here; while it stays null, every format lookup gives
        /// StandardFormats.Undefined.
        /// </summary>
        public WordprocessingDocument standardDocument;

    }
}
