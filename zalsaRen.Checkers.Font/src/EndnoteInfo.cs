/*
 * Gathers the text and formatting of each real endnote. EndnoteInfos reads the endnotes part,
 * turns every direct paragraph of each note into a ParagraphInfo through Helper, and stores one
 * EndnoteInfo per note. ToString on either class builds a plain-text dump for inspection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Checkers.Font
{
    /// <summary>
    /// Description of EndnoteInfo.
    /// </summary>
    public class EndnoteInfo
    {
        public long Id;
        public List<ParagraphInfo> EndnoteParagraphInfos = new List<ParagraphInfo>();

        public override string ToString()
        {
            string str = "[ EndnoteId ( " + Id.ToString() + " )]\n";

            foreach (ParagraphInfo pi in EndnoteParagraphInfos)
            {
                str += pi.ToString();
            }

            str += "\n";
            return str;
        }
    }

    public class EndnoteInfos
    {
        public List<EndnoteInfo> EndnoteInfoList = new List<EndnoteInfo>();
        public EndnoteInfos(WordprocessingDocument wd)
        {
            List<Endnote> endnotes = new List<Endnote>();
            // One Helper, built from the main document, is reused for every paragraph of every
            // note.
            Helper h = new Helper(wd.MainDocumentPart.Document);
            // A document with no endnotes part has no endnotes, and the list stays empty.
            if (wd.MainDocumentPart.EndnotesPart != null)
                endnotes = wd.MainDocumentPart.EndnotesPart.Endnotes.Elements<Endnote>().ToList<Endnote>();
            foreach (Endnote endnote in endnotes)
            {
                // Notes with an id of 0 or below are skipped, so ids -1 and 0 are dropped and id 1
                // is kept.
                if (endnote.Id > 0)
                {
                    EndnoteInfo eni = new EndnoteInfo();
                    eni.Id = endnote.Id;

                    // Elements reads direct child paragraphs only, so paragraphs nested inside a
                    // table in a note are not collected.
                    foreach (Paragraph p in endnote.Elements<Paragraph>())
                    {
                        eni.EndnoteParagraphInfos.Add(h.GetParagraphInfo(p));
                    }
                    EndnoteInfoList.Add(eni);
                }
            }

        }
        public override string ToString()
        {
            String re = "";
            foreach (EndnoteInfo eni in EndnoteInfoList)
            {
                re += eni.ToString();
            }
            re += "\n";
            return re;
        }
    }

}
