using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using zalsaRen.Core.EnvironmentVariables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Core.DocumentStructure
{
    public class DocumentStructureHelper
    {
        public static int GetItemMapped(bool SingleMajor,  string pattern)
        {
            // Spaces and underscores are stripped so a label padded for layout or followed by a
            // blank fill line still matches; a pattern made only of those returns -1.
            string temp = pattern.Replace(" ", "");
            temp = temp.Replace("_", "");
            if (temp == "")
                return -1;

            for (int i = 0; i < Items.Length; i++)
            {
                // Items are compared with their spaces removed too, so the padding inside entries
                // like the student-number label is ignored. The first matching entry wins.
                if (temp.StartsWith(Items[i].Replace(" ", "")))
                {
                    if (SingleMajor)
                    {
                        // Single-major covers skip the two double-major entries at indexes 8 and
                        // 9: index 7 maps to 8, index 10 maps to 9. Double-major positions are
                        // index plus two, so index 0 maps to 2.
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

        public static bool IsNextKeywords(string temp)
        {
            // An exact match is lowercased first, but the prefix test uses the raw text, so
            // "Abstract:" matches only through the exact "abstract" check.
            return Keys.Contains<string>(temp.ToLowerInvariant()) || Keys.Any(o => temp.StartsWith(o));
        }

        public static bool IsParagraphEndingWithTitleInalidTrailingChars(Paragraph p)
        {
            // An empty paragraph has no trailing character and is not flagged.
            if (p.InnerText.Length == 0)
                return false;
            return TitleInvalidTrailingChars.Contains(p.InnerText[p.InnerText.Length - 1]);
        }

        static string[] Items = { "中文题目：", "      外文题目：", "                   学    号：", "姓    名：", "年    级：", "专    业：",
                                   "系    别：", "学    院：", "双修专业：", "双修院系：", "指导教师：", "完成日期："};
        static int[] SingleMajorMapper = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10};
        static int[] MultiMajorMapper = { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 };
        static string[] Keys = {"abstract", "摘要", "keyword:", "keywords:", "关键词:", "关键词：", "keyword：", "目录", "图片目录" };
        static string TitleInvalidTrailingChars = ".,，。;：:；!！??";
    }
    static class xtender
    {
        /// <summary>
        /// Joins paragraph text with no separator between paragraphs.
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
