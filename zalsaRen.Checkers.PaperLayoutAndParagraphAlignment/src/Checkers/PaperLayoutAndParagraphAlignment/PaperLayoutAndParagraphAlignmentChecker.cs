/*
 * Checks a Word document's page size and margins, then whether its paragraphs are aligned and
 * indented consistently, adding an EssayException to the task for each finding. Run calls
 * CheckAlignment, which checks page size and margins when the body's last child is section
 * properties. A page-setup finding sets a flag that stops the paragraph checks.
 * ParagraphAlignmentCheck then walks the paragraphs of each document part, comparing each with the
 * last accepted paragraph of its kind and with the part's standard format. It then hands list-item
 * and bullet paragraphs to LviCheck, level by level; the threshold and paper width come from the
 * task settings.
 */
namespace zalsaRen.Checkers.PaperLayoutAndParagraphAlignment
{
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using zalsaRen.Core;
    using zalsaRen.Core.DocumentStructure;
    using zalsaRen.Interop.ParagraphStyle;
    using zalsaRen.Interop;
    using zalsaRen.Interop.FontServices;
    using DocumentFormat.OpenXml.Wordprocessing;

    /// <summary>
    /// Paper layout which include paper margin, height, width etc.
    /// Paragraph's alignment, indentation etc.
    /// </summary>
    public class PaperLayoutAndParagraphAlignmentChecker : IEssayChecker
    {
        #region interface IEssayChecker

        /// <summary>
        /// Runs the layout and alignment check
        /// </summary>
        /// <param name="task"></param>
        public void Run(Task task)
        {
            // All work, including the page-setup check, is done in CheckAlignment.
            CheckAlignment(task);
        }

        /// <summary>
        /// The body is empty, so cancelling has no effect on a check in progress.
        /// </summary>
        public void Cancel(Task task)
        {
        }


        #endregion

        #region helper methods

        /// <summary>
        /// Checks paper layout and paragraph alignment in document against standard
        /// </summary>
        /// <param name="task"></param>
        public void CheckAlignment(Task task)
        {
            // Set by MarginCheck when page size or margins fail a rule; while true, the paragraph
            // checks are skipped.
            bool CriticalTerminationFlag = false;
            // Any exception while reading or parsing the page setup is swallowed, such as
            // int.Parse on a non-integer margin, and the flag keeps whatever was set before the
            // throw.
            try
            {
                // The as cast gives null when the body's last child is not section properties, and
                // MarginCheck then does nothing.
                SectionProperties sp = task.TaskObjectRoot.MainDocumentPart.Document.Body.LastChild as SectionProperties;
                MarginCheck(task,ref CriticalTerminationFlag,sp);
            }
            catch { }
            finally
            {
                // Runs in finally, so the paragraph checks still happen after a swallowed
                // exception; exceptions thrown by ParagraphAlignmentCheck itself are not caught
                // here and leave Run.
                if (!CriticalTerminationFlag)
                {
                    ParagraphAlignmentCheck(task);
                }
            }

        }

