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
            string old = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                Directory.SetCurrentDirectory(dir);
                BugCollection.bugCollection = new System.Collections.Generic.List<zalsaRenException> {
                    new zalsaRenException { Message = "first", ExceptionTypeName = "NullReferenceException" },
                    new zalsaRenException { Message = "second" } };
                BugCollection.SaveBugCollection("Sam Rivera");
                BugCollection.bugCollection = null;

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

            var first = helper.GetRunInfo(runs[0]);
            Assert.Equal("Arial", first.FontFamily.Font);
            Assert.Equal("28", first.FontSize.Value);

            var second = helper.GetRunInfo(runs[1]);
            Assert.Equal("Calibri", second.FontFamily.Font);
            Assert.Equal("24", second.FontSize.Value);
            Assert.Equal("黑体", helper.GetRunInfo(runs[2]).FontFamily.Font);
        }
    }
}
