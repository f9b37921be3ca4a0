/*
 * Checks the formatting of a document's table of contents against the standard document's formats
 * for the Menu and MenuContent parts, and records each mismatch on the task as an EssayException.
 * CheckDirectoy first compares the title paragraph's text and runs with the first run of the
 * standard title. It then walks every entry paragraph and picks which runs to inspect based on
 * whether the paragraph has hyperlinks. Each inspected run goes through CommonRunBug for bold,
 * italic and colour, plus a font check. The standard run infos are built once per call and shared
 * by all of these comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using zalsaRen.Core;
using DocumentFormat.OpenXml.Wordprocessing;
using zalsaRen.Interop;

namespace zalsaRen.Checkers.DirectoryChecker
{
    /// <summary>
    /// Checks the table of contents title and entries against the Menu and MenuContent formats
    /// of the standard document. Every mismatch is added to the task as an error.
    /// </summary>
    public class DirectoryChecker : IEssayChecker
    {

        /// <summary>
        /// Produces no return value. Its results exist only as exceptions added to the task's
        /// collection.
        /// </summary>
        public void Run(zalsaRen.Core.Task task)
        {
            CheckDirectoy(task);
        }

        /// <summary>
        /// Does nothing, so cancellation cannot interrupt a check that is already running.
        /// </summary>
        public void Cancel(zalsaRen.Core.Task task)
        {
        }

        public string GetDescription(string cultureInfo)
        {
            return "Checks directory";
        }

        public string GetName(string cultureInfo)
        {
            return "Directory Checker";
        }
        /// <summary>
        /// Reports bold, italic and colour mismatches between a document run and a standard run. It
        /// can add up to three exceptions for one run. Font and size checks stay with each caller,
        /// because each caller tolerates different fonts.
        /// </summary>
        public void CommonRunBug(Run run, RunInfoEx standardRuninfo, zalsaRen.Core.Task task)
        {
            // Run properties are read from the task's own document, while the standard info was
            // built from the standard document.
            RunInfoEx runInfo = new RunInfoEx(task.TaskObjectRoot, run, HostApplications.MsOffice2010);
            if (runInfo["isbold"] != standardRuninfo["isbold"])
            {
                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "此处是否加粗出现错误",
                        run, task, true));
            }
            if (runInfo["isitalic"] != standardRuninfo["isitalic"])
            {
                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "此处是否倾斜有错误",
                        run, task, true));
            }
            // Colour mismatches are ignored when the run uses Word's automatic colour or pure blue
            // (0000FF, as hyperlink text usually is).
            if (standardRuninfo["color"] != runInfo["color"]
                && runInfo["color"] != "auto"
                && runInfo["color"] != "0000FF")
            {
                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "此处字体的颜色不正确",
                        run, task, true));
            }
        }
        /// <summary>
        /// Returns silently when the document has no table-of-contents title, so no entries are
        /// checked either.
        /// </summary>
        public void CheckDirectoy(zalsaRen.Core.Task task)
        {
            Paragraph menuTitle = task.documentStructure.Menu;
            if (menuTitle == null)
                return;
            List<Paragraph> menuList = task.documentStructure.MenuList;
            Paragraph standardDirectoryTitle = zalsaRen.Core.DocumentStructure.StandardFormats.GetStandardFormatByDocumentPart(zalsaRen.Core.DocumentStructure.DocumentParts.Menu, 0, task);
            Paragraph standardDirectory = zalsaRen.Core.DocumentStructure.StandardFormats.GetStandardFormatByDocumentPart(zalsaRen.Core.DocumentStructure.DocumentParts.MenuContent, 0, task);
            // Only the first run of each standard paragraph sets the expected format. The code
            // relies on that paragraph having at least one run, since First() throws
            // InvalidOperationException otherwise.
            RunInfoEx standardDirectoryTitleRuninfo = new RunInfoEx(task.taskSetting.standardDocument, standardDirectoryTitle.Elements<Run>().First(), HostApplications.MsOffice2010);
            RunInfoEx standardDirectoryRuninfo = new RunInfoEx(task.taskSetting.standardDocument, standardDirectory.Elements<Run>().First(), HostApplications.MsOffice2010);
            // Compares the whole title text exactly. The message on mismatch blames missing or
            // extra spaces inside the title.
            if (menuTitle.InnerText != standardDirectoryTitle.InnerText)
            {
                task.AddEssayExceptionToEssayExceptionCollection(new EssayException(
                        ExceptionType.Element, "目录中间缺少空格或多空格", menuTitle, task, true)
                        );
            }
            foreach (Run run in menuTitle.Elements<Run>())
            {
                // Skips runs that are empty or contain only spaces. This also keeps the
                // InnerText[0] read below from running on an empty string.
                if (run.InnerText.Replace(" ", "") != "")
                {
                    // Characters 65 to 122 are 'A' through 'z', which also covers a few ASCII
                    // symbols. A run starting with one, such as "Contents" with 'C' = 67, gets no
                    // format check. A run starting with a digit or a CJK character does get
                    // checked.
                    if (run.InnerText[0] >= 65 && run.InnerText[0] <= 122)
                        continue;

                    CommonRunBug(run, standardDirectoryTitleRuninfo, task);
  
                    RunInfoEx runInfo = new RunInfoEx(task.TaskObjectRoot, run, HostApplications.MsOffice2010);
                    // Unlike the entry checks, the title allows no font alternatives and also
                    // compares font size.
                    if (standardDirectoryTitleRuninfo["runfonts"] != runInfo["runfonts"])
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "此处字体的格式不正确",
                                run, task, true));
                    }
                    if (standardDirectoryTitleRuninfo["fontsize"] != runInfo["fontsize"])
                    {
                        task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "此处字体的大小不正确",
                                run, task, true));
                    }

                }
            }
            foreach (Paragraph paragraph in menuList)
            {
                // Hyperlink-based entries keep their text runs inside Hyperlink elements rather
                // than as direct children of the paragraph. That is why the code picks which runs
                // to read from this list.
                List<DocumentFormat.OpenXml.Wordprocessing.Hyperlink> HyperlinkList = paragraph.Elements<DocumentFormat.OpenXml.Wordprocessing.Hyperlink>().ToList();
                if (HyperlinkList.Count != 0)
                {
                    // When direct runs exist, only those are checked and runs inside the
                    // hyperlinks are ignored. Hyperlink runs are examined only when the paragraph
                    // has no direct runs.
                    if (paragraph.Elements<Run>().ToList().Count != 0)
                    {
                        foreach (Run run in paragraph.Elements<Run>())
                        {
                            // Skips whitespace runs and runs holding field instructions such as
                            // PAGEREF, HYPERLINK or TOC. Those instructions are field code, not
                            // visible entry text.
                            if (run.InnerText.Trim() != "" && run.InnerText.StartsWith(" PAGEREF") == false && run.InnerText.StartsWith(" HYPERLINK") == false)
                                if (run.InnerText.Replace(" ", "").StartsWith("TOC") == false)
                                {
                                    if (run.InnerText[0] >= 65 && run.InnerText[0] <= 122)
                                        continue;

                                    CommonRunBug(run, standardDirectoryRuninfo, task);
                                    RunInfoEx runInfo = new RunInfoEx(task.TaskObjectRoot, run, HostApplications.MsOffice2010);
                                    // Times New Roman is accepted in addition to the standard
                                    // font, so Latin text and digits in an entry are not reported.
                                    if (runInfo["runfonts"] != standardDirectoryRuninfo["runfonts"]
                                        && runInfo["runfonts"] != "Times New Roman")
                                    {
                                        task.AddEssayExceptionToEssayExceptionCollection(new zalsaRen.Core.EssayException(ExceptionType.Formatting, "此处 的字体不正确",
                                                run, task, true));
                                    }
                                }

                        }
                    }
                    else
                    {
                        for (int i = 0; i < HyperlinkList.Count(); i++)
                        {
                            foreach (Run run in HyperlinkList[i].Elements<Run>())
                            {
                                if (run.InnerText.Trim() != "" && run.InnerText.StartsWith(" PAGEREF") == false && run.InnerText.StartsWith(" HYPERLINK") == false)
                                    if (run.InnerText.Replace(" ", "").StartsWith("TOC") == false)
                                    {
                                        if (run.InnerText[0] >= 65 && run.InnerText[0] <= 122)
                                            continue;

                                        CommonRunBug(run, standardDirectoryRuninfo, task);
                                        RunInfoEx runInfo = new RunInfoEx(task.TaskObjectRoot, run, HostApplications.MsOffice2010);
                                        // Inside hyperlinks, SimHei (黑体) is also accepted
                                        // alongside the standard font and Times New Roman.
                                        if (runInfo["runfonts"] != standardDirectoryRuninfo["runfonts"]
                                            && runInfo["runfonts"] != "Times New Roman"
                                            && runInfo["runfonts"] != "黑体")
                                        {
                                            // The font error is reported only when the run starts
                                            // with a non-ASCII character (code 128 or above). For
                                            // example, a run starting with '3' (51) still passes
                                            // through CommonRunBug but never gets a font error
                                            // here.
                                            if (run.InnerText[0] >= 128)
                                            {
                                                task.AddEssayExceptionToEssayExceptionCollection(new zalsaRen.Core.EssayException(ExceptionType.Formatting, "此处 的字体不正确",
                                                        run, task, true));
                                            }
                                        }
                                    }

                            }
                        }
                    }
                }
                else
                {
                    // Entries without hyperlinks get the same run filtering and font rule as the
                    // direct-run case above.
                    foreach (Run run in paragraph.Elements<Run>())
                    {
                        if (run.InnerText.Trim() != "" && run.InnerText.StartsWith(" PAGEREF") == false && run.InnerText.StartsWith(" HYPERLINK") == false)
                            if (run.InnerText.Replace(" ", "").StartsWith("TOC") == false)
                            {
                                if (run.InnerText[0] >= 65 && run.InnerText[0] <= 122)
                                    continue;
                                CommonRunBug(run, standardDirectoryRuninfo, task);
                                RunInfoEx runInfo = new RunInfoEx(task.TaskObjectRoot, run, HostApplications.MsOffice2010);
                                if (runInfo["runfonts"] != standardDirectoryRuninfo["runfonts"]
                                    && runInfo["runfonts"] != "Times New Roman")
                                {
                                    task.AddEssayExceptionToEssayExceptionCollection(new zalsaRen.Core.EssayException(ExceptionType.Formatting, "此处 的字体不正确",
                                            run, task, true));
                                }

                            }

                    }
                }
            }

        }
    }
}
