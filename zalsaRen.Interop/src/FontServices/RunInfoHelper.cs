/*
 * Works out the effective formatting of one Word run by layering its formatting sources in a fixed
 * order, each layer overwriting what earlier ones set: document or host defaults, the enclosing
 * table's style chain, the next-style of the previous paragraph's style, the parent paragraph's
 * style chain, the run's character style chain, and last the run's own properties. Each style
 * chain is followed through BasedOn onto a stack and popped root first, so derived styles win.
 * Bold and italic are recorded per layer and, unless the run sets them directly, resolved by an
 * odd-or-even count of layers that turn them on.
 */
namespace zalsaRen.Interop.FontServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using zalsaRen.Core;

    public class RunInfoHelper
    {
        /// <summary>
        /// Built once by the constructor; every GetRunInfo call resolves style ids through its
        /// AllStyles map.
        /// </summary>
        public DocumentInfo DocInfo;

        /// <summary>
        /// Needs a document whose main part has a style definitions part, since DocumentInfo reads
        /// it without checks.
        /// </summary>
        public RunInfoHelper(WordprocessingDocument doc)
        {
            this.DocInfo = new DocumentInfo(doc);
        }

        /// <summary>
        /// Reads o.Val.Value by reflection and casts it to T; a null o, no Val property, a null Val
        /// or a failed cast all leave value unchanged, because every exception is swallowed. For
        /// example a FontSize element whose val is 24 has a Val whose Value is the string "24", so
        /// a string target becomes "24".
        /// </summary>
        static void TryGetValue<T>(object o, ref T value)
        {
            if (null == o)
            {
                return;
            }

            try
            {
                var prop = o.GetType().GetProperty("Val");
                var toBeValue = prop.GetValue(o, null);
                var t = toBeValue.GetType().GetProperty("Value").GetValue(toBeValue, null);

                var newValue = (T)t;
                // A null result keeps the earlier value, so an empty layer cannot clear what an
                // earlier layer set.
                if (null != newValue)
                {
                    value = newValue;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads a string val (colour, size) into the RunInfo's StringValue.
        /// </summary>
        static void TryGetValue(object o, ref DocumentFormat.OpenXml.StringValue value)
        {
            // Goes through the string overload, so the target is only replaced, never cleared;
            // assigning the string builds a new StringValue through its implicit conversion.
            string text = null;
            TryGetValue<string>(o, ref text);
            if (null != text)
            {
                value = text;
            }
        }

        /// <summary>
        /// Copies the val of a run property element (spacing, scale, vertical alignment) into the
        /// RunInfo's element of the same kind; an element without a val leaves it unchanged.
        /// </summary>
        static void TryGetValue(DocumentFormat.OpenXml.OpenXmlElement o, DocumentFormat.OpenXml.OpenXmlElement value)
        {
            // The val attribute is fetched under the source element's own namespace and set on
            // value with that same qualified name, so value keeps its other attributes.
            if (null != o && o.GetAttributes().Any(a => a.LocalName == "val"))
            {
                value.SetAttribute(o.GetAttribute("val", o.NamespaceUri));
            }
        }

        /// <summary>
        /// Returns true whenever o is non-null and is a Bold or Italic, meaning the layer defines
        /// the toggle; value becomes true for a bare element or val true, and false only for an
        /// explicit false. For example b with no val yields true and b with val 0 yields false. Any
        /// other type becomes null through the Italic cast, throws inside the try and returns false
        /// with value untouched.
        /// </summary>
        static bool TryGetToggleValue(object o, ref bool value)
        {
            bool ret = false;
            if (null == o)
            {
                return ret;
            }

            ret = true;
            try
            {
                Bold bold;
                if (o is Bold)
                {
                    bold = o as Bold;
                    // Reads as: not (val present and false), so a missing val means on.
                    if (false == (null != bold.Val && false == bold.Val.Value))
                    {
                        value = true;
                        return ret;
                    }

                    value = false;
                }
                else
                {
                    Italic italic = o as Italic;
                    if (false == (null != italic.Val && false == italic.Val.Value))
                    {
                        value = true;
                        return ret;
                    }

                    value = false;
                }

                return ret;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Unlike TryGetToggleValue, a Val property whose value is missing lands in the catch and
        /// reports "not defined".
        /// </summary>
        static bool TryGetBooleanValue(object o, ref bool value)  // return indictes if valued is defined throu `o`
        {
            bool ret = false;
            if (null == o)
            {
                return ret;
            }

            try
            {
                var prop = o.GetType().GetProperty("Val");
                if (prop == null)
                {
                    ret = true;
                    value = true;
                    return ret;
                }

                var toBeValue = prop.GetValue(o, null);

                // The unboxing cast throws for any Val whose Value is not a bool, which also
                // reports not defined.
                bool newValue = (bool)toBeValue.GetType().GetProperty("Value").GetValue(toBeValue, null);

                ret = true;
                value = newValue;
                return ret;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Copies each font slot present on rf into ff; absent slots keep names from earlier
        /// layers, so a layer that sets only EastAsia leaves the Ascii font intact. Theme and hint
        /// values are stored as their ToString text.
        /// </summary>
        static void TryGetRunFonts(RunFonts rf, FontFamily ff)
        {
            if (null == rf)
            {
                return;
            }

            if (null != rf.Ascii)
            {
                ff.Ascii = rf.Ascii;
            }

            if (null != rf.AsciiTheme)
            {
                ff.AsciiTheme = rf.AsciiTheme.ToString();
            }

            if (null != rf.EastAsia)
            {
                ff.EastAsia = rf.EastAsia;
            }

            if (null != rf.EastAsiaTheme)
            {
                ff.EastAsiaTheme = rf.EastAsiaTheme.ToString();
            }

            if (null != rf.HighAnsi)
            {
                ff.HighAnsi = rf.HighAnsi;
            }

            if (null != rf.HighAnsiTheme)
            {
                ff.HighAnsiTheme = rf.HighAnsiTheme.ToString();
            }

            if (null != rf.Hint)
            {
                ff.Hint = rf.Hint.ToString();
            }
        }

        /// <summary>
        /// Starts from a fresh RunInfo and applies each source in turn; because later steps
        /// overwrite, moving a block changes precedence. A style id that AllStyles lacks throws
        /// KeyNotFoundException out of this method, since the dictionary lookups sit outside the
        /// try blocks.
        /// </summary>
        public RunInfo GetRunInfo(Run run)
        {
            RunInfo ret = new RunInfo();
            // A null run yields the plain RunInfo with no text and no defaults applied.
            if (null == run) return ret;

            // InnerText joins the text of all descendant elements of the run.
            ret.Text = run.InnerText;

            // Per-layer results of TryGetToggleValue: the bool pairs receive the on or off state,
            // and the Define flags tell whether that layer set bold.
            bool runDefine = false;
            bool tableDefine = false;
            bool paragrahDefine = false;
	        bool boolTableBold = false;
	        bool boolTableItalic = false;
	        bool boolParagraghBold = false;
	        bool boolParagraghItalic = false;
	        bool boolRunBold = false;
	        bool boolRunItalic = false;

	        Dictionary<string, int> boldToggle = new Dictionary<string, int>();  // 0: undefined, 1: on, -1: off
	        Dictionary<string, int> italicToggle = new Dictionary<string, int>();

            // Defualt: a property that neither the document nor the host defines keeps the
            // value RunInfo starts with.
            TryGetValue(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("Color", null, DocInfo.Document, HostApplications.MsOffice2010), ref ret.Color);
            TryGetValue(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("FontSize", null, DocInfo.Document, HostApplications.MsOffice2010), ref ret.FontSize);
            // Spacing and vertical alignment are element-typed, so only their val attribute is
            // copied onto the RunInfo elements.
            TryGetValue(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("Spacing", null, DocInfo.Document, HostApplications.MsOffice2010), ret.Spacing);
            TryGetValue(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("VerticalTextAlignment", null, DocInfo.Document, HostApplications.MsOffice2010), ret.VerticalTextAlignment);
            // Underlined when the default is an Underline with no val or any val other than none;
            // null or another element type gives false.
            ret.IsUnderline = DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("Underline", null, DocInfo.Document, HostApplications.MsOffice2010) is Underline u && (u.Val == null || u.Val.Value != DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.None);
            RunFonts defaultFonts = DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("RunFonts", null, DocInfo.Document, HostApplications.MsOffice2010);
            // Only the Ascii name of the default fonts is used, and it goes to FontFamily.Font
            // rather than a slot; later layers fill the slots through TryGetRunFonts.
            if (defaultFonts != null) ret.FontFamily.Font = defaultFonts.Ascii;
            TryGetToggleValue(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("Bold", null, DocInfo.Document, HostApplications.MsOffice2010), ref ret.IsBold);
            TryGetToggleValue(DocumentSpecificDefault.GetDefaultOrSettingByPropertyName("Italic", null, DocInfo.Document, HostApplications.MsOffice2010), ref ret.IsItalic);

            // Records the default as on or off; the final counts read only the table, paragraph
            // and run entries.
            boldToggle.Add("default", ret.IsBold ? 1 : -1);
            italicToggle.Add("default", ret.IsItalic ? 1 : -1);

            Table tbl = null;
            try
            {
                // A run in a table sits in a paragraph inside a cell inside a row, so the table is
                // its nearest Table ancestor.
                tbl = run.Ancestors<Table>().FirstOrDefault();
            }
            catch
            {
            }
            
            // Table layer: applies only when the nearest table names a table style.
            if (null != tbl)
            {
                // Finds tblPr by local name; a child that is not a TableProperties instance
                // becomes null through the as cast and skips the layer.
                var tblPr = tbl.ChildElements.Where(o => o.LocalName == "tblPr").FirstOrDefault() as TableProperties;   // use tbl.TableProperites was also OK
                if (null != tblPr)
                {
                    if (tblPr.TableStyle != null && tblPr.TableStyle.Val != null)  // that means table style is used.
                    {
                        // finde Style tree
                        Style aStyle = DocInfo.AllStyles[tblPr.TableStyle.Val];
                        // The walk pushes ids from the named style towards its root. For a style A
                        // based on B based on nothing, the stack holds A then B, so B is popped
                        // and applied first and A overrides it.
                        string basedOnStyleId = string.Empty;
                        Stack<string> styles = new Stack<string>();
                        styles.Push(tblPr.TableStyle.Val);
                        while (null != aStyle.BasedOn)
                        {
                            basedOnStyleId = string.Empty;
                            TryGetValue<string>(aStyle.BasedOn, ref basedOnStyleId);
                            // An unreadable BasedOn value stays empty and ends the walk; an id
                            // already on the stack means a cycle and also stops, so the loop ends.
                            // A based-on id absent from AllStyles throws.
                            if (string.Empty == basedOnStyleId || styles.Contains(basedOnStyleId))
                            {
                                break;
                            }

                            aStyle = DocInfo.AllStyles[basedOnStyleId];
                            styles.Push(aStyle.StyleId);
                        }

                        // Each style in the chain that sets bold or italic overwrites the "table"
                        // toggle entry, so the most derived style that sets it decides it.
                        while (0 != styles.Count)
                        {
                            aStyle = DocInfo.AllStyles[styles.Pop()];
                            var pRunStyle = aStyle.StyleRunProperties;
                            if (null != pRunStyle)
                            {
                                TryGetValue(pRunStyle.Color, ref ret.Color);
                                TryGetValue(pRunStyle.FontSize, ref ret.FontSize);
                                // The same property order is repeated in every layer; an attribute
                                // absent from a layer leaves the earlier value.
                                TryGetValue(pRunStyle.VerticalTextAlignment, ret.VerticalTextAlignment);
                                TryGetValue(pRunStyle.Spacing, ret.Spacing);
                                TryGetValue(pRunStyle.CharacterScale, ret.CharacterScale);
                                TryGetRunFonts(pRunStyle.RunFonts, ret.FontFamily);
                                // A layer without an underline element keeps the underline of the
                                // layers before it; val none turns it off.
                                if (null != pRunStyle.Underline) ret.IsUnderline = null == pRunStyle.Underline.Val || pRunStyle.Underline.Val.Value != UnderlineValues.None;

                                tableDefine = TryGetToggleValue(pRunStyle.Bold, ref boolTableBold);
                                var italicSet = TryGetToggleValue(pRunStyle.Italic, ref boolTableItalic);

                                // The first style popped creates the entry, with 0 when it does
                                // not set bold; later styles replace it only when they set bold.
                                // For chain B then A where only B has a bold element, the entry
                                // becomes 1 at B and stays 1 at A.
                                if (boldToggle.ContainsKey("table")) boldToggle["table"] = tableDefine ? boolTableBold ? 1 : -1 : boldToggle["table"];
                                else boldToggle.Add("table", tableDefine ? boolTableBold ? 1 : -1 : 0);
                                if (italicToggle.ContainsKey("table")) italicToggle["table"] = italicSet ? boolTableItalic ? 1 : -1 : italicToggle["table"];
                                else italicToggle.Add("table", italicSet ? boolTableItalic ? 1 : -1 : 0);
                            }
                        }
                    }
                }
            }

            Paragraph prePar = null;
            // A run whose parent is not a Paragraph makes pPar null and the PreviousSibling call
            // throw, which is caught and skips this layer.
            try  // fix the bug "no parent Paragaph exist.
            {
                Paragraph pPar = run.Parent as Paragraph;
                // Nearest earlier sibling Paragraph, skipping other sibling element types; null
                // for the first paragraph.
                prePar = pPar.PreviousSibling<Paragraph>();
            }
            catch
            {
            }

            if (null != prePar && null != prePar.ParagraphProperties) // author style
            {
                // A previous paragraph whose style names no next-style says nothing of this one.
                if (null != prePar.ParagraphProperties.ParagraphStyleId && null != DocInfo.AllStyles[prePar.ParagraphProperties.ParagraphStyleId.Val.Value].NextParagraphStyle)
                {
                    Stack<string> styles = new Stack<string>();

                    Style pstyle = DocInfo.AllStyles[prePar.ParagraphProperties.ParagraphStyleId.Val.Value];
                    
                    // The layer uses the style that follows the previous paragraph's style, not
                    // that style itself; when the next-style has no value it falls back to the
                    // previous paragraph's own style.
                    if (null != pstyle.NextParagraphStyle && null != pstyle.NextParagraphStyle.Val && null != pstyle.NextParagraphStyle.Val.Value)
                        pstyle = DocInfo.AllStyles[pstyle.NextParagraphStyle.Val.Value];

                    styles.Push(pstyle.StyleId);
                    string basedOnStyleId = string.Empty;
                    while (null != pstyle.BasedOn)
                    {
                        basedOnStyleId = string.Empty;
                        TryGetValue<string>(pstyle.BasedOn, ref basedOnStyleId);
                        if (string.Empty == basedOnStyleId || styles.Contains(basedOnStyleId))
                        {
                            break;
                        }

                        pstyle = DocInfo.AllStyles[basedOnStyleId];
                        styles.Push(pstyle.StyleId);
                    }

                    // Writes the same paragraph entries the parent-paragraph layer writes next, so
                    // the parent's chain overrides wherever it sets a value.
                    while (0 != styles.Count)
                    {
                        pstyle = DocInfo.AllStyles[styles.Pop()];
                        if (null != pstyle.StyleRunProperties)
                        {
                            var pRunStyle = pstyle.StyleRunProperties;
                            TryGetValue(pRunStyle.Color, ref ret.Color);
                            TryGetValue(pRunStyle.FontSize, ref ret.FontSize);
                            TryGetValue(pRunStyle.VerticalTextAlignment, ret.VerticalTextAlignment);
                            TryGetValue(pRunStyle.Spacing, ret.Spacing);
                            TryGetValue(pRunStyle.CharacterScale, ret.CharacterScale);
                            TryGetRunFonts(pRunStyle.RunFonts, ret.FontFamily);
                            if (null != pRunStyle.Underline) ret.IsUnderline = null == pRunStyle.Underline.Val || pRunStyle.Underline.Val.Value != UnderlineValues.None;

                            paragrahDefine = TryGetToggleValue(pRunStyle.Bold, ref boolParagraghBold);
                            var italicSet = TryGetToggleValue(pRunStyle.Italic, ref boolParagraghItalic);

                            if (boldToggle.ContainsKey("paragraph")) boldToggle["paragraph"] = paragrahDefine ? boolParagraghBold ? 1 : -1 : boldToggle["paragraph"];
                            else boldToggle.Add("paragraph", paragrahDefine ? boolParagraghBold ? 1 : -1 : 0);
                            if (italicToggle.ContainsKey("paragraph")) italicToggle["paragraph"] = italicSet ? boolParagraghItalic ? 1 : -1 : italicToggle["paragraph"];
                            else italicToggle.Add("paragraph", italicSet ? boolParagraghItalic ? 1 : -1 : 0);
                        }
                    }
                }
            }

            Paragraph pPar2 = null;
            try  // fix the bug "no parent Paragaph exist.
            {
                // The as cast yields null instead of throwing; a run outside a paragraph skips
                // this layer.
                pPar2 = run.Parent as Paragraph;
            }
            catch
            {
            }

            if (null != pPar2 && null != pPar2.ParagraphProperties)  // author style
            {
                if (null != pPar2.ParagraphProperties.ParagraphStyleId)
                {
                    Stack<string> styles = new Stack<string>();

                    // Starts from the paragraph's own style id; unlike the previous-paragraph
                    // layer, no next-style is followed here.
                    Style pstyle = DocInfo.AllStyles[pPar2.ParagraphProperties.ParagraphStyleId.Val.Value];

                    styles.Push(pstyle.StyleId);
                    string basedOnStyleId = string.Empty;
                    while (null != pstyle.BasedOn)
                    {
                        basedOnStyleId = string.Empty;
                        TryGetValue<string>(pstyle.BasedOn, ref basedOnStyleId);
                        if (basedOnStyleId == string.Empty || styles.Contains(basedOnStyleId))
                        {
                            break;
                        }

                        pstyle = DocInfo.AllStyles[basedOnStyleId];
                        styles.Push(pstyle.StyleId);
                    }

                    while (0 != styles.Count)
                    {
                        pstyle = DocInfo.AllStyles[styles.Pop()];
                        if (null != pstyle.StyleRunProperties)  // overwrite color
                        {
                            var pRunStyle = pstyle.StyleRunProperties;
                            TryGetValue(pRunStyle.Color, ref ret.Color);
                            TryGetValue(pRunStyle.FontSize, ref ret.FontSize);
                            TryGetValue(pRunStyle.VerticalTextAlignment, ret.VerticalTextAlignment);
                            TryGetValue(pRunStyle.Spacing, ret.Spacing);
                            TryGetValue(pRunStyle.CharacterScale, ret.CharacterScale);
                            TryGetRunFonts(pRunStyle.RunFonts, ret.FontFamily);
                            if (null != pRunStyle.Underline) ret.IsUnderline = null == pRunStyle.Underline.Val || pRunStyle.Underline.Val.Value != UnderlineValues.None;

                            paragrahDefine = TryGetToggleValue(pRunStyle.Bold, ref boolParagraghBold);
                            var italicSet = TryGetToggleValue(pRunStyle.Italic, ref boolParagraghItalic);

                            // Continues the entry the previous-paragraph layer created; if that
                            // layer ran, a parent chain that never sets bold keeps its on or off
                            // value.
                            if (boldToggle.ContainsKey("paragraph")) boldToggle["paragraph"] = paragrahDefine ? boolParagraghBold ? 1 : -1 : boldToggle["paragraph"];
                            else boldToggle.Add("paragraph", paragrahDefine ? boolParagraghBold ? 1 : -1 : 0);
                            if (italicToggle.ContainsKey("paragraph")) italicToggle["paragraph"] = italicSet ? boolParagraghItalic ? 1 : -1 : italicToggle["paragraph"];
                            else italicToggle.Add("paragraph", italicSet ? boolParagraghItalic ? 1 : -1 : 0);
                        }
                    }
                }
            }

            if (null != run)
            {
                // Character style layer, taken from the run's rStyle; its chain is walked and
                // applied like the others.
                if (null != run.RunProperties && null != run.RunProperties.RunStyle)  // run style
                {
                    Style pstyle = DocInfo.AllStyles[run.RunProperties.RunStyle.Val.Value];
                    string basedOnStyleId = string.Empty;
                    Stack<string> styles = new Stack<string>();
                    styles.Push(pstyle.StyleId);
                    while (null != pstyle.BasedOn)
                    {
                        TryGetValue<string>(pstyle.BasedOn, ref basedOnStyleId);
                        if (styles.Contains(basedOnStyleId))
                        {
                            break;
                        }

                        // Unlike the table and paragraph chains, basedOnStyleId is not reset and an empty id
                        // does not stop the walk, so a BasedOn whose value cannot be read reuses
                        // the previous id and ends on the Contains check.
                        pstyle = DocInfo.AllStyles[basedOnStyleId];
                        styles.Push(pstyle.StyleId);
                    }

                    while (0 != styles.Count)
                    {
                        pstyle = DocInfo.AllStyles[styles.Pop()];
                        if (null != pstyle.StyleRunProperties)  // overwrite color
                        {
                            var pRunStyle = pstyle.StyleRunProperties;
                            TryGetValue(pRunStyle.Color, ref ret.Color);
                            TryGetValue(pRunStyle.FontSize, ref ret.FontSize);
                            TryGetValue(pRunStyle.VerticalTextAlignment, ret.VerticalTextAlignment);
                            TryGetValue(pRunStyle.Spacing, ret.Spacing);
                            TryGetValue(pRunStyle.CharacterScale, ret.CharacterScale);
                            TryGetRunFonts(pRunStyle.RunFonts, ret.FontFamily);
                            if (null != pRunStyle.Underline) ret.IsUnderline = null == pRunStyle.Underline.Val || pRunStyle.Underline.Val.Value != UnderlineValues.None;

                            // Fills the run entries the same way, so the run style counts as a
                            // third toggle layer.
                            runDefine = TryGetToggleValue(pRunStyle.Bold, ref boolRunBold);
                            var italicSet = TryGetToggleValue(pRunStyle.Italic, ref boolRunItalic);

                            if (boldToggle.ContainsKey("run")) boldToggle["run"] = runDefine ? boolRunBold ? 1 : -1 : boldToggle["run"];
                            else boldToggle.Add("run", runDefine ? boolRunBold ? 1 : -1 : 0);
                            if (italicToggle.ContainsKey("run")) italicToggle["run"] = italicSet ? boolRunItalic ? 1 : -1 : italicToggle["run"];
                            else italicToggle.Add("run", italicSet ? boolRunItalic ? 1 : -1 : 0);
                        }
                    }
                }
            }

	        // Direct formatting of the run; the Any flags tell whether rPr itself holds a b or i
	        // element.
	        bool pCBold = false;
	        bool pCItalic = false;
	        bool pAnyBold = false;
	        bool pAnyItalic = false;
	        
            RunProperties rp = run.RunProperties;
            if (null != rp) // _comment : 檢查 Run Style. 自訂樣式優於Run內格式
            {
                // Applied last, so direct run properties overwrite every style layer and the
                // defaults.
                TryGetValue(rp.Color, ref ret.Color);
                TryGetValue(rp.FontSize, ref ret.FontSize);
                TryGetValue(rp.VerticalTextAlignment, ret.VerticalTextAlignment);
                TryGetValue(rp.Spacing, ret.Spacing);
                TryGetValue(rp.CharacterScale, ret.CharacterScale);
                TryGetRunFonts(rp.RunFonts, ret.FontFamily);
                if (null != rp.Underline) ret.IsUnderline = null == rp.Underline.Val || rp.Underline.Val.Value != UnderlineValues.None;
                pAnyBold = TryGetToggleValue(rp.Bold, ref pCBold);  // TryGetToggleValue 會取得 rp 是否有內嵌Bold屬性，有則回傳True，並回傳自身屬性
                pAnyItalic = TryGetToggleValue(rp.Italic, ref pCItalic);
            }

            // An explicit b in rPr decides bold outright, ignoring the style layers.
            if (pAnyBold)  // 以自定屬性為主
            {
                ret.IsBold = pCBold;
            }
            else
            {
                // Otherwise bold flips once per style layer whose entry is on, and entries of 0 or
                // -1 do not count. With table on, paragraph on and run 0 the count is 2 and the
                // run is not bold; with only table on it is 1 and the run is bold.
                int boldCount = 0;
                foreach (var s in new[] { "table", "paragraph", "run" })
                    if (boldToggle.ContainsKey(s) && boldToggle[s] == 1) boldCount++;
                ret.IsBold = boldCount % 2 == 1;
            }

            if (pAnyItalic)  // 以自定屬性為主
            {
                ret.IsItalic = pCItalic;
            }
            else
            {
                // Italic uses the same direct-first, then odd-count rule.
                int italicCount = 0;
                foreach (var s in new[] { "table", "paragraph", "run" })
                    if (italicToggle.ContainsKey(s) && italicToggle[s] == 1) italicCount++;
                ret.IsItalic = italicCount % 2 == 1;
            }
            return ret;
        }
    }
}
