/*
 * Works out the formatting that Word runs and paragraphs actually show, from a document read
 * through the Open XML SDK. A Helper is built once per document and keeps that document's style
 * table and defaults, and every lookup below reads from them. GetRunInfo finds the paragraph that
 * holds a run and picks that paragraph's style. It then layers the document defaults, the
 * paragraph style chain, the run style chain and the direct run properties. Last, it names one
 * font from the kind of text the run holds, as judged by GetTextType. GetParagraphInfo picks the
 * paragraph style in the same way and collects a GetRunInfo result for each direct run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections;

namespace zalsaRen.Checkers.Font
{
    /// <summary>
    /// Holds one document's styles and defaults and answers formatting questions about its runs and
    /// paragraphs; style chains are walked again on every call and nothing is kept per run.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// The styles and defaults of the document this Helper was built for.
        /// </summary>
        private DocInfo DocInfo;
        public void test()
        {

        }
        /// <summary>
        /// Builds the style table and defaults once; GetStyle, GetRunInfo and GetParagraphInfo all
        /// read from it, so a Helper only answers for runs and paragraphs of this one document.
        /// </summary>
        public Helper(DocumentFormat.OpenXml.Wordprocessing.Document doc)
        {
            DocInfo = new DocInfo(doc);
        }

        /// <summary>
        /// Direct lookup by style id in the table built by the constructor; no BasedOn chain is
        /// followed, so the result holds only what that style itself declares.
        /// </summary>
        public DocumentFormat.OpenXml.Wordprocessing.Style GetStyle(string styleId)
        {
            return DocInfo.DocStyles[styleId];
        }

        /// <summary>
        /// 判断Run的文字类型
        /// </summary>
        /// <param name="run"></param>
        /// <returns></returns>
        public TextType GetTextType(DocumentFormat.OpenXml.Wordprocessing.Run run)
        {
            // A null run means the walk back through earlier runs found nothing readable, so the
            // whole run counts as space.
            if (run == null)
                return TextType.Space;
            // A blank run takes the kind of the nearest earlier run in the same parent, so a space
            // run between two English runs counts as English.
            if (run.InnerText.Trim().Length == 0)
                return GetTextType(run.PreviousSibling<DocumentFormat.OpenXml.Wordprocessing.Run>());

            // Only the first non-blank character decides. Lowercasing first means an uppercase
            // Latin letter also passes IsLower, so "Abc" and "abc" both give EnglishLetter.
            char firstChar = run.InnerText.Trim().ToLowerInvariant()[0];
            if (char.IsLower(firstChar))
            {
                return TextType.EnglishLetter;
            }
            else if (char.IsPunctuation(firstChar) || char.IsNumber(firstChar) || char.IsControl(firstChar))
            {
                // Digits, punctuation and control characters borrow the kind of the previous run;
                // e.g. a run "12" after a run "abc" gives EnglishLetter, and with no earlier run
                // it gives Space.
                return GetTextType(run.PreviousSibling<DocumentFormat.OpenXml.Wordprocessing.Run>());
            }
            else
            {
                // Everything else lands here: CJK ideographs, but also letters without case and
                // symbols such as '+', which char.IsPunctuation does not count.
                return TextType.ChineseWord;
            }
        }

        /// <summary>
        /// 获得Run属性
        /// </summary>
        /// <param name="run"></param>
        /// <returns></returns>
        public RunInfo GetRunInfo(DocumentFormat.OpenXml.Wordprocessing.Run run)
        {
            // Both start as empty placeholders; paragraphStyle is only read when firstParagraph
            // ends up false, that is, when a real style was found below.
            DocumentFormat.OpenXml.Wordprocessing.Style paragraphStyle = new DocumentFormat.OpenXml.Wordprocessing.Style();
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();

            // Stays true when neither the previous paragraph's next style nor this paragraph's own
            // style id applies; then the style chain is skipped and only defaults and direct run
            // properties count.
            bool firstParagraph = true;

            //处理当Run的父亲为Paragraph的情况
            if (run.Parent is DocumentFormat.OpenXml.Wordprocessing.Paragraph)
            {
                paragraph = (run.Parent as DocumentFormat.OpenXml.Wordprocessing.Paragraph);
            }
            //这种可能是修订嘛，修改的
            else if (run.Parent.Parent is DocumentFormat.OpenXml.Wordprocessing.Paragraph)
            {
                paragraph = (run.Parent.Parent as DocumentFormat.OpenXml.Wordprocessing.Paragraph);
            }
            //这种可能是批注新加入的
            else if (run.Parent.Parent.Parent is DocumentFormat.OpenXml.Wordprocessing.Paragraph)
            {
                paragraph = (run.Parent.Parent.Parent as DocumentFormat.OpenXml.Wordprocessing.Paragraph);
            }
            else
            {
                // A run more than three levels below a paragraph, or outside any paragraph, gets
                // no RunInfo; the caller receives null.
                return null;
            }
            //在段落这一层，找到前一段进而寻找前段对应的样式中的nextParagraphStyleId，进而使用
            Paragraph PreviousParagraph = paragraph.PreviousSibling<DocumentFormat.OpenXml.Wordprocessing.Paragraph>();
            // The previous paragraph's style may name a next style, which stands in as this
            // paragraph's style when it declares none of its own.
            if (PreviousParagraph != null)
            {
                if (PreviousParagraph.ParagraphProperties != null && PreviousParagraph.ParagraphProperties.ParagraphStyleId != null && PreviousParagraph.ParagraphProperties.ParagraphStyleId.Val !=null)
                {
                    Style pStyle = DocInfo.DocStyles[PreviousParagraph.ParagraphProperties.ParagraphStyleId.Val];
                    //如果这个段落样式中有接下来段落样式的段落Id，并且不为空
                    if (pStyle.NextParagraphStyle != null)
                    {
                        // Only the next style's id is taken; the previous paragraph's own
                        // formatting does not carry over.
                        paragraphStyle = DocInfo.DocStyles[pStyle.NextParagraphStyle.Val];
                        firstParagraph = false;
                    }
                }
            }
            //如果该段落有段落属性，并且存在段落样式的ID，那么，将段落样式赋值
            if (paragraph.ParagraphProperties != null && paragraph.ParagraphProperties.ParagraphStyleId != null && paragraph.ParagraphProperties.ParagraphStyleId.Val !=null)
            {
                // Assigned after the next-style step, so a paragraph's own style id always wins
                // over the style its predecessor suggests.
                paragraphStyle = DocInfo.DocStyles[paragraph.ParagraphProperties.ParagraphStyleId.Val];
                firstParagraph = false;
            }


            // Properties are layered from lowest to highest priority, and each later layer
            // overwrites the earlier ones: document defaults, then the paragraph style chain (root
            // first), then the run style chain (root first), and last the direct run properties.
            RunInfo runInfo = new RunInfo();
            runInfo.Text =  run.InnerText;
            //在这里先用默认值，后来再用run属性修改此处。
            runInfo.Color = DocInfo.DefaultProperties.Color;
            // Copied slot by slot: sharing the defaults' object would let one run's fonts leak into later runs.
            FontFamily defaultFonts = DocInfo.DefaultProperties.FontFamily;
            runInfo.FontFamily = new FontFamily { AsciiTheme = defaultFonts.AsciiTheme, Ascii = defaultFonts.Ascii, EastAsiaTheme = defaultFonts.EastAsiaTheme, EastAsia = defaultFonts.EastAsia, HighAnsiTheme = defaultFonts.HighAnsiTheme, HighAnsi = defaultFonts.HighAnsi, Hint = defaultFonts.Hint, Font = defaultFonts.Font };
            runInfo.FontSize = DocInfo.DefaultProperties.Fontsize;
            runInfo.IsBold = DocInfo.DefaultProperties.IsBold;
            runInfo.IsItalic = DocInfo.DefaultProperties.IsItalic;
            runInfo.IsUnderline = DocInfo.DefaultProperties.IsUnderline;
            // Only the Val values are copied, into the objects the new RunInfo already holds.
            runInfo.VerticalTextAlignment.Val = DocInfo.DefaultProperties.VerticalTextAlignment.Val;
            runInfo.CharacterScale.Val = DocInfo.DefaultProperties.CharacterScale.Val;
            runInfo.Spacing.Val = DocInfo.DefaultProperties.Spacing.Val;
            //利用判断出的段落的Style和Run获取Style，否则就直接使用默认的属性。
            //从默认的style开始，只更新链接的style里面不为空的部分。
            if (!firstParagraph)
            {
                bool basedOnIsNotNull = true;
                // The chain is gathered from the chosen style up to its root so it can be applied
                // in reverse.
                Stack<DocumentFormat.OpenXml.Wordprocessing.Style> stack = new Stack<DocumentFormat.OpenXml.Wordprocessing.Style>();

                HashSet<DocumentFormat.OpenXml.Wordprocessing.Style> visitedStyles = new HashSet<DocumentFormat.OpenXml.Wordprocessing.Style>();

                while (basedOnIsNotNull)
                {
                    // Add returns false for a style already pushed, which ends a BasedOn loop;
                    // e.g. A based on B based on A pushes A and B, then stops.
                    if (!visitedStyles.Add(paragraphStyle))
                        break;
                    stack.Push(paragraphStyle);
                    if (paragraphStyle.BasedOn != null && paragraphStyle.BasedOn.Val != null)
                    {
                        paragraphStyle = DocInfo.DocStyles[paragraphStyle.BasedOn.Val];
                    }
                    else
                        basedOnIsNotNull = false;
                }
                // Popping applies the root first and the chosen style last, so a derived style
                // overwrites its base; e.g. base size 24 and derived size 28 end at 28, while a
                // property only the base sets survives.
                while (stack.Count != 0)
                {
                    paragraphStyle = stack.Pop();

                    if (paragraphStyle.StyleRunProperties != null)
                    {
                        // Val is the OOXML size string in half-points, copied without conversion,
                        // so 24 stands for 12 pt.
                        if (paragraphStyle.StyleRunProperties.FontSize != null && paragraphStyle.StyleRunProperties.FontSize.Val != null)
                        {
                            runInfo.FontSize = paragraphStyle.StyleRunProperties.FontSize.Val;
                        }
                        // Inside a style chain, a Bold element with no Val means on, and a derived
                        // style's Bold Val=false turns off the bold of its base. Italic and
                        // Underline below follow the same rule.
                        if (paragraphStyle.StyleRunProperties.Bold != null)
                            runInfo.IsBold = paragraphStyle.StyleRunProperties.Bold.Val == null || paragraphStyle.StyleRunProperties.Bold.Val.Value;
                        if (paragraphStyle.StyleRunProperties.Italic != null)
                            runInfo.IsItalic = paragraphStyle.StyleRunProperties.Italic.Val == null || paragraphStyle.StyleRunProperties.Italic.Val.Value;
                        if (paragraphStyle.StyleRunProperties.Underline != null)
                            runInfo.IsUnderline = paragraphStyle.StyleRunProperties.Underline.Val == null || paragraphStyle.StyleRunProperties.Underline.Val != UnderlineValues.None;
                        if (paragraphStyle.StyleRunProperties.Color != null && paragraphStyle.StyleRunProperties.Color.Val != null)
                        {
                            runInfo.Color = paragraphStyle.StyleRunProperties.Color.Val.Value;
                        }
                        if (paragraphStyle.StyleRunProperties.VerticalTextAlignment != null && paragraphStyle.StyleRunProperties.VerticalTextAlignment.Val != null)
                            runInfo.VerticalTextAlignment.Val = paragraphStyle.StyleRunProperties.VerticalTextAlignment.Val;
                        if (paragraphStyle.StyleRunProperties.CharacterScale != null && paragraphStyle.StyleRunProperties.CharacterScale.Val != null)
                            runInfo.CharacterScale.Val = paragraphStyle.StyleRunProperties.CharacterScale.Val;
                        if (paragraphStyle.StyleRunProperties.Spacing != null && paragraphStyle.StyleRunProperties.Spacing.Val != null)
                            runInfo.Spacing.Val = paragraphStyle.StyleRunProperties.Spacing.Val;

                        // Each font slot is replaced only when this style sets it, so an East
                        // Asian font from a base style survives a derived style that changes only
                        // Ascii. Theme slots are stored through ToString, which yields the schema
                        // name such as "minorHAnsi" that the font choice at the end compares
                        // against.
                        if (paragraphStyle.StyleRunProperties.RunFonts != null)
                        {
                            RunFonts runFonts = paragraphStyle.StyleRunProperties.RunFonts;
                            if (runFonts.AsciiTheme != null)
                                runInfo.FontFamily.AsciiTheme = runFonts.AsciiTheme.ToString();
                            if (runFonts.Ascii != null)
                                runInfo.FontFamily.Ascii = runFonts.Ascii;
                            if (runFonts.EastAsiaTheme != null)
                                runInfo.FontFamily.EastAsiaTheme = runFonts.EastAsiaTheme.ToString();
                            if (runFonts.EastAsia != null)
                                runInfo.FontFamily.EastAsia = runFonts.EastAsia;
                            if (runFonts.HighAnsiTheme != null)
                                runInfo.FontFamily.HighAnsiTheme = runFonts.HighAnsiTheme.ToString();
                            if (runFonts.HighAnsi != null)
                                runInfo.FontFamily.HighAnsi = runFonts.HighAnsi;
                            if (runFonts.Hint != null)
                                runInfo.FontFamily.Hint = runFonts.Hint.ToString();
                        }
                    }

                }
            }
            // The paragraph mark's run properties (pPr/rPr) format only the mark itself, not the
            // runs of the paragraph.
            //如果run有属性，run的属性优先级大于style
            //我们只更改那些属性不为空的部分。
            if (run.RunProperties != null)
            {
                // The run's character style is resolved like the paragraph chain but after it, so
                // character styles outrank paragraph styles.
                if (run.RunProperties.RunStyle != null && run.RunProperties.RunStyle.Val != null)
                {
                    bool basedOnIsNotNull = true;
                    Stack<DocumentFormat.OpenXml.Wordprocessing.Style> stack = new Stack<DocumentFormat.OpenXml.Wordprocessing.Style>();
                    DocumentFormat.OpenXml.Wordprocessing.Style s = DocInfo.DocStyles[run.RunProperties.RunStyle.Val];
                    HashSet<DocumentFormat.OpenXml.Wordprocessing.Style> visitedStyles = new HashSet<DocumentFormat.OpenXml.Wordprocessing.Style>();
                    // The run style is marked visited and pushed before the loop, which then only
                    // handles its bases; meeting a base seen before ends the walk.
                    visitedStyles.Add(s);
                    stack.Push(s);

                    while (basedOnIsNotNull)
                    {
                        if (s.BasedOn != null && s.BasedOn.Val != null)
                        {
                            DocumentFormat.OpenXml.Wordprocessing.Style baseStyle = DocInfo.DocStyles[s.BasedOn.Val];
                            if (!visitedStyles.Add(baseStyle))
                            {
                                basedOnIsNotNull = false;
                            }
                            else
                            {
                                stack.Push(baseStyle);
                                // Peek returns the base just pushed, so s moves one step up the
                                // chain.
                                s = stack.Peek();
                            }
                        }
                        else
                            basedOnIsNotNull = false;
                    }
                    // Root first again, ending with the run style itself so its own settings win.
                    while (stack.Count != 0)
                    {
                        s = stack.Pop();

                        if (s.StyleRunProperties != null)
                        {
                            if (s.StyleRunProperties.FontSize != null && s.StyleRunProperties.FontSize.Val != null)
                            {
                                runInfo.FontSize = s.StyleRunProperties.FontSize.Val;
                            }
                            if (s.StyleRunProperties.Bold != null)
                                runInfo.IsBold = s.StyleRunProperties.Bold.Val == null || s.StyleRunProperties.Bold.Val.Value;
                            if (s.StyleRunProperties.Italic != null)
                                runInfo.IsItalic = s.StyleRunProperties.Italic.Val == null || s.StyleRunProperties.Italic.Val.Value;
                            if (s.StyleRunProperties.Underline != null)
                                runInfo.IsUnderline = s.StyleRunProperties.Underline.Val == null || s.StyleRunProperties.Underline.Val != UnderlineValues.None;
                            if (s.StyleRunProperties.Color != null && s.StyleRunProperties.Color.Val != null)
                            {
                                runInfo.Color = s.StyleRunProperties.Color.Val.Value;
                            }
                            if (s.StyleRunProperties.VerticalTextAlignment != null && s.StyleRunProperties.VerticalTextAlignment.Val != null)
                                runInfo.VerticalTextAlignment.Val = s.StyleRunProperties.VerticalTextAlignment.Val;
                            if (s.StyleRunProperties.CharacterScale != null && s.StyleRunProperties.CharacterScale.Val != null)
                                runInfo.CharacterScale.Val = s.StyleRunProperties.CharacterScale.Val;
                            if (s.StyleRunProperties.Spacing != null && s.StyleRunProperties.Spacing.Val != null)
                                runInfo.Spacing.Val = s.StyleRunProperties.Spacing.Val;

                            if (s.StyleRunProperties.RunFonts != null)
                            {
                                RunFonts runFonts = s.StyleRunProperties.RunFonts;
                                if (runFonts.AsciiTheme != null)
                                    runInfo.FontFamily.AsciiTheme = runFonts.AsciiTheme.ToString();
                                if (runFonts.Ascii != null)
                                    runInfo.FontFamily.Ascii = runFonts.Ascii;
                                if (runFonts.EastAsiaTheme != null)
                                    runInfo.FontFamily.EastAsiaTheme = runFonts.EastAsiaTheme.ToString();
                                if (runFonts.EastAsia != null)
                                    runInfo.FontFamily.EastAsia = runFonts.EastAsia;
                                if (runFonts.HighAnsiTheme != null)
                                    runInfo.FontFamily.HighAnsiTheme = runFonts.HighAnsiTheme.ToString();
                                if (runFonts.HighAnsi != null)
                                    runInfo.FontFamily.HighAnsi = runFonts.HighAnsi;
                                if (runFonts.Hint != null)
                                    runInfo.FontFamily.Hint = runFonts.Hint.ToString();
                            }
                        }

                    }

                }

                // Direct properties come after every style and overwrite them. An explicit false
                // clears bold set by any style, and an element with no Val sets it.
                if (run.RunProperties.Bold != null)
                {
                    if ((run.RunProperties.Bold.Val == null || run.RunProperties.Bold.Val.Value != false))
                        runInfo.IsBold = true;
                    else
                        runInfo.IsBold = false;
                }
                if (run.RunProperties.Italic != null)
                {
                    if ((run.RunProperties.Italic.Val == null || run.RunProperties.Italic.Val.Value != false))
                        runInfo.IsItalic = true;
                    else
                        runInfo.IsItalic = false;
                }
                // Any underline kind other than None counts as underlined, e.g. double or wave.
                if (run.RunProperties.Underline != null)
                {
                    if ((run.RunProperties.Underline.Val == null || run.RunProperties.Underline.Val != UnderlineValues.None))
                        runInfo.IsUnderline = true;
                    else
                        runInfo.IsUnderline = false;
                }
                if (run.RunProperties.FontSize != null && run.RunProperties.FontSize.Val != null)
                {
                    runInfo.FontSize = run.RunProperties.FontSize.Val;
                }
                if (run.RunProperties.Color != null && run.RunProperties.Color.Val != null)
                {
                    runInfo.Color = run.RunProperties.Color.Val;
                }
                // Same slot-by-slot merge as for styles, so direct fonts override only the slots
                // the run names.
                if (run.RunProperties.RunFonts != null)
                {
                    RunFonts runFonts = run.RunProperties.RunFonts;
                    if (runFonts.AsciiTheme != null)
                        runInfo.FontFamily.AsciiTheme = runFonts.AsciiTheme.ToString();
                    if (runFonts.Ascii != null)
                        runInfo.FontFamily.Ascii = runFonts.Ascii;
                    if (runFonts.EastAsiaTheme != null)
                        runInfo.FontFamily.EastAsiaTheme = runFonts.EastAsiaTheme.ToString();
                    if (runFonts.EastAsia != null)
                        runInfo.FontFamily.EastAsia = runFonts.EastAsia;
                    if (runFonts.HighAnsiTheme != null)
                        runInfo.FontFamily.HighAnsiTheme = runFonts.HighAnsiTheme.ToString();
                    if (runFonts.HighAnsi != null)
                        runInfo.FontFamily.HighAnsi = runFonts.HighAnsi;
                    if (runFonts.Hint != null)
                        runInfo.FontFamily.Hint = runFonts.Hint.ToString();
                }
                if (run.RunProperties.VerticalTextAlignment != null && run.RunProperties.VerticalTextAlignment.Val != null)
                    runInfo.VerticalTextAlignment.Val = run.RunProperties.VerticalTextAlignment.Val;
                if (run.RunProperties.CharacterScale != null && run.RunProperties.CharacterScale.Val != null)
                    runInfo.CharacterScale.Val = run.RunProperties.CharacterScale.Val;
                if (run.RunProperties.Spacing != null && run.RunProperties.Spacing.Val != null)
                    runInfo.Spacing.Val = run.RunProperties.Spacing.Val;
            }


            // GetTextType looks past blanks, digits and punctuation to earlier runs, so a
            // digit-only run takes its font rule from the text before it.
            if ((GetTextType(run) == TextType.EnglishLetter))
            {
                runInfo.FontFamily.Font = "Calibri";
                // Each later match overwrites Font, so precedence rises down this block: hint,
                // Ascii, AsciiTheme, HighAnsi, HighAnsiTheme. E.g. Ascii "Cambria" with
                // HighAnsiTheme "minorHAnsi" ends as Calibri.
                if (runInfo.FontFamily.Hint == "eastAsia")
                    runInfo.FontFamily.Font = "宋体";
                else
                    runInfo.FontFamily.Font = "Calibri";
                // The literal text "null" marks an unset slot in these comparisons; any other
                // value replaces Font.
                if (runInfo.FontFamily.Ascii != "null")
                    runInfo.FontFamily.Font = runInfo.FontFamily.Ascii;
                if (runInfo.FontFamily.AsciiTheme == "majorHAnsi")
                    runInfo.FontFamily.Font = "Cambria";
                else if (runInfo.FontFamily.AsciiTheme == "minorHAnsi")
                    runInfo.FontFamily.Font = "Calibri";
                else if ((runInfo.FontFamily.AsciiTheme == "minorEastAsia" || runInfo.FontFamily.AsciiTheme == "majorEastAsia"))
                    runInfo.FontFamily.Font = "宋体";
                if (runInfo.FontFamily.HighAnsi != "null")
                    runInfo.FontFamily.Font = runInfo.FontFamily.HighAnsi;
                if (runInfo.FontFamily.HighAnsiTheme == "majorHAnsi")
                    runInfo.FontFamily.Font = "Cambria";
                else if (runInfo.FontFamily.HighAnsiTheme == "minorHAnsi")
                    runInfo.FontFamily.Font = "Calibri";
            }
            else if ((GetTextType(run) == TextType.ChineseWord))
            {
                // For Chinese text the order is AsciiTheme or else Ascii, then EastAsiaTheme, then
                // hint, then EastAsia, each overwriting the last; e.g. Ascii "Cambria" with every
                // other slot unset gives Cambria, and adding a hint of eastAsia gives 宋体.
                runInfo.FontFamily.Font = "宋体";
                if (runInfo.FontFamily.AsciiTheme == "minorEastAsia" || runInfo.FontFamily.AsciiTheme == "majorEastAsia")
                    runInfo.FontFamily.Font = "宋体";
                else if (runInfo.FontFamily.Ascii != "null")
                {
                    runInfo.FontFamily.Font = runInfo.FontFamily.Ascii;
                }
                if (runInfo.FontFamily.EastAsiaTheme == "minorEastAsia" || runInfo.FontFamily.EastAsiaTheme == "majorEastAsia")
                    runInfo.FontFamily.Font = "宋体";
                if (runInfo.FontFamily.Hint == "eastAsia")
                    runInfo.FontFamily.Font = "宋体";
                if (runInfo.FontFamily.EastAsia != "null")
                    runInfo.FontFamily.Font = runInfo.FontFamily.EastAsia;
            }
            else
            {
                // Space, meaning no readable character in this run or any earlier run of the same
                // parent, gets 宋体 whatever the font slots hold.
                runInfo.FontFamily.Font = "宋体";
            }

            return runInfo;
        }
        /// <summary>
        /// Picks the paragraph style as GetRunInfo does, with the paragraph's own style id winning
        /// over the previous paragraph's next style, and records that id; each run is then resolved
        /// on its own through GetRunInfo.
        /// </summary>
        public ParagraphInfo GetParagraphInfo(DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph)
        {
            ParagraphInfo paragraphInfo = new ParagraphInfo();
            DocumentFormat.OpenXml.Wordprocessing.Style paragraphStyle = new DocumentFormat.OpenXml.Wordprocessing.Style();
            //这只是一个判断标识符以确定是否还需使用默认style
            bool firstParagraph = true;
            List<RunInfo> runInfos = new List<RunInfo>();

            //在段落这一层，找到前一段进而寻找前段对应的样式中的nextParagraphStyleId，进而使用
            Paragraph PreviousParagraph = paragraph.PreviousSibling<DocumentFormat.OpenXml.Wordprocessing.Paragraph>();
            if (PreviousParagraph != null)
            {
                if (PreviousParagraph.ParagraphProperties != null && PreviousParagraph.ParagraphProperties.ParagraphStyleId != null && PreviousParagraph.ParagraphProperties.ParagraphStyleId.Val != null)
                {
                    Style pStyle = DocInfo.DocStyles[PreviousParagraph.ParagraphProperties.ParagraphStyleId.Val];
                    //如果这个段落样式中有接下来段落样式的段落Id，并且不为空
                    if (pStyle.NextParagraphStyle != null)
                    {
                        paragraphStyle = DocInfo.DocStyles[pStyle.NextParagraphStyle.Val];
                        // The stored id is that of the next style; it is replaced below if the
                        // paragraph names its own style.
                        paragraphInfo.ParagrahStyleId =  paragraphStyle.StyleId;
                        firstParagraph = false;
                    }
                }
            }
            //如果该段落有段落属性，并且存在段落样式的ID，那么，将段落样式赋值
            if (paragraph.ParagraphProperties != null && paragraph.ParagraphProperties.ParagraphStyleId != null && paragraph.ParagraphProperties.ParagraphStyleId.Val != null)
            {
                paragraphStyle = DocInfo.DocStyles[paragraph.ParagraphProperties.ParagraphStyleId.Val];
                paragraphInfo.ParagrahStyleId = paragraph.ParagraphProperties.ParagraphStyleId.Val;
                firstParagraph = false;
            }

            // Elements<Run> yields only direct children, so runs wrapped in other elements, which
            // GetRunInfo can reach through a grandparent, are not listed here. Each listed run has
            // the paragraph as its parent, so GetRunInfo does not return null for it.
            foreach (Run run in paragraph.Elements<Run>())
            {

                paragraphInfo.RunInfos.Add(GetRunInfo(run));
            }
            return paragraphInfo;
        }
    }


}
