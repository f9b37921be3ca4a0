/*
 * Resolves the effective Indentation of a WordprocessingML paragraph by gathering every candidate
 * indentation from the sources that can set it, tagging each with a priority number, and handing
 * the list to InitializationServices.MergeProperties to combine into one Indentation. Two
 * resolvers follow the same sequence of steps and differ only at priority 3. The body variant uses
 * the style that the previous paragraph's style names as its next style, while the table variant
 * uses the enclosing table's style. GetHierachicalParagraphIndentationEx picks between them by
 * checking whether the paragraph sits three levels below a table. A private walker follows a
 * style's BasedOn chain and merges the indentations it finds, giving the nearest style the lowest
 * priority number.
 */
namespace zalsaRen.Interop.ParagraphStyle
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using zalsaRen.Core;

    /// <summary>
    /// Holds no state of its own; every call reads the styles, numbering and defaults afresh
    /// through wd and ParagraphPropertiesHelper.
    /// </summary>
    public static class ParagraphIndentation
    {
        /// <summary>
        /// Priority order used here: paragraph's own indentation (0), its numbering level (1), its
        /// style chain (2), numbering attached to its style (2.5), the chain of the next style named
        /// by the previous paragraph's style (3), the default paragraph style (3.5), document
        /// defaults (4), host application defaults (5).
        /// </summary>
        public static Indentation GetHierachicalParagraphIndentation(Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2007)
        {
            // Each entry pairs a candidate Indentation with its priority; entries are only
            // appended, and the merge at the end decides how they combine.
            List<Value_Priority_Pair> resultList = new List<Value_Priority_Pair>();
            StyleDefinitionsPart stylesPart = wd.MainDocumentPart.StyleDefinitionsPart;
            // fullStyles is used only to find the default paragraph style at priority 3.5;
            // paraStyleDict maps style ids to Style for the lookups and chain walks.
            IEnumerable<Style> fullStyles = ParagraphPropertiesHelper.FastGetFullStyles(wd, ha);
            DocDefaults docDefault = stylesPart.Styles.DocDefaults;
            Dictionary<string, Style> paraStyleDict = ParagraphPropertiesHelper.FastGetStyleDict(wd, ha);

            // Typed dynamic because it holds both raw Indentation values and merged walk results,
            // and it is reused across several steps.
            dynamic resultObject = null;

            // Side effect: a paragraph without pPr gets an empty ParagraphProperties attached, so
            // later checks can read its members without null tests; the document is changed even
            // though nothing is set in it.
            if (element.ParagraphProperties == null)
            {
                element.ParagraphProperties = new ParagraphProperties();
            }

            NumberingDefinitionsPart numDefPart = wd.MainDocumentPart.NumberingDefinitionsPart;
            Numbering numbering = null;
            // When the document has no numbering part, numDefPart is null and reading Numbering
            // throws; the empty catch leaves numbering null, which turns off both numbering steps
            // below.
            try
            {
                numbering = numDefPart.Numbering;
            }
            catch
            {
            }

            IEnumerable<AbstractNum> abstNumList = null;
            IEnumerable<NumberingInstance> numList = null;

            if (numbering != null)
            {
                // Filtering by local name and casting gives lazy sequences over the numbering
                // children, enumerated only when the style-numbering step searches them.
                abstNumList = numbering.ChildElements.Where(o => o.LocalName == "abstractNum").Cast<AbstractNum>();
                numList = numbering.ChildElements.Where(o => o.LocalName == "num").Cast<NumberingInstance>();
            }

            // Direct formatting on the paragraph itself gets number 0, the top rank.
            if (element.ParagraphProperties.Indentation != null)
            {
                resultList.Add(
                    new Value_Priority_Pair { value = element.ParagraphProperties.Indentation, priority = 0 });
            }

            if (element.ParagraphProperties.NumberingProperties != null && numbering != null)
            {
                // ParagraphLevel resolves the paragraph's own numPr to a Level of its abstract
                // numbering; a null result means no level matched, and the step adds nothing.
                var level = ParagraphLevel.GetParagraphLevel(element, wd, ha);
                if (level != null)
                {
                    // A level whose paragraph properties set no indentation adds nothing, as in the
                    // style-numbering step below.
                    if (level.PreviousParagraphProperties != null && level.PreviousParagraphProperties.Indentation != null)
                    {
                        resultList.Add(
                            new Value_Priority_Pair
                            {
                                value = level.PreviousParagraphProperties.Indentation,
                                priority = 1
                            });
                    }
                }
            }

            // Step for priority 2: the paragraph style and the styles it is based on.
            if (element.ParagraphProperties.ParagraphStyleId != null)
            {
                string currentStyleId = (string)element.ParagraphProperties.ParagraphStyleId.Val;
                // A style id that the style dictionary lacks counts as no style; inclusive is true
                // so the style's own indentation counts, not only its ancestors'.
                resultObject = WalkStyleHierachyForParagraphIndentation(paraStyleDict.ContainsKey(currentStyleId) ? paraStyleDict[currentStyleId] : null, paraStyleDict, true);
                if (resultObject != null)
                {
                    resultList.Add(new Value_Priority_Pair { value = resultObject, priority = 2 });
                }
            }

            // Step for priority 2.5: numbering carried in the paragraph style's own pPr, resolved
            // by hand rather than through ParagraphLevel; only the style itself is inspected, not
            // its BasedOn ancestors.
            if (element.ParagraphProperties.ParagraphStyleId != null && numbering != null)
            {
                string currentStyleId = (string)element.ParagraphProperties.ParagraphStyleId.Val;
                Style currentStyle;
                if (paraStyleDict.TryGetValue(currentStyleId, out currentStyle) && currentStyle.StyleParagraphProperties != null)
                {
                    if (currentStyle.StyleParagraphProperties.NumberingProperties != null && numbering != null)
                    {
                        NumberingProperties numProp = currentStyle.StyleParagraphProperties.NumberingProperties;
                        // A missing ilvl means level 0. Example: a style with numId 3 and no ilvl
                        // finds the num whose id is 3, follows its abstractNumId, say 1, to that
                        // abstractNum, and takes its lvl with index 0.
                        int ilvl = 0;
                        int numId = (int)numProp.NumberingId.Val;
                        if (numProp.NumberingLevelReference != null)
                        {
                            if (numProp.NumberingLevelReference.Val != null)
                            {
                                ilvl = (int)numProp.NumberingLevelReference.Val;
                            }
                        }

                        // FirstOrDefault means the first num with a matching id wins if ids
                        // repeat; no match ends the step without an entry.
                        NumberingInstance num = numList.FirstOrDefault(o => o.NumberID.Value == numId);
                        if (num != null)
                        {
                            int abstId = (int)num.AbstractNumId.Val;
                            AbstractNum abstNum = abstNumList.FirstOrDefault(o => o.AbstractNumberId.Value == abstId);
                            if (abstNum != null)
                            {
                                var levels = abstNum.ChildElements;
                                // The LocalName test runs before the cast, so abstractNum children
                                // other than lvl are rejected before LevelIndex is read.
                                Level level =
                                    (Level)levels.FirstOrDefault(o => o.LocalName == "lvl" && ((Level)o).LevelIndex.Value == ilvl);

                                if (level != null)
                                {
                                    if (level.PreviousParagraphProperties != null)
                                    {
                                        if (level.PreviousParagraphProperties.Indentation != null)
                                        {
                                            resultList.Add(
                                                new Value_Priority_Pair
                                                {
                                                    value = level.PreviousParagraphProperties.Indentation,
                                                    priority = 2.5
                                                });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Step for priority 3: the preceding sibling Paragraph returned here supplies the
            // style; with none, or with no pPr or style id on it, this step adds nothing.
            Paragraph previousParagraph = element.PreviousSibling<Paragraph>();
            if (previousParagraph != null)
            {
                if (previousParagraph.ParagraphProperties != null)
                {
                    if (previousParagraph.ParagraphProperties.ParagraphStyleId != null)
                    {
                        var previousStyleId =
                            (string)previousParagraph.ParagraphProperties.ParagraphStyleId.Val;
                        Style previousStyle;
                        if (paraStyleDict.TryGetValue(previousStyleId, out previousStyle) && previousStyle.NextParagraphStyle != null)
                        {
                            // The walk below starts from the next style the previous paragraph's
                            // style names.
                            previousStyleId = (string)previousStyle.NextParagraphStyle.Val;
                            try
                            {
                                // inclusive is true, so the next style itself counts, then its
                                // ancestors.
                                resultObject = WalkStyleHierachyForParagraphIndentation(paraStyleDict[previousStyleId], paraStyleDict,
                                                                                        true);
                            }
                            catch (ApplicationException)
                            {
                            }

                            if (resultObject != null)
                            {
                                resultList.Add(new Value_Priority_Pair { value = resultObject, priority = 3 });
                            }
                        }
                    }
                }
            }

            // First throws InvalidOperationException when no paragraph style has default set to
            // true, so the styles part must define a default paragraph style; only that style's
            // own pPr is read, not its BasedOn chain.
            Style defaultStyle = fullStyles.First(o => o.Type == StyleValues.Paragraph && o.Default != null && o.Default.Value);
            if (defaultStyle.StyleParagraphProperties != null)
            {
                if (defaultStyle.StyleParagraphProperties.Indentation != null)
                {
                    resultList.Add(
                        new Value_Priority_Pair
                        {
                            value = defaultStyle.StyleParagraphProperties.Indentation,
                            priority = 3.5
                        });
                }
            }

            // docDefault and its pPrDefault are dereferenced outside the try; only a missing pPr
            // inside pPrDefault is absorbed by the catch below.
            var docStyle = docDefault.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle;
            resultObject = null;
            try
            {
                resultObject = docStyle.Indentation;
            }
            catch
            {
            }

            if (resultObject != null)
            {
                resultList.Add(new Value_Priority_Pair { value = resultObject, priority = 4 });
            }

            // Host-application defaults are the last fallback at priority 5, looked up by ha and
            // the property name.
            resultObject = ApplicationSpecificDefaults.GetDefaultValueByAppName(ha,
                                                                        "Indentation",
                                                                        typeof(Indentation));
            if (resultObject != null)
            {
                resultList.Add(new Value_Priority_Pair { value = resultObject, priority = 5 });
            }

            // Cleared so the merge starts from null rather than from the app default just read;
            // the merged object is then cast back to Indentation.
            resultObject = null;
            InitializationServices.MergeProperties(ref resultObject, resultList);
            return (Indentation)resultObject;
        }

        /// <summary>
        /// Table-cell counterpart of the method above with the same priorities, except that
        /// priority 3 comes from the enclosing table's style; style ids here are read with the
        /// dictionary indexer, so an id absent from paraStyleDict throws KeyNotFoundException.
        /// </summary>
        public static Indentation GetHierachicalParagraphIndentationTable(Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2007)
        {
            StyleDefinitionsPart stylesPart = wd.MainDocumentPart.StyleDefinitionsPart;
            IEnumerable<Style> fullStyles = ParagraphPropertiesHelper.FastGetFullStyles(wd, ha);
            DocDefaults docDefault = stylesPart.Styles.DocDefaults;
            Dictionary<string, Style> paraStyleDict = ParagraphPropertiesHelper.FastGetStyleDict(wd, ha);

            // Same side effect as the body variant: an empty pPr is attached when missing.
            if (element.ParagraphProperties == null)
            {
                element.ParagraphProperties = new ParagraphProperties();
            }

            List<Value_Priority_Pair> resultList = new List<Value_Priority_Pair>();
            dynamic resultObject = null;

            NumberingDefinitionsPart numDefPart = wd.MainDocumentPart.NumberingDefinitionsPart;
            Numbering numbering = null;
            try
            {
                numbering = numDefPart.Numbering;
            }
            catch
            {
            }

            IEnumerable<AbstractNum> abstNumList = null;
            IEnumerable<NumberingInstance> numList = null;

            NumberingProperties numProeprty = element.ParagraphProperties.NumberingProperties;

            if (element.ParagraphProperties.Indentation != null)
            {
                resultList.Add(
                    new Value_Priority_Pair { value = element.ParagraphProperties.Indentation, priority = 0 });
            }

            // Priority 1 from the paragraph's own numbering level, as resolved by ParagraphLevel.
            if (element.ParagraphProperties.NumberingProperties != null && numbering != null)
            {
                var level = ParagraphLevel.GetParagraphLevel(element, wd, ha);
                if (level != null)
                {
                    if (level.PreviousParagraphProperties != null && level.PreviousParagraphProperties.Indentation != null)
                    {
                        // The level's Indentation is added, as in the non-table variant.
                        resultList.Add(
                            new Value_Priority_Pair { value = level.PreviousParagraphProperties.Indentation, priority = 1 });
                    }
                }
            }

            if (element.ParagraphProperties.ParagraphStyleId != null)
            {
                string currentStyleId = (string)element.ParagraphProperties.ParagraphStyleId.Val;
                // Priority 2: walk of the paragraph style and its ancestors, counting the style's
                // own indentation.
                resultObject = WalkStyleHierachyForParagraphIndentation(paraStyleDict[currentStyleId], paraStyleDict, true);
                if (resultObject != null)
                {
                    resultList.Add(new Value_Priority_Pair { value = resultObject, priority = 2 });
                }
            }

            if (element.ParagraphProperties.ParagraphStyleId != null && numbering != null)
            {
                string currentStyleId = (string)element.ParagraphProperties.ParagraphStyleId.Val;
                // Taken with the indexer, so the style must exist in paraStyleDict whenever
                // ParagraphStyleId is set.
                Style currentStyle = paraStyleDict[currentStyleId];
                if (currentStyle.StyleParagraphProperties != null)
                {
                    if (currentStyle.StyleParagraphProperties.NumberingProperties != null)
                    {
                        NumberingProperties numProp = currentStyle.StyleParagraphProperties.NumberingProperties;
                        int ilvl = 0;
                        int numId = -1;

                        // Here the numbering children are filtered by runtime type rather than
                        // local name, and the lists are built only when the style actually carries
                        // numPr.
                        abstNumList = numbering.ChildElements
                                      .Where(o => o.GetType() == typeof(AbstractNum))
                                      .Cast<AbstractNum>();

                        numList = numbering.ChildElements
                                  .Where(o => o.GetType() == typeof(NumberingInstance))
                                  .Cast<NumberingInstance>();

                        // A missing ilvl or numId shows up as a NullReferenceException that is
                        // swallowed, leaving ilvl at 0 and numId at -1.
                        try
                        {
                            ilvl = (int)numProp.NumberingLevelReference.Val;
                        }
                        catch (NullReferenceException)
                        {
                        }

                        try
                        {
                            numId = (int)numProp.NumberingId.Val;
                        }
                        catch (NullReferenceException)
                        {
                        }

                        // With numId still at -1 the search looks for a num whose id is -1; when
                        // none matches, the step ends with no entry.
                        NumberingInstance num = numList.FirstOrDefault(o => o.NumberID.Value == numId);
                        if (num != null)
                        {
                            int abstId = (int)num.AbstractNumId.Val;
                            AbstractNum abstNum = abstNumList.FirstOrDefault(o => o.AbstractNumberId.Value == abstId);
                            if (abstNum != null)
                            {
                                // Same level search as the body variant, written as an anonymous
                                // delegate: children other than lvl are rejected before the cast,
                                // so LevelIndex is read only on Level elements.
                                Level level =
                                    abstNum.ChildElements.FirstOrDefault(
                                        delegate(OpenXmlElement o)
                                            {
                                                if (o.LocalName != "lvl")
                                                {
                                                    return false;
                                                }

                                                var lvl = o as Level;
                                                if (lvl.LevelIndex.Value == ilvl)
                                                {
                                                    return true;
                                                }

                                                return false;
                                            }) as Level;

                                if (level != null)
                                {
                                    if (level.PreviousParagraphProperties != null)
                                    {
                                        if (level.PreviousParagraphProperties.Indentation != null)
                                        {
                                            resultList.Add(
                                                new Value_Priority_Pair
                                                {
                                                    value = level.PreviousParagraphProperties.Indentation,
                                                    priority = 2.5
                                                });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Paragraph, cell, row, table: the third ancestor is the table only when the paragraph
            // sits directly in a cell; any other nesting makes the cast null and skips priority 3.
            Table table = element.Parent.Parent.Parent as Table;
            if (table != null)
            {
                // tblPr is found by its local name among the table's children.
                var tableProperties =
                    table.ChildElements.FirstOrDefault(delegate(OpenXmlElement o) { return o.LocalName == "tblPr"; })
                    as TableProperties;
                if (tableProperties != null)
                {
                    if (tableProperties.TableStyle != null)
                    {
                        // The table style id is resolved in the same dictionary used for paragraph
                        // styles, and the walk counts the table style's own pPr as well as its
                        // BasedOn ancestors.
                        var tableStyle = paraStyleDict[(string)tableProperties.TableStyle.Val];

                        resultObject = WalkStyleHierachyForParagraphIndentation(tableStyle,
                                                                                       paraStyleDict,
                                                                                       true);
                        if (resultObject != null)
                        {
                            resultList.Add(new Value_Priority_Pair { value = resultObject, priority = 3 });
                        }
                    }
                }
            }

            // Priorities 3.5 to 5 follow the body variant: default paragraph style, document
            // defaults, then host defaults.
            Style defaultStyle = fullStyles.First(o => o.Type == StyleValues.Paragraph && o.Default != null && o.Default.Value);
            if (defaultStyle.StyleParagraphProperties != null)
            {
                if (defaultStyle.StyleParagraphProperties.Indentation != null)
                {
                    resultList.Add(
                        new Value_Priority_Pair
                            {
                                value = defaultStyle.StyleParagraphProperties.Indentation,
                                priority = 3.5
                            });
                }
            }

            var docStyle = docDefault.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle;
            // As in the non-table variant, a null ParagraphPropertiesBaseStyle adds nothing.
            resultObject = docStyle == null ? null : docStyle.Indentation;
            if (resultObject != null)
            {
                resultList.Add(new Value_Priority_Pair { value = resultObject, priority = 4 });
            }

            resultObject = ApplicationSpecificDefaults.GetDefaultValueByAppName(ha,
                                                                        "Indentation",
                                                                        typeof(Indentation));
            if (resultObject != null)
            {
                resultList.Add(new Value_Priority_Pair { value = resultObject, priority = 5 });
            }

            resultObject = null;

            // resultObject was reset above so the merge starts from null.
            InitializationServices.MergeProperties(ref resultObject, resultList);
            return (Indentation)resultObject;
        }

        /// <summary>
        /// Chooses the table variant when the third ancestor (cell, row, table) is a table; any
        /// exception from the parent chain leaves isWithinTable false.
        /// </summary>
        public static Indentation GetHierachicalParagraphIndentationEx(Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2007)
        {
            bool isWithinTable = false;
            try
            {
                isWithinTable = element.Parent.Parent.Parent.LocalName == "tbl";
            }
            catch
            {
            }

            Indentation result;

            // The table variant reads the same third ancestor again, via an as-cast to Table, to
            // find the table style.
            if (isWithinTable)
            {
                result = GetHierachicalParagraphIndentationTable(element, wd, ha);
            }
            else
            {
                result = GetHierachicalParagraphIndentation(element, wd, ha);
            }

            return result;
        }

        /// <summary>
        /// Walks a style and its BasedOn ancestors, collecting each Indentation found with
        /// priorities 0, 1, 2 and so on from nearest to farthest, then merges them into one value;
        /// a null style returns null. Example: style A with left 720, based on B with no pPr, based
        /// on C with hanging 360, yields A at 0 and C at 1, with B skipped.
        /// </summary>
        private static dynamic WalkStyleHierachyForParagraphIndentation(
            Style style,
            Dictionary<string, Style> paraStyleDict,
            bool inclusive)
        {
            if (style == null)
            {
                return null;
            }

            Style currStyle = style;
            // A style already seen ends the walk, so a BasedOn cycle such as A based on B based on
            // A stops when A comes round again instead of looping forever.
            HashSet<Style> visitedStyles = new HashSet<Style>();
            visitedStyles.Add(currStyle);
            List<Value_Priority_Pair> resultList = new List<Value_Priority_Pair>();
            // Incremented only when an entry is added, so priorities stay contiguous however many
            // styles lack indentation.
            int priorityCount = 0;
            dynamic ret = null;
            // With inclusive false the starting style's own indentation is ignored and only
            // ancestors count; every caller in this class passes true.
            if (inclusive)
                if (currStyle.StyleParagraphProperties != null)
                {
                    var props = style.StyleParagraphProperties;
                    if (props != null)
                    {
                        var propIndentation = props.Indentation;
                        if (propIndentation != null)
                        {
                            resultList.Add(new Value_Priority_Pair
                            {
                                value = propIndentation,
                                priority = priorityCount++
                            });
                        }
                    }
                }

            while (currStyle.BasedOn != null)
            {
                string parentStyleId = (string)currStyle.BasedOn.Val;
                // The indexer throws KeyNotFoundException when a BasedOn id is absent from
                // paraStyleDict.
                currStyle = paraStyleDict[parentStyleId];
                if (!visitedStyles.Add(currStyle))
                {
                    break;
                }

                if (currStyle.StyleParagraphProperties != null)
                {
                    var props = currStyle.StyleParagraphProperties;
                    if (props == null)
                    {
                        continue;
                    }

                    dynamic propIndentation = props.Indentation;
                    if (propIndentation != null)
                    {
                        resultList.Add(new Value_Priority_Pair { value = propIndentation, priority = priorityCount++ });
                    }
                }
            }

            // Merges only this chain; each caller adds the merged value as one entry at its own
            // priority and treats a null ret as no indentation found.
            InitializationServices.MergeProperties(ref ret, resultList.ToArray());
            return ret;
        }
    }
}
