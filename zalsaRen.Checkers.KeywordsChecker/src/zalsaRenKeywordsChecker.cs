/*
 * Checks an essay's keyword section against a standard document, first the Chinese keyword
 * paragraphs and then the English ones. For each language, the label run in the standard's keyword
 * paragraph supplies the reference font and size, plus boldness for English. The first run of the
 * standard's keyword-content paragraph supplies the reference for the keywords themselves. In the
 * essay's first keyword paragraph, the runs up to the one that ends the label are compared with
 * the label format, and later runs with the content format. Every run of any further keyword
 * paragraph is compared with the content format, and each mismatch adds a Formatting
 * EssayException to the task.
 */
using System;
using System.Linq;
using zalsaRen.Core;
using zalsaRen.Interop;
using DocumentFormat.OpenXml.Wordprocessing;
using zalsaRen.Core.DocumentStructure;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.ExtendedProperties;

namespace zalsaRen.Checkers.KeywordsChecker
{
    /// <summary>
    /// Does all of its work synchronously inside Run and keeps no fields, so an instance carries no
    /// state from one task to the next.
    /// </summary>
    public class zalsaRenKeywordsChecker:IEssayChecker
    {
        /// <summary>
        /// Results reach the caller only through the task's exception collection; nothing is
        /// returned.
        /// </summary>
        public void Run(Task task)
        {
            CheckKeywords(task);
        }

        /// <summary>
        /// Has no effect, so a Run that has already started always completes.
        /// </summary>
        public void Cancel(Task task)
        {
            //do nothing
        }

        /// <summary>
        /// Returns the same English text whatever culture is passed.
        /// </summary>
        public string GetDescription(string cultureInfo)
        {
            return "Check the keywords of document";
        }

