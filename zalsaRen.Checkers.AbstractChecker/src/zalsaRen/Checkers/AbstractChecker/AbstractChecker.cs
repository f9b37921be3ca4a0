/*
 * Compares the abstract section of the document under check against a standard template document.
 * The Chinese and English abstract headings and bodies are located in the student document through
 * task.documentStructure. The reference format for each part comes from the first run of the
 * matching template paragraph. Each difference in heading text or run formatting is recorded as an
 * EssayException on the task. Run enters through CheckAbstract, which uses CommonAbstractcheck for
 * Chinese runs and repeats most of the same comparisons inline for English runs, leaving out the
 * font-name check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;
using zalsaRen.Interop;

namespace zalsaRen.Checkers.AbstractChecker
{
    public partial class AbstractChecker:IEssayChecker
    
    {

        /// <summary>
        /// Entry point for the checker; nothing is returned, and every finding is added to the
        /// task's exception collection by CheckAbstract.
        /// </summary>
        public void Run(Task task)
        {
            this.CheckAbstract(task);
        }

        /// <summary>
        /// Every call throws NotImplementedException, so this method can't be used to stop a check
        /// that is running.
        /// </summary>
        public void Cancel(Task task)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The cultureInfo argument is not read; the same fixed text is returned for any culture.
        /// </summary>
        public string GetDescription(string cultureInfo)
        {
            return "Checks Abstract ";
        }

        /// <summary>
        /// As with GetDescription, cultureInfo is ignored and the name is the same for every
        /// culture.
        /// </summary>
        public string GetName(string cultureInfo)
        {
            return "Abstract Checker";
        }

        /// <summary>
        /// Compares one candidate run with a reference format on six properties: bold, underline,
        /// italic, color, font name and font size. Each mismatch adds its own Formatting exception
        /// attached to the run, so a single run can produce up to six entries.
        /// </summary>
        public void CommonAbstractcheck(Run run,RunInfoEx standardRuninfo,Task task)
        {
            // The candidate run is resolved against task.TaskObjectRoot, while the reference
            // RunInfoEx passed in was built against the standard document.
            RunInfoEx runInfoEx = new RunInfoEx(task.TaskObjectRoot, run, HostApplications.MsOffice2010);

            // Properties are read through RunInfoEx's string indexer and compared with ==, so both
            // sides must produce exactly the same value to count as equal.
            if (!(runInfoEx["isbold"] == standardRuninfo["isbold"]))
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(ExceptionType.Formatting
                                       , "此处是否加粗出现错误"
                                       , run
                                       , task
                                       , true)
                    );
            }
            if (!(runInfoEx["isunderline"] == standardRuninfo["isunderline"]))
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(ExceptionType.Formatting
                                       , "此处下划线错误"
                                       , run
                                       , task
                                       , true)
                    );
            }

            if (!(runInfoEx["isitalic"] == standardRuninfo["isitalic"]))
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(ExceptionType.Formatting
                                       , "此处是否倾斜有错误"
                                       , run
                                       , task
                                       , true)
                    );
            }

            // A color difference is excused when the run's own color is "auto". For example,
            // reference "FF0000" with run "auto" is not reported, but reference "auto" with run
            // "FF0000" is reported.
            if (standardRuninfo["color"] != runInfoEx["color"] && runInfoEx["color"] != "auto")
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(ExceptionType.Formatting
                                       , "此处字体的颜色不正确"
                                       , run
                                       , task
                                       , true)
                    );
            }
            // A font-name difference is excused when the run uses Calibri or Times New Roman,
            // whatever the reference font is. Any other differing name is reported.
            if (standardRuninfo["runfonts"] != runInfoEx["runfonts"] && runInfoEx["runfonts"] != "Calibri" && runInfoEx["runfonts"] != "Times New Roman")
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(ExceptionType.Formatting
                                       , "此处字体的格式不正确"
                                       , run
                                       , task
                                       , true)
                    );
            }

            // Font size has no tolerance: any difference between the two indexer values is
            // reported.
            if (!(standardRuninfo["fontsize"] == runInfoEx["fontsize"]))
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(ExceptionType.Formatting
                                       , "此处字体的大小不正确"
                                       , run
                                       , task
                                       , true)
                    );
            }

        }

        /// <summary>
        /// Checks the heading text first, then the formatting of the heading runs, then the Chinese
        /// body runs, then the English body runs, always in that order. Every result goes to the
        /// task's exception collection.
        /// </summary>
        public void CheckAbstract(Task task)
        {

            // One template paragraph is fetched for each of the four abstract parts, using the
            // same second argument 0 for all of them.
            Paragraph standardChineseAbstract =
                StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.abstractCN, 0, task);
            Paragraph standardChineseDetail = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.abstractCN_Content, 0, task);
            Paragraph standardEnglishAbstract =
                StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.abstractEN, 0, task);            
            Paragraph standardEnglishDetail = StandardFormats.GetStandardFormatByDocumentPart(DocumentParts.abstractEN_Content, 0, task);

            // These are the paragraphs found in the document under check. The body parts are
            // lists, so each may hold several paragraphs.
            Paragraph chineseAbstract = task.documentStructure.ChineseAbstract;
            List<Paragraph> chineseAbstractContents = task.documentStructure.ChineseAbstractContents;
            Paragraph englishAbstract =  task.documentStructure.EnglishAbstract;
            List<Paragraph> englishAbstractContent =  task.documentStructure.EnglishAbstractContents;
            // First() needs every template paragraph to contain at least one Run. These four
            // lookups happen before the null check below, so they run even when the Chinese
            // heading is missing.
            RunInfoEx chineseAbstractRunFont = new RunInfoEx(task.taskSetting.standardDocument,standardChineseAbstract.Elements<Run>().First(),HostApplications.MsOffice2010);
            RunInfoEx chineseDetailRunFont = new RunInfoEx(task.taskSetting.standardDocument,standardChineseDetail.Elements<Run>().First(),HostApplications.MsOffice2010);
            RunInfoEx englishAbstractRunFont = new RunInfoEx(task.taskSetting.standardDocument, standardEnglishAbstract.Elements<Run>().First(), HostApplications.MsOffice2010);
            RunInfoEx englishDetailRunFont = new RunInfoEx(task.taskSetting.standardDocument, standardEnglishDetail.Elements<Run>().First(), HostApplications.MsOffice2010);

            // Without a Chinese heading the method returns here, so the English heading and both
            // bodies are also left unchecked.
            if (chineseAbstract == null)
            {
                return;
            }

            // InnerText includes spaces, so spaces placed between the heading characters in the
            // template must be matched exactly.
            if (chineseAbstract.InnerText != standardChineseAbstract.InnerText)
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(ExceptionType.Element
                                       , "摘  要两字的内容不正确"
                                       , chineseAbstract
                                       , task
                                       , true)
                    );
            }

            // A missing English heading skips only the checks of the English heading itself.
            if (englishAbstract != null && englishAbstract.InnerText != standardEnglishAbstract.InnerText)
            {
                task.AddEssayExceptionToEssayExceptionCollection(
                    new EssayException(ExceptionType.Element
                                       , "此处Abstract的格式不正确"
                                       , englishAbstract
                                       , task
                                       , true)
                    );
            }

            // Runs whose text is empty or made only of ordinary spaces are skipped. Replace
            // removes only the ' ' character, so a run holding tabs or full-width spaces is still
            // checked.
            foreach (Run run in chineseAbstract.Elements<Run>())
            {
                if (run.InnerText.Replace(" ","") != "")
                {
                    CommonAbstractcheck(run, chineseAbstractRunFont, task);
                }
            }
            // When the English heading is missing, an empty sequence is used so the loop does
            // nothing. Each run is checked on five properties, the same as CommonAbstractcheck but
            // without the font-name comparison.
            foreach (Run run in englishAbstract == null ? Enumerable.Empty<Run>() : englishAbstract.Elements<Run>())
            {
                if (run.InnerText.Replace(" ","") != "")
                {
                    // The candidate run is read from the checked document, while
                    // englishAbstractRunFont comes from the standard document.
                    RunInfoEx runInfoEx = new RunInfoEx(task.TaskObjectRoot, run, HostApplications.MsOffice2010);
                    if (!(runInfoEx["isbold"] == englishAbstractRunFont["isbold"]))
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(
                            new EssayException(ExceptionType.Formatting
                                               , "此处是否加粗出现错误"
                                               , run
                                               , task
                                               , true)
                            );
                    }
                    if (!(runInfoEx["isunderline"] == englishAbstractRunFont["isunderline"]))
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(
                            new EssayException(ExceptionType.Formatting
                                               , "此处下划线错误"
                                               , run
                                               , task
                                               , true)
                            );
                    }

                    if (!(runInfoEx["isitalic"] == englishAbstractRunFont["isitalic"]))
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(
                            new EssayException(ExceptionType.Formatting
                                               , "此处是否倾斜有错误"
                                               , run
                                               , task
                                               , true)
                            );
                    }

                    // Same rule as the Chinese check: a difference is ignored when the run's color
                    // is "auto".
                    if (englishAbstractRunFont["color"] != runInfoEx["color"] && runInfoEx["color"] != "auto")
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(
                            new EssayException(ExceptionType.Formatting
                                               , "此处字体的颜色不正确"
                                               , run
                                               , task
                                               , true)
                            );
                    }

                    // As in CommonAbstractcheck, font size must match exactly.
                    if (!(englishAbstractRunFont["fontsize"] == runInfoEx["fontsize"]))
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(
                            new EssayException(ExceptionType.Formatting
                                               , "此处字体的大小不正确"
                                               , run
                                               , task
                                               , true)
                            );
                    }
                }
            }
            // Every non-blank run in every Chinese body paragraph is compared with the first run
            // of the template body paragraph. An empty list produces no checks.
            foreach (Paragraph par in chineseAbstractContents)
            {
                foreach (Run run in par.Elements<Run>())
                {
                    if (run.InnerText.Replace(" ", "") != "")
                    {
                        CommonAbstractcheck(run, chineseDetailRunFont, task);
                    }
                }
            }
            // English body runs get the same five inline checks as the English heading, but
            // against the template's English body format. Font name is not compared here either.
            foreach(Paragraph par in englishAbstractContent)
            {
                foreach (Run run in par.Elements<Run>())
                {
                    if (run.InnerText.Replace(" ","") != "")
                    {
                        // Each run gets a fresh RunInfoEx against task.TaskObjectRoot, so no
                        // format state carries over from one run to the next.
                        RunInfoEx runInfoEx = new RunInfoEx(task.TaskObjectRoot, run, HostApplications.MsOffice2010);
                        if (!(runInfoEx["isbold"] == englishDetailRunFont["isbold"]))
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(
                                new EssayException(ExceptionType.Formatting
                                                   , "此处是否加粗出现错误"
                                                   , run
                                                   , task
                                                   , true)
                                );
                        }
                        if (!(runInfoEx["isunderline"] == englishDetailRunFont["isunderline"]))
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(
                                new EssayException(ExceptionType.Formatting
                                                   , "此处下划线错误"
                                                   , run
                                                   , task
                                                   , true)
                                );
                        }

                        if (!(runInfoEx["isitalic"] == englishDetailRunFont["isitalic"]))
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(
                                new EssayException(ExceptionType.Formatting
                                                   , "此处是否倾斜有错误"
                                                   , run
                                                   , task
                                                   , true)
                                );
                        }

                        // Following the same rule as the other color checks, a run color of "auto"
                        // is never reported, whatever the reference color is.
                        if (englishDetailRunFont["color"] != runInfoEx["color"] && runInfoEx["color"] != "auto")
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(
                                new EssayException(ExceptionType.Formatting
                                                   , "此处字体的颜色不正确"
                                                   , run
                                                   , task
                                                   , true)
                                );
                        }

                        if (!(englishDetailRunFont["fontsize"] == runInfoEx["fontsize"]))
                        {
                            task.AddEssayExceptionToEssayExceptionCollection(
                                new EssayException(ExceptionType.Formatting
                                                   , "此处字体的大小不正确"
                                                   , run
                                                   , task
                                                   , true)
                                );
                        }
                    }
                }
            }
                
        }
    }
}
