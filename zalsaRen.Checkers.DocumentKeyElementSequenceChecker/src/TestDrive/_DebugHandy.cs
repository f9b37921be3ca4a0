/*
 * Writes the text of a document structure's paragraph fields to a text file at a fixed path, one
 * line per paragraph. It reads every public field by reflection: a paragraph-list field gets a
 * line with its field name followed by its paragraphs, while a single paragraph adds only its own
 * text.
 */
using zalsaRen.Core.DocumentStructure;
using zalsaRen.Core;
using System.IO;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Text;
using System.Reflection;
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using zalsaRen.Checkers;

namespace TestDrive
{
    static class _DebugHandy
    {
        public static void Serialize(DocumentStructure ds)
        {
            var text = new StringBuilder();
            var fields = ds.GetType().GetFields();
            foreach (var field in fields)
            {
                var value = field.GetValue(ds);
                // The type must be exactly List<Paragraph>. The field named maindocumentbody (any
                // case) falls to the else branch, where it is not a Paragraph, so it is skipped.
                if (value != null && value.GetType() == typeof(List<Paragraph>) && field.Name.ToLowerInvariant() != "maindocumentbody")
                {
                    var paragraphs = value as List<Paragraph>;
                    text.Append(field.Name + "\r\n");
                    foreach (var paragraph in paragraphs)
                    {
                        text.Append(paragraph.InnerText + "\r\n");

                    }
                }
                else
                {
                    var paragraph = value as Paragraph;
                    if (paragraph != null)
                    {
                        text.Append(paragraph.InnerText + "\r\n");
                    }
                }
            }

            // File.Create replaces any existing file, and disposing the writer flushes the text to
            // disk.
            var writer = new StreamWriter(File.Create(@"g:\testdrive\result.txt"));
            writer.WriteLine(text.ToString());
            writer.Dispose();
        }
    }
}
