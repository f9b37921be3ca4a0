/*
 * Tests for the core task and document-structure code. Initialize locates every part of a
 * generated thesis, automatic heading numbers are resolved, and the sequence of key parts follows
 * the document order. Merge folds findings that point at the same run into one entry. Other tests
 * cover numbering overrides, disposing a task that failed to open, routing checker crashes to the
 * unknown-author bug file, and wrapping console output in fixed-width boxed lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using zalsaRen.ApplicationExceptionReportingRecordingRedistributing;
using zalsaRen.Core;
using zalsaRen.Core.DocumentStructure;

namespace zalsaRen.Tests
{
    public class CoreTests
    {
        [Fact]
        public void InitializeFindsEachPartOfTheThesis()
        {
            // Initialize returns the task itself, so the using disposes the task and the document
            // it opened.
            using var task = new Thesis().Initialize();
            var ds = task.documentStructure;

            Assert.Equal(TaskState.Ready, task.CurrentState);
            // GetItemMapped turns a cover label into the key of CoverSingleMajorInfoList. The
            // label 姓名： still finds the paragraph written as 姓    名：, so the lookup does not
            // depend on the padding spaces.
            Assert.Equal("中文题目：论文题目", ds.CoverSingleMajorInfoList[DocumentStructureHelper.GetItemMapped(true, "中文题目：")].InnerText);
            Assert.Equal("姓    名：张三", ds.CoverSingleMajorInfoList[DocumentStructureHelper.GetItemMapped(true, "姓名：")].InnerText);
            Assert.False(ds.IsMultiMajor);
            Assert.Equal("摘  要", ds.ChineseAbstract.InnerText);
            Assert.Equal(new[] { "本文研究论文格式的自动检查。" }, ds.ChineseAbstractContents.Select(p => p.InnerText));
            Assert.Equal("关键词：格式检查；论文", Assert.Single(ds.KeywordsInChinese).InnerText);
            Assert.Equal("Abstract", ds.EnglishAbstract.InnerText);
            Assert.Single(ds.EnglishAbstractContents);
            Assert.StartsWith("Keywords:", Assert.Single(ds.KeywordsInEnglish).InnerText);
            Assert.Equal("目  录", ds.Menu.InnerText);
            Assert.Equal(3, ds.MenuList.Count);
            // LviParagraph[0] holds the heading paragraphs in document order, and
            // TitleLevelMetaList holds their levels at the same positions: 绪论 is level 1, 国内研究 is
            // level 3.
            Assert.Equal(new[] { "绪论", "研究背景", "研究意义", "国内研究", "相关技术", "2.1 文档格式" }, ds.LviParagraph[0].Select(p => p.InnerText));
            Assert.Equal(new[] { 1, 2, 2, 3, 1, 2 }, ds.TitleLevelMetaList);
            // Asking for level 1 keeps only the two top-level headings.
            Assert.Equal(new[] { "绪论", "相关技术" }, ds.GetDocumentKeyElementList(DocumentParts.LviParagraph, 1).Select(p => p.InnerText));
            Assert.Equal(3, ds.MainDocumentBody.Count);
            Assert.Equal("参考文献", ds.Reference.InnerText);
            Assert.Single(ds.GetDocumentKeyElementList(DocumentParts.ReferneceContent, 0));
            Assert.Equal("致  谢", ds.Acknowledgement.InnerText);
            Assert.Equal(new[] { "感谢导师的指导。" }, ds.GetDocumentKeyElementList(DocumentParts.AcknowledgementContent, 0).Select(p => p.InnerText));
            // A part the thesis lacks gives a null index, and its count comes back through the out
            // parameter.
            Assert.Null(ds.GetDocumentKeyElementIndexByName(DocumentParts.Appendix, out int count));
            // The index returned for the menu points into AllParagraph at the very same paragraph
            // object as ds.Menu.
            Assert.Same(ds.AllParagraph[ds.GetDocumentKeyElementIndexByName(DocumentParts.Menu, out count).Value], ds.Menu);
        }

        [Fact]
        public void GetParagraphNumberingGivesAutomaticLabelsInOrderAndNoneForHandNumbering()
        {
            using var task = new Thesis().Initialize();
            // Each heading is paired with the label GetParagraphNumbering computes and with
            // whether that label came from automatic numbering.
            var labels = task.documentStructure.LviParagraph[0].Select(p => (task.documentStructure.GetParagraphNumbering(p, out bool auto), auto)).ToList();

            // Automatic labels count per level (1, 1.1, 1.2, 1.2.1, then 2 after the second
            // level-1 heading). The heading 2.1 文档格式 carries its number as typed text, so it gets
            // an empty label and false.
            Assert.Equal(new[] { ("1", true), ("1.1", true), ("1.2", true), ("1.2.1", true), ("2", true), ("", false) }, labels);
        }

        [Fact]
        public void DocumentElementSequenceListsKeyPartsInTheThesisOrder()
        {
            // After the move, the English abstract and keywords come before the Chinese ones in
            // the thesis.
            var thesis = new Thesis().Move("abstractCN", "abstractEN", "abstractEN.text", "keywordsEN");
            using var task = thesis.Initialize();

            // The detected sequence follows the thesis as written, with no Appendix entry because
            // the thesis has none.
            Assert.Equal(new[] { DocumentParts.CoverInfo, DocumentParts.abstractEN, DocumentParts.KeywordInEnglish, DocumentParts.abstractCN, DocumentParts.KeywordInChinese,
                DocumentParts.Menu, DocumentParts.MainDocumentBody, DocumentParts.Reference, DocumentParts.Acknowledgement },
                task.documentStructure.documentElementSequence.documentKeyElmentSequence);
            // The standard sequence in the task settings ends with Appendix whatever the thesis
            // order is.
            Assert.Equal(DocumentParts.Appendix, task.taskSetting.standardDocumentKeyElementSequence.documentKeyElmentSequence.Last());
        }

        [Fact]
        public void MergeFoldsTwoFindingsOnOneRunIntoOneEntry()
        {
            var thesis = new Thesis();
            // Splits the second body paragraph into three runs so that findings can point at
            // separate runs of one paragraph.
            thesis["body.2"] = Thesis.P(Thesis.Spacing + Thesis.Indent, (Thesis.Text, "国内"), (Thesis.Text, "已有一些"), (Thesis.Text, "研究。"));
            using var task = thesis.Initialize();
            var run = task.documentStructure.MainDocumentBody[0].Elements<Run>().First();
            // Two findings of different types on the same run should merge into one entry.
            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Font, "字体错误", run, task, true));
            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Formatting, "字号错误", run, task, true));
            // A finding built from the task alone has no element, and only its description is set.
            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(task) { Description = "纸张宽度设置错误" });
            var runs = task.documentStructure.MainDocumentBody[1].Elements<Run>().ToList();
            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Font, "字体错误", runs[0], task, true));
            // Findings on runs 0 and 2 of the same paragraph stay separate, because merging groups
            // by run and not by paragraph.
            task.AddEssayExceptionToEssayExceptionCollection(new EssayException(ExceptionType.Font, "字体错误", runs[2], task, true));

            var merged = task.GetEssayExceptionCollectionSnapShot().Merge().ToList();

            // Merged descriptions are joined with ';' in the order they were added. The
            // element-less finding comes last even though it was added third, and its text after
            // '@' is empty.
            Assert.Equal(new[] { "字体错误;字号错误@论文格式检查是一项繁琐的工作。", "字体错误@国内", "字体错误@研究。", "纸张宽度设置错误@" }, merged.Select(e => e.ToString()));
            // The merged entry's type is the bitwise OR of the merged types.
            Assert.Equal(ExceptionType.Font | ExceptionType.Formatting, merged[0].exceptionType);
            // A finding without an element points at the structure's NoWherePointer.
            Assert.Same(task.documentStructure.NoWherePointer, merged[3].faultyElement);
        }

        [Fact]
        public void AStartOverrideOfOneNumberingInstanceLeavesTheOtherInstancesOfItsAbstractNumberingAlone()
        {
            // Numbering instance 2 shares abstract numbering 0 with instance 1 but overrides the
            // start of level 0 to 5.
            using var doc = Docs.Open("", null, Thesis.Numbering + "<w:num w:numId=\"2\"><w:abstractNumId w:val=\"0\"/><w:lvlOverride w:ilvl=\"0\"><w:startOverride w:val=\"5\"/></w:lvlOverride></w:num>");
            var numbering = doc.MainDocumentPart.NumberingDefinitionsPart.Numbering;
            // Resolves level 0 of a numbering instance against the document's abstract numberings
            // and instances, with no styles.
            Level Resolve(int numId) => ParagraphNumbering.GetResolvedLevel(numId, 0, numbering.Elements<AbstractNum>(), numbering.Elements<NumberingInstance>(), new Dictionary<string, Style>(), out _);

            // The override applies only to instance 2; instance 1 keeps the abstract level's start
            // of 1.
            Assert.Equal(5, Resolve(2).StartNumberingValue.Val.Value);
            Assert.Equal(1, Resolve(1).StartNumberingValue.Val.Value);
        }

        [Fact]
        public void ATaskWhoseDocumentDidNotOpenDisposesQuietly()
        {
            var task = new Task { FilePath = Path.Combine(Path.GetTempPath(), "zalsaRen-missing.docx") };
            // Initialize throws for a path that does not exist, and the Dispose that follows must
            // not throw even though no document was opened.
            Assert.Throws<FileNotFoundException>(task.Initialize);
            task.Dispose();
        }

        /// <summary>
        /// An exception whose Source is null, for the case where the failing assembly has no name.
        /// </summary>
        class SourcelessException : Exception
        {
            public override string Source => null;
        }

        /// <summary>
        /// A checker whose Run always throws, either from the runtime library or as a
        /// SourcelessException.
        /// </summary>
        class FailingChecker : IEssayChecker
        {
            public bool NoSource;
            public void Run(Task task)
            {
                if (NoSource) throw new SourcelessException();
                _ = new List<string>()[0]; // thrown in System.Private.CoreLib, which the caller does not reference
            }
            public void Cancel(Task task) { }
            public string GetDescription(string cultureInfo) => "";
            public string GetName(string cultureInfo) => "";
        }

        [Fact]
        public void DebugRunReportsAFailureFromAnUnreferencedOrUnnamedAssemblyToUnknownAndRethrowsIt()
        {
            // Works in a fresh temporary directory and saves the current directory and PATH so
            // they can be restored.
            string old = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName, path = Environment.GetEnvironmentVariable("PATH");
            // Starts a copy of sleep named obraVex that runs for 30 seconds while the test runs;
            // the finally block kills it.
            File.Copy("/bin/sleep", Path.Combine(dir, "obraVex"));
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\n"); // the mail client that Notify opens
            // The script must be executable, and putting dir first on PATH makes it the xdg-open
            // that gets found.
            File.SetUnixFileMode(Path.Combine(dir, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
            using var obraVex = Process.Start(Path.Combine(dir, "obraVex"), "30");
            try
            {
                Directory.SetCurrentDirectory(dir);
                Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
                // On Unix the backslash is not a path separator, so this Windows-style name
                // becomes a file in the temporary current directory.
                File.WriteAllText(@"X:\zalsaRen.Core\Latest Release\assemblyName-authormapper.xml", "");
                // Maps every assembly the test assembly references, plus the test assembly itself,
                // to one author. A failure thrown in System.Private.CoreLib or with no source
                // therefore matches no entry.
                DeveloperInformation.SaveDeveloperAssemblyPair(typeof(CoreTests).Assembly.GetReferencedAssemblies().Select(a => a.Name).Append("zalsaRen.Tests")
                    .Select(name => new Assembly_Author_Pair { assemblyName = name, authorName = "Sam Rivera" }).ToArray());

                // Runs once with each kind of failure, using a new task each time.
                foreach (bool noSource in new[] { false, true })
                {
                    var task = new Task { FilePath = @"c:\theses\thesis.docx" };
                    task.AddAChecker(new FailingChecker { NoSource = noSource });
                    // DebugRun rethrows the checker's original exception type after reporting it.
                    Assert.Throws(noSource ? typeof(SourcelessException) : typeof(ArgumentOutOfRangeException), task.DebugRun);
                    // Both failures end up in the unknown-author collection file.
                    Assert.Contains(noSource ? "SourcelessException" : "ArgumentOutOfRangeException", File.ReadAllText(@"X:\zalsaRenBugCheck\Bug Check System\BugCollectionUnknown.xml"));
                }
            }
            finally
            {
                // Kills the process and waits for it before restoring the directory and PATH, so
                // nothing outlives the test.
                obraVex.Kill();
                obraVex.WaitForExit();
                Directory.SetCurrentDirectory(old);
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void DisplayToConsolePrintsEveryCharacterOnceInLinesOf56Columns()
        {
            // Mixes full-width Chinese and ASCII characters so that the wrapped lines must balance
            // two-column and one-column characters.
            const string text = "1错误关键字顺序:中文摘要应当紧贴未知文档元素之后出现;错误关键字顺序:参考文献应当紧贴正文之后出现@致谢TYPE:ElementSequence";
            var console = Console.Out;
            var written = new StringWriter();
            Console.SetOut(written);
            try { new DebugDisplaySystem { Title = "Exception", OutPut = text }.DisplayToConsole(); }
            finally { Console.SetOut(console); }

            // Only the boxed text lines start with '* '.
            var lines = written.ToString().Split('\n').Where(l => l.StartsWith("* ")).ToList();
            Assert.True(lines.Count > 2);
            // Counting characters above 255 as two columns, every line is 60 columns wide: two
            // border columns on each side and 56 of text or padding.
            Assert.All(lines, l => Assert.Equal(60, l.Sum(c => c > 255 ? 2 : 1)));
            // Removing two characters from each end and the trailing padding, then joining the
            // lines, gives back the text exactly, so no character is dropped or repeated at a line
            // break.
            Assert.Equal(text, string.Concat(lines.Select(l => l.Substring(2, l.Length - 4).TrimEnd())));
        }
    }
}