        /// <summary>
        /// Like GetDescription, this ignores cultureInfo.
        /// </summary>
        public string GetName(string cultureInfo)
        {
            return "keywords Checkers";
        }
        /// <summary>
        /// Chinese keywords are checked before English ones, so their exceptions enter the task's
        /// collection first.
        /// </summary>
        public void CheckKeywords(Task task)
        {
            CheckChineseKeywords(task);
            CheckEnglishKeywords(task);
        }
        /// <summary>
        /// When the document structure finds no Chinese keyword paragraphs, only the standard is
        /// read and nothing is reported.
        /// </summary>
        private void CheckChineseKeywords(Task task)
        {
            // Index 0 selects the first standard paragraph for this document part; its runs are
            // then searched for the one holding the label.
            var standardKeywordCN = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.KeywordInChinese, 0, task);
            var standardKeywordCNRuns = standardKeywordCN.Elements<Run>().ToArray();
            int labelRunIndex=0;
            // Index 0 is read before any bounds check, so the standard paragraph needs at least
            // one run. For example, standard runs ["", "关键词：", "…"] give labelRunIndex 1.
            while (!standardKeywordCNRuns[labelRunIndex].InnerText.StartsWith("关键词"))
            {
                labelRunIndex++;
                if (labelRunIndex >= standardKeywordCNRuns.Count())
                {
                    // No run of the template starts with the label: its first run is the reference.
                    labelRunIndex = 0;
                    break;
                }
            }
            var RunCN = standardKeywordCNRuns[labelRunIndex];
            // The reference is resolved against the standard document, while the essay runs below
            // are resolved against task.TaskObjectRoot, so each side is read in its own document.
            var standardRunInfoCN = new RunInfoEx(task.taskSetting.standardDocument, RunCN, task.taskSetting.hostApp);
            // Fonts and sizes are compared as strings, so values must be textually identical to
            // count as a match.
            string standardKeywordFonts = standardRunInfoCN["runfonts"];
            string standardKeywordFontSize = standardRunInfoCN["FontSize"];
            var keywordsCN = task.documentStructure.KeywordsInChinese;
            if (keywordsCN.Count()>0)
            {
                // Any nonzero effective left indent of the first paragraph, measured in
                // millimetres against the configured paper width, is reported on the whole
                // paragraph.
                if (0!=keywordsCN[0].QParagraphEffectiveLeftIndentationInMilimeter(task.TaskObjectRoot, task.taskSetting.paperWidth, true, task.taskSetting.hostApp, false))
                {
                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", keywordsCN[0], task, true));
                }
                var KeywordsCNFirst = keywordsCN[0];
                // The paragraph text is not trimmed here, unlike in the run search below, so
                // leading whitespace also fails this test.
                if (!KeywordsCNFirst.InnerText.StartsWith("关键词"))
                {
                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", keywordsCN[0], task, true));
                }
                var KeywordsCNFirstRuns = KeywordsCNFirst.Elements<Run>().ToArray();
                int m = 0;
                while (m < KeywordsCNFirstRuns.Count())
                {
                    string text = KeywordsCNFirstRuns[m].InnerText.TrimStart();
                    // Word may split the label across runs, so any run starting with "关键词", "键词"
                    // or "词" counts as the end of the label. For example, with runs ["关", "键词：",
                    // "人工智能；"], m becomes 1. Runs 0 and 1 are then checked against the label
                    // format, and content checking starts at run 2.
                    if (text.StartsWith("关键词") || text.StartsWith("键词") || text.StartsWith("词"))
                    {
                        break;
                    }
                    m++;
                }
                // If no run ends the label, m equals the run count, and the whole paragraph is
                // reported once instead of run by run.
                if (m < KeywordsCNFirstRuns.Count())
                {
                    // The runs up to m, which holds the rest of the label, are compared with the
                    // label format.
                    for (int n = 0; n <= m; n++)
                    {
                        var KeywordsCNFirstRunInfo = new RunInfoEx(task.TaskObjectRoot, KeywordsCNFirstRuns[n], task.taskSetting.hostApp);
                        string fonts = KeywordsCNFirstRunInfo["runfonts"];
                        string fontSize = KeywordsCNFirstRunInfo["FontSize"];                      
                        if (fonts != standardKeywordFonts)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsCNFirstRuns[n], task, true));                           
                        }
                        if (fontSize != standardKeywordFontSize)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsCNFirstRuns[n], task, true));
                        }
                    }                   
                }
                else
                {
                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsCNFirst, task, true));
                }
                // The content reference comes from the first run of the standard keyword-content
                // paragraph, which must therefore have at least one run.
                var standardKeywordCNContent = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.KeywordInChineseContent,0,task);
                var standardKeywordCNContentRuns = standardKeywordCNContent.Elements<Run>().ToArray();
                var KeywordsCNContentRunInfo = new RunInfoEx(task.taskSetting.standardDocument, standardKeywordCNContentRuns[0], task.taskSetting.hostApp);
                string KeywordsCNContentfonts = KeywordsCNContentRunInfo["runfonts"];
                string KeywordsCNContentfontSize = KeywordsCNContentRunInfo["FontSize"];
                // Content checking starts just after the label run. When no label run was found, m
                // becomes the run count plus one, and the loop below checks no run of the first
                // paragraph.
                m = m + 1;
                for (int n = m; n < KeywordsCNFirstRuns.Count();n++)
                {
                    var KeywordsCNFirstRunInfo = new RunInfoEx(task.TaskObjectRoot, KeywordsCNFirstRuns[n], task.taskSetting.hostApp);
                    string fonts = KeywordsCNFirstRunInfo["runfonts"];
                    string fontSize = KeywordsCNFirstRunInfo["FontSize"];
                    if (KeywordsCNContentfonts != fonts)
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsCNFirstRuns[n], task, true));
                    }
                    if (KeywordsCNContentfontSize != fontSize)
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsCNFirstRuns[n], task, true));
                    }
                }
                // These console writes, and the ones inside the loop below, only print the
                // references and each later paragraph's text and run formats; they do not change
                // which exceptions are added.
                System.Console.WriteLine(KeywordsCNContentfonts);
                System.Console.WriteLine(KeywordsCNContentfontSize);
                // Paragraphs after the first get no label search: every run in them, including
                // punctuation, is held to the content format.
                for (int p=1;p< keywordsCN.Count();p++)
                {
                    System.Console.WriteLine(keywordsCN[p].InnerText);
                    var paragraphRuns = keywordsCN[p].Elements<Run>().ToArray();
                    for (int n = 0; n < paragraphRuns.Count();n++)
                    {
                        var KeywordsCNContentRunInfoEx = new RunInfoEx(task.TaskObjectRoot, paragraphRuns[n], task.taskSetting.hostApp);
                        string fonts = KeywordsCNContentRunInfoEx["runfonts"];
                        string fontSize = KeywordsCNContentRunInfoEx["FontSize"];
                        System.Console.WriteLine(fonts);
                        System.Console.WriteLine(fontSize);
                        if (KeywordsCNContentfonts != fonts)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", paragraphRuns[n], task, true));
                        }
                        if (KeywordsCNContentfontSize != fontSize)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", paragraphRuns[n], task, true));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same steps as CheckChineseKeywords, using the label "Keywords". It adds a
        /// boldness comparison for the label runs only, while content runs are still compared on
        /// font and size alone.
        /// </summary>
        private void CheckEnglishKeywords(Task task)
        {
            var standardKeywordEN = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.KeywordInEnglish,0,task);
            var standardKeywordENRuns = standardKeywordEN.Elements<Run>().ToArray();
            int labelRunIndex = 0;
            // As in the Chinese check, the first standard run starting with the full label is
            // chosen; if none does, run 0 is used.
            while (!standardKeywordENRuns[labelRunIndex].InnerText.StartsWith("Keywords"))
            {
                labelRunIndex++;
                if (labelRunIndex >= standardKeywordENRuns.Count())
                {
                    labelRunIndex = 0;
                    break;
                }
            }
            var RunEN = standardKeywordENRuns[labelRunIndex];
            var standardRunInfoEN = new RunInfoEx(task.taskSetting.standardDocument, RunEN, task.taskSetting.hostApp);
            string standardKeywordFonts = standardRunInfoEN["runfonts"];
            string standardKeywordFontSize = standardRunInfoEN["FontSize"];
            // The standard label run's boldness becomes a third reference, which is used only for
            // the essay's label runs below.
            bool standardFontBold = standardRunInfoEN["isbold"];
            var keywordsEN = task.documentStructure.KeywordsInEnglish;
            if (keywordsEN.Count() > 0)
            {
                // A nonzero effective left indent on the first English keyword paragraph is
                // reported on the whole paragraph, just as in the Chinese check.
                if(0!=keywordsEN[0].QParagraphEffectiveLeftIndentationInMilimeter(task.TaskObjectRoot,task.taskSetting.paperWidth,true,task.taskSetting.hostApp,false))
                {
                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", keywordsEN[0], task, true));
                }
                var KeywordsENFirst = keywordsEN[0];
                // The check is on the untrimmed paragraph text, so "  Keywords: …" is reported
                // here even though the run search below still finds its label.
                if (!KeywordsENFirst.InnerText.StartsWith("Keywords"))
                {
                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", keywordsEN[0], task, true));
                }
                var KeywordsENFirstRuns = KeywordsENFirst.Elements<Run>().ToArray();
                int m = 0;
                while (m < KeywordsENFirstRuns.Count())
                {
                    string text = KeywordsENFirstRuns[m].InnerText.TrimStart();
                    // Each accepted prefix is a trailing piece of "Keywords", so a label split
                    // across runs is found by its last piece. For example, runs ["Key", "words: ",
                    // "AI; "] stop the search at m = 1. Because the text is trimmed at the start
                    // first, a run " words:" also matches.
                    if (text.StartsWith("Keywords") || text.StartsWith("eywords") || text.StartsWith("ywords") || text.StartsWith("words")
                        || text.StartsWith("ords") || text.StartsWith("rds") || text.StartsWith("rds") || text.StartsWith("ds") || text.StartsWith("s"))
                    {
                        break;
                    }
                    m++;
                }
                if (m < KeywordsENFirstRuns.Count())
                {
                    // Runs up to m must match the standard label run's font, size and boldness.
                    // Each differing property adds its own exception, so a single run can be
                    // reported up to three times.
                    for (int n = 0; n <= m; n++)
                    {
                        var KeywordsENFirstRunInfo = new RunInfoEx(task.TaskObjectRoot, KeywordsENFirstRuns[n], task.taskSetting.hostApp);
                        string fonts = KeywordsENFirstRunInfo["runfonts"];
                        string fontSize = KeywordsENFirstRunInfo["FontSize"];
                        bool fontBold = KeywordsENFirstRunInfo["isbold"];
                        if (fonts != standardKeywordFonts)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsENFirstRuns[n], task, true));
                        }
                        if (fontSize != standardKeywordFontSize)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsENFirstRuns[n], task, true));
                        }
                        if (fontBold != standardFontBold)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsENFirstRuns[n], task, true));
                        }
                    }
                }
                else
                {
                    // No run ended the label, so a single exception covers the whole first
                    // paragraph.
                    task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsENFirst, task, true));
                }
                // The first run of the standard English content paragraph sets the font and size
                // that every English keyword run must match.
                var standardKeywordENContent = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.KeywordInEnglishContent, 0, task);
                var standardKeywordENContentRuns = standardKeywordENContent.Elements<Run>().ToArray();
                var KeywordsENContentRunInfo = new RunInfoEx(task.taskSetting.standardDocument, standardKeywordENContentRuns[0], task.taskSetting.hostApp);
                string KeywordsENContentfonts = KeywordsENContentRunInfo["runfonts"];
                string KeywordsENContentfontSize = KeywordsENContentRunInfo["FontSize"];
                // Content checking resumes after the label run. If no label was found, this start
                // lies past the end, and the first paragraph gets no content check.
                m = m + 1;
                for (int n = m; n < KeywordsENFirstRuns.Count(); n++)
                {
                    var KeywordsENFirstRunInfo = new RunInfoEx(task.TaskObjectRoot, KeywordsENFirstRuns[n], task.taskSetting.hostApp);
                    string fonts = KeywordsENFirstRunInfo["runfonts"];
                    string fontSize = KeywordsENFirstRunInfo["FontSize"];
                    if (KeywordsENContentfonts != fonts)
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsENFirstRuns[n], task, true));
                    }
                    if (KeywordsENContentfontSize != fontSize)
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", KeywordsENFirstRuns[n], task, true));
                    }
                }
                // Each later English keyword paragraph is checked run by run against the content
                // reference only; boldness is not compared here.
                for (int p=1;p<keywordsEN.Count();p++)
                {
                    var paragraphRuns = keywordsEN[p].Elements<Run>().ToArray();
                    for (int n = 0; n < paragraphRuns.Count(); n++)
                    {
                        var KeywordsENContentRunInfoEx = new RunInfoEx(task.TaskObjectRoot, paragraphRuns[n], task.taskSetting.hostApp);
                        string fonts = KeywordsENContentRunInfoEx["runfonts"];
                        string fontSize = KeywordsENContentRunInfoEx["FontSize"];
                        if (KeywordsENContentfonts != fonts)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", paragraphRuns[n], task, true));
                        }
                        if (KeywordsENContentfontSize != fontSize)
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "关键词格式错误", paragraphRuns[n], task, true));
                        }
                    }
                }
            }
        }
    }
}
