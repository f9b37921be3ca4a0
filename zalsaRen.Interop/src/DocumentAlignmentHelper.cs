/*
 * Measures how far a WordprocessingML paragraph's text sits from the left and right edges, in
 * millimetres, and classifies whether a paragraph looks centred. The left measurement reads the
 * document's default tab stop and font size and the paragraph's indentation and tab stops. It then
 * walks the leading runs so that leading tabs and spaces add to the first-line offset kept in
 * ParagraphLineAlignmentHelper. The centre check runs that left measurement first, which also
 * gives the paragraph ParagraphProperties and Tabs before it reads the tab stops itself. It then
 * sums run widths from the first text run to find the right gap. Twips become millimetres at
 * 25.4/1440 per twip, and character-based indents are hundredths of a font size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml;
using zalsaRen.Core;
using zalsaRen.Interop.FontServices;
using zalsaRen.Interop.ParagraphStyle;

namespace zalsaRen.Interop
{
    /// <summary>
    /// Static entry points for indentation and centring measurements; all results are in
    /// millimetres, and the helper class nested at the bottom holds the per-paragraph indent state
    /// they compute with.
    /// </summary>
    public static class  DocumentAlignmentHelper
    {
        /// <summary>
        /// 计算左侧首行缩进和除首行以外的左侧缩进实际距离，仅左侧和左侧首行有缩进的情况适用
        /// </summary>
        /// <param name="para">开放XML格式的段落</param>
        /// <param name="wd">包含段落的终极操作文件</param>
        /// <param name="firstLine">输出的左侧首行缩进的实际有效距离</param>
        /// <param name="nonFirstLine">输出的左侧其他行缩进的实际有效距离</param>
        /// <param name="paperWidth">有效段落纸张宽度，默认A4去除边距为146.4（毫米），此设定会作用于右对齐处理。</param>
        /// <param name="ha">返回的尺寸计量宽度的应用环境，传入参数由Me库自动检测，默认Word</param>
        public static void QParagraphEffectiveLeftIndentationInMilimeterDualValue(Paragraph para, WordprocessingDocument wd, out double firstLine, out double nonFirstLine, double paperWidth = 146.4, HostApplications ha = HostApplications.MsOffice2010)
        {
            // Forwards unchanged, so both out values come from one scan of the paragraph.
            _QParagraphEffectiveLeftIndentationInMilimeter(para, wd, out firstLine, out nonFirstLine, paperWidth, ha);

        }
        /// <summary>
        /// Produces both left offsets in one pass, because the first-line value depends on the same
        /// tab and space scan that is run against the overall left indent. Note that it may add
        /// empty ParagraphProperties and Tabs elements to the paragraph, so the document is changed
        /// as a side effect.
        /// </summary>
        private static void _QParagraphEffectiveLeftIndentationInMilimeter(Paragraph para, WordprocessingDocument wd, out double firstLine, out double nonFirstLine, double paperWidth = 146.4, HostApplications ha = HostApplications.MsOffice2010)
        {
            //初始化，默认段落是从纸张最左侧开始的，没有缩进。
            firstLine = nonFirstLine = 0;

            // A blank or whitespace-only paragraph reports 0 for both lines without reading any
            // settings.
            if (para.InnerText.Trim()=="") return;

            //默认制表符
            DefaultTabStop dt = null;
            double tabInMilimeter = 0;
            // The default tab stop is required here: dt is used unguarded both for the millimetre
            // conversion below and for the fallback tab stop.
            dt = DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("DefaultTabStop", typeof(DefaultTabStop), wd, HostApplications.MsOffice2010) as DefaultTabStop;
            // Val is in twips; the cast to short makes the division by 20 an integer division, so
            // 720 twips becomes 36 points and any remainder below 20 twips is dropped before
            // conversion to millimetres.
            tabInMilimeter = (short)dt.Val / 20 * UnitConversion.PointInMilimeter;

            
            //绑定到本段落的制表位清单
            TabStop[] customTabs= new TabStop[0];
            
            //文档默认字体大小
            double predefinedFontSizeInMilimeter = double.Parse(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("FontSize", typeof(FontSize), wd, ha).Val) / 2 * UnitConversion.PointInMilimeter;
            
            //段落自身原始缩进
            Indentation originalIndents = new Indentation();
            // The resolved indentation replaces the empty Indentation created above; only this
            // returned object feeds the later initialisation step.
            originalIndents = ParagraphIndentation.GetHierachicalParagraphIndentationEx(para, wd, ha);

            // Ensures the properties chain exists so the Tabs read below cannot hit a null; these
            // new elements stay in the paragraph afterwards.
            if (para.ParagraphProperties == null)
            {
                para.ParagraphProperties = new ParagraphProperties();
            }
            // Same for Tabs; QParagraphCenterStatusEx relies on this having run, since it reads
            // Tabs without its own null check.
            if (para.ParagraphProperties.Tabs == null)
            {
                para.ParagraphProperties.Tabs = new Tabs();
            }

            //绑定到本段落的制表位清单
            if (para.ParagraphProperties.Tabs.Count() != 0)
            {
                // Every child of Tabs is cast to TabStop, so the tab list is expected to hold only
                // tab stop elements.
                customTabs = para.ParagraphProperties.Tabs.ChildElements.Cast<TabStop>().ToArray();
            }
            //如果没有显式的制表位，按默认字符算一个
            if (customTabs.Length == 0)
            {
                //默认制表符
                customTabs = new TabStop[] { new TabStop() { Val = TabStopValues.Left, Position = (int)dt.Val.Value } };
            }


            // Document-level indentation defaults, passed on as the fallback values for the eight
            // indentation properties named below.
            Indentation docDefInd= DocumentSpecificDefault.GetDefaultOrSettingByPropertyName<Indentation>("Indentation", typeof(Indentation), wd, ha);

            //初始值必须都写为零
            Indentation paraInd = InitializationServices.GetObjectInitialized(originalIndents, new string[] { "Left", "LeftChars", "Right", "RightChars", "Hanging", "HangingChars", "FirstLine", "FirstLineChars" }
                , new object[] { docDefInd.Left, docDefInd.LeftChars, docDefInd.Right, docDefInd.RightChars, docDefInd.Hanging, docDefInd.HangingChars, docDefInd.FirstLine, docDefInd.FirstLineChars }) as Indentation;


            //默认字体大小
            // From the first run, or the first run of the first hyperlink; with neither, Helper gives
            // the default size.
            double runFontSizeInMilimeter = double.Parse(new Helper(wd.MainDocumentPart.Document).GetRunInfo(para.ChildElements.First<Run>() == null ? para.ChildElements.First<Hyperlink>()?.ChildElements.First<Run>() : para.ChildElements.First<Run>()).FontSize.Value) / 2*UnitConversion.PointInMilimeter;
          
            // The helper converts the twip and character values to millimetres: character indents
            // for Left and Right scale by the document default font size, while Hanging and
            // FirstLine character indents scale by the first run's font size.
            ParagraphLineAlignmentHelper alignmentHelper = new ParagraphLineAlignmentHelper( paraInd,predefinedFontSizeInMilimeter,runFontSizeInMilimeter);
            // A non-generic enumerator lets the scan step through tab stops one tab element at a
            // time across several runs.
            System.Collections.IEnumerator tabEnum = customTabs.GetEnumerator();
            // Reset and then MoveNext leave Current on the first tab stop. Each tab element below
            // uses up one stop. Once the stops are used up, every further tab takes the last stop.
            tabEnum.Reset();
            tabEnum.MoveNext();
            // Holds the stop in effect; it is refreshed from the enumerator only while the
            // previous MoveNext succeeded, so after the list ends it keeps the final stop.
            TabStop customTab = null;
            bool movedNext = true;
            
            //足需要在段落布局中找到非空格开头的文字，空格开头的文字可以通过移动tab一次性放空格，在matcher模式下不被考虑。
            bool foundNonSPaceStartingNonSpaceCharacter = false;
            // Scans the paragraph's direct children in order; only elements named "r" are
            // inspected, so runs nested in hyperlinks or other containers are not part of the
            // leading-space measurement.
            for (int i = 0; i < para.ChildElements.Count; i++)
            {
                // Stops after the first run that holds visible text, so only the whitespace and
                // tabs before the first character affect the first-line offset.
                if (foundNonSPaceStartingNonSpaceCharacter)
                {
                    break;
                }

                // Matches by local name so that any run element, whatever its prefix, is handled.
                if (para.ChildElements[i].LocalName == "r")
                {

                    Run r = para.ChildElements[i] as Run;

                    // Within one run, tabs are honoured only until a text element has been seen;
                    // the element after the first "t" ends the inner loop.
                    bool foundText = false;

                    foreach (var run in r.ChildElements)
                    {
                        if (foundText) break;

                        if (run.LocalName == "t")
                            foundText = true;
                        
                        // Each tab element consumes one stop from the list.
                        if (run.LocalName == "tab")
                        {
                           
                            //读取制表位设置
                            if (movedNext)
                                customTab = tabEnum.Current as TabStop;
                            // A false result means the stop just taken was the last one, which
                            // selects the explicit-position branch below.
                            movedNext = tabEnum.MoveNext();

                            try
                            {
                                // For the last or only stop, the start offset is set from the stop
                                // itself and replaces any offset built up so far.
                                if (!movedNext)
                                {
                                    // A left-aligned stop puts the text at its position; any other at
                                    // that distance from the right. Positions are in twips.
                                    bool isLeadingTab = customTab.Val != null && customTab.Val.Value == TabStopValues.Left;
                                    // Twips to millimetres: a stop at 1440 twips gives 1440 ×
                                    // 0.0176389 = 25.4 mm.
                                    double positionInMilimeter = customTab.Position.Value * 0.017638888888888888;

                                    if (isLeadingTab)
                                    {
                                        // Left stop: text begins at the stop, e.g. 25.4 mm.
                                        alignmentHelper.startingSpaceEquavilantLength = positionInMilimeter;
                                    }
                                    else
                                    {
                                        // Other alignments measure from the right edge: with the
                                        // default width 146.4 and a stop at 25.4 mm the offset is
                                        // 121.0 mm.
                                        alignmentHelper.startingSpaceEquavilantLength = paperWidth-positionInMilimeter;
                                    }
                                }
                                else
                                {
                                    // While more stops remain, the offset snaps to the default-tab
                                    // grid: with a left indent of 10 mm and 12.7 mm default stops
                                    // the index is 0, so the start becomes 12.7 mm.
                                    int errLongTabIndex = (int)((alignmentHelper.GetLeftIndent()) / tabInMilimeter);
                                    alignmentHelper.startingSpaceEquavilantLength = (errLongTabIndex + 1) * tabInMilimeter;
                                }
                            }
                            catch (NullReferenceException)
                            {
                                //do nothing if no tab settings found
                            }
                        }

                    }

                    //识别出r里明显的字符数量，回结束识别
                    if (r.InnerText.Trim() != "")
                    {
                        // Marks the end of the scan, but this run's leading spaces are still
                        // counted below before the outer loop breaks.
                        foundNonSPaceStartingNonSpaceCharacter = true;
                    }

                    //识别出r里空格的数量
                    int spaceCount = 0;

                    // Counts only plain spaces at the very start of the run's text; the first
                    // other character, including a tab character in text, ends the count.
                    for (int j = 0; j < r.InnerText.Length; j++)
                    {
                        if (r.InnerText[j] == ' ')
                        {
                            spaceCount++;
                        }
                        else
                            break;
                    }

                    // Each leading space counts as half the document default font size in
                    // millimetres, added on top of any tab-derived offset: 4 spaces at a 3.7 mm
                    // font add 7.4 mm.
                    alignmentHelper.startingSpaceEquavilantLength += ((spaceCount)* predefinedFontSizeInMilimeter/2);

             
                }
            }
            //左侧单一缩进
            nonFirstLine = alignmentHelper.GetLeftIndent();
            //左侧首行缩进
            firstLine = alignmentHelper.GetFirstLineIndent();
        }
        /// <summary>
        /// Extension form returning one of the two values; firstLine chooses the first-line offset,
        /// otherwise the overall left indent is returned.
        /// </summary>
        public static double QParagraphEffectiveLeftIndentationInMilimeter(this Paragraph para, WordprocessingDocument wd, double paperWidth = 146.4, bool firstLine = false, HostApplications ha = HostApplications.MsOffice2010, bool DualValue = false)
        {
            double getFirstLine, getNonFirstLine;
            // Always runs the full scan, so the paragraph may gain ParagraphProperties and Tabs
            // here as well.
            _QParagraphEffectiveLeftIndentationInMilimeter(para,wd,out getFirstLine,out getNonFirstLine,paperWidth,ha);

            if (firstLine) return getFirstLine; else return getNonFirstLine;

        }
        /// <summary>
        /// Right indent uses only the paragraph's own Indentation element, with every unset
        /// property treated as zero, not the document defaults; tabs and spaces play no part. The
        /// paragraph may gain ParagraphProperties and Indentation.
        /// </summary>
        public static double QParagraphEffectiveRightIndentationInMilimeter(Paragraph para, WordprocessingDocument wd, double paperWidth = 146.4)
        {
            // Whitespace-only paragraphs report 0.
            if (para.InnerText.Trim() == "") return 0;

            if (para.ParagraphProperties == null)
            {
                para.ParagraphProperties = new ParagraphProperties();
            }
            if (para.ParagraphProperties.Indentation == null)
            {
                para.ParagraphProperties.Indentation = new Indentation();
            }


            //文档默认字体大小
            double predefinedFontSizeInMilimeter = double.Parse(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("FontSize", typeof(FontSize), wd, HostApplications.MsOffice2010).Val) / 2 * UnitConversion.PointInMilimeter;

            //默认字体大小
            
            double runFontSizeInMilimeter = double.Parse(new Helper(wd.MainDocumentPart.Document).GetRunInfo(para.ChildElements.First<Run>() == null ? para.ChildElements.First<Hyperlink>()?.ChildElements.First<Run>() : para.ChildElements.First<Run>()).FontSize.Value) / 2*UnitConversion.PointInMilimeter;

            // Unset indentation attributes are supplied as "0" strings and zero integers so that
            // the helper's parsing has a value for each property.
            Indentation paraInd = InitializationServices.GetObjectInitialized(para.ParagraphProperties.Indentation, new string[] { "Left", "LeftChars", "Right", "RightChars", "Hanging", "HangingChars", "FirstLine", "FirstLineChars" }
                , new object[] { new StringValue("0"), new Int32Value((int)0), new StringValue("0"), new Int32Value((int)0), new StringValue("0"), new Int32Value((int)0), new StringValue("0"), new Int32Value((int)0) }) as Indentation;

            // EffectivePaperMarginWidth is set for the helper but not read by GetRightIndent.
            ParagraphLineAlignmentHelper alignmentHelper = new ParagraphLineAlignmentHelper(paraInd , predefinedFontSizeInMilimeter, runFontSizeInMilimeter ){EffectivePaperMarginWidth=paperWidth};

            // A right character indent, when non-zero, wins over the twip value.
            return alignmentHelper.GetRightIndent();
        }
        /// <summary>
        /// Classifies a paragraph's horizontal layout: Blank, InvalidAlignment, NotCentered,
        /// WellCentered or MoreThanOneLine. Centred paragraphs are judged from their indents;
        /// others from a measured text width compared with the effective width effectiveW, with
        /// toleranceInMilimeter as the allowed left-right difference.
        /// </summary>
        public static ParagraphCenterStatus QParagraphCenterStatusEx(Paragraph para, WordprocessingDocument wd, double toleranceInMilimeter = 0, HostApplications ha = HostApplications.MsOffice2010, double effectiveW=146.4)
        {
            //段落内容为空白
            if (para.InnerText.Trim() == "")
            {
                // Blank is checked before anything reads properties, so empty paragraphs never
                // reach the tab or run handling.
                return ParagraphCenterStatus.Blank;
            }

            //段落没有设置左右缩进
            Justification just = new Justification() { Val = JustificationValues.Left };
            // The Left default on the line above is replaced by whatever this query returns, so
            // just must not come back null.
            just = (Justification)ParagraphPropertiesHelper.QParagraphPropertiesSingleValueProperty("Justification", para, wd, ha);

            // Only left, centre and both (justified) alignments are measured; right and other
            // values stop here.
            if ((JustificationValues)just.Val != JustificationValues.Left && (JustificationValues)just.Val != JustificationValues.Center && (JustificationValues)just.Val != JustificationValues.Both)
            {
                return ParagraphCenterStatus.InvalidAlignment;
            }

            // This call also makes sure ParagraphProperties and Tabs exist, which the tab read
            // further down depends on; it must stay before that read.
            double leftIndentInMilimeter = DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeter(para, wd, effectiveW, true, ha);

            //居中对齐的段落，比较左右缩进
            if ((JustificationValues)just.Val == JustificationValues.Center)
            {
                // A centred paragraph with a first-line offset above the tolerance is rejected at
                // once; with tolerance 0, any non-zero offset gives NotCentered.
                if (leftIndentInMilimeter != 0 && toleranceInMilimeter < leftIndentInMilimeter)
                {
                    return ParagraphCenterStatus.NotCentered;
                }
                else if (Math.Abs(leftIndentInMilimeter - DocumentAlignmentHelper.QParagraphEffectiveRightIndentationInMilimeter(para, wd, effectiveW)) <= toleranceInMilimeter)
                {
                    // Example: left 0, right indent 0, tolerance 0 gives WellCentered. If neither
                    // test decides, the centred paragraph falls through to the width measurement
                    // below.
                    return ParagraphCenterStatus.WellCentered;
                }
            }

            
            //取得第一个文字开头的空格的默认放置tab
            Run firstRun = null;

            try
            {
                // Prefers the first run whose text starts with a space yet has visible characters;
                // if none matches, First throws and the catch falls back to the paragraph's first
                // run.
                firstRun = para.ChildElements.Where(o => o.LocalName == "r").Cast<Run>().Where(o => (o.InnerText.StartsWith(" ")&&o.InnerText.Trim()!="")).First();
            }
            catch
            {
                firstRun = para.ChildElements.First<Run>();
            }

            //绑定到本段落的制表位清单
            TabStop[] customTabs = new TabStop[0];

            // Tabs is non-null here because of the left-indent call above.
            if (para.ParagraphProperties.Tabs.Count() != 0)
            {
                customTabs = para.ParagraphProperties.Tabs.ChildElements.Cast<TabStop>().ToArray();
            }

            // The default tab stop converted from twips to millimetres, e.g. 720 twips → 12.7 mm.
            double defaultTabStopInMilimeter = double.Parse(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("DefaultTabStop", typeof(DefaultTabStop), wd, ha).Val) * 0.017638888888888888;
            System.Collections.IEnumerator tcEnum = customTabs.GetEnumerator();
            // Leaves Current on the first stop, as in the left-indent scan.
            tcEnum.Reset();
            tcEnum.MoveNext();

            ///统计对齐量
            double sum = 0;//单位毫米

            //r为一个run的基本要素
            sum = Extentions.GetRunCharacterLengthIgnoringStartingWhiteSpace(firstRun, wd, false);

            // Runs before the chosen first run are not added to the width; measurement continues
            // only through its following siblings.
            OpenXmlElement currentOxe = firstRun;

            // Remembers the character class of the previous run's last character. Extra spacing is
            // then added only where that class changes between runs.
            // A run holding only a tab or a break has no last character and counts as neither class.
            bool currentSyntax = Extentions.IsSyntaxRequringAdditionalSpacingBetweenRun(currentOxe.InnerText.LastOrDefault<char>());

            // Walks all later siblings, but only elements named "r" or "tab" change the running
            // width.
            while (currentOxe.NextSibling() != null)
            {
                currentOxe = currentOxe.NextSibling();
                if (currentOxe.LocalName == "r")
                {

                    Run r = currentOxe as Run;
                    bool runTailSyntax = Extentions.IsSyntaxRequringAdditionalSpacingBetweenRun(r.InnerText.LastOrDefault<char>());

                    //仅仅最后一个文字间添加一个空格是需要的，其他都不需要
                    if (r.NextSibling<Run>() != null)
                    {
                        // The flag asks for the extra spacing when the character class changed.
                        sum += Extentions.GetRunCharacterLengthCountingWhiteSpace(r, wd, runTailSyntax != currentSyntax);
                    }
                    else
                    {
                        sum += Extentions.GetRunCharacterLengthCountingWhiteSpace(r, wd, false);
                    }

                    // The class is updated for every run, including the last, before the overflow
                    // test.
                    currentSyntax = runTailSyntax;

                    // As soon as left indent plus text width passes effectiveW, the paragraph is
                    // reported as wrapping onto more lines.
                    if (sum + leftIndentInMilimeter > effectiveW)
                    {
                        return ParagraphCenterStatus.MoreThanOneLine;
                    }

                }
                // Tabs at this level are sibling "tab" elements; a tab element inside a run does
                // not match here.
                if (currentOxe.LocalName == "tab")
                {
                    //读取制表位设置
                    TabStop customTab = tcEnum.Current as TabStop;
                    bool movedNext = tcEnum.MoveNext();


                    try
                    {
                        if (!movedNext)
                        {
                            // Reads the raw val and pos attributes; a stop without one of them
                            // makes First throw InvalidOperationException, which the
                            // NullReferenceException handler does not catch.
                            bool isLeadingTab = customTab.GetAttributes().Where(o => o.LocalName == "val").First().Value == "left";
                            // The pos attribute is parsed as it stands and used directly in the
                            // same units as the millimetre widths.
                            double positionInMilimeter = double.Parse(customTab.GetAttributes().Where(o => o.LocalName == "pos").First().Value);

                            if (isLeadingTab)
                            {
                                // A left stop resets the width to the stop minus the left indent,
                                // replacing the text width counted so far.
                                sum = positionInMilimeter - leftIndentInMilimeter;
                            }
                            else
                            {
                                sum = effectiveW - positionInMilimeter - leftIndentInMilimeter;
                            }
                        }
                        else
                        {
                            // Any other stop moves the width onto the default-tab grid, one step
                            // beyond the index computed here.
                            int errLongTabIndex = (int)(sum + leftIndentInMilimeter / defaultTabStopInMilimeter);
                            sum = (errLongTabIndex + 1) * defaultTabStopInMilimeter;
                        }

                        // A tab that pushes past effectiveW also means more than one line.
                        if (sum + leftIndentInMilimeter > effectiveW)
                        {
                            return ParagraphCenterStatus.MoreThanOneLine;
                        }

                    }
                    catch (NullReferenceException)
                    {
                        //do nothing if no tab settings found
                    }
                }
            }

            // Right gap is what remains of the width: 146.4 − 100 − 23.2 = 23.2 mm.
            double rightIndentValue = effectiveW - sum - leftIndentInMilimeter;

            //间距大于公差
            if (Math.Abs(leftIndentInMilimeter - rightIndentValue) > toleranceInMilimeter)
            {
                // Example: left 23.2 and right 23.2 differ by 0, so any tolerance of 0 or more
                // gives WellCentered; left 20 and right 26.4 with tolerance 5 gives NotCentered.
                return ParagraphCenterStatus.NotCentered;
            }
            //间距在公差内
            else
            {
                return ParagraphCenterStatus.WellCentered;
            }

        }
        
       


        /// <summary>
        /// Per-paragraph holder of indentation values in millimetres, plus the leading-space length
        /// built up by the tab and space scan; the getters combine them into left, first-line and
        /// right offsets.
        /// </summary>
        internal class ParagraphLineAlignmentHelper
        {
            //分散的字符可以填写1，2，3个空格和右：等延长號，3个，逗號。句號一个空格。这些都不算字符数
            public double startingSpaceEquavilantLength;

            /// <summary>
            /// Built up only by AddEndingSpaceLength and not used by any getter.
            /// </summary>
            public double endingSpaceEquavilantLength;

            /// <summary>
            /// Stored in millimetres once the constructor has converted the twip value.
            /// </summary>
            public double LeftIndent;//1sp=1.76388888888889E-02cm,20twips=1sp
            public double LeftCharIndent;
            public double RightIndent;
            public double RightCharIndent;
            public double hangingIndent;
            public double firstLineIndent;
            public double hangingCharIndent;
            public double firstLineCharIndent;

            //非指开头空格的内容
            
            public double charactersEquavilantLength;
            /// <summary>
            /// Set only through SetJustificationEnum; the getters do not read it.
            /// </summary>
            public JustificationValues justificationEnum;

            public double LastStartingMargin;
            public double LastEndingMargin;

            internal double EffectivePaperMarginWidth;
            

            public ParagraphLineAlignmentHelper() { }
            /// <summary>
            /// Twip properties go through points (divide by 20) to millimetres; character
            /// properties are hundredths of a character, so LeftChars 200 with a 3.7 mm default
            /// font gives 7.4 mm. Every property must parse, so unset ones need a value supplied
            /// first.
            /// </summary>
            public ParagraphLineAlignmentHelper(Indentation indentation, double predefinedFontSizeInMilimeter, double paragraphStyleSpecificFontSizeInMilimeter)
            {

                LeftIndent = double.Parse(indentation.Left) / 20 * UnitConversion.PointInMilimeter;
                LeftCharIndent = double.Parse(indentation.LeftChars.ToString()) / 100 *predefinedFontSizeInMilimeter ;

                RightIndent = double.Parse(indentation.Right) / 20 * UnitConversion.PointInMilimeter;
                RightCharIndent = double.Parse(indentation.RightChars.ToString()) / 100 * predefinedFontSizeInMilimeter;


                hangingIndent = double.Parse(indentation.Hanging) / 20 * UnitConversion.PointInMilimeter;
                // Hanging and first-line character indents scale by the run font size, unlike the
                // left and right ones.
                hangingCharIndent = double.Parse(indentation.HangingChars.ToString()) / 100 * paragraphStyleSpecificFontSizeInMilimeter;;


                firstLineIndent = double.Parse(indentation.FirstLine) / 20 * UnitConversion.PointInMilimeter;
                firstLineCharIndent = double.Parse(indentation.FirstLineChars.ToString()) / 100 * paragraphStyleSpecificFontSizeInMilimeter;;
            }
            /// <summary>
            /// Each space counts (fontSize / 9 + margin) × 0.35: fontSize 18 and margin 0.5 give
            /// 0.875. The first space is not counted, so 3 spaces add 1.75.
            /// </summary>
            internal void AddStartingSpaceLength(double fontSize, int consecutiveSpaceLength,double margin)
            {
                //一个空格相当于fontSize/2磅，实际上一个空格(margin)有0.5mm

                //RegularSpaceEquavilantLength=fontSize/9+(-1.5mm)

                //在WordProcessingsML里 1毫米=0.35 Zero

                double consecutiveSpaceEquavilantLength = (fontSize / 9 + margin) * 0.35;

                startingSpaceEquavilantLength += consecutiveSpaceEquavilantLength * (consecutiveSpaceLength-1);
            }
            /// <summary>
            /// Same per-space length as the starting case, but every space is counted: 3 spaces at
            /// 0.875 add 2.625.
            /// </summary>
            internal void AddEndingSpaceLength(double fontSize, int consecutiveSpaceLength, double margin)
            {
                //一个空格相当于fontSize/2磅，实际上一个空格(margin)有0.5mm

                //RegularSpaceEquavilantLength=fontSize/9+(-1.5mm)

                //在WordProcessingsML里 1毫米=0.35 Zero

                double consecutiveSpaceEquavilantLength = (fontSize / 9 + margin) * 0.35;

                endingSpaceEquavilantLength += consecutiveSpaceEquavilantLength * consecutiveSpaceLength;
            }

            /// <summary>
            /// Uses the same per-unit length for characters, multiplied by the full count.
            /// </summary>
            internal void AddCharacterLength(double fontSize, int consecutiveCharacters, double margin)
            {

                //一个空格相当于fontSize/2磅，实际上一个空格(margin)有0.5mm

                //RegularSpaceEquavilantLength=fontSize/9+(-1.5mm)

                //在WordProcessingsML里 1毫米=0.35 Zero

                double consecutiveCharacterEquavilantLength = (fontSize / 9 + margin) * 0.35;

                charactersEquavilantLength += consecutiveCharacterEquavilantLength * consecutiveCharacters;
            }


            internal void SetLeftIndent(double indent)
            {
                LeftIndent = indent;
            }

            internal void SetRightIndent(double indent)
            {
                RightIndent = indent;
            }

            internal void SetHangingIndent(double hangingValue)
            {
                hangingIndent = hangingValue;
            }

            internal void SetFirstLineIndent(double firstLineIndentValue)
            {
                firstLineIndent = firstLineIndentValue;
            }
            
            internal void SetHangingCharsIndent(double hangingCharValue)
            {
                hangingCharIndent = hangingCharValue;
            }

            internal void SetFirstLineCharsIndent(double firstLineIndentValue)
            {
                firstLineCharIndent = firstLineIndentValue;
            }

            internal void SetJustificationEnum(JustificationValues je)
            {
                justificationEnum = je;
            }

            /// <summary>
            /// First-line offset: leading tab or space length plus the indent from the first-line
            /// and left settings.
            /// </summary>
            public double GetFirstLineIndent()
            {
                double noncharacters = startingSpaceEquavilantLength;
                double characters = GetEffectiveLeftNonWhiteSpaceLeftIndentForFirstLine();
                return noncharacters + characters;
            }
            public double GetLeftIndent()
            {
          
                return GetEffectiveLeftNonWhiteSpaceLeftIndentForOverallAppearance();
            }
            /// <summary>
            /// A non-zero character indent hides the twip indent entirely; the two are never added
            /// together.
            /// </summary>
            public double GetRightIndent()
            {
                if (!( RightCharIndent == 0))
                {
                    return RightCharIndent;
                }
                else
                    return RightIndent;
            }
            /// <summary>
            /// Character settings win over twip settings for each pair: FirstLineChars replaces
            /// FirstLine, LeftChars replaces Left. The chosen values are added, e.g. a 7.4 mm
            /// first-line character indent plus a 12.7 mm left indent gives 20.1 mm.
            /// </summary>
            public double GetEffectiveLeftNonWhiteSpaceLeftIndentForFirstLine()
            {
                double minimalIndentOnParagraphLine = 0;//单位是毫米

                //如果字符数优势明显
                if (firstLineCharIndent != 0)
                {
                    minimalIndentOnParagraphLine += firstLineCharIndent;

                }

                //如果字符数不如第一行缩进
                if (firstLineIndent != 0 && firstLineCharIndent == 0)
                {
                    minimalIndentOnParagraphLine += firstLineIndent;
                }

                //如果字符数优势明显
                if (LeftCharIndent != 0)
                {
                    minimalIndentOnParagraphLine += LeftCharIndent;
                    // The return inside this branch keeps the twip left indent out whenever a left
                    // character indent is set.
                    return minimalIndentOnParagraphLine;
                }
                else
                {
                    //如果左侧缩进距离不如左侧字符缩进
                    if (LeftIndent != 0)
                    {
                        minimalIndentOnParagraphLine += LeftIndent;
                    }

                    return minimalIndentOnParagraphLine;
                }
            }
            /// <summary>
            /// Overall left offset: the left pair (characters preferred) plus the hanging pair
            /// (characters preferred), so a hanging value is added, not subtracted; with all four
            /// at zero the result is 0.
            /// </summary>
            public double GetEffectiveLeftNonWhiteSpaceLeftIndentForOverallAppearance()
            {
                double minimalHangingIndentOnParagraphLine = 0;//单位是毫米

                //如果字符数优势明显
                if (LeftCharIndent != 0)
                {
                    minimalHangingIndentOnParagraphLine += LeftCharIndent;

                }

                //如果左侧缩进距离不如左侧字符缩进
                if (LeftIndent != 0 && LeftCharIndent == 0)
                {
                    minimalHangingIndentOnParagraphLine += LeftIndent;
                }

                

                //如果字符数优势明显
                if (hangingCharIndent != 0)
                {
                    minimalHangingIndentOnParagraphLine += hangingCharIndent;

                }

                //如果悬挂缩进距离不如左侧字符缩进
                if (hangingIndent != 0 && hangingCharIndent == 0)
                {
                    minimalHangingIndentOnParagraphLine += hangingIndent;
                }

                
                // Leading tabs and spaces do not enter here, so the non-first-line value depends
                // only on the indentation settings.
                return minimalHangingIndentOnParagraphLine;
                
               
            }

           
        }
    }
}
