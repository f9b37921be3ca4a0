/*
 * Classifies the paragraphs of a Word document by text and by list numbering. GetItemMapped
 * matches a label line against the fixed Items list and turns its index into a field number.
 * IsNextKeywords and IsParagraphEndingWithTitleInalidTrailingChars test paragraph text against
 * fixed keyword and punctuation sets. GetParagraphLevelNumbering takes a paragraph's numbering
 * from its own properties or its style chain and records its format in a ParagraphNumbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using zalsaRen.Core.EnvironmentVariables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Core.DocumentStructure
{
    public class DocumentStructureHelper
    {
        public static int GetItemMapped(bool SingleMajor,  string pattern)
        {
            // Spaces and underscores are removed before matching, so a blank or all-underscore
            // line gives -1.
            string label = pattern.Replace(" ", "");
            label = label.Replace("_", "");
            if (label == "")
                return -1;

            for (int i = 0; i < Items.Length; i++)
            {
                // Items are tried in order, with their spaces removed too, and the first prefix
                // match wins, so the label may carry trailing text after the colon.
                if (label.StartsWith(Items[i].Replace(" ", "")))
                {
                    if (SingleMajor)
                    {
                        // For example, SingleMajor with index 3 gives 4 and index 10 gives 9;
                        // otherwise index 0 gives 2 and index 11 gives 13.
                        if (i <= 7)
                            return i + 1;
                        else
                            return i - 1;
                    }
                    else
                        return i + 2;
                }
            }

            return -1;
        }

        public static bool IsNextKeywords(string text)
        {
            // Both the exact match and the prefix test read the text lowercased, as the keys are.
            return Keys.Contains<string>(text.ToLowerInvariant()) || Keys.Any(o => text.ToLowerInvariant().StartsWith(o));
        }

        /// <summary>
        /// The list level (1-based) of an automatically numbered or bulleted paragraph, or -1. The
        /// paragraph is counted in paragraphNumbering, once and in document order, so that its label
        /// (GetParagraphLevelStringUnformated, "" for a bullet) and its number format
        /// (GetParagraphFormatValue) can be read back.
        /// </summary>
        public static int GetParagraphLevelNumbering(Paragraph paragraph, WordprocessingDocument doc, IEnumerable<NumberingInstance> numberingInstances, IEnumerable<AbstractNum> abstractNums,
            ParagraphNumbering paragraphNumbering, Dictionary<string, Style> styles, out NumberFormatValues numberFormat, bool treatNumIdAsAbstractId, bool ignoreStyleNumbering)
        {
            // Set first so the out value is Decimal whenever -1 is returned.
            numberFormat = NumberFormatValues.Decimal;
            NumberingProperties numPr = GetNumberingProperties(paragraph, styles, ignoreStyleNumbering);
            if (numPr == null || numberingInstances == null || abstractNums == null)
                return -1;
            // A missing level reference is treated as level 0, which is returned as 1.
            int ilvl = numPr.NumberingLevelReference == null ? 0 : numPr.NumberingLevelReference.Val.Value;
            AbstractNum abstractNum;
            Level level = ParagraphNumbering.GetResolvedLevel(numPr.NumberingId.Val, ilvl, abstractNums, numberingInstances, styles, out abstractNum, treatNumIdAsAbstractId);
            if (level == null)
                return -1;
            if (level.NumberingFormat != null && level.NumberingFormat.Val != null)
                numberFormat = level.NumberingFormat.Val.Value;
            string levelText = level.LevelText == null ? "" : level.LevelText.Val.Value;
            // A level text with a placeholder such as "%1" is a numbered label; any other text is
            // a bullet, whose decimal format is stored as "".
            if (Regex.IsMatch(levelText, @"%\d"))
            {
                paragraphNumbering.AdjustNumberingInformation(abstractNum.AbstractNumberId.Value, ilvl, levelText, level.StartNumberingValue.Val.Value, level.LevelRestart.Val.Value, abstractNums, numberingInstances, paragraph, styles);
                paragraphNumbering.ParagraphNumberingLevelText[paragraph] = levelText;
            }
            else
                paragraphNumbering.ParagraphNumberingDecimalFmt[paragraph] = "";
            paragraphNumbering.ParagraphNumberingFormat[paragraph] = numberFormat;
            return ilvl + 1;
        }

        /// <summary>
        /// The numbering of a paragraph: its own, else (unless ignoreStyleNumbering) that of its
        /// style chain; null for none or numId 0.
        /// </summary>
        internal static NumberingProperties GetNumberingProperties(Paragraph p, Dictionary<string, Style> styles, bool ignoreStyleNumbering = false)
        {
            NumberingProperties numPr = p.ParagraphProperties == null ? null : p.ParagraphProperties.NumberingProperties;
            if (numPr == null && !ignoreStyleNumbering)
                numPr = StyleChain(p, styles).Where(s => s.StyleParagraphProperties != null && s.StyleParagraphProperties.NumberingProperties != null)
                    .Select(s => s.StyleParagraphProperties.NumberingProperties).FirstOrDefault();
            // A numbering id of 0 counts as no numbering, even when a style would supply one.
            return numPr == null || numPr.NumberingId == null || numPr.NumberingId.Val == 0 ? null : numPr;
        }

        /// <summary>The paragraph's style, then the styles it is based on.</summary>
        internal static IEnumerable<Style> StyleChain(Paragraph p, Dictionary<string, Style> styles)
        {
            Style style;
            string id = p.ParagraphProperties == null || p.ParagraphProperties.ParagraphStyleId == null ? null : p.ParagraphProperties.ParagraphStyleId.Val.Value;
            var seen = new HashSet<string>();
            // The seen set ends the walk if BasedOn links form a cycle; an id missing from styles
            // also ends it.
            while (id != null && seen.Add(id) && styles.TryGetValue(id, out style))
            {
                yield return style;
                id = style.BasedOn == null ? null : style.BasedOn.Val.Value;
            }
        }

        public static bool IsParagraphEndingWithTitleInalidTrailingChars(Paragraph p)
        {
            // Empty text never counts as ending with an invalid character.
            if (p.InnerText.Length == 0)
                return false;
            // Only the last character of the paragraph's combined text is tested.
            return TitleInvalidTrailingChars.Contains(p.InnerText[p.InnerText.Length - 1]);
        }

        static string[] Items = { "中文题目：", "      外文题目：", "                   学    号：", "姓    名：", "年    级：", "专    业：",
                                   "系    别：", "学    院：", "双修专业：", "双修院系：", "指导教师：", "完成日期："};
        static int[] SingleMajorMapper = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10};
        static int[] MultiMajorMapper = { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 };
        /// <summary>
        /// All entries are lowercase or have no case, matching the lowercased text in
        /// IsNextKeywords.
        /// </summary>
        static string[] Keys = {"abstract", "摘要", "keyword:", "keywords:", "关键词:", "关键词：", "keyword：", "目录", "图片目录" };
        static string TitleInvalidTrailingChars = ".,，。;：:；!！??";
    }
    static class ParagraphExtensions
    {
        /// <summary>
        /// Joins the inner text of the paragraphs in order with no separator; no paragraphs gives
        /// "".
        /// </summary>
        public static string _ToString(this IEnumerable<Paragraph> lists)
        {
            StringBuilder temp = new StringBuilder();
            foreach (Paragraph item in lists)
            {
                temp.Append(item.InnerText);
            }
            return temp.ToString();
        }
    }
}