        /// <summary>
        /// Scans the section's children for page size and margin elements, recording one exception
        /// per failed rule, so a single pgSz or pgMar element can add several.
        /// </summary>
        static void MarginCheck(Task task, ref bool CriticalTerminationFlag, SectionProperties sp)
        {
            if (sp != null)
            {
                foreach (var e in sp.ChildElements)
                {
                    // Tested only at the start of each child, so once a child fails, later
                    // children such as a following pgMar are not examined, while every rule inside
                    // the failing child still runs.
                    if (CriticalTerminationFlag)
                        return;

                    if (e.LocalName == "pgSz")
                    {
                        var attrs = e.GetAttributes();
                        foreach (var a in attrs)
                        {
                            // Values are compared as exact strings, so only the two listed widths
                            // pass, and a pgSz without a w attribute raises nothing.
                            if (a.LocalName == "w")
                                if (a.Value != "11907" && a.Value != "11906")
                                {
                                    CriticalTerminationFlag = true; task.AddEssayExceptionToEssayExceptionCollection(new EssayException(task) { Description = "纸张宽度设置错误，对齐检查无法继续" });
                                }
                            if (a.LocalName == "h")
                                if (a.Value != "16839" && a.Value != "16838")
                                {
                                    CriticalTerminationFlag = true; task.AddEssayExceptionToEssayExceptionCollection(new EssayException(task) { Description = "纸张高度设置错误，对齐检查无法继续" });
                                }
                        }
                    }
                    if (e.LocalName == "pgMar")
                    {
                        var attrs = e.GetAttributes();
                        // With no gutter, a missing left or right attribute stays 0 and fails the
                        // 25.4 tests below.
                        double gutter=0, left=0, right=0;
                        foreach (var a in attrs)
                        {
                            if (a.LocalName == "gutter")
                            {
                                // The value in twentieths of a point is divided by 20 in integer
                                // arithmetic before scaling, so the remainder is dropped: 1439
                                // gives 71 points, not 71.95.
                                gutter = (int.Parse(a.Value) / 20) * UnitConversion.PointInMilimeter;
                            }

                            if (a.LocalName == "right")
                            {
                                right = (int.Parse(a.Value) / 20) * UnitConversion.PointInMilimeter;
                            }

                            if (a.LocalName == "left")
                            {
                                left = (int.Parse(a.Value) / 20) * UnitConversion.PointInMilimeter;
                            }
                        }

                        // The gutter counts toward the left margin, and the sum passes when it
                        // lies within 10 of 25.4, that is from 15.4 to 35.4 inclusive.
                        if(Math.Abs((left + gutter) - 25.4) > 10)
                        {
                            CriticalTerminationFlag = true; task.AddEssayExceptionToEssayExceptionCollection(new EssayException(task) { Description = "纸张左边距设置错误，对齐检查无法继续" });
                            
                        }
                        // The same gutter is also added to the right margin, with the same 15.4 to
                        // 35.4 window.
                        if (Math.Abs((right + gutter) - 25.4) > 10)
                        {
                            CriticalTerminationFlag = true; task.AddEssayExceptionToEssayExceptionCollection(new EssayException(task) { Description = "纸张右边距设置错误，对齐检查无法继续" }); 
                        }
                        // Compares the truncated values without the gutter, so left 1800 and right
                        // 1810 both give 90 points and count as equal, while 1800 and 1820 give 90
                        // and 91 and are reported.
                        if ((right - left) != 0)
                        {
                            CriticalTerminationFlag = true; task.AddEssayExceptionToEssayExceptionCollection(new EssayException(task) { Description = "纸张左右边距不一致，对齐检查无法继续"});
                        }
                    }
                }
            }

        }

