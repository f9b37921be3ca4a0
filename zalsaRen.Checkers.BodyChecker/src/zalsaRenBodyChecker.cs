/*
 * Compares the body of the task's document with a standard document. It checks line spacing for
 * paragraphs that begin with an ASCII letter, and the font and font size of every non-blank run.
 * Reference values come from the first standard-format paragraph for the body part and for its
 * English counterpart. They are read through the same info wrappers used for the checked document,
 * so both sides come from one lookup path. Each mismatch is added to the task's exception
 * collection, and most are also printed to the console. Run reads the task's document structure
 * and settings, so these must be filled before it is called.
 */
using System;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Wordprocessing;
using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;
using zalsaRen.Interop;
using System.Text.RegularExpressions;
namespace zalsaRen.Checkers.BodyChecker
{
    /// <summary>
    /// Run does all the work by calling CheckBody; Cancel keeps no state and does nothing.
    /// </summary>
    public class zalsaRenBodyChecker : IEssayChecker
    {
        public void Run(zalsaRen.Core.Task task)
        {
            CheckBody(task);
        }
        public void Cancel(zalsaRen.Core.Task task)
        {

        }
        public string GetDescription(string cultureInfo)
        {
            return "Check the body of the document";
        }
        public string GetName(string cultureInfo)
        {
            return "body Checkers";
        }
        //check the language, the line spacing,the font and the font size

        //检测正文格式
        private void CheckBody(zalsaRen.Core.Task task)
        {
            //检测正文行距
            CheckLineSpacing(task);

            //检测正文中西文是否符合要求
            CheckBodyChineseAndEnglishFonts(task);
        }
        /// <summary>
        /// Takes the spacing of the first standard body paragraph as the reference. It then
        /// compares that reference, through IsEqual, with every body paragraph that is non-blank
        /// and starts with an ASCII letter.
        /// </summary>
        private void CheckLineSpacing(zalsaRen.Core.Task task)
        {
            //获取标准文档正文行距
            Paragraph standardFormatParagraph = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.MainDocumentBody, 0, task);
            //将指定Paragraph对象转换为段落对象。
            ParagraphInfoEx standardFormat = new ParagraphInfoEx(task.taskSetting.standardDocument, standardFormatParagraph, task.taskSetting.hostApp);
            //获取标准行距
            SpacingBetweenLines standardSpacingBetweenLines = standardFormat["SpacingBetweenLines", true];

