/*
 * Collects a Word document's style table and its document-wide run defaults so later checks can
 * resolve a run's effective formatting. The Document constructor indexes every style in the styles
 * part by StyleId and keeps the docDefaults element. It then copies each run default it finds into
 * DefaultProperties, leaving the placeholder value for any attribute that is absent. The
 * list-based constructor only indexes the given styles and stores the given defaults.
 */
using System;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;

namespace zalsaRen.Checkers.Font
{
    /// <summary>
    /// 文档默认基础样式信息，对每个文档均需要进行初始化
    /// 需要复制默认基本样式值，因为存储的是字典（引用）
    /// </summary>
    public class DocInfo
    {
        // 文档了哪些样式
        /// <summary>
        /// init w:styles
        /// </summary>
        public Dictionary<String, Style> DocStyles = new Dictionary<string, Style>();

        // <w:docDefaults>...</w:docDefaults >设置默认属性 即为文档默认属性
        public DocDefaults DocDefaultStyle = new DocDefaults();
        /// <summary>
        /// Starts from the placeholders set by DefaultProperties: font fields and size are the text
        /// "null", color is "auto", vertical alignment is baseline, and scale and spacing are 0.
        /// The Document constructor overwrites only the ones present in docDefaults.
        /// </summary>
        public DefaultProperties DefaultProperties = new DefaultProperties();
        
        /// <summary>
        /// Leaves the style table empty, with an empty DocDefaults and all placeholder run
        /// properties.
        /// </summary>
        public DocInfo()
        {

        }

        /// <summary>
        /// 通过doc来获取本文档的基础样式信息
        /// </summary>
        /// <param name="doc">文档</param>
        public DocInfo(Document doc)
        {	/*主document的样式*/
            // A document without a styles part, docDefaults or run defaults keeps the placeholder
            // values for what it lacks.
            if (doc.MainDocumentPart.StyleDefinitionsPart == null)
                return;
            // Dictionary.Add throws if two styles share a StyleId, so a styles part with a
            // duplicate id stops construction here.
            foreach (Style st in doc.MainDocumentPart.StyleDefinitionsPart.Styles.Elements<Style>())
                DocStyles.Add(st.StyleId, st);
            /*文档样式*/
            DocDefaultStyle = doc.MainDocumentPart.StyleDefinitionsPart.Styles.DocDefaults ?? DocDefaultStyle;
            // Every step below reads through RunPropertiesBaseStyle, so without it there is
            // nothing left to copy.
            if (DocDefaultStyle.RunPropertiesDefault == null || DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle == null)
                return;

            /*初始化注意起来比较烦*/
            if (DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.FontSize != null)
                DefaultProperties.Fontsize = DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.FontSize.Val;

            if (DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.RunFonts != null)
            {
                // Each of the seven font attributes is copied on its own, so a default that gives
                // only eastAsia leaves Ascii and the rest as "null". Theme attributes are enum
                // values and are stored as their ToString text.
                RunFonts r = DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.RunFonts;
                if (r.AsciiTheme != null)
                    DefaultProperties.FontFamily.AsciiTheme = r.AsciiTheme.ToString();
                if (r.Ascii != null)
                    DefaultProperties.FontFamily.Ascii = r.Ascii;
                if (r.EastAsiaTheme != null)
                    DefaultProperties.FontFamily.EastAsiaTheme = r.EastAsiaTheme.ToString();
                if (r.EastAsia != null)
                    DefaultProperties.FontFamily.EastAsia = r.EastAsia;
                if (r.HighAnsiTheme != null)
                    DefaultProperties.FontFamily.HighAnsiTheme = r.HighAnsiTheme.ToString();
                if (r.HighAnsi != null)
                    DefaultProperties.FontFamily.HighAnsi = r.HighAnsi;
                if (r.Hint != null)
                    DefaultProperties.FontFamily.Hint = r.Hint.ToString();
            }
            // An on/off element with no val means on, so <w:b/> counts as bold, as does val true.
            // Val false, or no element at all, leaves IsBold false.
            if ((DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold.Val == null)
                || ((DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold.Val != null)
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold.Val.Value))
                DefaultProperties.IsBold = true;
            // Same rule as bold: <w:i/> or val true sets IsItalic.
            if ((DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic.Val == null)
                || ((DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic.Val != null)
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic.Val.Value))
                DefaultProperties.IsItalic = true;
            //默认为无下划线 若指定了val 则可以看其值是否为none
            if ((DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline.Val == null)
                || (DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline.Val != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline.Val != UnderlineValues.None))
                DefaultProperties.IsUnderline = true;
            // Only a present val replaces the "auto" placeholder; for example, a docDefaults color
            // of FF0000 stores that hex text.
            if (DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Color != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Color.Val != null)
                DefaultProperties.Color = DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Color.Val.Value;
            // Vertical alignment, character scale and spacing copy only the val into the objects
            // DefaultProperties already holds, so a missing val keeps baseline or 0.
            if (DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.VerticalTextAlignment != null 
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.VerticalTextAlignment.Val != null)
                DefaultProperties.VerticalTextAlignment.Val = DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.VerticalTextAlignment.Val;
            
            if (DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.CharacterScale != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.CharacterScale.Val != null)
                DefaultProperties.CharacterScale.Val = DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.CharacterScale.Val;
            if (DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Spacing != null
                && DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Spacing.Val != null)
                DefaultProperties.Spacing.Val = DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Spacing.Val;
        }


        /// <summary>
        ///得到文档默认基础样式信息
        /// </summary>
        /// <param name="styles">样式列表</param>
        /// <param name="docDefaultes">文档默认属性</param>
        public DocInfo(List<Style> styles, DocDefaults docDefaultes)
        {
            // Unlike the Document constructor, nothing is read from docDefaultes, so
            // DefaultProperties keeps all its placeholder values.
            DocDefaultStyle = docDefaultes;
            foreach (var style in styles)
            {
                // A repeated StyleId in the list makes Dictionary.Add throw.
                DocStyles.Add(style.StyleId, style);
            }
        }
    }
}
