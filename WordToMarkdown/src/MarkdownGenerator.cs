/*
 * Adds Markdown markup to a StringBuilder's current content in place, by prefixing it, wrapping
 * it, or both. Each method acts on the whole builder, so a caller passes a builder that holds only
 * the text to mark up. Nested markup comes from calling several methods on the same builder, as
 * bold does by wrapping in single asterisks twice.
 */
using System.Linq;
using System.Text;

namespace WordToMarkdown
{
    internal static class MarkdownGenerator
    {
        public static void GenerateCodeMarkdownSymbol(int level, StringBuilder manipulator)
        {
            StringBuilder preIndentation = new StringBuilder();

            for (int i = 0; i < level; i++)
            {
                preIndentation.Insert(0, "    ");
            }

            manipulator.Insert(0, preIndentation.ToString());
        }

        /// <summary>
        /// Level 1 gives "- item". Level 3 puts 8 spaces before the dash, one 4-space step for each
        /// level below the first.
        /// </summary>
        public static void GenerateBulletMarkdownSymbol(int level, StringBuilder manipulator)
        {
            manipulator.Insert(0, "- ");

            for (int i = 0; i < level - 1; i++)
            {
                manipulator.Insert(0, "    ");
            }
        }

        /// <summary>
        /// Level 2 turns "Intro" into "##Intro##", with hashes on both sides.
        /// </summary>
        public static void GenerateTitleMarkdownSymbol(int level, StringBuilder manipulator)
        {
            for (int i = 0; i < level; i++)
            {
                manipulator.Insert(0, "#");
            }

            for (int i = 0; i < level; i++)
            {
                manipulator.Append("#");
            }
        }

        public static void GenerateHyperlinkMarkdownSymbol(string title, string reference, StringBuilder manipulator)
        {
            manipulator.Insert(0, "[");
            manipulator.Append("](");
            manipulator.Append(reference);
            manipulator.Append(" \"");
            manipulator.Append(title);
            manipulator.Append("\")");
        }

        public static void GenerateItalicMarkdownSymbol(StringBuilder manipulator)
        {
            manipulator.Insert(0, "*");
            manipulator.Append("*");
        }

        public static void GenerateBoldMarkdownSymbol(StringBuilder manipulator)
        {
            GenerateItalicMarkdownSymbol(manipulator);
            GenerateItalicMarkdownSymbol(manipulator);
        }
    }
}
