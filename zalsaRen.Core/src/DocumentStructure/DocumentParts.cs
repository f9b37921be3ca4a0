/*
 * Names the document parts whose standard formats are looked up; StandardFormats uses each
 * member's name as its lookup text, so renaming a member changes which paragraph matches.
 */
namespace zalsaRen.Core.DocumentStructure
{
    public enum DocumentParts
    {
        CoverInfo, Cover, MainDocumentBody, MainDocumentBodyInEnglish, Acknowledgement, AcknowledgementContent,abstractCN, abstractCN_Content, abstractEN,
        abstractEN_Content, KeywordInChinese, KeywordInChineseContent, KeywordInEnglishContent, KeywordInEnglish,
        /// <summary>
        /// LviParagraph is looked up with a level number appended and is never cached.
        /// </summary>
        LviParagraph, Reference, ReferneceContent, Menu, MenuContent, Appendix, AppendixContent
    }
}
