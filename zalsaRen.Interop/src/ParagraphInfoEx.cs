using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Xml.XPath;
using zalsaRen.Core;

namespace zalsaRen.Interop
{
    /*
     * Note: 注意通过此返回的DOM封装值是否为NULL，注意OpenXmlPackaging与其内部Wordprocessing-
     * V2的命名空间与接口无法一一映射，顺序恐有差异。
     */
    public class ParagraphInfoEx
    {
        WordprocessingDocument document; Paragraph para;
        private HostApplications hostApp=HostApplications.MsOffice2007;

        public ParagraphInfoEx(WordprocessingDocument wd, Paragraph paragraph, HostApplications hostApplication = HostApplications.MsOffice2007)
        {
            document = wd; para = paragraph; hostApp = hostApplication;
        }

        /// <summary>
        /// Each read queries the paragraph again for the named property, and the result may be
        /// null.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                return ParagraphStyle.ParagraphPropertiesHelper.QParagraphPropertiesSingleValueProperty(propertyName, para, document,hostApp);
            }
        }

        /// <summary>
        /// A property whose attributes are merged along the hierarchy (such as SpacingBetweenLines)
        /// when isMultiValue is true, else the same as the single-name indexer.
        /// </summary>
        public dynamic this[string propertyName, bool isMultiValue]
        {
            get
            {
                return isMultiValue ? ParagraphStyle.ParagraphPropertiesHelper.QParagraphPropertiesMultiValueProperty(propertyName, para, document, hostApp) : this[propertyName];
            }
        }


    }
}
