/*
 * Builds, from a standard-format Word document, an ordered list of key document parts and the
 * paragraph that marks each one. It then narrows that list to the parts the task's own document
 * structure contains, sorted by where they appear there. The standard list is cached on the task
 * setting, so the file is opened and scanned only while that cache's array is null. Order comes
 * from DocumentPartsSequenceComparer, which asks the task's DocumentStructure for each part's
 * index, while the static Compare ranks two parts by their position in a given sequence.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Core.DocumentStructure
{
    public class DocumentKeyElementSequence
    {
        /// <summary>
        /// Parts in order of first appearance, each at most once when built by
        /// GenerateDocumentElementSequence.
        /// </summary>
        public DocumentParts[] documentKeyElmentSequence;

        /// <summary>
        /// Maps each part in the sequence array to its marking paragraph; the keys are the same
        /// parts as the array.
        /// </summary>
        public Dictionary<DocumentParts, Paragraph> documentKeyElementParagraphDictionary;

        /// <summary>
        /// 自动生成一份文档结构
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public static DocumentKeyElementSequence GenerateDocumentElementSequence(Task task)
        {
            // Any failure, such as an unreadable standard file or a null setting, is rethrown as
            // ApplicationException with the original kept as the inner exception.
            try
            {
                // The standard sequence is built only while the cached array is null; after that,
                // later calls reuse it and skip opening the file.
                if (task.taskSetting.standardDocumentKeyElementSequence.documentKeyElmentSequence == null)
                {
                    List<DocumentParts> parts = new List<DocumentParts>();

                    Dictionary<DocumentParts, Paragraph> dict = new Dictionary<DocumentParts, Paragraph>();

                    DocumentKeyElementSequence keyElementSequence = new DocumentKeyElementSequence();

                    // Opened read-only, and the handle is kept on the task setting rather than
                    // closed here.
                    task.taskSetting.standardDocument = WordprocessingDocument.Open(task.taskSetting.StandardFormatDocumentPath, false);

                    // Only direct child paragraphs of the body are scanned, and a paragraph counts
                    // as key when it carries an attribute whose local name equals
                    // KeyPartLocalName.
                    var keyParagraphs = from dp in task.taskSetting.standardDocument.MainDocumentPart.Document.Body.Elements<Paragraph>() where (from x in dp.GetAttributes() where x.LocalName == EnvironmentVariables.Constants.KeyPartLocalName select x).Count() != 0 select dp;
                    Array.ForEach(keyParagraphs.ToArray<Paragraph>(),
                        o =>
                        {
                            foreach (DocumentParts dp in Enum.GetValues(typeof(DocumentParts)))
                            {
                                // The part name is matched against the attribute value
                                // case-insensitively by lowering both sides.
                                var partAttributes = from x in o.GetAttributes() where x.LocalName == EnvironmentVariables.Constants.DocPartLocalName && x.Value.ToLowerInvariant() == dp.ToString().ToLowerInvariant() select x;
                                if (partAttributes.Count() != 0)
                                {
                                    // The first paragraph found for a part wins, and later ones
                                    // are ignored. For example, a body ordered Reference,
                                    // abstractCN, Reference yields [Reference, abstractCN].
                                    if (!dict.ContainsKey(dp))
                                    {
                                        parts.Add(dp);
                                        dict.Add(dp, o);
                                    }
                                }
                            }

                        }
                    );

                    keyElementSequence.documentKeyElmentSequence = parts.ToArray();

                    keyElementSequence.documentKeyElementParagraphDictionary = dict;

                    task.taskSetting.standardDocumentKeyElementSequence = keyElementSequence;
                }

                // Filled as a side effect of the where clause, so it only gets entries when the
                // query is enumerated by ToArray.
                Dictionary<DocumentParts, Paragraph> dsDict = new Dictionary<DocumentParts, Paragraph>();

                var partsQuery = from o in task.taskSetting.standardDocumentKeyElementSequence.documentKeyElmentSequence
                              where
                              ((Func<bool>)
                              (
                                  delegate
                                  {
                                      // Parts missing from the task's own document are dropped
                                      // here and never reach the result.
                                      Paragraph paragraph = task.documentStructure.GetDocumentKeyElementParagraphByName(o);
                                      if (paragraph != null)
                                      {
                                          // The query must be enumerated once only, because a
                                          // second pass would Add the same key again and throw
                                          // ArgumentException.
                                          dsDict.Add(o, paragraph);
                                          return true;
                                      }
                                      else
                                          return false;
                                  }
                              )).Invoke()
                              select o;

                // The sort follows positions in the task's document rather than the standard
                // order, so the result mirrors the user's layout.
                partsQuery = partsQuery.OrderBy(o => o, new DocumentPartsSequenceComparer(task.documentStructure));

                DocumentKeyElementSequence documentSequence = new DocumentKeyElementSequence() { documentKeyElmentSequence = partsQuery.ToArray(), documentKeyElementParagraphDictionary = dsDict };

                return documentSequence;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("This is not an zalsaRen-Compliant standard format Microsoft(R) Office Document", ex);
            }
        }

        /// <summary>
        /// 比较两个文档的段落大小，以谁在前谁在后为衡量标准。
        /// </summary>
        /// <param name="dp1"></param>
        /// <param name="dp2"></param>
        /// <param name="standardElementSequence"></param>
        /// <returns>dp1>dp2->-1,dp1==dp2->0,dp1<dp2->1</returns>
        public static int Compare(DocumentParts dp1, DocumentParts dp2, DocumentKeyElementSequence standardElementSequence)
        {
            // Minus one means not found, and if either part is absent the method returns 0.
            int a = -1;
            int b = -1;

            for (int i = 0; i < standardElementSequence.documentKeyElmentSequence.Length; i++)
            {
                if (standardElementSequence.documentKeyElmentSequence[i] == dp1)
                {
                    a = i;
                }
                if (standardElementSequence.documentKeyElmentSequence[i] == dp2)
                {
                    b = i;
                }
                // The scan stops once both parts are found; if dp1 equals dp2, both are set at the
                // same i and the result is 0.
                if (a != -1 && b != -1)
                {
                    break;
                }
            }

            if (a == -1 || b == -1)
            {
                return 0;
            }
            else if (a > b)
            {
                // The ranking is reversed, so the earlier part ranks greater. For example, with
                // [abstractCN, Reference], Compare(abstractCN, Reference) gets a=0 and b=1 and
                // returns 1.
                return -1;
            }
            else if (b > a)
            {
                return 1;
            }
            else
                return 0;
        }
    }

    /// <summary>
    /// Orders parts ascending by the index the given DocumentStructure reports for them.
    /// </summary>
    internal class DocumentPartsSequenceComparer : IComparer<DocumentParts>
    {
        public DocumentStructure documentStructure;

        public DocumentPartsSequenceComparer(DocumentStructure structure)
        {
            documentStructure = structure;
        }

        public int Compare(DocumentParts dp1, DocumentParts dp2)
        {
            try
            {
                int[] startIndex = new int[2];

                int? index1 = documentStructure.GetDocumentKeyElementIndexByName(dp1, out startIndex[0]);

                int? index2 = documentStructure.GetDocumentKeyElementIndexByName(dp2, out startIndex[1]);

                // These are lifted nullable comparisons. When exactly one index is null, both
                // tests are false and the result is -1, while two nulls compare equal and give 0.
                if (index1 > index2)
                {
                    return 1;
                }
                else if (index1 == index2)
                {
                    return 0;
                }
                else
                    return -1;
            }
            catch
            {
                // Any exception from the lookup makes the pair compare as equal.
                return 0;
            }
        }
    }

    /// <summary>
    /// Treats two styles as equal when their StyleId values match, and hashes on the same value so
    /// that Distinct and similar calls stay consistent.
    /// </summary>
    public class StyleComparer : IEqualityComparer<Style>
    {
        #region IEqualityComparer<Style> Members

        public int GetHashCode(Style style)
        {
            return style.StyleId.Value.GetHashCode();
        }

        public bool Equals(Style A, Style B)
        {
            return A.StyleId.Value == B.StyleId.Value;
        }

        #endregion
    }

    public static class DocumentPartsExtensions
    {
        /// <summary>
        /// Maps each part to a Chinese label, using lvlIndex only for LviParagraph (2 gives
        /// "2级标题"); any unlisted value gets the unknown-element label.
        /// </summary>
        public static string ToReadableChinese(this DocumentParts dp, int lvlIndex)
        {
            switch (dp)
            {
                case DocumentParts.abstractCN:
                    return "中文摘要";
                case DocumentParts.abstractCN_Content:
                    return "中文摘要内容";
                case DocumentParts.abstractEN:
                    return "英文摘要";
                case DocumentParts.abstractEN_Content:
                    return "英文摘要内容";
                case DocumentParts.Acknowledgement:
                    return "致谢";
                case DocumentParts.AcknowledgementContent:
                    return "致谢内容";
                case DocumentParts.Appendix:
                    return "附录";
                case DocumentParts.AppendixContent:
                    return "附录内容";
                case DocumentParts.KeywordInChinese:
                    return "中文关键词";
                case DocumentParts.KeywordInEnglish:
                    return "英文关键词";
                case DocumentParts.LviParagraph:
                    return lvlIndex + "级标题";
                case DocumentParts.MainDocumentBody:
                    return "正文";
                case DocumentParts.Menu:
                    return "目录";
                case DocumentParts.MenuContent:
                    return "目录内容";
                case DocumentParts.Reference:
                    return "参考文献";
                case DocumentParts.ReferneceContent:
                    return "参考文献内容";
                default:
                    return "未知文档元素";
            }
        }

        /// <summary>
        /// Returns the position of the first match, or -1 when dp is absent.
        /// </summary>
        public static int IndexOf(this IEnumerable<DocumentParts> dpCollection, DocumentParts dp)
        {
            // The collection is copied into an array first, so it is enumerated only once.
            DocumentParts[] list = dpCollection.ToArray();

            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == dp)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
