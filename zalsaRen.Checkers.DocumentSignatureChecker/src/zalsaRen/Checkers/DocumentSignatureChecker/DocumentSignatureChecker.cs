/*
 * Compares two cover-page fields of a Word essay with the package's core properties and records a
 * Signature exception on the task for each mismatch. Run delegates to CheckSignature, which reads
 * the task's prebuilt document structure, so that structure must be set before the checker runs.
 * The title line and the name line follow the same steps: find the cover paragraph by its label,
 * strip spaces and underscores, drop the label, then compare. Cancel does nothing, and the name
 * and description ignore the culture argument.
 */
namespace zalsaRen.Checkers.DocumentSignatureChecker
{
    using DocumentFormat.OpenXml.Wordprocessing;
    using zalsaRen.Core;
    using zalsaRen.Core.DocumentStructure;
    using System;

    public class DocumentSignatureChecker : IEssayChecker
    {
        public void CheckSignature(Task task)
        {
            zalsaRen.Core.DocumentStructure.DocumentStructure documentStructure = task.documentStructure;

            // The flag passed is the opposite of IsMultiMajor, and the returned index is used
            // below in the cover list for that same layout.
            int index = documentStructure.IsMultiMajor
                ? DocumentStructureHelper.GetItemMapped(false, "中文题目：")
                : DocumentStructureHelper.GetItemMapped(true, "中文题目：");

            Paragraph paragraph = documentStructure.IsMultiMajor
                ? documentStructure.CoverMultiMajorInfoList[index]
                : documentStructure.CoverSingleMajorInfoList[index];

            string str = paragraph.InnerText;
            // Underscores are removed as well as spaces, so a fill-in line such as 中文题目：__Foo__
            // reduces to 中文题目：Foo.
            str = str.Replace(" ", "").Replace("_", "");

            try
            {
                // Skips the five characters of the 中文题目： label. Text shorter than five characters
                // throws and lands in the catch, as does a null Title, so both are reported as the
                // same mismatch.
                str = str.Substring(5, str.Length - 5);
                if (str != task.TaskObjectRoot.PackageProperties.Title.Replace(" ", ""))
                {
                    task.AddEssayExceptionToEssayExceptionCollection(
                        new EssayException(
                            ExceptionType.Signature, 
                            "文档题目签名与文档题目签名不符", 
                            paragraph, 
                            task,
                            true));
                }
            }
            catch
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(
                        ExceptionType.Signature,
                        "文档题目签名与文档题目签名不符", 
                        paragraph, 
                        task,
                        true));
            }

            index = documentStructure.IsMultiMajor
                ? DocumentStructureHelper.GetItemMapped(false, "姓名：")
                : DocumentStructureHelper.GetItemMapped(true, "姓名：");

            paragraph = documentStructure.IsMultiMajor
                 ? documentStructure.CoverMultiMajorInfoList[index]
                 : documentStructure.CoverSingleMajorInfoList[index];

            str = paragraph.InnerText;
            str = str.Replace(" ", "").Replace("_", "");

            try
            {
                // Skips the three-character 姓名： label, while the Creator property has only its
                // spaces removed before the comparison.
                str = str.Substring(3, str.Length - 3);
                if (str != task.TaskObjectRoot.PackageProperties.Creator.Replace(" ", ""))
                {
                    task.AddEssayExceptionToEssayExceptionCollection(
                        new EssayException(
                            ExceptionType.Signature, 
                            "文档作者签名与姓名不符", 
                            paragraph, 
                            task,
                            true));
                }
            }
            catch
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(
                        ExceptionType.Signature, 
                        "文档作者签名与姓名不符", 
                        paragraph, 
                        task,
                        true));
            }
        }
        public void Run(Task task)
        {
            CheckSignature(task);
        }

        public void Cancel(Task task)
        {
        }

        public string GetDescription(string cultureInfo)
        {
            return "Checks the presence of the signature of the document. Verifies author of the document and owner of file are consistent.";
        }

        public string GetName(string cultureInfo)
        {
            return "Document Signature Checker";
        }
    }
}
