/*
 * Main opens a Word package read-only through the Open XML SDK. The helpers join paragraph text,
 * overwrite array slots, and print an Open XML element tree to the console, indenting five spaces
 * per level of depth.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TestDrive
{
    static class ParagraphExtensions
    {
        /// <summary>
        /// Appends each paragraph's InnerText with no separator between them, so an empty sequence
        /// gives an empty string.
        /// </summary>
        public static string _ToString(this IEnumerable<Paragraph> lists)
        {
            StringBuilder strb = new StringBuilder();
            foreach (var i in lists)
            {
                strb.Append(i.InnerText);
            }

            return strb.ToString();
        }

    }
    class Program
    {
        class stubbing
        {
            public int x { set; get; }
            public string y { set; get; }
        }

        static void Main(string[] args)
        {

            WordprocessingDocument wordprocessingDocument =
    WordprocessingDocument.Open(@"g:\testdrive\hello world.docx", false);


        }

        /// <summary>
        /// Writing to elements needs no ref. An array shorter than two elements throws
        /// IndexOutOfRangeException.
        /// </summary>
        static private void Change(ref object[] o)
        {
            o[0] = 10;
            o[1] = "WindowsVista";


        }

        static private void DisplayAllChildrenElement(OpenXmlElement element)
        {
            Console.WriteLine(element);
            // Passing false gets past the guard in displayElement, and the children start at depth
            // 1.
            displayElement(element.ChildElements, 1, false);
        }

        static private void displayElement(OpenXmlElementList oxel, int indent = 0, bool calledExplicitly = true)
        {
            // The flag defaults to true, so a call that leaves it out throws.
            if (calledExplicitly)
            {
                throw new ApplicationException("不要直接调用此函数，调用DisplayAllChildrenElement");
            }

            StringBuilder strb = new StringBuilder();

            // For example, indent 2 builds a ten-space prefix.
            for (int i = 0; i < indent; ++i)
            {
                strb.Append("     ");
            }

            foreach (var o in oxel)
            {
                Console.WriteLine(strb.ToString() + o);
                // Recursion goes one level deeper for each nested element.
                if (o.HasChildren)
                    displayElement(o.ChildElements, indent + 1, false);
            }
        }
    }
}
