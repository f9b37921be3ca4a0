/*
 * Tests for saving and loading bug collections, for turning exceptions into reports and
 * distributing them, and for the font Helper that resolves a run's effective font, size and bold.
 * The bug tests work in a fresh temporary current directory, where Windows-style paths become
 * plain file names. The font tests build documents with Docs.Open and layer doc defaults, style
 * chains and paragraph-mark properties to check which layer decides.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;
using zalsaRen.ApplicationExceptionReportingRecordingRedistributing;
using zalsaRen.Checkers.Font;

namespace zalsaRen.Tests
{
    public class ExceptionRepoAndFontTests
    {
        [Fact]
        public void BugCollectionSavesAUsersBugsAndLoadsThemBack()
        {
            // Saves the current directory so the finally block can restore it.
            string old = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                Directory.SetCurrentDirectory(dir);
                // The collection is a static list, so this test replaces it and reads the loaded
                // result back from the same field.
                BugCollection.bugCollection = new System.Collections.Generic.List<zalsaRenException> {
                    new zalsaRenException { Message = "first", ExceptionTypeName = "NullReferenceException" },
                    new zalsaRenException { Message = "second" } };
                BugCollection.SaveBugCollection("Sam Rivera");
                // Clearing the list makes sure the later values come from the file and not from
                // memory.
                BugCollection.bugCollection = null;

                // Load returns true when the user's file is found, and it keeps the order of the
                // entries and the exception type names.
                Assert.True(BugCollection.LoadBugCollection("Sam Rivera"));
                Assert.Equal(new[] { "first", "second" }, BugCollection.bugCollection.Select(b => b.Message));
                Assert.Equal("NullReferenceException", BugCollection.bugCollection[0].ExceptionTypeName);
            }
            finally { Directory.SetCurrentDirectory(old); }
        }

        [Fact]
        public void GetRunInfoResolvesFontAndSizeFromTheRunAndFromDocDefaults()
        {
            using var doc = Docs.Open(
                "<w:p><w:r><w:rPr><w:rFonts w:ascii=\"Arial\"/><w:sz w:val=\"28\"/></w:rPr><w:t>Arial text</w:t></w:r>" +
                "<w:r><w:t>plain text</w:t></w:r><w:r><w:t>中文</w:t></w:r></w:p>",
                Docs.Styles("<w:rFonts w:eastAsia=\"黑体\"/><w:sz w:val=\"24\"/>"));
            var helper = new Helper(doc.MainDocumentPart.Document);
            var runs = doc.MainDocumentPart.Document.Body.Descendants<Run>().ToList();

            // The run's own rFonts and sz win over the defaults.
            var first = helper.GetRunInfo(runs[0]);
            Assert.Equal("Arial", first.FontFamily.Font);
            Assert.Equal("28", first.FontSize.Value);

            // A run without properties gets size 24 from the doc defaults. Because those defaults
            // set only an eastAsia font, its Latin text reports Calibri.
            var second = helper.GetRunInfo(runs[1]);
            Assert.Equal("Calibri", second.FontFamily.Font);
            Assert.Equal("24", second.FontSize.Value);
            // Chinese text in the same kind of run takes the eastAsia default 黑体.
            Assert.Equal("黑体", helper.GetRunInfo(runs[2]).FontFamily.Font);
        }
        [Fact]
        public void FontHelperReadsDocumentsWithoutStylesNotesOrDefaultsAndFollowsTheStyleChain()
        {
            using var bare = Docs.Open("<w:p><w:r><w:t>bare text</w:t></w:r></w:p>");
            // Removing the styles part leaves a document with no styles, footnotes or endnotes at
            // all.
            bare.MainDocumentPart.DeletePart(bare.MainDocumentPart.StyleDefinitionsPart);
            // With no styles part, Latin text still resolves to Calibri.
            Assert.Equal("Calibri", new Helper(bare.MainDocumentPart.Document).GetRunInfo(bare.MainDocumentPart.Document.Body.Descendants<Run>().First()).FontFamily.Font);
            // Without footnote or endnote parts, the note lists are empty and no exception is
            // thrown.
            Assert.Empty(new FootnoteInfos(bare).FootnoteInfoList);
            Assert.Empty(new EndnoteInfos(bare).EndnoteInfoList);
            // A styles part with no docDefaults makes Chinese text fall back to 宋体.
            using var noDefaults = Docs.Open("<w:p><w:r><w:t>中文</w:t></w:r></w:p>", "<w:styles " + Docs.Ns + "/>");
            Assert.Equal("宋体", new Helper(noDefaults.MainDocumentPart.Document).GetRunInfo(noDefaults.MainDocumentPart.Document.Body.Descendants<Run>().First()).FontFamily.Font);

            // Plain is based on Strong and sets b to 0, which turns off the inherited bold.
            // PlainChar does the same for character styles over StrongChar. The second paragraph
            // sets bold and size 36 only on its paragraph mark.
            using var doc = Docs.Open(
                "<w:p><w:pPr><w:pStyle w:val=\"Plain\"/></w:pPr><w:r><w:t>not bold</w:t></w:r></w:p>" +
                "<w:p><w:pPr><w:rPr><w:b/><w:sz w:val=\"36\"/></w:rPr></w:pPr><w:r><w:t>plain text</w:t></w:r></w:p>" +
                "<w:p><w:r><w:rPr><w:rStyle w:val=\"PlainChar\"/></w:rPr><w:t>plain run</w:t></w:r></w:p>",
                Docs.Styles("<w:sz w:val=\"24\"/>", "<w:style w:type=\"paragraph\" w:styleId=\"Strong\"><w:name w:val=\"Strong\"/><w:rPr><w:b/></w:rPr></w:style>" +
                    "<w:style w:type=\"paragraph\" w:styleId=\"Plain\"><w:name w:val=\"Plain\"/><w:basedOn w:val=\"Strong\"/><w:rPr><w:b w:val=\"0\"/></w:rPr></w:style>" +
                    "<w:style w:type=\"character\" w:styleId=\"StrongChar\"><w:name w:val=\"Strong Char\"/><w:rPr><w:b/></w:rPr></w:style>" +
                    "<w:style w:type=\"character\" w:styleId=\"PlainChar\"><w:name w:val=\"Plain Char\"/><w:basedOn w:val=\"StrongChar\"/><w:rPr><w:b w:val=\"0\"/></w:rPr></w:style>"));
            var helper = new Helper(doc.MainDocumentPart.Document);
            // Building a Helper for another document afterwards must not change the answers of the
            // first helper.
            new Helper(bare.MainDocumentPart.Document);
            var runs = doc.MainDocumentPart.Document.Body.Descendants<Run>().ToList();

            Assert.False(helper.GetRunInfo(runs[0]).IsBold);
            // The bold and size 36 on the paragraph mark do not reach the run, which keeps size 24
            // from the defaults.
            Assert.False(helper.GetRunInfo(runs[1]).IsBold);
            Assert.Equal("24", helper.GetRunInfo(runs[1]).FontSize.Value);
            Assert.False(helper.GetRunInfo(runs[2]).IsBold);
        }
        class TracedException : Exception
        {
            /// <summary>
            /// A stack frame whose source path contains a space.
            /// </summary>
            public override string StackTrace => @"   at Checker.Run() in c:\My Checkers\Checker.cs:line 3";
        }

        [Fact]
        public void AReportFindsASourcePathWithSpacesAndNeedsNone()
        {
            // The source path is read from the stack frame up to its line suffix, with the space
            // kept.
            Assert.Equal(@"c:\My Checkers\Checker.cs", new zalsaRenException(new TracedException(), 0, "thesis.docx").SourceFilePath);
            // An exception that was never thrown has no stack trace, so there is no source path.
            Assert.Null(new zalsaRenException(new InvalidOperationException("never thrown"), 0, "thesis.docx").SourceFilePath);
        }

        [Fact]
        public void DistributeRecordsTheTestFileUnderTheNameItIsCopiedTo()
        {
            // Written in lower case, with case kept exactly, because file names on Unix are
            // case-sensitive.
            const string testFiles = @"x:\zalsarenbugcheck\bug check system\testFiles\";
            string old = Directory.GetCurrentDirectory();
            try
            {
                // Runs once without and once with the engage marker for the user, each time in a
                // new temporary directory.
                foreach (bool engaged in new[] { false, true })
                {
                    Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
                    File.WriteAllText(@"c:\theses\thesis.docx", "new thesis");
                    // A file of the same name already sits in testFiles, so the new thesis must be
                    // stored under another name.
                    File.WriteAllText(testFiles + "thesis.docx", "an earlier bug's thesis");
                    if (engaged)
                    {
                        // The engage marker and the user's collection file are present only in the
                        // second pass.
                        File.WriteAllText(@"X:\zalsaRenBugCheck\Bug Check System\engageSam Rivera", "");
                        File.WriteAllText(@"x:\zalsarenbugcheck\bug check system\bugcollectionSam Rivera.xml", "");
                    }
                    BugCollection.bugCollection = new System.Collections.Generic.List<zalsaRenException>();
                    var report = new zalsaRenException { Message = "a bug", TestFilePath = @"c:\theses\thesis.docx" };

                    // Distribute copies the test file into testFiles, prefixing (NEW) because of
                    // the name clash, and rewrites TestFilePath to the relative name.
                    report.Distribute("2");

                    Assert.Equal(@"testFiles\(NEW)thesis.docx", report.TestFilePath);
                    Assert.Equal("new thesis", File.ReadAllText(testFiles + "(NEW)thesis.docx"));
                    // With the engage marker, the record goes to AdditionalBugFrom2To2.xml for the
                    // argument 2; otherwise it goes to the user's BugCollection file.
                    Assert.Contains(@"testFiles\(NEW)thesis.docx", File.ReadAllText(engaged ? @"x:\zalsarenbugcheck\bug check system\AdditionalBugFrom2To2.xml" : @"X:\zalsaRenBugCheck\Bug Check System\BugCollectionSam Rivera.xml"));
                }
            }
            finally { Directory.SetCurrentDirectory(old); }
        }

        [Fact]
        public void SavingIsRefusedWhileTheBugCheckSystemRuns()
        {
            string old = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
            // A copy of sleep named zalsaRenBugCheckSystem stands in as a running process with
            // that name.
            string program = Path.Combine(dir, "zalsaRenBugCheckSystem");
            File.Copy("/bin/sleep", program);
            using var bugCheckSystem = System.Diagnostics.Process.Start(program, "30");
            try
            {
                Directory.SetCurrentDirectory(dir);
                // While such a process runs, saving throws InvalidOperationException and writes no
                // collection file.
                Assert.Throws<InvalidOperationException>(() => BugCollection.SaveBugCollection("Sam Rivera"));
                Assert.False(File.Exists(@"X:\zalsaRenBugCheck\Bug Check System\BugCollectionSam Rivera.xml"));
            }
            finally
            {
                bugCheckSystem.Kill();
                bugCheckSystem.WaitForExit();
                Directory.SetCurrentDirectory(old);
            }
        }
    }
}
