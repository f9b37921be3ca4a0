/*
 * An empty entry point and small debugging helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml;


namespace TestDrive
{
    class _testEntry
    {
        static void Main()
        {
           
        }

        public static void ThrowApplicationException()
        {
            // Task.DebugRun rethrows an ApplicationException of exactly this type without
            // reporting it.
            throw new ApplicationException();
        }
    }
    public static class DebugHandy
    {
        /// <summary>
        /// Joins the paragraphs' text, each followed by Environment.NewLine: "a" and "b" give "a",
        /// newline, "b", newline, and an empty sequence gives an empty string.
        /// </summary>
        public static string ShowMe(this IEnumerable<Paragraph> paras)
        {

            StringBuilder debugText = new StringBuilder();
            foreach (var para in paras)
            {
                debugText.Append(para.InnerText + Environment.NewLine);
            }
          
            
            return debugText.ToString();
        }
    }
}
