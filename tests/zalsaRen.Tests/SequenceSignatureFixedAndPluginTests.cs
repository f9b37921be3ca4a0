/*
 * Checks the element-order, signature and fixed-title checkers on altered Thesis documents, then
 * loads every checker assembly through FeatureProbing and runs them together in one Task. The
 * first four tests follow one pattern: edit named lines, call Check.Findings, compare exact
 * strings. The last test writes a registration file under a relative name, so the current
 * directory has to point at a temporary folder while GetRegisteredComponents runs. Each loaded
 * CheckerComponent then adds its checker to a Task on a saved Thesis.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using zalsaRen.Checkers.DocumentKeyElementSequenceChecker;
using zalsaRen.Checkers.DocumentSignatureChecker;
using zalsaRen.Checkers.FixedDocumentElementChecker;
using zalsaRen.Core;
using zalsaRen.Core.Platform;

namespace zalsaRen.Tests
{
    public class SequenceSignatureFixedAndPluginTests
    {
        [Fact]
        public void SequenceCheckerReportsAnEnglishAbstractBeforeTheChineseOneAndAMissingPart()
        {
            // The English abstract, its text and its keywords move before the Chinese abstract
            // title, so the Chinese abstract no longer follows the part the template puts before
            // it.
            var thesis = new Thesis().Move("abstractCN", "abstractEN", "abstractEN.text", "keywordsEN");
            // Dropping both acknowledgement lines adds the absent-part message to the same finding
            // as the order message.
            thesis.Remove("acknowledgement").Remove("acknowledgement.text");

            // Both messages share one finding with nothing after the @, since the finding concerns
            // the whole document.
            Assert.Equal(new[] { "错误关键字顺序:中文摘要应当紧贴未知文档元素之后出现;缺少关键元素致谢@" },
                Check.Findings(thesis, new zalsaRenDocumentKeyElementSequenceChecker()));
        }

        [Fact]
        public void SequenceCheckerNamesThePredecessorFromTheTemplateWhenAPartIsMissingBeforeIt()
        {
            // References now come before the acknowledgement lines, and the table of contents is
            // absent as well.
            var thesis = new Thesis().Move("reference", "acknowledgement", "acknowledgement.text");
            // RemoveAll by prefix clears menu and menu.1 to menu.3 at once, which Remove cannot do
            // because it matches one exact key.
            thesis.Lines.RemoveAll(l => l.Key.StartsWith("menu"));

            // 正文 is named as the predecessor of 参考文献 even though the table of contents is absent,
            // so the predecessor is taken from the template order.
            Assert.Equal(new[] { "错误关键字顺序:参考文献应当紧贴正文之后出现;缺少关键元素目录@" },
                Check.Findings(thesis, new zalsaRenDocumentKeyElementSequenceChecker()));
        }

        [Fact]
        public void SignatureCheckerReportsACoverTitleAndNameThatDifferFromTheDocumentProperties()
        {
            // Only the document properties change; the cover lines keep the original title and
            // name, so each cover line is reported against the property it no longer matches.
            var thesis = new Thesis { DocumentTitle = "另一个题目", Creator = "王五" };

            Assert.Equal(new[] { "文档题目签名与文档题目签名不符@中文题目：论文题目", "文档作者签名与姓名不符@姓    名：张三" },
                Check.Findings(thesis, new DocumentSignatureChecker()));
        }

        [Fact]
        public void FixedElementCheckerReportsAReferencesTitleWrittenOtherwise()
        {
            var thesis = new Thesis();
            // Normalize removes these spaces, so the paragraph is still taken as the references
            // title, and the fixed-element check sees its spaced text.
            thesis["reference"] = Thesis.P(Thesis.Center, (Thesis.Title, "参 考 文 献"));

            Assert.Equal(new[] { "参考文献的写法错误参考文献@参 考 文 献" }, Check.Findings(thesis, new FixedDocumentElementChecker()));
        }

        [Fact]
        public void EveryRegisteredCheckerLoadsThroughTheProbingAndRunsInATask()
        {
            // Each name must match a DLL beside the test assembly, since each FilePath is built
            // from AppContext.BaseDirectory.
            string[] assemblies = { "zalsaRen.Checkers", "zalsaRen.Checkers.BodyChecker", "zalsaRen.Checkers.KeywordsChecker", "zalsaRen.Checkers.AbstractChecker",
                "zalsaRen.Checkers.PaperLayoutAndParagraphAlignment", "zalsaRen.Checkers.DirectoryChecker", "zalsaRen.Checkers.DocumentKeyElementSequenceChecker", "zalsaRen.Checkers.DocumentSignatureChecker" };
            // A fresh, empty temporary folder ensures that only the file written below is read.
            string old = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
            ComponentCollection components;
            try
            {
                // The old directory is restored in finally, so a failing probe does not leave
                // later tests running in the temporary folder.
                Directory.SetCurrentDirectory(dir);
                // xsi:type on each Component lets the XML serializer create CheckerComponent
                // items, which the loop below casts to.
                File.WriteAllText("registeredComponent.xml", "<ArrayOfComponent xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" + string.Concat(assemblies.Select(a =>
                    "<Component xsi:type=\"CheckerComponent\"><Type>Checker</Type><FilePath>" + Path.Combine(AppContext.BaseDirectory, a + ".dll") + "</FilePath></Component>")) + "</ArrayOfComponent>");
                components = FeatureProbing.GetRegisteredComponents();
            }
            finally { Directory.SetCurrentDirectory(old); }

            var thesis = new Thesis();
            using var task = new Task { FilePath = thesis.Save() };
            task.taskSetting.StandardFormatDocumentPath = Thesis.Template;
            foreach (CheckerComponent component in components)
            {
                // Each component is loaded with CN before its Checker is taken and added to the
                // task.
                component.Load("CN");
                task.AddAChecker(component.Checker);
            }
            task.Initialize();
            task.Run(TaskRunMode.Shell);

            // The names come back in the order the DLLs were registered, one component per entry.
            Assert.Equal(new[] { "Document Fixed Parts Checker", "body Checkers", "keywords Checkers", "Abstract Checker", "Pargraph Alignment Checker",
                "Directory Checker", "Document Element Order Checker", "Document Signature Checker" }, components.Select(c => c.Name));
            // An empty exception snapshot means no checker threw during the shell run.
            Assert.Empty(task.GetEssayExceptionSnapShot());
        }
    }
}
