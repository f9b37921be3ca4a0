/*
 * Gathers the text and formatting of each real footnote. FootnoteInfos reads the footnotes part,
 * converts each direct paragraph of a note into a ParagraphInfo through one shared Helper, and
 * keeps one FootnoteInfo per note in document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Checkers.Font
{
    /// <summary>
    /// Description of FootnoteInfo.
    /// </summary>
    public class FootnoteInfo
    {
        public long Id;
        public List<ParagraphInfo> FootnoteParagraphInfos = new List<ParagraphInfo>();

        public override string ToString()
        {
            string str = "[ FootnoteId ( " + Id.ToString() + " )]\n";

            foreach (ParagraphInfo pi in FootnoteParagraphInfos)
            {
                str += pi.ToString();
            }

            str += "\n";
            return str;
        }
    }

    public class FootnoteInfos
    {
        public List<FootnoteInfo> FootnoteInfoList = new List<FootnoteInfo>();
        public FootnoteInfos(WordprocessingDocument wd)
        {
            List<Footnote> fns = new List<Footnote>();
            Helper h = new Helper(wd.MainDocumentPart.Document);
            // A document with no footnotes part has no footnotes, and the list stays empty.
            if (wd.MainDocumentPart.FootnotesPart != null)
                fns = wd.MainDocumentPart.FootnotesPart.Footnotes.Elements<Footnote>().ToList<Footnote>();
            foreach (Footnote fn in fns)
            {
                // Only ids above 0 are kept; a note with id -1 or 0 produces no entry.
                if (fn.Id > 0)
                {
                    FootnoteInfo fni = new FootnoteInfo();
                    fni.Id = fn.Id;

                    // Paragraphs are taken with Elements, so only direct children count; a
                    // paragraph inside a table cell of the note is not read.
                    foreach (Paragraph p in fn.Elements<Paragraph>())
                    {
                        fni.FootnoteParagraphInfos.Add(h.GetParagraphInfo(p));
                    }
                    FootnoteInfoList.Add(fni);
                }
            }

        }
        /// <summary>
        /// Concatenates each note's dump and ends with one extra blank line; an empty list yields
        /// just a newline.
        /// </summary>
        public override string ToString()
        {
            String re = "";
            foreach (FootnoteInfo fni in FootnoteInfoList)
            {
                re += fni.ToString();
            }
            re += "\n";
            return re;
        }
    }

}