        /// <summary>
        /// References are per part: the standard justification and the first checked paragraph's
        /// justification and indentation. The locals are then passed by ref to LviCheck, which
        /// resets them per list level.
        /// </summary>
        static void ParagraphAlignmentCheck(Task task)
        {
            #region Spec Variables
            Justification just = new Justification();
            Paragraph standardParagraph = null;
            RunInfo ri = null;
            // The value -1 marks that no reference indentation has yet been taken for the current
            // part or list level.
            double FontSize = -1;
            double currentLInd = -1;
            double currentRInd = -1;
            // Every DocumentParts value except cover info, the abstract and reference contents,
            // acknowledgement and list paragraphs; list paragraphs are checked by LviCheck
            // instead.
            var targetParts = ((IEnumerable<DocumentParts>)Enum.GetValues(typeof(DocumentParts))).Where(dp =>
                       !(dp == DocumentParts.CoverInfo ||
                       dp == DocumentParts.abstractCN_Content || dp == DocumentParts.abstractEN_Content ||
                       dp == DocumentParts.ReferneceContent || dp == DocumentParts.Acknowledgement ||
                       dp == DocumentParts.LviParagraph)
                       );


            // Document-wide default size, kept for any paragraph whose first run's size cannot be
            // read; an exception here is not caught and propagates out of Run.
            var defaultFontSz = double.Parse(zalsaRen.Interop.DocumentSpecificDefault.GetDefaultOrSettingByPropertyName<FontSize>("FontSize", typeof(FontSize), task.TaskObjectRoot, task.taskSetting.hostApp).Val);
            #endregion

            foreach (DocumentParts dp in targetParts)
            {
                List<Paragraph> partParagraphs = null;
                // Level 0 selects the part's top-level standard format, whose justification
                // decides below whether centring is checked.
                standardParagraph = StandardFormats.GetStandardFormatByDocumentPart(dp, 0, task);
                try
                {
                    // Keeps attached paragraphs that the trailing-character helper accepts and
                    // that don't start like captions (表 or 图, or case-insensitive figure or
                    // table); a failure while fetching skips the whole part.
                    partParagraphs = task.documentStructure.GetDocumentKeyElementList(dp, 0).Where(o => o.Parent != null && !o.InnerText.StartsWith("表") && !o.InnerText.StartsWith("图") &&
                        !o.InnerText.ToLowerInvariant().StartsWith("figure") && !o.InnerText.ToLowerInvariant().StartsWith("table") &&
                        DocumentStructureHelper.IsParagraphEndingWithTitleInalidTrailingChars(o)).ToList();
                }
                catch { continue; }

                if (partParagraphs != null)
                {
                    #region check for alignment
                    // Starts without a value, so the part's first checked paragraph is not
                    // compared and instead sets the reference justification further down.
                    Justification thisJust = new Justification();

                    just = ParagraphPropertiesHelper.QParagraphPropertiesSingleValueProperty<Justification>("Justification", standardParagraph, task.taskSetting.standardDocument, task.taskSetting.hostApp);

                    currentLInd = -1;
                    currentRInd = -1;
                    
                    foreach (Paragraph p in partParagraphs)
                    {
                        // Skips paragraphs with wps drawing markup and those whose first non-blank
                        // character has a code of 256 or below, such as a Latin letter or digit,
                        // so text starting with Chinese characters is checked.
                        if (p.InnerXml.Contains("<wps:") || p.InnerText.Trim()[0] <= 256)
                            continue;                        
                        #region font size
                        FontSize = defaultFontSz;
                        try
                        {
                            // Uses the first run, or when the paragraph has no direct runs, the
                            // first run of its first hyperlink; any failure, including an
                            // unparsable size, keeps the default.
                            RunInfoEx riEx = new RunInfoEx(task.TaskObjectRoot, p.Elements<Run>().Count() == 0 ? p.Elements<Hyperlink>().FirstOrDefault().Elements<Run>().First() : p.Elements<Run>().First(), task.taskSetting.hostApp);
                            // Later treated as half-points by TestForLeftIndentationFirstLine, so
                            // 24 means a 12-point character.
                            FontSize = double.Parse(riEx["fontsize"]);
                        }
                        catch
                        {
                            ;
                        }
                        #endregion
                        Indentation i= ParagraphIndentation.GetHierachicalParagraphIndentationEx(p, task.TaskObjectRoot, task.taskSetting.hostApp);
                        Justification paragraphJustification = (Justification)ParagraphPropertiesHelper.QParagraphPropertiesSingleValueProperty("Justification", p, task.TaskObjectRoot, task.taskSetting.hostApp);
                        if (thisJust.Val != null)
                        {
                            // Left and Both count as the same; any other mismatch is reported and
                            // becomes the new reference, so each switch of justification is
                            // reported once, at the paragraph where it occurs.
                            if (thisJust.Val.Value != paragraphJustification.Val.Value)
                            {
                                if (!((thisJust.Val == JustificationValues.Both && paragraphJustification.Val == JustificationValues.Left) ||
                                    (thisJust.Val == JustificationValues.Left && paragraphJustification.Val == JustificationValues.Both)))
                                {
                                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, "该段落对齐情况与同类型上一段落不统一", p, task, true));
                                    thisJust = paragraphJustification;
                                }
                            }
                        }

                        #region left indentation (effective)
                        double paragraphLeftIndent = DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth, firstLine: false, ha: task.taskSetting.hostApp);
                        // The reference moves only on a reported mismatch: with threshold 0.5 and
                        // reference 7.4, a value of 7.6 passes and the reference stays 7.4, while
                        // 8.5 is reported and becomes the reference.
                        if (currentLInd != -1 && InThreshold(task.taskSetting.threshold, paragraphLeftIndent, currentLInd))
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, "该段落左缩进情况与同类型上一段落不统一", p, task, true));
                            currentLInd = paragraphLeftIndent;
                        }
                        #endregion

                        #region right indentation (effective)
                        double paragraphRightIndent = DocumentAlignmentHelper.QParagraphEffectiveRightIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth);
                        // Same rule as for the left side, applied to the effective right
                        // indentation with its own reference.
                        if (currentRInd != -1 && InThreshold(task.taskSetting.threshold, paragraphRightIndent, currentRInd))
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, "该段落右缩进情况与同类型上一段落不统一", p, task, true));
                            currentRInd = paragraphRightIndent;
                        }

                        #endregion

                        #region Good indenting
                        // The first-line indent of two characters is required only for parts whose
                        // name ends in "Content".
                        if (dp.ToString().EndsWith("Content"))
                        {
                            // Passing false selects the comparison of the helper's two
                            // left-indentation values with two character widths at this
                            // paragraph's font size.
                            if (TestForLeftIndentationFirstLine(task, standardParagraph, p, false, FontSize))
                            {
                                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, dp.ToReadableChinese(0) + "首行应当缩进2字符", p, task, true));
                                
                            }
                        }

                        // Centring is checked only when the part's standard is centred, whatever
                        // the paragraph's own justification.
                        if (just.Val == JustificationValues.Center)
                        {
                            if (TestForCenterStatus(task, p))
                            {
                                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, dp.ToReadableChinese(0) + "未居中", p, task, true));
                            }
                        }
                        #endregion

                        // The references are filled only after the checks above, so a part's first
                        // checked paragraph is compared with nothing and only sets them.
                        if (thisJust.Val == null)
                        {
                            thisJust.Val = paragraphJustification.Val;
                        }

                        if (currentLInd == -1)
                        {
                            currentLInd = DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth, firstLine: false, ha: task.taskSetting.hostApp);
                        }

                        if (currentRInd == -1)
                        {
                            currentRInd = DocumentAlignmentHelper.QParagraphEffectiveRightIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth);
                        }
                    }
                    #endregion
                }
            }
            #region Lvi

            // Runs after all parts; LviCheck resets the shared references per level, so values
            // left from the parts above don't carry over.
            LviCheck(task, task.documentStructure.LviParagraph, ref just, ref standardParagraph, ref ri, ref FontSize, ref currentLInd, ref currentRInd);
            LviCheck(task, task.documentStructure.BulletLists, ref just, ref standardParagraph, ref ri, ref FontSize, ref currentLInd, ref currentRInd);
            #endregion
        }

        /// <summary>
        /// Checks each list level separately: justification and indentation against the level's
        /// previous paragraphs, right indentation against zero within the threshold, and
        /// justification against the level's list standard.
        /// </summary>
        private static void LviCheck(Task task, List<Paragraph>[] LviCollection, ref Justification just, ref Paragraph standardParagraph, ref RunInfo ri, ref double FontSize, ref double currentLInd, ref double currentRInd)
        {
            // Starts at 1, so index 0 of the collection is never checked; the loop index also
            // selects the level's standard format.
            for (int listLevel = 1; listLevel < LviCollection.Length; listLevel++)
            {
                just = new Justification();
                // Both collections passed in use the list-paragraph standard for the same level.
                standardParagraph = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.LviParagraph, listLevel, task);
                // A standard without justification is given Left by writing into the returned
                // paragraph, so the standard comparison below always has a value.
                if(standardParagraph.ParagraphProperties.Justification == null)
                {
                    standardParagraph.ParagraphProperties.Justification = new Justification() { Val = JustificationValues.Left };
                }
                currentLInd = -1;
                currentRInd = -1;
                foreach (Paragraph p in LviCollection[listLevel])
                {
                    if (p.InnerXml.Contains("<w:wsp"))
                        continue;
                    // Obtains the first run, falling back to a hyperlink's first run; a paragraph
                    // with neither gives no run, and GetRunInfo then answers the default size.
                    ri = new RunInfoHelper(task.TaskObjectRoot).GetRunInfo(p.ChildElements.First<Run>() == null ? p.ChildElements.First<Hyperlink>()?.ChildElements.First<Run>() : p.ChildElements.First<Run>());
                    // The run size in half-points is halved to points and then scaled, so 21 gives
                    // 10.5 points before UnitConversion.PointInMilimeter is applied.
                    FontSize = double.Parse(ri.FontSize) / 2 * UnitConversion.PointInMilimeter;

                    Justification paragraphJustification = (Justification)ParagraphPropertiesHelper.QParagraphPropertiesSingleValueProperty("Justification", p, task.TaskObjectRoot, task.taskSetting.hostApp);
                    // The level's first paragraph becomes the reference justification, so it
                    // matches itself and is not reported.
                    if (just.Val == null)
                    {
                        just = paragraphJustification;
                    }

                    if (just.Val.Value != paragraphJustification.Val.Value)
                    {
                        // Left and Both count as the same; other differences are reported with the
                        // adaptive prefix and a false last argument, unlike the indentation
                        // reports, and the reference moves.
                        if (!((just.Val == JustificationValues.Both && paragraphJustification.Val == JustificationValues.Left) ||
                            (just.Val == JustificationValues.Left && paragraphJustification.Val == JustificationValues.Both)))
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, "自适应::本段与本类段落的上一个对齐情况不一致", p, task, false));
                            just = paragraphJustification;
                        }
                    }

                    // Unlike the part loop, the references are set before comparing, so the
                    // level's first paragraph is compared with itself and passes.
                    if (currentLInd == -1)
                    {
                        currentLInd = DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth, firstLine: false, ha: task.taskSetting.hostApp);
                    }

                    if (currentRInd == -1)
                    {
                        currentRInd = DocumentAlignmentHelper.QParagraphEffectiveRightIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth);
                    }

                    double paragraphLeftIndent = DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth, firstLine: false, ha: task.taskSetting.hostApp);
                    // Reported when the values are more than the threshold apart; the reference
                    // then moves to this paragraph's value.
                    if (InThreshold(task.taskSetting.threshold, paragraphLeftIndent, currentLInd))
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, "该段落左缩进情况与同类型上一段落不统一", p, task, true));
                        currentLInd = paragraphLeftIndent;
                    }

                    double paragraphRightIndent = DocumentAlignmentHelper.QParagraphEffectiveRightIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth);

                    if (InThreshold(task.taskSetting.threshold, paragraphRightIndent, currentRInd))
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, "该段落右缩进情况与同类型上一段落不统一", p, task, true));
                        currentRInd = paragraphRightIndent;
                    }

                    #region Good indenting

                    // Any effective right indentation above the threshold is reported as non-zero;
                    // a negative value is not.
                    if (TestForRightIndentation(task, p))
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, "段落右缩进设置错误，应当为0", p, task, true));

                    }

                    // Reports every difference from the standard except Left against Both, which
                    // count as equivalent.
                    if (paragraphJustification.Val.Value != standardParagraph.ParagraphProperties.Justification.Val.Value)
                    {
                        if (paragraphJustification.Val.Value != JustificationValues.Both || standardParagraph.ParagraphProperties.Justification.Val.Value != JustificationValues.Left)
                            if (paragraphJustification.Val.Value != JustificationValues.Left || standardParagraph.ParagraphProperties.Justification.Val.Value != JustificationValues.Both)
                                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Alignment, "段落对齐设置错误，应当为" + (standardParagraph.ParagraphProperties.Justification.Val.Value).ToString(), p, task, true));
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// True when the paragraph's effective right indentation exceeds the task threshold.
        /// </summary>
        static bool TestForRightIndentation(Task task, Paragraph p)
        {
         return DocumentAlignmentHelper.QParagraphEffectiveRightIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth) > task.taskSetting.threshold;
        }

        /// <summary>
        /// With firstLine true, compares the paragraph's left indentation with the standard
        /// paragraph's; otherwise compares the gap between the helper's two left-indentation values
        /// with two characters of the given size. Either way it returns true when off by more than
        /// the threshold.
        /// </summary>
        static bool TestForLeftIndentationFirstLine(Task task, Paragraph standardParagraph, Paragraph p, bool firstLine, double fontSize)
        {
            if (firstLine)
                return Math.Abs(DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeter(p, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth, firstLine: false, ha: task.taskSetting.hostApp) -
                        DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeter(standardParagraph, task.TaskObjectRoot, paperWidth: task.taskSetting.paperWidth, firstLine: false, ha: task.taskSetting.hostApp)) > task.taskSetting.threshold;
            else
            {
                // The size is halved as half-points and then scaled to one character's width, so
                // 24 gives 12 points before scaling; the required gap is twice this width.
                fontSize = UnitConversion.PointInMilimeter * (fontSize / 2);
                double memo1, memo2;
                DocumentAlignmentHelper.QParagraphEffectiveLeftIndentationInMilimeterDualValue(p, task.TaskObjectRoot, out memo1, out memo2, paperWidth: task.taskSetting.paperWidth, ha: task.taskSetting.hostApp);
                // The absolute difference is taken, so the order of memo1 and memo2 does not
                // matter; with a character width w, a gap within threshold of 2w passes.
                return Math.Abs(Math.Abs(memo1 - memo2) - fontSize * 2) > task.taskSetting.threshold;
            }
        }

        /// <summary>
        /// True when the helper reports anything other than WellCentered for this paragraph at the
        /// task threshold.
        /// </summary>
        static bool TestForCenterStatus(Task task, Paragraph p)
        {
            return ParagraphCenterStatus.WellCentered != DocumentAlignmentHelper.QParagraphCenterStatusEx(p, task.TaskObjectRoot, task.taskSetting.threshold, task.taskSetting.hostApp, 146.4);
        }

        static bool InThreshold(double threshold, double val1, double val2)
        {
            // True when the values are more than threshold apart, and a difference equal to the
            // threshold counts as within: with 0.5, the values 7.4 and 8.0 give true, while 7.4
            // and 7.8 give false.
            return Math.Abs(val1 - val2) > threshold;
        }
        #endregion

        #region IEssayChecker Members

        /// <summary>
        /// Ignores cultureInfo and always returns the same English text.
        /// </summary>
        public string GetDescription(string cultureInfo)
        {
            return "Checks paper layouts, paper margins, parargaph indentations, paragraph spacing between lines, paragraph justifications and alignments.";
        }

        /// <summary>
        /// Ignores cultureInfo and returns a fixed English name.
        /// </summary>
        public string GetName(string cultureInfo)
        {
            return "Pargraph Alignment Checker";
        }

        #endregion

    }
}
