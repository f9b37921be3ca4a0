/*
 * Pairs an open Wordprocessing document with a map from style id to each Style element in its
 * style definitions part, so style references can be resolved by id without rescanning the part.
 */
namespace zalsaRen.Interop.FontServices
{
    using System;
    using System.Collections.Generic;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;

    public class DocumentInfo
    {
        public WordprocessingDocument Document;
        public Dictionary<String, Style> AllStyles;

        public DocumentInfo()
        {
        }

        public DocumentInfo(WordprocessingDocument doc)
        {
            this.AllStyles = new Dictionary<string, Style>();
            this.Document = doc;

            StylesPart oXmlStylesPart = doc.MainDocumentPart.StyleDefinitionsPart;
            IEnumerable<Style> oStyleElements = oXmlStylesPart.Styles.Elements<Style>();
            foreach (Style style in oStyleElements)
            {
                // Add throws on a repeated style id.
                this.AllStyles.Add(style.StyleId, style);
            }
        }
    }
}
