/*
 * Works out how the runs and paragraphs of a Wordprocessing document are formatted. It starts from
 * the styles and defaults that DocInfo gathers once in the constructor. GetStyleInfo and
 * GetRunInfo both follow a style's BasedOn chain to collect its ancestors, then apply that chain
 * from the base first, so a derived style's settings replace its base's. GetRunInfo layers
 * DocInfo.DefaultRunInfo, the paragraph style chain, the character style chain and direct run
 * properties into one RunInfo. It then picks a single font name through GetRunFonts, using
 * GetTextType to tell Latin text from East Asian text. GetParagraphInfo builds a RunInfo for each
 * Run that is a direct child of a paragraph.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace zalsaRen.Interop.FontServices
{
    public class Helper
    {
        /// <summary>
        /// The styles and defaults of the document this Helper was built for.
        /// </summary>
        DocInfo DocInfo;

        public void test() 
        {
            
        }
        /// <summary>
        /// Each Helper reads its own document, so two documents can be queried in turn through
        /// separate Helpers.
        /// </summary>
        public Helper(DocumentFormat.OpenXml.Wordprocessing.Document doc)
        {
            DocInfo = new DocInfo(doc);
        }

        /// <summary>
        /// The id must be one that DocInfo.DocStyles holds, because it is looked up directly with
        /// no ContainsKey check.
        /// </summary>
        public DocumentFormat.OpenXml.Wordprocessing.Style GetStyle(string styleId)
        {
            return DocInfo.DocStyles[styleId];
        }

        /// <summary>
        /// Classifies a run by the first non-space character of its text after lowering case. A
        /// lowercase letter gives EnglishLetter. Punctuation, digits, control characters or blank
        /// text defer to the previous sibling Run. Anything else, such as a CJK character with no
        /// case, gives ChineseWord. Example: runs "Hi" then "123": the digit run recurses to "Hi",
        /// whose 'h' gives EnglishLetter.
        /// </summary>
        public TextType GetTextType(DocumentFormat.OpenXml.Wordprocessing.Run run)
        {
            // This is reached for a null argument and also when the backward walk passes the first
            // Run sibling. So a paragraph made only of digits or punctuation ends as Space.
            if (run == null)
            {
                return TextType.Space;
            }
            else if (run.InnerText.Trim().Length == 0)
                return GetTextType(run.PreviousSibling<Run>());

            // Lowering first lets uppercase letters pass the IsLower test too. Cased letters of
            // other scripts pass as well, not only Latin ones.
            char c = run.InnerText.Trim().ToLowerInvariant()[0];

            if (char.IsLower(c))
            {
                return TextType.EnglishLetter;
            }
            else if (char.IsPunctuation(c) || char.IsNumber(c) || char.IsControl(c))
            {
                // Digits and punctuation carry no script of their own, so they take the type of
                // the text before them. Each step moves back one Run, so recursion depth grows
                // with the number of such runs in a row.
                return GetTextType(run.PreviousSibling<Run>());
            }
            else
            {
                // Symbols and letters without case, such as CJK characters, end up here.
                return TextType.ChineseWord;
            }
        }

        /// <summary>
        /// Resolves the run formatting a style defines, including what it inherits. The BasedOn
        /// chain is followed only while the base style has the given type, so passing
        /// StyleValues.Paragraph stops at a character or table base. StyleId records the style
        /// asked for, not any base. Values that no style in the chain sets keep whatever a new
        /// StyleInfo starts with, because DocInfo defaults are not applied here.
        /// </summary>
        public StyleInfo GetStyleInfo(DocumentFormat.OpenXml.Wordprocessing.Style modifiedStyle, DocumentFormat.OpenXml.Wordprocessing.StyleValues type)
        {
            var styleInfo = new StyleInfo();

            styleInfo.StyleId = modifiedStyle.StyleId;

            // The stack ends with the requested style at the bottom and the most basic style on
            // top, so popping applies base styles first. Example: Heading1 is based on Normal,
            // Normal sets size 21 and Heading1 sets 32. Normal is popped first, and Heading1's 32
            // remains.
            var styleLine = new Stack<DocumentFormat.OpenXml.Wordprocessing.Style>();

            bool hasMore = true;
            while(hasMore)
            {
                styleLine.Push(modifiedStyle);
                // Each BasedOn id is looked up without a ContainsKey check, so the chain expects
                // every base id to be defined in DocStyles.
                if(modifiedStyle.BasedOn!=null
                    && modifiedStyle.BasedOn.Val != null 
                    && DocInfo.DocStyles[modifiedStyle.BasedOn.Val].Type== type)
                {
                    modifiedStyle = DocInfo.DocStyles[modifiedStyle.BasedOn.Val];
                }
                else
                {
                    hasMore = false;
                }
            }

            while(styleLine.Count() != 0)
            {
                modifiedStyle = styleLine.Pop();
                // A style without rPr contributes nothing. Only attributes a style actually
                // carries overwrite, so a value a derived style leaves unset keeps its base's
                // value.
                if(modifiedStyle.StyleRunProperties != null)
                {
                    if (modifiedStyle.StyleRunProperties.FontSize != null && modifiedStyle.StyleRunProperties.FontSize.Val != null)
                    {
                        // The sz attribute is in half-points per the WordprocessingML schema, so
                        // 24 means 12 pt.
                        styleInfo.FontSize = modifiedStyle.StyleRunProperties.FontSize.Val;
                    }

                    // A Bold element with no val attribute means "on", and so does val=true; an
                    // explicit false turns off what a base style turned on.
                    if (modifiedStyle.StyleRunProperties.Bold != null)
                        styleInfo.IsBold = modifiedStyle.StyleRunProperties.Bold.Val == null || modifiedStyle.StyleRunProperties.Bold.Val;

                    if (modifiedStyle.StyleRunProperties.Italic != null)
                        styleInfo.IsItalic = modifiedStyle.StyleRunProperties.Italic.Val == null || modifiedStyle.StyleRunProperties.Italic.Val;

                    // Any underline kind other than none counts as underlined, so double or wavy
                    // underlines also give true.
                    if (modifiedStyle.StyleRunProperties.Underline != null)
                        styleInfo.IsUnderline = modifiedStyle.StyleRunProperties.Underline.Val == null || modifiedStyle.StyleRunProperties.Underline.Val != UnderlineValues.None;

                    if (modifiedStyle.StyleRunProperties.Color != null && modifiedStyle.StyleRunProperties.Color.Val != null)
                    {
                        // The color attribute's text, a hex value or auto, is kept as is.
                        styleInfo.Color = modifiedStyle.StyleRunProperties.Color.Val.Value;
                    }
                    // These three write only Val, into objects that StyleInfo already holds.
                    if (modifiedStyle.StyleRunProperties.VerticalTextAlignment != null
                        && modifiedStyle.StyleRunProperties.VerticalTextAlignment.Val != null)
                        styleInfo.VerticalTextAlignment.Val = modifiedStyle.StyleRunProperties.VerticalTextAlignment.Val;

                    if (modifiedStyle.StyleRunProperties.CharacterScale != null
                        && modifiedStyle.StyleRunProperties.CharacterScale.Val != null)
                        styleInfo.CharacterScale.Val = modifiedStyle.StyleRunProperties.CharacterScale.Val;

                    if (modifiedStyle.StyleRunProperties.Spacing != null
                        && modifiedStyle.StyleRunProperties.Spacing.Val != null)
                        styleInfo.Spacing.Val = modifiedStyle.StyleRunProperties.Spacing.Val;
                    // Font attributes are merged one at a time, so a derived style that sets only
                    // eastAsia keeps its base's ascii. Unlike GetRunInfo, this keeps every
                    // attribute rather than choosing one font, and it stores theme attributes as
                    // their text through ToString.
                    if (modifiedStyle.StyleRunProperties.RunFonts != null)
                    {
                        var fonts = modifiedStyle.StyleRunProperties.RunFonts;
                        if (fonts.AsciiTheme != null)
                            styleInfo.FontFamily.AsciiTheme = fonts.AsciiTheme.ToString();
                        if (fonts.Ascii != null)
                            styleInfo.FontFamily.Ascii = fonts.Ascii;
                        if (fonts.EastAsiaTheme != null)
                            styleInfo.FontFamily.EastAsiaTheme = fonts.EastAsiaTheme.ToString();
                        if (fonts.EastAsia != null)
                            styleInfo.FontFamily.EastAsia = fonts.EastAsia;
                        if (fonts.HighAnsiTheme != null)
                            styleInfo.FontFamily.HighAnsiTheme = fonts.HighAnsiTheme.ToString();
                        if (fonts.HighAnsi != null)
                            styleInfo.FontFamily.HighAnsi = fonts.HighAnsi;
                        if (fonts.Hint != null)
                            styleInfo.FontFamily.Hint = fonts.Hint.ToString();
                    }
                }
            }
            return styleInfo;
        }

        /// <summary>
        /// Effective run formatting is layered from lowest to highest priority. The layers are:
        /// document defaults, then the paragraph style chain, then the run's character style
        /// chain, then direct run properties; the paragraph mark's own run properties format only
        /// the mark, not the runs. Each later layer overwrites the earlier ones. The font is
        /// resolved separately at the end, from the most specific source to the least.
        /// </summary>
        [Obsolete("To query run infomration in a consistent API, try RunInfoEx class.")]
        public RunInfo GetRunInfo(DocumentFormat.OpenXml.Wordprocessing.Run run)
        {
            // These are placeholders. modifiedStyle only matters once isDefault becomes false, and
            // paragraph is replaced below or the method returns.
            DocumentFormat.OpenXml.Wordprocessing.Style modifiedStyle = new DocumentFormat.OpenXml.Wordprocessing.Style();
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph = new Paragraph();

            // isDefault stays true when neither the previous paragraph's next style nor the
            // paragraph's own style names a usable style. The paragraph style layer and its font
            // search are then skipped.
            bool isDefault = true;

            bool isFontCaptured = false;
            // styleStack holds the paragraph style chain and textStyles the character style chain.
            // Each has the nearest style at index 0; both are filled while layering and read again
            // by the font search.
            List<DocumentFormat.OpenXml.Wordprocessing.Style> styleStack = new List<DocumentFormat.OpenXml.Wordprocessing.Style>();

            List<DocumentFormat.OpenXml.Wordprocessing.Style> textStyles = new List<DocumentFormat.OpenXml.Wordprocessing.Style>();
            RunInfo runInfo = new RunInfo();

            // A null run, or a run whose paragraph cannot be found, yields a RunInfo with no text
            // and none of the defaults copied in.
            if (run == null)
                return runInfo;

            // The paragraph is looked for up to three levels up, so runs inside one or two wrapper
            // elements, such as a hyperlink, still get their paragraph's style.
            if (run.Parent != null && run.Parent is Paragraph)
            {
                paragraph = run.Parent as Paragraph;
            }
            else if (run.Parent != null && run.Parent.Parent != null && run.Parent.Parent is Paragraph)
            {
                paragraph = run.Parent.Parent as Paragraph;
            }
            else if (run.Parent != null && run.Parent.Parent != null
                && run.Parent.Parent.Parent != null && run.Parent.Parent.Parent is Paragraph)
            {
                paragraph = run.Parent.Parent.Parent as Paragraph;
            }
            else
            {
                return runInfo;
            }

            //inherit the next paragraph style of the previous paragraph
            Paragraph prevParagraph = paragraph.PreviousSibling<Paragraph>();
            // Example: the previous paragraph uses Heading1 and Heading1's next style is Normal,
            // so this paragraph starts from Normal. Its own pStyle below replaces that when it
            // names a defined style.
            if (prevParagraph != null)
            {
                // A style id that the styles part does not define counts as no style.
                if (prevParagraph.ParagraphProperties != null
                    && prevParagraph.ParagraphProperties.ParagraphStyleId != null
                    && prevParagraph.ParagraphProperties.ParagraphStyleId.Val != null
                    && DocInfo.DocStyles.ContainsKey(prevParagraph.ParagraphProperties.ParagraphStyleId.Val))
                {
                    DocumentFormat.OpenXml.Wordprocessing.Style currentStyle = DocInfo.DocStyles[prevParagraph.ParagraphProperties.ParagraphStyleId.Val];
                    if (currentStyle.NextParagraphStyle != null)
                    {
                        // The next-style id is looked up directly, so it must be defined in
                        // DocStyles.
                        modifiedStyle = DocInfo.DocStyles[currentStyle.NextParagraphStyle.Val];
                        isDefault = false;
                    }
                 }
            }
            // This runs after the previous-paragraph check so that a paragraph's own style wins
            // over the inherited next style.
            if (paragraph.ParagraphProperties != null
                && paragraph.ParagraphProperties.ParagraphStyleId != null
                && paragraph.ParagraphProperties.ParagraphStyleId.Val != null
                && DocInfo.DocStyles.ContainsKey(paragraph.ParagraphProperties.ParagraphStyleId.Val))
            {
                modifiedStyle = DocInfo.DocStyles[paragraph.ParagraphProperties.ParagraphStyleId.Val];
                isDefault = false;
            }

            // The DocInfo defaults form the lowest layer. Every later layer overwrites only the
            // attributes it carries.
            runInfo.Text = run.InnerText;
            runInfo.Color = DocInfo.DefaultRunInfo.Color;
            runInfo.FontSize = DocInfo.DefaultRunInfo.FontSize;
            runInfo.IsBold = DocInfo.DefaultRunInfo.IsBold;
            runInfo.IsItalic = DocInfo.DefaultRunInfo.IsItalic;
            runInfo.IsUnderline = DocInfo.DefaultRunInfo.IsUnderline;

            // These three copy only Val into objects that the RunInfo already holds.
            runInfo.VerticalTextAlignment.Val = DocInfo.DefaultRunInfo.VerticalTextAlignment.Val;
            runInfo.CharacterScale.Val = DocInfo.DefaultRunInfo.CharacterScale.Val;
            runInfo.Spacing.Val = DocInfo.DefaultRunInfo.Spacing.Val;

            if (!isDefault)
            {
                bool hasMore = true;
                // Fills styleStack from the paragraph style down its BasedOn chain and stops at
                // the first base that is not a paragraph style.
                while (hasMore)
                {
                    styleStack.Add(modifiedStyle);
                    if (modifiedStyle.BasedOn != null
                        && modifiedStyle.BasedOn.Val != null
                        && DocInfo.DocStyles[modifiedStyle.BasedOn.Val].Type == StyleValues.Paragraph)
                    {
                        modifiedStyle = DocInfo.DocStyles[modifiedStyle.BasedOn.Val];
                    }
                    else
                        hasMore = false;
                }

                // Walking the list from the end applies the most basic style first, so each
                // derived style overwrites its base.
                for (int i = styleStack.Count - 1; i >= 0; i--)
                {
                    modifiedStyle = styleStack[i];
                    if (modifiedStyle.StyleRunProperties != null)
                    {
                        if (modifiedStyle.StyleRunProperties.FontSize != null && modifiedStyle.StyleRunProperties.FontSize.Val != null)
                        {
                            runInfo.FontSize = modifiedStyle.StyleRunProperties.FontSize.Val;
                        }

                        // A style that sets bold, italic or underline turns it on or off over what
                        // its base style set.
                        if (modifiedStyle.StyleRunProperties.Bold != null)
                            runInfo.IsBold = modifiedStyle.StyleRunProperties.Bold.Val == null || modifiedStyle.StyleRunProperties.Bold.Val;

                        if (modifiedStyle.StyleRunProperties.Italic != null)
                            runInfo.IsItalic = modifiedStyle.StyleRunProperties.Italic.Val == null || modifiedStyle.StyleRunProperties.Italic.Val;

                        if (modifiedStyle.StyleRunProperties.Underline != null)
                            runInfo.IsUnderline = modifiedStyle.StyleRunProperties.Underline.Val == null || modifiedStyle.StyleRunProperties.Underline.Val != UnderlineValues.None;

                        if (modifiedStyle.StyleRunProperties.Color != null && modifiedStyle.StyleRunProperties.Color.Val != null)
                        {
                            runInfo.Color = modifiedStyle.StyleRunProperties.Color.Val.Value;
                        }
                        if (modifiedStyle.StyleRunProperties.VerticalTextAlignment != null
                            && modifiedStyle.StyleRunProperties.VerticalTextAlignment.Val != null)
                            runInfo.VerticalTextAlignment.Val = modifiedStyle.StyleRunProperties.VerticalTextAlignment.Val;

                        if (modifiedStyle.StyleRunProperties.CharacterScale != null
                            && modifiedStyle.StyleRunProperties.CharacterScale.Val != null)
                            runInfo.CharacterScale.Val = modifiedStyle.StyleRunProperties.CharacterScale.Val;

                        if (modifiedStyle.StyleRunProperties.Spacing != null
                            && modifiedStyle.StyleRunProperties.Spacing.Val != null)
                            runInfo.Spacing.Val = modifiedStyle.StyleRunProperties.Spacing.Val;
                    }
                }
            }

            //analyze text style
            DocumentFormat.OpenXml.Wordprocessing.Style textStyle;
            // Character style and direct formatting both live in the run's rPr. Without rPr, the
            // result is the defaults plus the paragraph styles.
            if (run.RunProperties != null)
            {
                if (run.RunProperties.RunStyle != null
                    && run.RunProperties.RunStyle.Val != null)
                {
                    bool hasMore = true;

                    // The rStyle id is looked up without a ContainsKey check. The chain stops at
                    // the first base that is not a character style.
                    textStyle = DocInfo.DocStyles[run.RunProperties.RunStyle.Val];
                    while (hasMore)
                    {
                        textStyles.Add(textStyle);
                        if (textStyle.BasedOn != null
                            && textStyle.BasedOn.Val != null
                            && DocInfo.DocStyles[textStyle.BasedOn.Val].Type == StyleValues.Character)
                        {
                            textStyle = DocInfo.DocStyles[textStyle.BasedOn.Val];
                        }
                        else
                            hasMore = false;
                    }

                    // These are applied after the paragraph styles, so a character style's value
                    // beats a paragraph style's value for the same attribute.
                    for (int i = textStyles.Count - 1; i >= 0; i--)
                    {
                        textStyle = textStyles[i];
                        if (textStyle.StyleRunProperties != null)
                        {
                            if (textStyle.StyleRunProperties.FontSize != null && textStyle.StyleRunProperties.FontSize.Val != null)
                            {
                                runInfo.FontSize = textStyle.StyleRunProperties.FontSize.Val;
                            }
                            if (textStyle.StyleRunProperties.Bold != null)
                                runInfo.IsBold = textStyle.StyleRunProperties.Bold.Val == null || textStyle.StyleRunProperties.Bold.Val;

                            if (textStyle.StyleRunProperties.Italic != null)
                                runInfo.IsItalic = textStyle.StyleRunProperties.Italic.Val == null || textStyle.StyleRunProperties.Italic.Val;

                            if (textStyle.StyleRunProperties.Underline != null)
                                runInfo.IsUnderline = textStyle.StyleRunProperties.Underline.Val == null || textStyle.StyleRunProperties.Underline.Val != UnderlineValues.None;

                            if (textStyle.StyleRunProperties.Color != null && textStyle.StyleRunProperties.Color.Val != null)
                            {
                                runInfo.Color = textStyle.StyleRunProperties.Color.Val.Value;
                            }
                            if (textStyle.StyleRunProperties.VerticalTextAlignment != null
                                && textStyle.StyleRunProperties.VerticalTextAlignment.Val != null)
                                runInfo.VerticalTextAlignment.Val = textStyle.StyleRunProperties.VerticalTextAlignment.Val;

                            if (textStyle.StyleRunProperties.CharacterScale != null
                                && textStyle.StyleRunProperties.CharacterScale.Val != null)
                                runInfo.CharacterScale.Val = textStyle.StyleRunProperties.CharacterScale.Val;

                            if (textStyle.StyleRunProperties.Spacing != null
                                && textStyle.StyleRunProperties.Spacing.Val != null)
                                runInfo.Spacing.Val = textStyle.StyleRunProperties.Spacing.Val;
                        }
                    }
                }

                //analyze fond explictly
                if (run.RunProperties.Bold != null)
                {
                    // Direct formatting is the top layer. A b element with no val, or with val
                    // true, sets bold, and an explicit false clears bold that any style layer set.
                    if (run.RunProperties.Bold.Val == null  || ( run.RunProperties.Bold != null && run.RunProperties.Bold.Val != null && run.RunProperties.Bold.Val))
                        runInfo.IsBold = true;
                    else
                        runInfo.IsBold = false;
                }

                if (run.RunProperties.Italic != null)
                {
                    if (run.RunProperties.Italic.Val == null || (run.RunProperties.Italic != null && run.RunProperties.Italic.Val != null && run.RunProperties.Italic.Val))
                        runInfo.IsItalic = true;
                    else
                        runInfo.IsItalic = false;
                }

                if (run.RunProperties.Underline != null)
                {
                    // An explicit underline of none clears underlining inherited from the styles;
                    // any other kind sets it.
                    if (run.RunProperties.Underline.Val == null || (run.RunProperties.Underline != null && run.RunProperties.Underline.Val != null && run.RunProperties.Underline.Val != UnderlineValues.None))
                        runInfo.IsUnderline = true;
                    else
                        runInfo.IsUnderline = false;
                }

                // Direct size and color replace whatever the style layers left.
                if (run.RunProperties.FontSize != null
                    && run.RunProperties.FontSize.Val != null)
                {
                    runInfo.FontSize = run.RunProperties.FontSize.Val;
                }

                if (run.RunProperties.Color != null && run.RunProperties.Color.Val != null)
                {
                    runInfo.Color = run.RunProperties.Color.Val;
                }

                if (run.RunProperties.VerticalTextAlignment != null
                            && run.RunProperties.VerticalTextAlignment.Val != null)
                    runInfo.VerticalTextAlignment.Val = run.RunProperties.VerticalTextAlignment.Val;

                if (run.RunProperties.CharacterScale != null
                    && run.RunProperties.CharacterScale.Val != null)
                    runInfo.CharacterScale.Val = run.RunProperties.CharacterScale.Val;

                if (run.RunProperties.Spacing != null 
                    && run.RunProperties.Spacing.Val != null)
                    runInfo.Spacing.Val = run.RunProperties.Spacing.Val;
            }

            //at last of all find the runFonts
            isFontCaptured = false;

            // The font is rebuilt rather than layered. Each step below runs only while nothing has
            // been captured, so the first source that yields a name wins.
            runInfo.FontFamily = new FontFamily();

            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts;
            if (run.RunProperties != null && run.RunProperties.RunFonts != null)
            {
                 runFonts = run.RunProperties.RunFonts;
                 // Example: a run whose rFonts has only eastAsia captures that font here when its
                 // text is Chinese. For Latin text the eastAsia attribute is skipped, nothing is
                 // captured, and the search moves on.
                 GetRunFonts(runFonts, ref isFontCaptured, ref runInfo.FontFamily.Font, GetTextType(run));
                //if not capture in the run level, continue to character style level
                if (!isFontCaptured)
                {
                    // The run's own character style comes before the styles it is based on.
                    for (int i = 0; i < textStyles.Count && !isFontCaptured; i++)
                    {
                        if (textStyles[i].StyleRunProperties != null
                            && textStyles[i].StyleRunProperties.RunFonts != null)
                        {
                            runFonts = textStyles[i].StyleRunProperties.RunFonts;
                            GetRunFonts(runFonts, ref isFontCaptured, ref runInfo.FontFamily.Font, GetTextType(run));
                        }
                    }
                } 
             }
            // The paragraph mark's run properties (pPr/rPr) format only the mark itself, so the
            // paragraph-level font comes from the paragraph style chain.
            //if not capture in the paragraph level, continue to paragraph style level, the paragraph's own style before the styles it is based on
            if (!isFontCaptured && !isDefault)
            {
                // The search stops at the first style in the chain whose rFonts yields a name. A
                // style whose rFonts offers only attributes skipped for this text type lets the
                // search go on to its base.
                for (int i = 0; i < styleStack.Count && !isFontCaptured; i++)
                {
                    if (styleStack[i].StyleRunProperties != null
                        && styleStack[i].StyleRunProperties.RunFonts != null)
                    {
                        runFonts = styleStack[i].StyleRunProperties.RunFonts;
                        GetRunFonts(runFonts, ref isFontCaptured, ref runInfo.FontFamily.Font, GetTextType(run));
                    }
                }
            }

            //if not capture in the paragraph level, continue to the default paragraph style, then to the document defaults
            if (!isFontCaptured && DocInfo.DefaultRunInfoModified)
            {
                // DocInfo.ModifiedStyle is read only when DefaultRunInfoModified is set; its
                // rFonts is then tried like any other layer.
                if (DocInfo.ModifiedStyle.StyleRunProperties != null
                    && DocInfo.ModifiedStyle.StyleRunProperties.RunFonts != null)
                {
                    runFonts = DocInfo.ModifiedStyle.StyleRunProperties.RunFonts;
                    GetRunFonts(runFonts, ref isFontCaptured, ref runInfo.FontFamily.Font, GetTextType(run));
                }
            }
            if (!isFontCaptured)
            {
                if (DocInfo.DocDefaultStyle.RunPropertiesDefault != null
                    && DocInfo.DocDefaultStyle.RunPropertiesDefault != null
                    && DocInfo.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle != null
                    && DocInfo.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.RunFonts != null)
                {
                    // The rFonts of rPrDefault in docDefaults is the last font element consulted
                    // before the fixed fallbacks.
                    runFonts = DocInfo.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.RunFonts;
                    GetRunFonts(runFonts, ref isFontCaptured, ref runInfo.FontFamily.Font, GetTextType(run));
                }
            }

            TextType textType = GetTextType(run);
            if (!isFontCaptured)
            {
                // This is the fallback by script: ChineseWord gets the fixed East Asian name and
                // EnglishLetter the fixed Latin name. For Space, Font keeps whatever a new
                // FontFamily starts with. isFontCaptured is set in every case.
                if (textType == TextType.ChineseWord)
                    runInfo.FontFamily.Font = "宋体";
                else if(textType== TextType.EnglishLetter)
                    runInfo.FontFamily.Font = "Calibri";

                isFontCaptured = true;
            }


            string res = runInfo.FontFamily.Font;
            // Theme and hint values were captured as their schema text, so they are mapped to
            // concrete names here. Both East Asian themes and the eastAsia hint get the East Asian
            // name, and majorHAnsi and minorHAnsi get fixed Latin names. Any other text, such as a
            // real font name or minorBidi, passes through unchanged. Example: asciiTheme
            // minorHAnsi ends with the same Latin name as the fallback above.
            switch(res)
            {
                case "majorEastAsia":
                case "minorEastAsia":
                case "eastAsia":
                    runInfo.FontFamily.Font = "宋体";
                    break;
                case "majorHAnsi":
                    runInfo.FontFamily.Font = "Cambria";
                    break;
                case "minorHAnsi":
                    runInfo.FontFamily.Font = "Calibri" ;
                    break;
            }

            return runInfo;
        }


        /// <summary>
        /// Reports the paragraph's resolved style id and one RunInfo for each Run that is a direct
        /// child. Each GetRunInfo call resolves the paragraph styles again for its own run.
        /// </summary>
        public ParagraphInfo GetParagraphInfo(DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph)
        {
            ParagraphInfo paragraphInfo = new ParagraphInfo();
            DocumentFormat.OpenXml.Wordprocessing.Style modifiedStyle = new DocumentFormat.OpenXml.Wordprocessing.Style();

            bool isDefault = true;

            List<RunInfo> runInfos = new List<RunInfo>();

            //inherit the next paragraph style of the previous paragraph
            Paragraph prevParagraph = paragraph.PreviousSibling<Paragraph>();
            // This makes the same choice as GetRunInfo: the previous paragraph's next style first,
            // then the paragraph's own defined pStyle in its place. ParagrahStyleId is not
            // assigned when neither applies.
            if (prevParagraph != null)
            {
                // A style id that the styles part does not define counts as no style.
                if (prevParagraph.ParagraphProperties != null
                    && prevParagraph.ParagraphProperties.ParagraphStyleId != null
                    && prevParagraph.ParagraphProperties.ParagraphStyleId.Val != null
                    && DocInfo.DocStyles.ContainsKey(prevParagraph.ParagraphProperties.ParagraphStyleId.Val))
                {
                    DocumentFormat.OpenXml.Wordprocessing.Style currentStyle = DocInfo.DocStyles[prevParagraph.ParagraphProperties.ParagraphStyleId.Val];
                    if (currentStyle.NextParagraphStyle != null)
                    {
                        modifiedStyle = DocInfo.DocStyles[currentStyle.NextParagraphStyle.Val];
                        paragraphInfo.ParagrahStyleId = modifiedStyle.StyleId;
                        isDefault = false;
                    }
                }
            }
            if (paragraph.ParagraphProperties != null
                && paragraph.ParagraphProperties.ParagraphStyleId != null
                && paragraph.ParagraphProperties.ParagraphStyleId.Val != null
                && DocInfo.DocStyles.ContainsKey(paragraph.ParagraphProperties.ParagraphStyleId.Val))
            {
                modifiedStyle = DocInfo.DocStyles[paragraph.ParagraphProperties.ParagraphStyleId.Val];
                paragraphInfo.ParagrahStyleId = paragraph.ParagraphProperties.ParagraphStyleId.Val;
                isDefault = false;
            }

            // Elements<Run> yields only direct children, in document order. So RunInfos follows
            // reading order, and runs nested inside wrappers such as hyperlinks are not included.
            var runs = paragraph.Elements<Run>();

            foreach(var run in runs)
            {
                paragraphInfo.RunInfos.Add(GetRunInfo(run));
            }

            return paragraphInfo;
        }

        /// <summary>
        /// Picks one font name from an rFonts element by fixed priority: ascii, eastAsia, hAnsi,
        /// hint, asciiTheme, hAnsiTheme, then eastAsiaTheme. eastAsia and hint are skipped for
        /// EnglishLetter text, so explicit names always come before themes. Callers pass
        /// isFontCaptured as false, and font refers to the RunInfo's field. Example: with eastAsia
        /// X and hAnsi Y, ChineseWord or Space text gets X and EnglishLetter text gets Y.
        /// </summary>
        void GetRunFonts(DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts, ref bool isFontCaptured, ref string font, TextType textType)
        {
            //latin Font
            if (runFonts.Ascii != null)
            {
                font = runFonts.Ascii;
                isFontCaptured = true;
            }
            // East Asian font
            if (runFonts.EastAsia != null && !isFontCaptured && textType != TextType.EnglishLetter)
            {
                font = runFonts.EastAsia;
                isFontCaptured = true;
            }
            if (runFonts.HighAnsi != null && !isFontCaptured)
            {
                font = runFonts.HighAnsi;
                isFontCaptured = true;
            }
            //Font Type
            if (runFonts.Hint != null && !isFontCaptured && textType != TextType.EnglishLetter)
            {
                font = runFonts.Hint;
                isFontCaptured = true;
            }

            // Theme values are kept as their text through ToString, which is the form GetRunInfo's
            // switch matches against.
            if (runFonts.AsciiTheme != null && !isFontCaptured)
            {
                font = runFonts.AsciiTheme.ToString();
                isFontCaptured = true;
            }

            if (runFonts.HighAnsiTheme != null && !isFontCaptured)
            {
                font = runFonts.HighAnsiTheme.ToString();
                isFontCaptured = true;
            }
            if (runFonts.EastAsiaTheme != null && !isFontCaptured)
            {
                font = runFonts.EastAsiaTheme.ToString();
                isFontCaptured = true;
            }
        }
    }
}
