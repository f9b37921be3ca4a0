/*
 * Converts an open Word document's body into one Markdown string in two passes over its top-level
 * paragraphs. The first pass gives each paragraph a level from its style's outline level, its list
 * numbering, or a numbering prefix matched by regex in its text. It marks outline-level paragraphs
 * as titles and keeps the indent of unleveled paragraphs that pass the code threshold. The second
 * pass renders runs and hyperlinks with emphasis, then outputs each paragraph as an indented code
 * line, a leveled paragraph with bullet, number or heading marks, or plain text. The per-paragraph
 * dictionaries filled in the first pass carry the state between the passes.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;
using zalsaRen.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using WordToMarkdown.Converters;

namespace WordToMarkdown
{
    public class OpenXmlToMarkdownConverter : Converter
    {
        /// <summary>
        /// Counts the dot-separated parts of a number such as "2.3.1" to get its depth, which is 3.
        /// A trailing dot, as in "2.3.", leaves an empty last part that is not counted, so that
        /// gives 2.
        /// </summary>
        private static int GetLargestLevel(string lvlTxt)
        {
            if (lvlTxt.EndsWith("."))
            {
                return lvlTxt.Split('.').Length - 1;
            }
            else
            {
                return lvlTxt.Split('.').Length;
            }
        }

        public override string Convert(Object input, GenerationOptions generationOptions)
        {
            var ha = generationOptions.HostApplication;

            // Numbering prefixes written into paragraph text, tried in array order. A match on any
            // of the first five gives level index+1. The last regex, for dotted decimals, takes
            // its level from the number's depth through GetLargestLevel.
            var defaultFormatRegexes = new Regex[]
            {
                new Regex(@"^\s*(第\s*[一-龥\d\w]*\s*章)\s+|^\s*([一二三四五六七八九十百千万亿]+\s*[、.])", RegexOptions.Compiled),
                new Regex(@"^\s*([\(（]\s*[一二三四五六七八九十百千万亿\d]+\s*[）\)]*)", RegexOptions.Compiled),
                new Regex(@"^\s*(\d+\s*[、.。]\s*[^\d])", RegexOptions.Compiled),
                new Regex(@"^\s*[\(（]s*[\d]+\s*[\)）]*", RegexOptions.Compiled),
                new Regex(@"^\s*[①②③④⑤⑥⑦⑧⑨⑩]+\s*", RegexOptions.Compiled),
                new Regex(@"^\s*(\d+\.(\d+\.){0,}\d)", RegexOptions.Compiled),
            };

            // The input must be a WordprocessingDocument with a styles part. For any other object
            // the cast gives null, and reading its main part on the next line throws.
            var doc = input as WordprocessingDocument;
            var body = doc.MainDocumentPart.Document.Body;
            var rootNodes = body.ChildElements;

            var numberingPart = doc.MainDocumentPart.NumberingDefinitionsPart;

            Numbering numbering = null;

            // Reading Numbering on a missing numbering part throws, and the empty catch leaves
            // numbering null. The check below then leaves both numbering lists null, and they are
            // passed on in that state.
            try
            {
                numbering = numberingPart.Numbering;
            }
            catch
            {
            }

            IEnumerable<AbstractNum> abstractNums = null;
            IEnumerable<NumberingInstance> numberingInstances = null;

            if (numberingPart != null)
            {
                abstractNums = numbering
                .ChildElements
                .Where(o => o.GetType() == typeof(AbstractNum))
                .Cast<AbstractNum>();

                numberingInstances = numbering
                .ChildElements
                .Where(o => o.GetType() == typeof(NumberingInstance))
                .Cast<NumberingInstance>();
            }

            // Get all styles (including application declared styles).
            Dictionary<string, Style> styles = new Dictionary<string, Style>();

            var styleEntries = doc
                .MainDocumentPart
                .StyleDefinitionsPart
                .Styles
                .ChildElements
                .Where(style => style.LocalName == "style")
                .Cast<Style>();

            // For the WPS host, styles from the styles-with-effects part are merged in, and
            // StyleComparer decides which entries count as duplicates. If reading that part
            // throws, the catch keeps the list from the styles part alone.
            if (ha == HostApplications.WPS)
            {
                try
                {
                    styleEntries = styleEntries.Union(doc.MainDocumentPart.StylesWithEffectsPart
                   .Styles.ChildElements.Where(o => o.LocalName == "style")
                   .Cast<Style>(), new StyleComparer());
                }
                catch { }
            }

            // Style ids must be unique across the merged list, since Dictionary.Add throws on a
            // repeated key.
            foreach (var entry in styleEntries)
            {
                styles.Add(entry.StyleId, entry);
            }

            var paragraphNumbering = new ParagraphNumbering();
            // The keys are paragraph instances. titlesToLevels holds each paragraph's numbering
            // text, not a level.
            var titlesToLevels = new Dictionary<Paragraph, string>();
            var paragraphOutputLevels = new Dictionary<Paragraph, int>();
            var paragraphHardNumbering = new Dictionary<Paragraph, NumberFormatValues>();
            var isTitleNodes = new Dictionary<Paragraph, bool>();
            var paragraphIndentation = new Dictionary<Paragraph, double>();

            // Only direct Paragraph children of the body are examined. Other top-level elements,
            // such as tables, are skipped here and in the second pass.
            foreach (var node in rootNodes)
            {
                if (node.GetType() == typeof(Paragraph))
                {
                    var paragraph = node as Paragraph;

                    if (paragraph.ParagraphProperties != null)
                    {
                        if (paragraph.ParagraphProperties.ParagraphStyleId != null)
                        {
                            var styleId = paragraph.ParagraphProperties.ParagraphStyleId.Val;
                            // A style id that is not defined gives no style, and so no outline level.
                            styles.TryGetValue(styleId, out var style);

                            if (style != null && style.StyleParagraphProperties != null)
                            {
                                if (style.StyleParagraphProperties.OutlineLevel != null)
                                {
                                    // Outline level is recorded first, so the numbering and regex
                                    // levels below only fill in paragraphs that have no level yet.
                                    // Outline levels count from 0, heading levels from 1.
                                    paragraphOutputLevels.Add(paragraph, style.StyleParagraphProperties.OutlineLevel.Val.Value + 1);
                                    isTitleNodes.Add(paragraph, true);
                                }
                            }
                        }
                    }

                    NumberFormatValues numberFormatValue;

                    // paragraphNumbering is passed into the helper and is then queried for this
                    // paragraph's number text and format. A result of -1 is treated as no list
                    // numbering and sends the paragraph to the regex checks.
                    int parentLevel = DocumentStructureHelper.GetParagraphLevelNumbering(paragraph, doc, numberingInstances, abstractNums, paragraphNumbering, styles, out numberFormatValue, false, false);

                    if (parentLevel == -1)
                    {
                        bool displayNumbering = false;

                        // Every regex is tried, but the ContainsKey checks keep the first match's
                        // number text and level, and an outline level recorded above outranks
                        // both. For example, "1. Intro" first matches index 2 and gets level 3,
                        // while "2.3.1 Scope" matches only the last regex and gets level 3 from
                        // its depth.
                        for (int i = 0; i < defaultFormatRegexes.Length; i++)
                        {
                            if (i < defaultFormatRegexes.Length - 1)
                            {
                                if (defaultFormatRegexes[i].IsMatch(paragraph.InnerText))
                                {
                                    displayNumbering = true;
                                    if (!titlesToLevels.ContainsKey(paragraph))
                                    {
                                        titlesToLevels.Add(paragraph, defaultFormatRegexes[i].Match(paragraph.InnerText).Groups[1].Value);
                                    }
                                    if (!paragraphOutputLevels.ContainsKey(paragraph))
                                    {
                                        paragraphOutputLevels.Add(paragraph, i + 1);
                                    }
                                }
                            } 
                            else if(defaultFormatRegexes.Last().IsMatch(paragraph.InnerText))
                            {
                                displayNumbering = true;
                                if (!titlesToLevels.ContainsKey(paragraph))
                                {
                                    titlesToLevels.Add(paragraph, defaultFormatRegexes[i].Match(paragraph.InnerText).Groups[1].Value);
                                }
                                if (!paragraphOutputLevels.ContainsKey(paragraph))
                                {
                                    paragraphOutputLevels.Add(paragraph, 
                                        GetLargestLevel(defaultFormatRegexes[i].Match(paragraph.InnerText).Groups[1].Value));
                                }
                            }
                        }


                    }
                    else
                    {
                        // A list paragraph takes the list's level unless an outline level was
                        // already recorded, and its format later decides between bullet and number
                        // output.
                        titlesToLevels.Add(paragraph, paragraphNumbering.GetParagraphLevelStringUnformated(paragraph));

                        if (!paragraphOutputLevels.ContainsKey(paragraph))
                        {
                            paragraphOutputLevels.Add(paragraph, parentLevel);
                        }

                        paragraphHardNumbering.Add(paragraph, paragraphNumbering.GetParagraphFormatValue(paragraph));
                    }

                    // Indentation is stored only for paragraphs without any level whose indent
                    // passes the threshold. Those paragraphs are later emitted as indented code
                    // blocks.
                    double paragraphLeftIndentation = DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeter(paragraph,
                        doc, generationOptions.PaperWidth, true, generationOptions.HostApplication, false);

                    if (!paragraphOutputLevels.ContainsKey(paragraph) && paragraphLeftIndentation > generationOptions.TreatAsCodeIndentationThreshold)
                    {
                        paragraphIndentation.Add(paragraph, paragraphLeftIndentation);
                    }
                }
            }

            var mdContentBuilder = new StringBuilder();
            var paragraphLevelStringBuilder = new StringBuilder();
            var runOutputBuilder = new StringBuilder();


            // Only paragraphs in paragraphIndentation reach the division by this value, so the
            // empty case is never divided by.
            var minIndentation = paragraphIndentation.Keys.Count == 0 ? Double.MaxValue : paragraphIndentation.Values.Min();

            // Each top-level paragraph goes to exactly one of the three outputs below: an indented
            // code line (indent stored, no level), a leveled paragraph, or a plain paragraph.
            foreach (var node in rootNodes)
            {
                paragraphLevelStringBuilder.Clear();

                if (node.GetType() == typeof(Paragraph))
                {
                    var par = node as Paragraph;

                    var childrenRuns = par.ChildElements.ToArray();

                    // Only Run and Hyperlink children produce text, and any other child appends
                    // the empty, just-cleared builder. The builder is cleared for each child
                    // because the emphasis helpers wrap everything it holds.
                    for (int i = 0; i < childrenRuns.Count(); i++)
                    {
                        runOutputBuilder.Clear();

                        if (childrenRuns[i].GetType() == typeof(Run))
                        {
                            GenerateRunMarkdown(ha, doc, runOutputBuilder, childrenRuns[i] as Run);
                        }
                        else if (childrenRuns[i].GetType() == typeof(Hyperlink))
                        {
                            Hyperlink hyperlink = childrenRuns[i] as Hyperlink;
                            HyperlinkRelationship relation = doc.MainDocumentPart.HyperlinkRelationships
                                .FirstOrDefault(hlr => hlr.Id == hyperlink.Id);

                            // Every run inside the link is rendered, each with its own emphasis. A
                            // link to an anchor in the document (a table of contents entry) has no
                            // relationship and keeps its text as plain text.
                            foreach (var innerRun in hyperlink.ChildElements.OfType<Run>())
                            {
                                // A fresh builder for each inner run keeps that run's emphasis
                                // marks around that run only.
                                var innerRunBuilder = new StringBuilder();
                                GenerateRunMarkdown(ha, doc, innerRunBuilder, innerRun);
                                runOutputBuilder.Append(innerRunBuilder);
                            }

                            if (relation != null)
                            {
                                string uri = relation.Uri.ToString();
                                // The title is read before wrapping, so the link text and the
                                // title are both the rendered run text: "Docs" becomes [Docs](uri
                                // "Docs").
                                MarkdownGenerator.GenerateHyperlinkMarkdownSymbol(runOutputBuilder.ToString(), uri, runOutputBuilder);
                            }
                        }

                        paragraphLevelStringBuilder.Append(runOutputBuilder.ToString());
                    }

                    if (paragraphIndentation.ContainsKey(par) && !paragraphOutputLevels.ContainsKey(par))
                    {
                        // For example, indents of 20 mm and 45 mm give a minimum of 20, so the
                        // levels are ceil(1.0)=1 and ceil(2.25)=3, which means 4 and 12 leading
                        // spaces.
                        var indentationLevel = (int)Math.Ceiling(paragraphIndentation[par] / minIndentation);

                        MarkdownGenerator.GenerateCodeMarkdownSymbol(indentationLevel, paragraphLevelStringBuilder);

                        mdContentBuilder.Append(paragraphLevelStringBuilder);
                        // Code lines end with one ReturnPattern, while leveled and plain
                        // paragraphs end with two, which leaves a blank line after them.
                        mdContentBuilder.Append(generationOptions.ReturnPattern);
                    }

                    // Process a new paragraph
                    if (paragraphOutputLevels.ContainsKey(par))
                    {
                        // Paragraphs leveled by regex have no list format here, so unless they are
                        // titles their text is output alone. Bullets get a dash indented by level.
                        // Any other format gets its number text plus SymbolInsertAfterDecimalTitle
                        // in front: "1.2" and " " give "1.2 text".
                        if (paragraphHardNumbering.ContainsKey(par))
                        {
                            if (paragraphHardNumbering[par] == NumberFormatValues.Bullet)
                            {
                                MarkdownGenerator.GenerateBulletMarkdownSymbol(paragraphOutputLevels[par], paragraphLevelStringBuilder);
                            }
                            else
                            {
                                paragraphLevelStringBuilder
                                .Insert(0,
                                        titlesToLevels[par] + generationOptions.SymbolInsertAfterDecimalTitle
                                        );
                            }
                        }

                        // Only style outline levels mark titles. The hashes go outside any number
                        // prefix, so a level-2 title numbered "1.1" gives "##1.1 Intro##".
                        if (isTitleNodes.ContainsKey(par))
                        {
                            MarkdownGenerator.GenerateTitleMarkdownSymbol(paragraphOutputLevels[par], paragraphLevelStringBuilder);
                        }

                        mdContentBuilder.Append(paragraphLevelStringBuilder.ToString());
                        mdContentBuilder.Append(generationOptions.ReturnPattern);
                        mdContentBuilder.Append(generationOptions.ReturnPattern);
                    }

                    // Unleveled paragraphs at or under the indent threshold, empty ones included,
                    // become plain paragraphs.
                    if (!paragraphOutputLevels.ContainsKey(par) && !paragraphIndentation.ContainsKey(par))
                    {
                        mdContentBuilder.Append(paragraphLevelStringBuilder.ToString());
                        mdContentBuilder.Append(generationOptions.ReturnPattern);
                        mdContentBuilder.Append(generationOptions.ReturnPattern);
                    }
                }
            }

            return mdContentBuilder.ToString();
        }

        private static void GenerateRunMarkdown(HostApplications ha, WordprocessingDocument wordDocument,
            StringBuilder runOutputBuilder, Run run)
        {
            RunInfoEx runStyle = new RunInfoEx(wordDocument, run, ha);

            bool isBold = runStyle["w:b"];
            bool isItalic = runStyle["w:i"];

            // Bold wraps before italic, so a run "x" that is both becomes "**x**" and then
            // "***x***". Both wraps cover everything in the builder, so the caller must pass one
            // that holds nothing else.
            runOutputBuilder.Append(run.InnerText);

            if (isBold)
            {
                MarkdownGenerator.GenerateBoldMarkdownSymbol(runOutputBuilder);
            }

            if (isItalic)
            {
                MarkdownGenerator.GenerateItalicMarkdownSymbol(runOutputBuilder);
            }
        }
    }
}