            //对每段文档进行循环检查
            for (int i = 0; i < task.documentStructure.MainDocumentBody.Count; i++)
            {
                if (task.documentStructure.MainDocumentBody[i].InnerText.Trim() != "")//once the paragraph is blank, continue firstly
                {
                    // The pattern is tested against the untrimmed text. A paragraph that starts
                    // with a space or a Chinese character is therefore skipped, even though it
                    // passed the blank test.
                    if (!Regex.IsMatch(task.documentStructure.MainDocumentBody[i].InnerText, "^[a-zA-Z]"))
                    { continue; }

                    //将指定Paragraph对象转换为段落对象。
                    ParagraphInfoEx paragraph = new ParagraphInfoEx(task.TaskObjectRoot, task.documentStructure.MainDocumentBody[i], task.taskSetting.hostApp);

                    SpacingBetweenLines spacingBetweenLines = paragraph["SpacingBetweenLines", true];

                    if (!IsEqual(standardSpacingBetweenLines, spacingBetweenLines))
                    {
                        Console.WriteLine("wrong");
                        // The exception is attached to the paragraph itself, so the report points
                        // at the whole paragraph rather than at a run.
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "该段行距错误", task.documentStructure.MainDocumentBody[i], task, true));
                    }

                }
            }

        }
        /// <summary>
        /// Compares BeforeLines, Before, AfterLines, After and Line. Each of these must be present
        /// on both arguments, because .Value is read directly.
        /// </summary>
        private bool IsEqual(SpacingBetweenLines A, SpacingBetweenLines B)
        {
            if (A.BeforeLines.Value != B.BeforeLines.Value) return false;
            if (A.Before.Value != B.Before.Value) return false;

            if (A.AfterLines.Value != B.AfterLines.Value) return false;
            if (A.After.Value != B.After.Value) return false;

            if (A.Line.Value != B.Line.Value) return false;
            return true;
        }


        public void CheckBodyParagraphAlignment(zalsaRen.Core.Task task)
        {

        }

        /// <summary>
        /// Reads the reference font and size from the first run of each standard paragraph. It then
        /// walks every run of every body paragraph, picks the Chinese or English reference through
        /// IsSingleLanguage, and adds one exception for each differing value.
        /// </summary>
        private void CheckBodyChineseAndEnglishFonts(zalsaRen.Core.Task task)
        {
            //获取标准中英文字体字号
            Paragraph standardChineseFormatParagraph = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.MainDocumentBody, 0, task);
            Paragraph standardEnglishFormatParagraph = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.MainDocumentBodyInEnglish, 0, task);

            // ToArray()[0] needs each standard paragraph to contain at least one run; with none,
            // it throws IndexOutOfRangeException.
            Run standardChineseRun = standardChineseFormatParagraph.Elements<Run>().ToArray()[0];
            Run standardEnglishRun = standardEnglishFormatParagraph.Elements<Run>().ToArray()[0];

            //将指定Run对象转换为真正的run
            RunInfoEx standardChineseFormat = new RunInfoEx(task.taskSetting.standardDocument, standardChineseRun, task.taskSetting.hostApp);
            RunInfoEx standardEnglishFormat = new RunInfoEx(task.taskSetting.standardDocument, standardEnglishRun, task.taskSetting.hostApp);

            // The values below are compared with ordinal string equality, exactly as the indexer
            // returns them.
            string standardChineseFont = standardChineseFormat["runfonts"];
            string standardChineseFontSize = standardChineseFormat["fontsize"];
            string standardEnglishFont = standardEnglishFormat["runfonts"];
            string standardEnglishFontSize = standardEnglishFormat["fontsize"];
            Console.WriteLine(standardEnglishFontSize);
            Console.WriteLine(standardChineseFontSize);
            
            //对每段文档中的中英文进行循环检查
            for (int i = 0; i < task.documentStructure.MainDocumentBody.Count; i++)
            {
                //对每段文档中的每个run进行循环检查，是否有不符合的的中英文信息
                Run[] runArray = task.documentStructure.MainDocumentBody[i].Elements<Run>().ToArray();
                for (int runindex = 0; runindex < runArray.Count(); runindex++)
                {
                    // Only whitespace-only runs are skipped here. Unlike the spacing check, runs
                    // are not filtered by their first letter.
                    if (runArray[runindex].InnerText.Trim() != "")
                    {
                        RunInfoEx runformat = new RunInfoEx(task.TaskObjectRoot, runArray[runindex], task.taskSetting.hostApp);
                        //获取当前runformat的英文字体
                        string runFont = runformat["runfonts"];
                        //获取当前runformat的字体字号
                        string runFontSize = runformat["fontsize"];

                        // Classification uses the untrimmed text. For example, a run " 中文" that
                        // starts with a space gets 1 and is checked against the English reference.
                        int flag = IsSingleLanguage(runArray[runindex].InnerText);
                        // 0 means the first character encoded to more than one byte, as a Chinese
                        // character does, so the Chinese reference applies.
                        if (0 == flag)
                        {

                            if (standardChineseFontSize != runFontSize)
                            {
                                Console.WriteLine(runFontSize);
                                // The message is the wrong-size label followed by the run's actual
                                // size, and the exception is attached to the run.
                                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Font, "字体大小错误" +runFontSize, runArray[runindex], task, true));
                            }
                            if (standardChineseFont != runFont)
                            {
                                Console.WriteLine(runFont);
                                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Font, "字体错误"+runFont, runArray[runindex], task, true));
                            }
                        }
                        else
                        {
                            // Every single-byte first character lands in this branch, including
                            // digits and punctuation, not only letters.
                            if (standardEnglishFontSize != runFontSize)
                            {
                                Console.WriteLine(runFontSize);
                                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Font, "字体大小错误"+runFontSize, runArray[runindex], task, true));
                            }
                            if (standardEnglishFont != runFont)
                            {
                                Console.WriteLine(runFont);
                                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Font, "字体错误"+runFont, runArray[runindex], task, true));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Char.IsLetter also accepts non-Latin letters, so "中文" returns true. An empty string also
        /// returns true, because the loop never runs.
        /// </summary>
        private bool IsEnglish(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (!Char.IsLetter(str[i]))
                    return false;
            }
            return true;
        }
        //用这种方式判断，英文搭配其他语言，或者“、”这种情况，则默认为中文的话，将出现关于英文字体的问题，从而使报告显示失误 
        //if the first letter is bigger than 127 in the ASCII code ,then it is think it is other language
        private int IsSingleLanguage(string str)
        {
            // Encoding.Default depends on the platform and the system code page. An ASCII
            // character gives one byte, while a Chinese character gives several under a multibyte
            // code page or UTF-8 (three in UTF-8). Substring(0, 1) needs a non-empty string; the
            // caller only passes runs whose text is not blank.
            byte[] array = System.Text.Encoding.Default.GetBytes(str.Substring(0, 1));
            if (array.Length > 1)
                return 0;
            else
                return 1;
        }
    }

}
