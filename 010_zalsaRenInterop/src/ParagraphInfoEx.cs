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
        private HostApplications hostApp=HostApplications.Word2007Client;

        public ParagraphInfoEx(WordprocessingDocument wd, Paragraph paragraph, HostApplications hostApplication = HostApplications.Word2007Client)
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


    }
}
