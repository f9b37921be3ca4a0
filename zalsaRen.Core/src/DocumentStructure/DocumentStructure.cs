/*
 * Sorts a Word document's top-level paragraphs into thesis parts in one pass, driven by a region
 * that changes whenever a title paragraph is met. GenerateDocumentStructure reads the style and
 * numbering definitions and records each paragraph's automatic number into paragraphNumbering. It
 * then either switches region on a recognised title, collects a table-of-contents entry, or files
 * the paragraph under the current region, putting body headings and list items into per-level
 * lists. The lookup methods map DocumentParts values onto these lists. GetHeadingLevel reads
 * paragraphNumbering, so numbering must be recorded for a paragraph before it is classified, which
 * the loop does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Core.DocumentStructure
{
    /// <summary>
    /// The parts of one thesis (cover, abstracts, keywords, table of contents, headings, body,
    /// references, acknowledgement, appendix), found from its own text, outline levels and numbering.
    /// Every member holds the document's live paragraphs, so findings can point at them.
    /// </summary>
    public class DocumentStructure
    {
        /// <summary>
        /// Holds every accepted paragraph, empty ones included, in document order; the index from
        /// GetDocumentKeyElementIndexByName refers to this list.
        /// </summary>
        public List<Paragraph> AllParagraph = new List<Paragraph>();
        public List<Paragraph> Cover = new List<Paragraph>();
        public List<Paragraph> MainDocumentBody = new List<Paragraph>();
        public Paragraph ChineseAbstract;
        public List<Paragraph> ChineseAbstractContents = new List<Paragraph>();
        public Paragraph EnglishAbstract;
        public List<Paragraph> EnglishAbstractContents = new List<Paragraph>();
        public List<Paragraph> KeywordsInChinese = new List<Paragraph>();
        public List<Paragraph> KeywordsInEnglish = new List<Paragraph>();
        public Paragraph Menu;
        public List<Paragraph> MenuList = new List<Paragraph>();
        public Paragraph Reference;
        public List<Paragraph> ReferenceContents = new List<Paragraph>();
        public Paragraph Acknowledgement;
        public List<Paragraph> AcknowledgementContents = new List<Paragraph>();
        public Paragraph Appendix;
        public List<Paragraph> AppendixContents = new List<Paragraph>();
        /// <summary>[0] = every heading in order, [k] = the headings of level k.</summary>
        public List<Paragraph>[] LviParagraph = NewLevels();
        /// <summary>The level of each LviParagraph[0] item, in the same order.</summary>
        public List<int> TitleLevelMetaList = new List<int>();
        /// <summary>[0] = every numbered or bulleted paragraph that is no heading, [k] = those of list level k.</summary>
        public List<Paragraph>[] BulletLists = NewLevels();
        /// <summary>
        /// Set once any cover line maps to multi-layout item 10 or 11, and never reset afterwards.
        /// </summary>
        public bool IsMultiMajor;
        /// <summary>
        /// Indexed by the item number GetItemMapped gives a cover line; slot 0 and every unmatched
        /// item hold NoWherePointer, never null.
        /// </summary>
        public List<Paragraph> CoverSingleMajorInfoList;
        public List<Paragraph> CoverMultiMajorInfoList;
        /// <summary>A paragraph of no document, for findings that concern the whole document.</summary>
        public Paragraph NoWherePointer = new Paragraph();
        public DocumentKeyElementSequence documentElementSequence;
        public ParagraphNumbering paragraphNumbering = new ParagraphNumbering();

        /// <summary>
        /// A title paragraph sets its region from any region. FrontMatter and Body are entered only
        /// through the fall-through after the switch.
        /// </summary>
        enum Region { Cover, AbstractCN, AbstractEN, KeywordCN, KeywordEN, FrontMatter, Menu, Body, Reference, Acknowledgement, Appendix }

        /// <summary>
        /// Ten lists give levels 1 to 9 one list each, with index 0 holding all; callers clamp
        /// deeper levels to 9.
        /// </summary>
        static List<Paragraph>[] NewLevels()
        {
            return Enumerable.Range(0, 10).Select(i => new List<Paragraph>()).ToArray();
        }

        public static DocumentStructure GenerateDocumentStructure(WordprocessingDocument doc, HostApplications host)
        {
            var ds = new DocumentStructure();
            ds.CoverSingleMajorInfoList = Enumerable.Repeat(ds.NoWherePointer, 11).ToList();
            ds.CoverMultiMajorInfoList = Enumerable.Repeat(ds.NoWherePointer, 14).ToList();
            // Styles are keyed by id for the heading and list lookups; a later style with the same
            // id overwrites an earlier one.
            var styleDict = new Dictionary<string, Style>();
            if (doc.MainDocumentPart.StyleDefinitionsPart != null && doc.MainDocumentPart.StyleDefinitionsPart.Styles != null)
                foreach (Style s in doc.MainDocumentPart.StyleDefinitionsPart.Styles.Elements<Style>())
                    if (s.StyleId != null)
                        styleDict[s.StyleId.Value] = s;
            Numbering numbering = doc.MainDocumentPart.NumberingDefinitionsPart == null ? null : doc.MainDocumentPart.NumberingDefinitionsPart.Numbering;

            // Only paragraphs whose parent is the body or a block content control are taken, so
            // table cells and other nested paragraphs are left out.
            ds.AllParagraph = doc.MainDocumentPart.Document.Body.Descendants<Paragraph>().Where(p => p.Parent is Body || p.Parent is SdtContentBlock).ToList();
            Region region = Region.Cover;
            foreach (Paragraph p in ds.AllParagraph)
            {
                // Counts each automatically numbered paragraph in document order.
                NumberFormatValues numberFormat;
                // This runs before the empty-text check, so empty numbered paragraphs still
                // advance the counters. Any exception is swallowed, and the paragraph then simply
                // has no recorded number.
                try
                {
                    if (numbering != null)
                        DocumentStructureHelper.GetParagraphLevelNumbering(p, doc, numbering.Elements<NumberingInstance>(), numbering.Elements<AbstractNum>(), ds.paragraphNumbering, styleDict, out numberFormat, false, false);
                }
                catch
                {
                }
                // A paragraph made only of spaces, full-width spaces or underscores becomes empty
                // and is skipped with no change of region.
                string text = Normalize(p.InnerText);
                if (text == "")
                    continue;
                // Inside the table of contents, entries are collected before the title checks, so
                // no entry is ever taken as a title. The first paragraph that is not an entry
                // falls through.
                if (region == Region.Menu && IsTocEntry(p))
                {
                    ds.MenuList.Add(p);
                    continue;
                }
                string lower = text.ToLowerInvariant();
                // Titles match on the whole normalised text, while keyword lines and the appendix
                // match on a prefix; abstract and keyword are compared case-insensitively.
                if (text == "摘要") { ds.ChineseAbstract = p; region = Region.AbstractCN; continue; }
                if (lower == "abstract") { ds.EnglishAbstract = p; region = Region.AbstractEN; continue; }
                if (text.StartsWith("关键词")) { ds.KeywordsInChinese.Add(p); region = Region.KeywordCN; continue; }
                if (lower.StartsWith("keyword")) { ds.KeywordsInEnglish.Add(p); region = Region.KeywordEN; continue; }
                if (text == "目录") { ds.Menu = p; region = Region.Menu; continue; }
                if (text == "参考文献") { ds.Reference = p; region = Region.Reference; continue; }
                if (text == "致谢") { ds.Acknowledgement = p; region = Region.Acknowledgement; continue; }
                // A paragraph starting with 附录 opens the appendix only when
                // IsParagraphEndingWithTitleInalidTrailingChars is false for it; otherwise it
                // falls through like any other paragraph.
                if (text.StartsWith("附录") && !DocumentStructureHelper.IsParagraphEndingWithTitleInalidTrailingChars(p)) { ds.Appendix = p; region = Region.Appendix; continue; }

                // The level is computed for every paragraph that gets this far, though only the
                // keyword and body branches use it.
                int level = ds.GetHeadingLevel(p, styleDict);
                switch (region)
                {
                    case Region.Cover:
                        ds.Cover.Add(p);
                        // Each cover line is tried against both layouts, and 0 means no item. Only
                        // the first paragraph mapped to an item is kept, so a later line with the
                        // same item does not replace it.
                        int single = DocumentStructureHelper.GetItemMapped(true, text), multi = DocumentStructureHelper.GetItemMapped(false, text);
                        if (single > 0 && ds.CoverSingleMajorInfoList[single] == ds.NoWherePointer) ds.CoverSingleMajorInfoList[single] = p;
                        if (multi > 0 && ds.CoverMultiMajorInfoList[multi] == ds.NoWherePointer) ds.CoverMultiMajorInfoList[multi] = p;
                        ds.IsMultiMajor |= multi == 10 || multi == 11;
                        continue;
                    case Region.AbstractCN:
                        ds.ChineseAbstractContents.Add(p);
                        continue;
                    case Region.AbstractEN:
                        ds.EnglishAbstractContents.Add(p);
                        continue;
                    case Region.KeywordCN:
                    case Region.KeywordEN:
                        // A level-0 line not flagged by IsNextKeywords continues the current
                        // keyword list. A heading breaks out and starts Body below. A flagged line
                        // at level 0 sets FrontMatter and is filed nowhere.
                        if (level == 0 && !DocumentStructureHelper.IsNextKeywords(lower))
                        {
                            (region == Region.KeywordCN ? ds.KeywordsInChinese : ds.KeywordsInEnglish).Add(p);
                            continue;
                        }
                        break;
                    // Once references, acknowledgement or appendix is open, every later paragraph,
                    // headings included, stays there until another title is met.
                    case Region.Reference:
                        ds.ReferenceContents.Add(p);
                        continue;
                    case Region.Acknowledgement:
                        ds.AcknowledgementContents.Add(p);
                        continue;
                    case Region.Appendix:
                        ds.AppendixContents.Add(p);
                        continue;
                }
                // After the table of contents, or after the front matter at the first heading, the body begins.
                if (region != Region.Body && (region == Region.Menu || level > 0))
                    region = Region.Body;
                if (region != Region.Body)
                {
                    region = Region.FrontMatter;
                    continue;
                }
                // Headings go into [0] in document order and into the list of their level; levels
                // above 9 share list 9, while TitleLevelMetaList keeps the unclamped level.
                if (level > 0)
                {
                    ds.LviParagraph[0].Add(p);
                    ds.LviParagraph[Math.Min(level, 9)].Add(p);
                    ds.TitleLevelMetaList.Add(level);
                    continue;
                }
                // List items count as body text too, and are also indexed by list level.
                ds.MainDocumentBody.Add(p);
                int listLevel = ListLevel(p, styleDict);
                if (listLevel > 0)
                {
                    ds.BulletLists[0].Add(p);
                    ds.BulletLists[Math.Min(listLevel, 9)].Add(p);
                }
            }
            return ds;
        }

        /// <summary>
        /// The number label of an automatically numbered paragraph (e.g. "2.1"), with true; "" and
        /// false for a paragraph without automatic numbering.
        /// </summary>
        public string GetParagraphNumbering(Paragraph p, out bool isAutoNumbered)
        {
            string label;
            // The label comes from paragraphNumbering as filled during GenerateDocumentStructure;
            // a paragraph whose numbering failed or was never recorded returns "".
            isAutoNumbered = paragraphNumbering.ParagraphNumberingDecimalFmt.TryGetValue(p, out label);
            return isAutoNumbered ? label : "";
        }

        /// <summary>The paragraph that stands for a part: the title of a titled part, the first line of a content part.</summary>
        public Paragraph GetDocumentKeyElementParagraphByName(DocumentParts dp)
        {
            // Titled parts return their title, or null when it was not found. Keyword parts return
            // the keyword line. Other parts, such as Cover, return the first paragraph of their
            // list, or null when the list is empty.
            switch (dp)
            {
                case DocumentParts.abstractCN: return ChineseAbstract;
                case DocumentParts.abstractEN: return EnglishAbstract;
                case DocumentParts.Menu: return Menu;
                case DocumentParts.Reference: return Reference;
                case DocumentParts.Acknowledgement: return Acknowledgement;
                case DocumentParts.Appendix: return Appendix;
                case DocumentParts.KeywordInChinese: return KeywordsInChinese.FirstOrDefault();
                case DocumentParts.KeywordInEnglish: return KeywordsInEnglish.FirstOrDefault();
                default: return GetDocumentKeyElementList(dp, 0).FirstOrDefault();
            }
        }

        /// <summary>The index of the part's paragraph in AllParagraph, null when the part is absent; count = its paragraphs.</summary>
        public int? GetDocumentKeyElementIndexByName(DocumentParts dp, out int count)
        {
            Paragraph p = GetDocumentKeyElementParagraphByName(dp);
            // count is set before the null check, so it is valid even when the part is absent. It
            // is 1 or 0 for a single-title part, and the number of all headings for LviParagraph.
            count = GetDocumentKeyElementList(dp, 0).Count;
            if (p == null)
                return null;
            return AllParagraph.IndexOf(p);
        }

        /// <summary>The paragraphs of a part (for LviParagraph those of the given level; 0 = all).</summary>
        public List<Paragraph> GetDocumentKeyElementList(DocumentParts dp, int level)
        {
            switch (dp)
            {
                // Merges both cover layouts, drops unmatched slots and paragraphs mapped in both
                // layouts, and orders the rest by document position.
                case DocumentParts.CoverInfo: return CoverSingleMajorInfoList.Concat(CoverMultiMajorInfoList).Where(p => p != NoWherePointer).Distinct().OrderBy(p => AllParagraph.IndexOf(p)).ToList();
                case DocumentParts.Cover: return Cover;
                case DocumentParts.MainDocumentBody: return MainDocumentBody;
                // English body paragraphs are those whose trimmed text starts with an ASCII
                // letter; one opening with a digit or a Chinese character is left out.
                case DocumentParts.MainDocumentBodyInEnglish: return MainDocumentBody.Where(p => Regex.IsMatch(p.InnerText.Trim(), "^[a-zA-Z]")).ToList();
                case DocumentParts.abstractCN_Content: return ChineseAbstractContents;
                case DocumentParts.abstractEN_Content: return EnglishAbstractContents;
                // The keyword line itself is the part's title; the lines after it are its content.
                case DocumentParts.KeywordInChinese: return KeywordsInChinese.Take(1).ToList();
                case DocumentParts.KeywordInChineseContent: return KeywordsInChinese.Skip(1).ToList();
                case DocumentParts.KeywordInEnglish: return KeywordsInEnglish.Take(1).ToList();
                case DocumentParts.KeywordInEnglishContent: return KeywordsInEnglish.Skip(1).ToList();
                // level indexes the ten per-level lists directly, so a value outside 0 to 9
                // throws.
                case DocumentParts.LviParagraph: return LviParagraph[level];
                case DocumentParts.MenuContent: return MenuList;
                case DocumentParts.ReferneceContent: return ReferenceContents;
                case DocumentParts.AcknowledgementContent: return AcknowledgementContents;
                case DocumentParts.AppendixContent: return AppendixContents;
                default:
                    // Titled parts yield a one-item list, or an empty one when the title was not
                    // found. Most other cases return the live field itself, so changing that list
                    // changes the structure.
                    Paragraph title = GetDocumentKeyElementParagraphByName(dp);
                    return title == null ? new List<Paragraph>() : new List<Paragraph> { title };
            }
        }

        /// <summary>True when the file opens as a WordprocessingDocument with a body; never throws.</summary>
        public static bool IsValidOpenXmlFile(string path)
        {
            try
            {
                // The file is opened read-only and disposed before the result is returned. Any
                // exception, including a null reference from a package without a main part,
                // becomes false.
                using (var doc = WordprocessingDocument.Open(path, false))
                    return doc.MainDocumentPart.Document.Body != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Text without spaces, full-width spaces and underscores, so that 摘  要 reads 摘要.</summary>
        static string Normalize(string text)
        {
            // Only ordinary and full-width spaces and underscores are removed, so a tab inside the
            // text stays; Trim then strips outer whitespace of any kind.
            return text.Replace(" ", "").Replace("\u3000", "").Replace("_", "").Trim();
        }

        static bool IsTocEntry(Paragraph p)
        {
            string styleId = p.ParagraphProperties == null || p.ParagraphProperties.ParagraphStyleId == null ? "" : p.ParagraphProperties.ParagraphStyleId.Val.Value;
            string fields = string.Concat(p.Descendants<FieldCode>().Select(f => f.Text)) + string.Concat(p.Descendants<SimpleField>().Select(f => f.Instruction.Value));
            // Any one signal is enough: a content-control parent, a direct hyperlink child, a TOC
            // or PAGEREF field, a style id starting with toc, dot or ellipsis leaders before a
            // final number, or a tab plus a final number. For example, 1 绪论, a tab and 1 matches
            // the last rule.
            return p.Parent is SdtContentBlock || p.Elements<Hyperlink>().Any() || fields.Contains("TOC") || fields.Contains("PAGEREF")
                || styleId.StartsWith("toc", StringComparison.OrdinalIgnoreCase)
                || Regex.IsMatch(p.InnerText, @"(\.{3,}|…+|·{3,})\s*\d+\s*$") || (p.Descendants<TabChar>().Any() && Regex.IsMatch(p.InnerText, @"\d+\s*$"));
        }

        /// <summary>
        /// The heading level (1-based) from the outline level of the paragraph or its styles, else
        /// from automatic numbering in the form of a chapter number (%1, %1.%2, 第%1章; lists such as
        /// %1. or (%1) are no headings), else from a hand-written number such as 第1章 or 1.2; 0 for no heading.
        /// </summary>
        int GetHeadingLevel(Paragraph p, Dictionary<string, Style> styleDict)
        {
            // Paragraphs flagged by IsParagraphEndingWithTitleInalidTrailingChars, and those over
            // 50 trimmed characters, are never headings, whatever their style or numbering.
            if (DocumentStructureHelper.IsParagraphEndingWithTitleInalidTrailingChars(p) || p.InnerText.Trim().Length > 50)
                return 0;
            // The paragraph's own outline level wins; otherwise the first style yielded by
            // StyleChain that defines one is used.
            OutlineLevel outline = p.ParagraphProperties == null ? null : p.ParagraphProperties.OutlineLevel;
            foreach (Style s in DocumentStructureHelper.StyleChain(p, styleDict))
                if (outline == null && s.StyleParagraphProperties != null)
                    outline = s.StyleParagraphProperties.OutlineLevel;
            // Only outline values 0 to 8 count, giving levels 1 to 9; 9 and above fall through to
            // the numbering and text rules.
            if (outline != null && outline.Val != null && outline.Val.Value < 9)
                return outline.Val.Value + 1;
            // A numbered paragraph is judged by its level text alone. %1.%2 or 第%1章 make a
            // heading; %1. fails on its trailing dot and returns 0 without the text patterns being
            // tried.
            if (paragraphNumbering.ParagraphNumberingLevelText.ContainsKey(p))
                return Regex.IsMatch(paragraphNumbering.GetParagraphLevelText(p), @"^第?%\d(\.%\d)*[章节]?$") ? paragraphNumbering.GetTitleParagraphLevelInferedByNumbering(p) : 0;
            string text = p.InnerText.Trim();
            // 第 followed by Arabic or Chinese numerals and 章 at the start makes level 1.
            if (Regex.IsMatch(text, @"^第[0-9一二三四五六七八九十]+章"))
                return 1;
            // A hand-written number needs whitespace after it, or a non-digit, non-dot character
            // right after a dotted number. For example, 1.2.3 方法 has two dots and gives level 3,
            // 2.1文档 gives 2, and 2020年 or 1. gives 0.
            Match m = Regex.Match(text, @"^\d+((\.\d+){0,2})([\s\u3000]+|(?<=\.\d+)(?=[^\d.\s]))\S");
            return m.Success ? m.Groups[1].Value.Count(c => c == '.') + 1 : 0;
        }

        /// <summary>The list level (1-based) of a numbered or bulleted paragraph, 0 for others.</summary>
        static int ListLevel(Paragraph p, Dictionary<string, Style> styleDict)
        {
            NumberingProperties numPr = DocumentStructureHelper.GetNumberingProperties(p, styleDict);
            if (numPr == null)
                return 0;
            // A numbering reference without a level counts as level 1; ilvl 0 gives 1 and ilvl 2
            // gives 3.
            return numPr.NumberingLevelReference == null ? 1 : numPr.NumberingLevelReference.Val.Value + 1;
        }
    }
}
