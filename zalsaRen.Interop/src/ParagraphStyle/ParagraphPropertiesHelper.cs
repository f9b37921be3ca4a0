/*
 * Resolves the effective value of a named paragraph property by reading it, through reflection,
 * from a chain of sources: the paragraph's own pPr, its numbering level, its style and basedOn
 * ancestors, the numbering level that style names, then the preceding paragraph's next style or
 * the enclosing table's style, the default paragraph style, docDefaults and host defaults. Entry
 * points pick the table or non-table path by whether the parent is a table cell. Single-value
 * paths return the first non-null source. Multi-value paths collect each non-null source with a
 * priority for InitializationServices.MergeProperties. All paths share a per-document style list
 * and StyleId dictionary held in DocumentElementPropertyCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml;
using zalsaRen.Interop.DocumentElementPropertyCache;
using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;

namespace zalsaRen.Interop.ParagraphStyle
{
    /// <summary>
    /// Holds no fields of its own. The only state its methods share is what they store in
    /// WordDocDefaultPropertyCache under "Styles-Full" and "StyleDict", so the first call for a
    /// document fixes the style data that every later call on that document sees.
    /// </summary>
    public static class ParagraphPropertiesHelper
    {
        #region Helper Functions
        /// <summary>
        /// Returns the w:style elements of the document, building them once per document and
        /// caching the result. The cache key does not include ha, so whichever host value first
        /// fills the entry for a document decides, for every later caller, whether the with-effects
        /// styles are merged in.
        /// </summary>
        internal static IEnumerable<Style> FastGetFullStyles(WordprocessingDocument wd, HostApplications ha)
        {
            // A null from the cache is taken as nothing stored yet, which starts the build below.
            IEnumerable<Style> fastStyles = (IEnumerable<Style>)DocumentElementPropertyCache.WordDocDefaultPropertyCache.GetProperty(wd, "Styles-Full");
           
            if (fastStyles == null)
            {
                // The Styles root also holds docDefaults and latentStyles, so only children whose
                // local name is "style" are kept. Where and Cast are deferred, so this is a query
                // over the live element tree, not a snapshot.
                fastStyles = wd.MainDocumentPart.StyleDefinitionsPart.Styles.Where(style => style.LocalName == "style").Cast<Style>();
                if(ha == HostApplications.MsOffice2010)
                {
                    // Only the Word host merges in the with-effects styles. Other hosts use
                    // styles.xml alone.
                    // Union keeps the first occurrence by StyleComparer's equality, so a style
                    // from styles.xml wins over the matching with-effects entry. A document without
                    // the with-effects part keeps styles.xml alone.
                    try
                    {
                        // Only the part and Styles access runs inside the try. Where, Cast and
                        // Union are deferred and run when the result is enumerated, after the try
                        // has ended, so an exception from them surfaces at that later point.
                        var styleswitheffectspart = wd.MainDocumentPart.StylesWithEffectsPart.Styles.Where(o => o.LocalName == "style").Cast<Style>();
                        fastStyles = fastStyles.Union(styleswitheffectspart, new StyleComparer());
                    }
                    catch { }
                }
                // What gets cached is the deferred query itself, so each later enumeration
                // re-reads the current style elements of the document.
                DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wd, "Styles-Full", fastStyles);
            }
            return fastStyles;
        }
        /// <summary>
        /// Builds a StyleId-to-Style map over the full style list, once per document, and caches it
        /// under "StyleDict". Every dict[styleId] lookup in this class goes through this map, so an
        /// id that no style defines raises KeyNotFoundException at the lookup site.
        /// </summary>
        internal static Dictionary<string, Style> FastGetStyleDict(WordprocessingDocument wd, HostApplications ha)
        {
            Dictionary<string, Style> fastDict = (Dictionary<string, Style>)DocumentElementPropertyCache.WordDocDefaultPropertyCache.GetProperty(wd, "StyleDict");

            if (fastDict == null)
            {
                fastDict = new Dictionary<string, Style>();
                IEnumerable<Style> styleList = FastGetFullStyles(wd,ha);
                // Enumerating runs the cached query, Union included when it was merged in. Union
                // has already dropped entries that StyleComparer treats as equal; any two
                // remaining styles that still share a StyleId make Add throw ArgumentException.
                foreach (Style item in styleList)
                {
                    fastDict.Add(item.StyleId, item); // Will throw an exception if item is repeated 
                }
                DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wd, "StyleDict", fastDict);
            }
            return fastDict;
        }
        #endregion

        #region Paragraph Properties Helper - multi-value - Non-Table
        /// <summary>
        /// Collects every non-null value of propertyName for a paragraph outside a table, each
        /// tagged with a priority: 0 direct pPr, 1 the paragraph's numbering level, 2 its style
        /// chain, 2.5 the level named by the style's numPr, 3 the style named as next by the
        /// preceding paragraph's style, 3.5 the default paragraph style, 4 docDefaults, 5 the host
        /// default. The list goes to MergeProperties, which produces the returned object.
        /// </summary>
        private static object QParagraphPropertiesMultiValuePropertyNonTable(string propertyName, Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2010)
        {
            #region initialization
            List<Value_Priority_Pair> values = new List<Value_Priority_Pair>();
            DocDefaults docDefaults = wd.MainDocumentPart.StyleDefinitionsPart.Styles.DocDefaults;
            IEnumerable<Style> stylesInXML = FastGetFullStyles(wd,ha);
            Dictionary<string, Style> dict = FastGetStyleDict(wd,ha);
            object result = null;
            // A paragraph without pPr gets an empty ParagraphProperties attached, so this query
            // changes the document tree. Later steps rely on it to read NumberingProperties and
            // ParagraphStyleId without null checks.
            if (element.ParagraphProperties == null)
            {
                element.ParagraphProperties = new ParagraphProperties();
            }
            Numbering numberingPart = null;
            // A document with no numbering part throws on this access. The empty catch leaves
            // numberingPart null, which turns off the step that reads numbering through the style.
            try { numberingPart = wd.MainDocumentPart.NumberingDefinitionsPart.Numbering; }
            catch { }
            IEnumerable<AbstractNum> abstNums = null;
            IEnumerable<NumberingInstance> numIds = null;
            if (numberingPart != null)
            {
                // GetType equality keeps only elements whose runtime type is exactly AbstractNum
                // or NumberingInstance. Both sequences are deferred and re-filter the children
                // each time they are searched.
                abstNums = numberingPart.ChildElements.Where(o => o.GetType() == typeof(AbstractNum)).Cast<AbstractNum>();
                numIds = numberingPart.ChildElements.Where(o => o.GetType() == typeof(NumberingInstance)).Cast<NumberingInstance>();
            }
            #endregion
            # region document-defaults
            ParagraphProperties Pp = element.ParagraphProperties;
            // The property is read by name through reflection. If propertyName is not a public
            // property of the type being read, GetProperty returns null and GetValue throws
            // NullReferenceException. The same holds for PreviousParagraphProperties and
            // StyleParagraphProperties further on. Only the docDefaults read below has a try that
            // turns this into a null.
            result = Pp.GetType().GetProperty(propertyName).GetValue(Pp, null);
            // A null result means this source does not set the property and adds nothing to the
            // list.
            if (result != null as dynamic)
            {
                values.Add(new Value_Priority_Pair() { value = result, priority = 0 });
            }
            #endregion
            #region level
            if (element.ParagraphProperties.NumberingProperties != null)
            {
                Level pl;
                // The level lookup is given MsOffice2010 whatever ha is. A null level, or a level
                // without pPr, adds nothing at priority 1.
                pl = ParagraphLevel.GetParagraphLevel(element, wd,HostApplications.MsOffice2010);
                if (pl != null)
                    if (pl.PreviousParagraphProperties != null)
                    {
                        PreviousParagraphProperties paraProp;
                        paraProp = pl.PreviousParagraphProperties;
                        result = paraProp.GetType().GetProperty(propertyName).GetValue(paraProp, null);
                        if (result != null as dynamic)
                        {
                            values.Add(new Value_Priority_Pair() { value = result, priority = 1 });
                        }
                    }
            }
            #endregion
            #region style
            if (element.ParagraphProperties.ParagraphStyleId != null)
            {
                string styleId;
                Style style;
                styleId = element.ParagraphProperties.ParagraphStyleId.Val;
                // An id the paragraph names but no style defines raises KeyNotFoundException here,
                // and no entry point catches it.
                style = dict[styleId];
                // The walk merges the style's own value with those of its basedOn ancestors into
                // one object, and that object enters this list as a single priority-2 entry.
                result = WalkStyleHierachyForMultiValueProperty(propertyName, style, dict, true); 
                // Style will not be null for sure that the ParagraphStyleId exists
                if (result != null as dynamic)
                {
                    values.Add(new Value_Priority_Pair() { value = result, priority = 2 });
                }
            }
            #endregion
            #region numbered-style-1-next
            // This step reads only the numPr written directly on the paragraph's style, not on its
            // basedOn ancestors. Example: a style with numId 3 and no ilvl reads level 0 of the
            // abstract numbering that num 3 points to.
            if (element.ParagraphProperties.ParagraphStyleId != null && numberingPart != null)
            {
                string styleId;
                Style styleNext;
                styleId = element.ParagraphProperties.ParagraphStyleId.Val;
                styleNext = dict[styleId];
                if (styleNext.StyleParagraphProperties != null)
                {
                    if (styleNext.StyleParagraphProperties.NumberingProperties != null)
                    {
                        var numPropPara = styleNext.StyleParagraphProperties.NumberingProperties;
                        // -1 is what remains when the style's numPr has no numId.
                        int localNumId = -1;
                        int localIlvl = 0;
                        // NumberingId is read first. If only ilvl is missing, as in most styles,
                        // the throw leaves localIlvl at 0 with localNumId already read; if numId is
                        // missing, localNumId stays -1.
                        try
                        {
                            localNumId = numPropPara.NumberingId.Val;
                            localIlvl = numPropPara.NumberingLevelReference.Val;
                        }
                        catch (NullReferenceException)
                        {
                        }
                        // numIds is non-null here because this block requires numberingPart, which
                        // is what fills it. FirstOrDefault gives null for an unknown id and the
                        // step is skipped. Each instance is expected to carry its numId attribute,
                        // since NumberID.Value is read without a check.
                        NumberingInstance inst = numIds.FirstOrDefault(o => o.NumberID.Value == localNumId); // calc localNumId
                        if (inst != null)
                        {
                            // The instance's abstractNumId child is dereferenced without a check.
                            // The abstract definition is then looked up by that id, and a missing
                            // one ends the step.
                            int abstINum = inst.AbstractNumId.Val; // calc
                            AbstractNum abstNum = abstNums.FirstOrDefault(o => o.AbstractNumberId.Value == abstINum); //calc abstNum
                            if (abstNum != null)
                            {
                                // Matches the first lvl child whose ilvl equals localIlvl. Other
                                // children of abstractNum, such as multiLevelType, are rejected by
                                // the local-name test before the cast.
                                Func<OpenXmlElement, bool> pred = o => { if (o.LocalName != "lvl") return false; Level l = o as Level; if (l.LevelIndex.Value == localIlvl) return true; else return false; };
                                Level levelFromLatent = abstNum.ChildElements.FirstOrDefault(pred) as Level;
                                if (levelFromLatent != null)
                                {
                                    if (levelFromLatent.PreviousParagraphProperties != null)
                                    {
                                        if (levelFromLatent.PreviousParagraphProperties.GetType()
                                            .GetProperty(propertyName)
                                            .GetValue(levelFromLatent.PreviousParagraphProperties, null) != null)
                                        {
                                            // Priority 2.5 places the style's numbering level
                                            // between the style chain at 2 and the next-style
                                            // source at 3. The property is read twice by
                                            // reflection, once to test and once to store.
                                            values.Add(new Value_Priority_Pair()
                                            {
                                                value = levelFromLatent.PreviousParagraphProperties
                                                .GetType()
                                                .GetProperty(propertyName)
                                                .GetValue(levelFromLatent.PreviousParagraphProperties, null),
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
            #endregion
            #region parent-next-paragraph-previous-sibling-para
            // Only the nearest preceding Paragraph sibling is looked at. The next style its style
            // declares counts here.
            Paragraph siblingPara = element.PreviousSibling<Paragraph>();
            // PreviousSibling<Paragraph> searches back by element type, so a table or other
            // element between two paragraphs is passed over. The first paragraph of its container
            // has none, and this step adds nothing.
            if (siblingPara != null)
            {
                if (siblingPara.ParagraphProperties != null)
                {
                    if (siblingPara.ParagraphProperties.ParagraphStyleId != null)
                    {
                        string styleId;
                        Style siblingStyle;
                        styleId = siblingPara.ParagraphProperties.ParagraphStyleId.Val;
                        // The sibling's style and the next style it names are both looked up in
                        // dict, so either id missing from the styles raises KeyNotFoundException.
                        siblingStyle = dict[styleId];
                        if (siblingStyle.NextParagraphStyle != null)
                        {
                            styleId = siblingStyle.NextParagraphStyle.Val;
                            // The walk starts from the next style the sibling's style names, that
                            // style included, then the styles it is based on.
                            result = WalkStyleHierachyForMultiValueProperty(propertyName, dict[styleId], dict, true);
                            if (result != null as dynamic)
                            {
                                values.Add(new Value_Priority_Pair() { value = result, priority = 3 });
                            }
                        }
                    }
                }
            }
            #endregion
            #region document-defaults
            // First throws InvalidOperationException when no paragraph style has w:default set.
            // Only this default style's own pPr is read, not its basedOn ancestors.
            Style style1 = stylesInXML.First(o => o.Type == StyleValues.Paragraph && o.Default != null && o.Default == true);
            if (style1.StyleParagraphProperties != null)
            {
                if (style1.StyleParagraphProperties.GetType().GetProperty(propertyName).GetValue(style1.StyleParagraphProperties, null) != null)
                {
                    values.Add(new Value_Priority_Pair()
                    {
                        value = style1.StyleParagraphProperties.GetType().GetProperty(propertyName).GetValue(style1.StyleParagraphProperties, null),
                        priority = 3.5
                    });
                }
            }
            #endregion
            #region reasoned-defaults
            // docDefaults and ParagraphPropertiesDefault are dereferenced outside the try, so a
            // styles part without docDefaults or pPrDefault throws NullReferenceException here.
            ParagraphPropertiesBaseStyle defaultParagraphProperties = docDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle;
            // Inside the try, a missing pPr under pPrDefault, or a name that is not a property of
            // ParagraphPropertiesBaseStyle, fails with an exception that is caught and read as no
            // value.
            try
            {
                result = defaultParagraphProperties.GetType().GetProperty(propertyName).GetValue(defaultParagraphProperties, null);
            }
            catch
            {
                result = null;
            }
            if (result != null as dynamic)
            {
                values.Add(new Value_Priority_Pair() { value = result, priority = 4 });
            }
            #endregion
            #region application-specifics
            // The last source depends only on the host and the property name, not on the document.
            result = ApplicationSpecificDefaults.GetDefaultValueByAppName(ha, propertyName);
            if (result != null as dynamic)
            {
                values.Add(new Value_Priority_Pair() { value = result, priority = 5 });
            }
            #endregion

            // result still holds the value read in the last step (the host default or null) and is
            // passed by ref together with the collected pairs. What MergeProperties leaves in it
            // is returned. The list reaches MergeProperties even when it is empty.
            InitializationServices.MergeProperties(ref result, values);
            return result;
        }
        #endregion

        #region Paragraph Properties Helper - multi-value - Table
        /// <summary>
        /// Same collection as the non-table path for a paragraph whose parent is a table cell, with
        /// one difference in sources. The preceding paragraph's next style is not consulted, and
        /// the enclosing table's style takes priority 3 instead.
        /// </summary>
        private static object QParagraphPropertiesMultiValuePropertyTable(string propertyName, Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2010)
        {
            #region initializations
            StyleDefinitionsPart stylesPart = wd.MainDocumentPart.StyleDefinitionsPart;
            IEnumerable<Style> stylesInXML = FastGetFullStyles(wd,ha);
            DocDefaults docDefaults = stylesPart.Styles.DocDefaults;
            Dictionary<string, Style> dict = FastGetStyleDict(wd,ha);
            if (element.ParagraphProperties == null)
            {
                element.ParagraphProperties = new ParagraphProperties();
            }
            List<Value_Priority_Pair> values = new List<Value_Priority_Pair>();
            object result = null;
            #endregion
            #region document-defaults
            ParagraphProperties Pp = element.ParagraphProperties;
            result = Pp.GetType().GetProperty(propertyName).GetValue(Pp, null);
            if (result != null as dynamic)
            {
                values.Add(new Value_Priority_Pair() { value = result, priority = 0 });
            }
            #endregion
            #region numPr
            // The numbering part is read here rather than during initialization. Nothing earlier
            // in this method uses it.
            Numbering numberingPart = null;
            try { numberingPart = wd.MainDocumentPart.NumberingDefinitionsPart.Numbering; }
            catch { }
            IEnumerable<AbstractNum> abstNums = null;
            IEnumerable<NumberingInstance> numIds = null;
            if (numberingPart != null)
            {
                abstNums = numberingPart.ChildElements.Where(o => o.GetType() == typeof(AbstractNum)).Cast<AbstractNum>();
                numIds = numberingPart.ChildElements.Where(o => o.GetType() == typeof(NumberingInstance)).Cast<NumberingInstance>();
            }
            if (element.ParagraphProperties.NumberingProperties != null)
            {
                Level pl;
                // As in the non-table path, the level is found with MsOffice2010 whatever ha is.
                pl = ParagraphLevel.GetParagraphLevel(element, wd, HostApplications.MsOffice2010);
                if (pl != null)
                {
                    if (pl.PreviousParagraphProperties != null)
                    {
                        PreviousParagraphProperties prevPara;
                        prevPara = pl.PreviousParagraphProperties;
                        result = prevPara.GetType().GetProperty(propertyName).GetValue(prevPara, null);
                        if (result != null as dynamic)
                        {
                            values.Add(new Value_Priority_Pair() { value = result, priority = 1 });
                        }
                    }
                }
            }
            #endregion
            #region style
            if (element.ParagraphProperties.ParagraphStyleId != null)
            {
                string styleId;
                Style paraStyle;
                styleId = element.ParagraphProperties.ParagraphStyleId.Val;
                paraStyle = dict[styleId];
                // The paragraph style is walked exactly as in the non-table path, its ancestors
                // merged into one priority-2 value.
                result = WalkStyleHierachyForMultiValueProperty(propertyName, paraStyle, dict, true);
                if (result != null as dynamic)
                {
                    values.Add(new Value_Priority_Pair() { value = result, priority = 2 });
                }
            }
            #endregion
            #region style-numPr-1-next
            // Same as the numbered-style step of the non-table path: only the paragraph style's
            // own numPr is read, numId then ilvl, with ilvl 0 when it is absent.
            if (element.ParagraphProperties.ParagraphStyleId != null && numberingPart != null)
            {
                string styleId;
                Style styleNext;
                styleId = element.ParagraphProperties.ParagraphStyleId.Val;
                styleNext = dict[styleId];
                if (styleNext.StyleParagraphProperties != null)
                {
                    if (styleNext.StyleParagraphProperties.NumberingProperties != null)
                    {
                        var numPropPara = styleNext.StyleParagraphProperties.NumberingProperties;
                        int localNumId = -1;
                        int localIlvl = 0;
                        try
                        {
                            localNumId = numPropPara.NumberingId.Val;
                            localIlvl = numPropPara.NumberingLevelReference.Val;
                        }
                        catch (NullReferenceException)
                        {
                        }
                        NumberingInstance inst = numIds.FirstOrDefault(o => o.NumberID.Value == localNumId); // calc localNumId
                        if (inst != null)
                        {
                            int abstINum = inst.AbstractNumId.Val; // calc
                            AbstractNum abstNum = abstNums.FirstOrDefault(o => o.AbstractNumberId.Value == abstINum); //calc abstNum
                            if (abstNum != null)
                            {
                                Func<OpenXmlElement, bool> pred = o => { if (o.LocalName != "lvl") return false; Level l = o as Level; if (l.LevelIndex.Value == localIlvl) return true; else return false; };
                                Level levelFromLatent = abstNum.ChildElements.FirstOrDefault(pred) as Level;
                                if (levelFromLatent != null)
                                {
                                    if (levelFromLatent.PreviousParagraphProperties != null)
                                    {
                                        if (levelFromLatent.PreviousParagraphProperties.GetType().GetProperty(propertyName).GetValue(levelFromLatent.PreviousParagraphProperties, null) != null)
                                        {
                                            values.Add(new Value_Priority_Pair() { value = levelFromLatent.PreviousParagraphProperties.GetType().GetProperty(propertyName).GetValue(levelFromLatent.PreviousParagraphProperties, null), priority = 2.5 });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region table-style
            // A paragraph in a cell, in a row, in a table reaches the table three steps up. Any
            // other nesting gives a non-Table, and the step is skipped. A cell with no parent
            // makes this throw NullReferenceException, which the entry point turns into a run of
            // the non-table path.
            Table tableObj = element.Parent.Parent.Parent as Table;
            if (tableObj != null)
            {
                // tblPr is picked by local name and then cast with as, so a child named tblPr of
                // another type counts as absent.
                TableProperties tableProb = tableObj.ChildElements.FirstOrDefault(o => o.LocalName == "tblPr") as TableProperties;
                if (tableProb != null)
                {
                    if (tableProb.TableStyle != null)
                    {
                        Style tableStyle;
                        // The table style id goes through the same dict, so a table style missing
                        // from styles raises KeyNotFoundException. Its pPr and those of its
                        // basedOn ancestors are merged into one value.
                        tableStyle = dict[tableProb.TableStyle.Val];
                        result = WalkStyleHierachyForMultiValueProperty(propertyName, tableStyle, dict, true);
                        if (result != null as dynamic)
                        {
                            values.Add(new Value_Priority_Pair() { value = result, priority = 3 });
                        }
                    }
                }
            }
            #endregion
            #region document-defaults
            // FirstOrDefault lets a document with no default paragraph style pass this step. The
            // non-table paths and the single-value table path use First there and throw.
            Style style = stylesInXML.FirstOrDefault(o => o.Type == StyleValues.Paragraph && o.Default != null && o.Default == true);
            if (style != null)
            {
                if (style.StyleParagraphProperties != null)
                {
                    if (style.StyleParagraphProperties.GetType().GetProperty(propertyName).GetValue(style.StyleParagraphProperties, null) != null)
                    {
                        values.Add(new Value_Priority_Pair()
                        {
                            value = style.StyleParagraphProperties.GetType().GetProperty(propertyName).GetValue(style.StyleParagraphProperties, null),
                            priority = 3.5
                        });
                    }
                }
            }
            #endregion
            #region word-defaults
            // A missing docDefaults or pPrDefault throws NullReferenceException outside the try.
            // For this path that makes the entry point run the non-table path instead.
            ParagraphPropertiesBaseStyle defaultParagraphProperties = docDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle;
            try
            {
                result = defaultParagraphProperties.GetType().GetProperty(propertyName).GetValue(defaultParagraphProperties, null);
            }
            catch
            {
                result = null;
            }
            if (result != null as dynamic)
            {
                values.Add(new Value_Priority_Pair() { value = result, priority = 4 });
            }
            #endregion
            #region imaginary-reality-defaults
            // The host default comes last, at priority 5.
            result = ApplicationSpecificDefaults.GetDefaultValueByAppName(ha, propertyName);
            if (result != null as dynamic)
            {
                values.Add(new Value_Priority_Pair() { value = result, priority = 5 });
            }
            #endregion

            // Same merge step as the non-table path: the host default or null, plus the collected
            // pairs.
            InitializationServices.MergeProperties(ref result, values);
            return result;
        }
        #endregion

        #region Paragraph Properties Helper - single-value - Non-Table
        /// <summary>
        /// Reads the same sources in the same order as the multi-value non-table path, but returns
        /// at the first non-null value, so nothing below that source is read. Example: a direct pPr
        /// value returns at once; without it, a value on the numbering level returns before the
        /// style chain is looked at.
        /// </summary>
        private static object QParagraphPropertiesSingleValuePropertyNonTable(string propertyName, Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2010)
        {
            #region initializations
            StyleDefinitionsPart stylesPart = wd.MainDocumentPart.StyleDefinitionsPart;
            IEnumerable<Style> stylesInXML = FastGetFullStyles(wd,ha);
            DocDefaults docDefaults = stylesPart.Styles.DocDefaults;
            Dictionary<string, Style> dict = FastGetStyleDict(wd,ha);
            object result = null;
            // As in the other paths, a paragraph without pPr gets an empty one attached to the
            // document.
            if (element.ParagraphProperties == null)
            {
                element.ParagraphProperties = new ParagraphProperties();
            }
            Numbering numberingPart = null;
            try { numberingPart = wd.MainDocumentPart.NumberingDefinitionsPart.Numbering; }
            catch { }
            IEnumerable<AbstractNum> abstNums = null;
            IEnumerable<NumberingInstance> numIds = null;
            if (numberingPart != null)
            {
                abstNums = numberingPart.ChildElements.Where(o => o.GetType() == typeof(AbstractNum)).Cast<AbstractNum>();
                numIds = numberingPart.ChildElements.Where(o => o.GetType() == typeof(NumberingInstance)).Cast<NumberingInstance>();
            }
            #endregion
            #region document-defaults
            ParagraphProperties Pp = element.ParagraphProperties;
            result = Pp.GetType().GetProperty(propertyName).GetValue(Pp, null);
            if (result != null as dynamic)
            {
                // Returning here means the lower sources are never read. Their failures, such as
                // missing style ids or no default style, cannot occur for this paragraph.
                return result;
            }
            #endregion
            #region level
            if (element.ParagraphProperties.NumberingProperties != null)
            {
                Level pl;
                pl = ParagraphLevel.GetParagraphLevel(element, wd, HostApplications.MsOffice2010);
                if (pl != null)
                {
                    if (pl.PreviousParagraphProperties != null)
                    {
                        PreviousParagraphProperties prevPara;
                        prevPara = pl.PreviousParagraphProperties;
                        result = prevPara.GetType().GetProperty(propertyName).GetValue(prevPara, null);
                        if (result != null as dynamic)
                        {
                            return result;
                        }
                    }
                }
            }
            #endregion
            #region style
            if (element.ParagraphProperties.ParagraphStyleId != null)
            {
                string styleId;
                Style style;
                styleId = element.ParagraphProperties.ParagraphStyleId.Val;
                style = dict[styleId];
                // Style will not be null for sure that the ParagraphStyleId exists
                result = WalkStyleHierachyForSingleValueProperty(propertyName, style, dict, true);
                // The single-value walk stops at the nearest style in the basedOn chain that sets
                // the property, starting with this style itself.
                if (result != null as dynamic)
                {
                    return result;
                }
            }
            #endregion
            #region numbered-style-next-1
            // Runs only when the style chain found nothing. It reads the level named by the
            // style's own numPr.
            if (element.ParagraphProperties.ParagraphStyleId != null && numberingPart != null)
            {
                string styleId;
                Style styleNext;
                styleId = element.ParagraphProperties.ParagraphStyleId.Val;
                styleNext = dict[styleId];
                if (styleNext.StyleParagraphProperties != null)
                {
                    if (styleNext.StyleParagraphProperties.NumberingProperties != null)
                    {
                        var numPropPara = styleNext.StyleParagraphProperties.NumberingProperties;
                        int localNumId = -1;
                        int localIlvl = 0;
                        try
                        {
                            localNumId = numPropPara.NumberingId.Val;
                            localIlvl = numPropPara.NumberingLevelReference.Val;
                        }
                        catch (NullReferenceException)
                        {
                        }
                        NumberingInstance inst = numIds.FirstOrDefault(o => o.NumberID.Value == localNumId); // calc localNumId
                        if (inst != null)
                        {
                            int abstINum = inst.AbstractNumId.Val; // calc
                            AbstractNum abstNum = abstNums.FirstOrDefault(o => o.AbstractNumberId.Value == abstINum); //calc abstNum
                            if (abstNum != null)
                            {
                                Func<OpenXmlElement, bool> pred = o => { if (o.LocalName != "lvl") return false; Level l = o as Level; if (l.LevelIndex.Value == localIlvl) return true; else return false; };
                                // A direct cast is used here. The predicate has already required
                                // local name lvl and dereferenced the element as Level, so any
                                // match is a Level.
                                Level levelFromLatent = (Level)abstNum.ChildElements.FirstOrDefault(pred);
                                if (levelFromLatent != null)
                                {
                                    if (levelFromLatent.PreviousParagraphProperties != null)
                                    {
                                        if (levelFromLatent.PreviousParagraphProperties.GetType().GetProperty(propertyName).GetValue(levelFromLatent.PreviousParagraphProperties, null) != null)
                                        {
                                            return levelFromLatent.PreviousParagraphProperties.GetType().GetProperty(propertyName).GetValue(levelFromLatent.PreviousParagraphProperties, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region next-parent-style
            // Reached only when nothing above set the property. Only the next style named by the
            // preceding paragraph's style, and that style's ancestors, are read.
            Paragraph siblingPara = element.PreviousSibling<Paragraph>();
            if (siblingPara != null)
            {
                if (siblingPara.ParagraphProperties != null)
                {
                    if (siblingPara.ParagraphProperties.ParagraphStyleId != null)
                    {
                        string styleId;
                        Style siblingStyle;
                        styleId = siblingPara.ParagraphProperties.ParagraphStyleId.Val;
                        siblingStyle = dict[styleId];
                        if (siblingStyle.NextParagraphStyle != null)
                        {
                            styleId = siblingStyle.NextParagraphStyle.Val;
                            // As in the multi-value path, the walk starts at the next style the
                            // sibling's style names, that style included.
                            result = WalkStyleHierachyForSingleValueProperty(propertyName, dict[styleId], dict, true);
                            if (result != null as dynamic)
                            {
                                return result;
                            }
                        }
                    }
                }
            }
            #endregion
            #region document-defaults
            // First throws when no default paragraph style exists. That stops resolution only for
            // properties that no earlier source set.
            Style style1 = stylesInXML.First(o => o.Type == StyleValues.Paragraph && o.Default != null && o.Default == true);
            if (style1.StyleParagraphProperties != null)
            {
                if (style1.StyleParagraphProperties.GetType().GetProperty(propertyName).GetValue(style1.StyleParagraphProperties, null) != null)
                {
                    return style1.StyleParagraphProperties.GetType().GetProperty(propertyName).GetValue(style1.StyleParagraphProperties, null);
                }
            }
            #endregion
            #region word defaults
            // docDefaults and pPrDefault are dereferenced outside the try, as in the multi-value
            // path.
            ParagraphPropertiesBaseStyle defaultParagraphProperties = docDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle;
            try
            {
                result = defaultParagraphProperties.GetType().GetProperty(propertyName).GetValue(defaultParagraphProperties, null);
            }
            catch
            {
                result = null;
            }
            if (result != null as dynamic)
            {
                return result;
            }
            #endregion
            #region app-specifics
            // The host default is the final fallback.
            result = ApplicationSpecificDefaults.GetDefaultValueByAppName(ha, propertyName);
            if (result != null as dynamic)
            {
                return result;
            }
            #endregion
            // Reaching here means the host default was null, so null is returned. The generic
            // entry point then fails for a non-nullable value type T.
            return result;
        }
        #endregion

        #region Paragraph Properties Helper - single-value - Table
        /// <summary>
        /// Single-value resolution for a paragraph directly in a table cell. The order is direct
        /// pPr, numbering level, style chain, style numbering, table style, default paragraph
        /// style, docDefaults, host default, and the first non-null value is returned.
        /// </summary>
        private static object QParagraphPropertiesSingleValuePropertyTable(string propertyName, Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2010)
        {
            #region initializations
            StyleDefinitionsPart stylesPart = wd.MainDocumentPart.StyleDefinitionsPart;
            IEnumerable<Style> stylesInXML = FastGetFullStyles(wd, ha);
            DocDefaults docDefaults = stylesPart.Styles.DocDefaults;
            Dictionary<string, Style> dict = FastGetStyleDict(wd, ha);
            if (element.ParagraphProperties == null)
            {
                element.ParagraphProperties = new ParagraphProperties();
            }
            object result = null;
            #endregion
            #region document-defaults
            ParagraphProperties Pp = element.ParagraphProperties;
            result = Pp.GetType().GetProperty(propertyName).GetValue(Pp, null);
            if (result != null as dynamic)
            {
                return result;
            }
            #endregion
            #region numPr-level
            // The numbering part is read after the direct pPr check, so a paragraph with a direct
            // value never touches it.
            Numbering numberingPart = null;
            try { numberingPart = wd.MainDocumentPart.NumberingDefinitionsPart.Numbering; }
            catch { }
            IEnumerable<AbstractNum> abstNums = null;
            IEnumerable<NumberingInstance> numIds = null;
            if (numberingPart != null)
            {
                abstNums = numberingPart.ChildElements.Where(o => o.GetType() == typeof(AbstractNum)).Cast<AbstractNum>();
                numIds = numberingPart.ChildElements.Where(o => o.GetType() == typeof(NumberingInstance)).Cast<NumberingInstance>();
            }
            if (element.ParagraphProperties.NumberingProperties != null)
            {
                Level pl;
                // The level lookup again uses MsOffice2010 whatever ha is.
                pl = ParagraphLevel.GetParagraphLevel(element, wd, HostApplications.MsOffice2010);
                if (pl != null)
                    if (pl.PreviousParagraphProperties != null)
                    {
                        PreviousParagraphProperties prevPara;
                        prevPara = pl.PreviousParagraphProperties;
                        result = prevPara.GetType().GetProperty(propertyName).GetValue(prevPara, null);
                        if (result != null as dynamic)
                        {
                            return result;
                        }
                    }
            }
            #endregion
            #region Style
            if (element.ParagraphProperties.ParagraphStyleId != null)
            {
                string styleId;
                Style paraStyle;
                styleId = element.ParagraphProperties.ParagraphStyleId.Val;
                paraStyle = dict[styleId];
                // The nearest style in the paragraph style's basedOn chain that sets the property
                // wins.
                result = WalkStyleHierachyForSingleValueProperty(propertyName, paraStyle, dict, true);
                if (result != null as dynamic)
                {
                    return result;
                }
            }
            #endregion
            #region numPr-style-next-1
            if (element.ParagraphProperties.ParagraphStyleId != null && numberingPart != null)
            {
                string styleId;
                Style styleNext;
                styleId = element.ParagraphProperties.ParagraphStyleId.Val;
                styleNext = dict[styleId];
                if (styleNext.StyleParagraphProperties != null)
                {
                    if (styleNext.StyleParagraphProperties.NumberingProperties != null)
                    {
                        var numPropPara = styleNext.StyleParagraphProperties.NumberingProperties;
                        int localNumId = -1;
                        int localIlvl = 0;
                        try
                        {
                            localNumId = numPropPara.NumberingId.Val;
                            localIlvl = numPropPara.NumberingLevelReference.Val;
                        }
                        catch (NullReferenceException)
                        {
                        }
                        NumberingInstance inst = numIds.FirstOrDefault(o => o.NumberID.Value == localNumId); // calc localNumId
                        if (inst != null)
                        {
                            int abstINum = inst.AbstractNumId.Val; // calc
                            AbstractNum abstNum = abstNums.FirstOrDefault(o => o.AbstractNumberId.Value == abstINum); //calc abstNum
                            if (abstNum != null)
                            {
                                Func<OpenXmlElement, bool> pred = o => { if (o.LocalName != "lvl") return false; Level l = o as Level; if (l.LevelIndex.Value == localIlvl) return true; else return false; };
                                Level levelFromLatent = abstNum.ChildElements.FirstOrDefault(pred) as Level;
                                if (levelFromLatent != null)
                                {
                                    if (levelFromLatent.PreviousParagraphProperties != null)
                                    {
                                        if (levelFromLatent.PreviousParagraphProperties.GetType().GetProperty(propertyName).GetValue(levelFromLatent.PreviousParagraphProperties, null) != null)
                                        {
                                            return levelFromLatent.PreviousParagraphProperties.GetType().GetProperty(propertyName).GetValue(levelFromLatent.PreviousParagraphProperties, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region table-style
            // The same three-step climb from paragraph to table as in the multi-value table path.
            // A non-Table result skips the step.
            Table tableObj = element.Parent.Parent.Parent as Table;
            if (tableObj != null)
            {
                TableProperties tableProb = tableObj.ChildElements.FirstOrDefault(o => o.LocalName == "tblPr") as TableProperties;
                if (tableProb != null)
                {
                    if (tableProb.TableStyle != null)
                    {
                        Style tableStyle;
                        tableStyle = dict[tableProb.TableStyle.Val];
                        // The table style and its basedOn ancestors are searched nearest first,
                        // after the paragraph's own style sources have yielded nothing.
                        result = WalkStyleHierachyForSingleValueProperty(propertyName, tableStyle, dict, true);
                        if (result != null as dynamic)
                        {
                            return result;
                        }
                    }
                }
            }
            #endregion
            #region document-defaults (deprecated)
            // Unlike the multi-value table path, First is used here. A document without a default
            // paragraph style throws InvalidOperationException, which the entry point does not
            // catch.
            Style style = stylesInXML.First(o => o.Type == StyleValues.Paragraph && o.Default != null && o.Default == true);
            if (style.StyleParagraphProperties != null)
            {
                if (style.StyleParagraphProperties.GetType().GetProperty(propertyName).GetValue(style.StyleParagraphProperties, null) != null)
                {
                    return style.StyleParagraphProperties.GetType().GetProperty(propertyName).GetValue(style.StyleParagraphProperties, null);
                }
            }
            #endregion
            #region reasoned-defaults
            // The try only covers the reflection read. docDefaults.ParagraphPropertiesDefault is
            // dereferenced before it.
            ParagraphPropertiesBaseStyle defaultParagraphProperties = docDefaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle;
            try
            {
                result = defaultParagraphProperties.GetType().GetProperty(propertyName).GetValue(defaultParagraphProperties, null);
            }
            catch
            {
                result = null;
            }
            if (result != null as dynamic)
            {
                return result;
            }
            #endregion
            #region re-ality-defaults
            // The host default is read last, keyed by ha and propertyName only.
            result = ApplicationSpecificDefaults.GetDefaultValueByAppName(ha, propertyName);
            if (result != null as dynamic)
            {
                return result;
            }
            #endregion
            // null when no source, the host default included, set the property.
            return result;
        }
        #endregion

        #region Paragraph Properties Helper - Entry Points
        /// <summary>
        /// Gets the Paragraph Properites that are captured as a list
        /// </summary>
        /// <typeparam name="T">Type T is the type of which the function should return</typeparam>
        /// <param name="propertyName">Name of property</param>
        /// <param name="element">The paragraph for which we need the property</param>
        /// <param name="wd">The document from which the paragraph is taken</param>
        /// <param name="ha">The application who invokes this function</param>
        /// <returns>merged Property</returns>
        public static T QParagraphPropertiesMultiValueProperty<T>(string propertyName, Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2010)
        {
            // The value goes through dynamic before the cast, so the conversion is chosen at run
            // time from the actual object. A null result with a non-nullable value type T, or an
            // object not convertible to T, throws RuntimeBinderException.
            return (T)(dynamic)QParagraphPropertiesMultiValueProperty(propertyName, element, wd, ha);
        }

        /// <summary>
        /// Gets a single-valued Paragraph Property
        /// Uses Generic Types which internally uses the casting operator to produce a generic type property
        /// </summary>
        /// <typeparam name="T">Type T is the type of which the function should return</typeparam>
        /// <param name="propertyName">Name of property</param>
        /// <param name="element">The paragraph for which we need the property</param>
        /// <param name="wd">The document from which the paragraph is taken</param>
        /// <param name="ha">The application who invokes this function</param>
        /// <returns>resolved Property</returns>
        public static T QParagraphPropertiesSingleValueProperty<T>(string propertyName, Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2010)
        {
            // Same runtime conversion as the multi-value wrapper. The value cast is the object
            // from the first source that set the property, not a merge.
            return (T)(dynamic)QParagraphPropertiesSingleValueProperty(propertyName, element, wd, ha);
        }
        
        /// <summary>
        /// Gets the Paragraph Properites that are captured as a list
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="element">The paragraph for which we need the property</param>
        /// <param name="wd">The document from which the paragraph is taken</param>
        /// <param name="ha">The application who invokes this function</param>
        /// <returns>merged Property</returns>
        public static object QParagraphPropertiesMultiValueProperty(string propertyName, Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2010)
        {
            // The try spans the whole call, not only the Parent test. A NullReferenceException
            // from a paragraph with no parent, or from anywhere inside either path, lands in the
            // catch, which runs the non-table path. If that path throws again, the exception
            // reaches the caller.
            try
            {
                // Only a paragraph placed directly in a tc takes the table path. A paragraph
                // nested deeper in a cell, for instance inside a content control, goes the
                // non-table way.
                if (element.Parent.LocalName == "tc") // check if element is a table-element
                {
                    return QParagraphPropertiesMultiValuePropertyTable(propertyName, element, wd, ha);
                }
                else
                {
                    return QParagraphPropertiesMultiValuePropertyNonTable(propertyName, element, wd, ha);
                }
            }
            catch (NullReferenceException)
            {
                // For a table paragraph this drops the table-style source. For a non-table
                // paragraph it runs the same path a second time.
                return QParagraphPropertiesMultiValuePropertyNonTable(propertyName, element, wd, ha);
            }
        }

        /// <summary>
        /// Dispatch for single-value lookups, with the same tc test and the same
        /// NullReferenceException fallback as the multi-value dispatcher.
        /// </summary>
        public static object QParagraphPropertiesSingleValueProperty(string propertyName, Paragraph element, WordprocessingDocument wd, HostApplications ha = HostApplications.MsOffice2010)
        {
            try
            {
                if (element.Parent.LocalName == "tc")
                {
                    return QParagraphPropertiesSingleValuePropertyTable(propertyName, element, wd, ha);
                }
                else
                {
                    return QParagraphPropertiesSingleValuePropertyNonTable(propertyName, element, wd, ha);
                }
            }
            catch (NullReferenceException)
            {
                return QParagraphPropertiesSingleValuePropertyNonTable(propertyName, element, wd, ha);
            }
        }
        #endregion

        #region Walking Style Hierachy

        /// <summary>
        /// Walks the Style and Captures the property out of paraStyleDict and a dictionary then merges the values into one
        /// returned as an object this can be array, string, struct anything that can be merged according to required way
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="style">the current style to compute</param>
        /// <param name="paraStyleDict">All styles in a dictionary that are defined in the styles.xml</param>
        /// <param name="Inclusvie">Whether or not to include the current element in the merging process</param>
        /// <returns>merged property</returns>
        private static object WalkStyleHierachyForMultiValueProperty(string propertyName, Style style, Dictionary<string, Style> paraStyleDict, bool Inclusvie)
        {
            // Walks from style up its basedOn chain, adding each non-null value with a priority
            // that counts up from 0 as the walk moves away from the start, then merges them.
            // Example: Heading1 basedOn Normal, both setting the property, gives (Heading1, 0) and
            // (Normal, 1). With Inclusvie false it gives only (Normal, 0).
            Style style_ = style;
            string styleId;
            List<Value_Priority_Pair> values = new List<Value_Priority_Pair>();
            int priority = 0;
            object property = null;
            // Recording the start id first stops cycles. For A basedOn B basedOn A, the walk reads
            // B, then finds A already visited and breaks instead of looping forever.
            HashSet<string> visitedStyleIds = new HashSet<string>();
            visitedStyleIds.Add(style_.StyleId);
            if (Inclusvie)
                if (style_.StyleParagraphProperties != null)
                {
                    // style and style_ are still the same object here, so this reads the starting
                    // style.
                    StyleParagraphProperties paraStyleProperty = style.StyleParagraphProperties;
                    if (paraStyleProperty != null)
                    {
                        property = paraStyleProperty.GetType().GetProperty(propertyName).GetValue(paraStyleProperty, null);
                        if (property != null as dynamic)
                        {
                            values.Add(new Value_Priority_Pair() { value = property, priority = priority++ });
                        }
                    }
                }
            while (style_.BasedOn != null)
            {
                styleId = style_.BasedOn.Val;
                if (!visitedStyleIds.Add(styleId))
                {
                    break;
                }
                // A basedOn id not defined in the styles raises KeyNotFoundException from the
                // dictionary.
                style_ = paraStyleDict[styleId];
                if (style_.StyleParagraphProperties != null)
                {
                    StyleParagraphProperties paraStyleProperty = style_.StyleParagraphProperties;
                    if (paraStyleProperty != null)
                    {
                        property = paraStyleProperty.GetType().GetProperty(propertyName).GetValue(paraStyleProperty, null);
                        if (property != null as dynamic)
                        {
                            // Only values actually found take a number, so a style in the chain
                            // that does not set the property leaves no gap in the priorities.
                            values.Add(new Value_Priority_Pair() { value = property, priority = priority++ });
                        }
                    }
                }
            }
            // property holds the last value read, which is null when the last style read did not
            // set it. Passed by ref with the pairs, it is where MergeProperties leaves the
            // returned object, including when no style set the property and the array is empty.
            InitializationServices.MergeProperties(ref property, values.ToArray());
            return property;
        }

        /// <summary>
        /// Walks the Style and Captures the property out of paraStyleDict and a dictionary then merges the values into one
        /// returned as an object this can be array, string, struct anything that can be merged according to required way
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="style">the current style to compute</param>
        /// <param name="paraStyleDict">All styles in a dictionary that are defined in the styles.xml</param>
        /// <param name="Inclusive">Whether or not to include the current element in the merging process</param>
        /// <returns>merged property</returns>
        private static object WalkStyleHierachyForSingleValueProperty(string propertyName, Style style, Dictionary<string, Style> paraStyleDict, bool Inclusive)
        {
            // Walks the same basedOn chain but returns the first non-null value, so the nearest
            // style that sets the property wins. Example: Heading1 basedOn Normal, only Normal
            // setting it: Heading1 gives null, then Normal's value is returned.
            Style style_ = style;
            string styleId;
            object property = null;
            HashSet<string> visitedStyleIds = new HashSet<string>();
            // The visited set stops basedOn cycles in the same way as in the multi-value walk.
            visitedStyleIds.Add(style_.StyleId);
            if (Inclusive)
                if (style_.StyleParagraphProperties != null)
                {
                    StyleParagraphProperties paraStyleProperty = style.StyleParagraphProperties;
                    if (paraStyleProperty != null)
                    {
                        property = paraStyleProperty.GetType().GetProperty(propertyName).GetValue(paraStyleProperty, null);
                        if (property != null as dynamic)
                        {
                            return property;
                        }
                    }
                }
            // With Inclusive false the starting style's own pPr is skipped, so the first value can
            // only come from its parent.
            while (style_.BasedOn != null)
            {
                styleId = style_.BasedOn.Val;
                if (!visitedStyleIds.Add(styleId))
                {
                    break;
                }
                style_ = paraStyleDict[styleId];
                if (style_.StyleParagraphProperties != null)
                {
                    StyleParagraphProperties paraStyleProperty = style_.StyleParagraphProperties;
                    if (paraStyleProperty != null)
                    {
                        property = paraStyleProperty.GetType().GetProperty(propertyName).GetValue(paraStyleProperty, null);
                        if (property != null as dynamic)
                        {
                            return property;
                        }
                    }
                }
            }
            // Every non-null value returns inside the loop, so property is null here, whether the
            // chain ended or a cycle broke the loop.
            return property;
        }
        #endregion
    }
}
