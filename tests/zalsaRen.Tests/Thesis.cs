/*
 * Builds a small thesis that follows the standard-format template as a keyed list of
 * WordprocessingML paragraph strings, so a test can replace, move, insert or remove single lines
 * before saving. The constants hold the run and paragraph properties the template expects, and P
 * assembles a paragraph from them. The constructor adds one line per part in template order. Save
 * joins the lines, appends the section properties, and hands body, styles, numbering and document
 * properties to Docs.Save, which returns the file path that Initialize puts into a Task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using zalsaRen.Core;

namespace zalsaRen.Tests
{
    /// <summary>
    /// A thesis that follows the shipped standard-format template, one paragraph per line, keyed by a
    /// name so that a test can put a fault into one line before it is saved.
    /// </summary>
    class Thesis
    {
        /// <summary>
        /// Part titles use bold 黑体 at sz 32 in half-points; Heading2 and Heading3 differ only in
        /// size, Label is the bold 24 of keyword labels, and Text is the plain 宋体 24 of body text.
        /// </summary>
        public const string Title = "<w:rPr><w:rFonts w:ascii=\"Times New Roman\" w:eastAsia=\"黑体\" w:hAnsi=\"Times New Roman\"/><w:b/><w:sz w:val=\"32\"/></w:rPr>";
        public const string Heading2 = "<w:rPr><w:rFonts w:ascii=\"Times New Roman\" w:eastAsia=\"黑体\" w:hAnsi=\"Times New Roman\"/><w:b/><w:sz w:val=\"28\"/></w:rPr>";
        public const string Heading3 = "<w:rPr><w:rFonts w:ascii=\"Times New Roman\" w:eastAsia=\"黑体\" w:hAnsi=\"Times New Roman\"/><w:b/><w:sz w:val=\"24\"/></w:rPr>";
        public const string Text = "<w:rPr><w:rFonts w:ascii=\"Times New Roman\" w:eastAsia=\"宋体\" w:hAnsi=\"Times New Roman\"/><w:sz w:val=\"24\"/></w:rPr>";
        public const string Label = "<w:rPr><w:rFonts w:ascii=\"Times New Roman\" w:eastAsia=\"黑体\" w:hAnsi=\"Times New Roman\"/><w:b/><w:sz w:val=\"24\"/></w:rPr>";
        public const string Center = "<w:jc w:val=\"center\"/>", Left = "<w:jc w:val=\"left\"/>";
        /// <summary>
        /// firstLineChars is in hundredths of a character, so 200 is the two-character indent the
        /// acknowledgement finding asks for; firstLine gives the same indent in twentieths of a
        /// point.
        /// </summary>
        public const string Indent = "<w:ind w:firstLineChars=\"200\" w:firstLine=\"480\"/>";
        public const string Spacing = "<w:spacing w:after=\"0\" w:afterLines=\"0\" w:line=\"360\" w:lineRule=\"auto\"/>";
        /// <summary>
        /// Tests alter the page size or a margin by string Replace on this exact text, so its
        /// attribute order and values must stay as they are.
        /// </summary>
        public const string Page = "<w:pgSz w:w=\"11906\" w:h=\"16838\"/><w:pgMar w:top=\"1440\" w:right=\"1800\" w:bottom=\"1440\" w:left=\"1800\" w:header=\"851\" w:footer=\"992\" w:gutter=\"0\"/>";
        /// <summary>
        /// numId 1 refers to the multilevel list in Numbering, where level 0 renders %1, level 1
        /// %1.%2 and level 2 %1.%2.%3.
        /// </summary>
        static string Numbered(int level) => "<w:numPr><w:ilvl w:val=\"" + level + "\"/><w:numId w:val=\"1\"/></w:numPr>";
        const string Tab = "<w:r><w:tab/></w:r>";

        /// <summary>
        /// Each run's text carries xml:space="preserve" so leading and trailing spaces survive, as
        /// in the English keyword text; an empty pPr argument still emits an empty pPr element.
        /// </summary>
        public static string P(string pPr, params (string rPr, string text)[] runs) =>
            "<w:p><w:pPr>" + pPr + "</w:pPr>" + string.Concat(runs.Select(r => "<w:r>" + r.rPr + "<w:t xml:space=\"preserve\">" + r.text + "</w:t></w:r>")) + "</w:p>";

        /// <summary>
        /// A list of pairs keeps document order and lets Move and Insert place lines; keys should
        /// be unique, because the getter uses the first match.
        /// </summary>
        public readonly List<KeyValuePair<string, string>> Lines = new List<KeyValuePair<string, string>>();
        public string SectionProperties = Page;
        public string DocumentTitle = "论文题目", Creator = "张三";

        /// <summary>
        /// The order follows the template: cover, Chinese abstract and keywords, English abstract
        /// and keywords, table of contents, two chapters, references, acknowledgement. The order
        /// and structure tests measure their changes against this order.
        /// </summary>
        public Thesis()
        {
            Add("cover.title", P("", (Text, "中文题目：论文题目")));
            Add("cover.name", P("", (Text, "姓    名：张三")));
            Add("cover.number", P("", (Text, "学    号：20200001")));
            Add("abstractCN", P(Center, (Title, "摘  要")));
            Add("abstractCN.text", P(Indent, (Text, "本文研究论文格式的自动检查。")));
            Add("keywordsCN", P("", (Label, "关键词："), (Text, "格式检查；论文")));
            Add("abstractEN", P(Center, (Title, "Abstract")));
            Add("abstractEN.text", P(Indent, (Text, "This thesis studies the automatic checking of formats.")));
            Add("keywordsEN", P("", (Label, "Keywords:"), (Text, " format checking; thesis")));
            // The two spaces are part of the expected title spelling; DocumentStructure still
            // finds the title because it strips spaces.
            Add("menu", P(Center, (Title, "目  录")));
            // Replacing the closing tag appends a tab run and a page-number run, which IsTocEntry
            // accepts because the paragraph has a tab and ends in digits.
            Add("menu.1", P("", (Text, "1 绪论")).Replace("</w:p>", Tab + "<w:r>" + Text + "<w:t>1</w:t></w:r></w:p>"));
            Add("menu.2", P("", (Text, "1.1 研究背景")).Replace("</w:p>", Tab + "<w:r>" + Text + "<w:t>1</w:t></w:r></w:p>"));
            Add("menu.3", P("", (Text, "参考文献")).Replace("</w:p>", Tab + "<w:r>" + Text + "<w:t>3</w:t></w:r></w:p>"));
            // Chapter titles use numbering level 0 and are centred; the sections below use level 1
            // or 2 and are left-aligned.
            Add("h1", P(Numbered(0) + Center, (Title, "绪论")));
            Add("h1.1", P(Numbered(1) + Left, (Heading2, "研究背景")));
            Add("body.1", P(Spacing + Indent, (Text, "论文格式检查是一项繁琐的工作。")));
            Add("h1.2", P(Numbered(1) + Left, (Heading2, "研究意义")));
            Add("h1.2.1", P(Numbered(2) + Left, (Heading3, "国内研究")));
            Add("body.2", P(Spacing + Indent, (Text, "国内已有一些研究。")));
            Add("h2", P(Numbered(0) + Center, (Title, "相关技术")));
            // h2.1 has no automatic numbering, so its level comes from the hand-written 2.1: one
            // dot gives level 2.
            Add("h2.1", P(Left, (Heading2, "2.1 文档格式")));
            Add("body.3", P(Spacing + Indent, (Text, "Office Open XML is the format of the documents.")));
            Add("reference", P(Center, (Title, "参考文献")));
            Add("reference.1", P("", (Text, "[1] 张三. 论文格式[J]. 学报, 2020, 1(1): 1-2.")));
            Add("acknowledgement", P(Center, (Title, "致  谢")));
            Add("acknowledgement.text", P(Indent, (Text, "感谢导师的指导。")));
        }

        /// <summary>
        /// abstractNum 0 defines three decimal levels, and num 1 points at it.
        /// </summary>
        public const string Numbering =
            "<w:abstractNum w:abstractNumId=\"0\"><w:multiLevelType w:val=\"multilevel\"/>" +
            "<w:lvl w:ilvl=\"0\"><w:start w:val=\"1\"/><w:numFmt w:val=\"decimal\"/><w:lvlText w:val=\"%1\"/></w:lvl>" +
            "<w:lvl w:ilvl=\"1\"><w:start w:val=\"1\"/><w:numFmt w:val=\"decimal\"/><w:lvlText w:val=\"%1.%2\"/></w:lvl>" +
            "<w:lvl w:ilvl=\"2\"><w:start w:val=\"1\"/><w:numFmt w:val=\"decimal\"/><w:lvlText w:val=\"%1.%2.%3\"/></w:lvl></w:abstractNum>" +
            "<w:num w:numId=\"1\"><w:abstractNumId w:val=\"0\"/></w:num>";

        /// <summary>
        /// Run defaults of Times New Roman with 宋体 at size 24, a justified Normal style and the
        /// paragraph spacing defaults are passed to Docs.Styles.
        /// </summary>
        public static readonly string DefaultStyles = Docs.Styles(
            "<w:rFonts w:ascii=\"Times New Roman\" w:eastAsia=\"宋体\" w:hAnsi=\"Times New Roman\"/><w:sz w:val=\"24\"/>",
            "<w:style w:type=\"paragraph\" w:default=\"1\" w:styleId=\"Normal\"><w:name w:val=\"Normal\"/><w:pPr><w:jc w:val=\"both\"/></w:pPr></w:style>",
            "<w:spacing w:after=\"0\" w:line=\"360\" w:lineRule=\"auto\"/>");

        public Thesis Add(string key, string xml) { Lines.Add(new KeyValuePair<string, string>(key, xml)); return this; }

        /// <summary>Moves the lines with these keys, in their order, to just before the line beforeKey.</summary>
        public Thesis Move(string beforeKey, params string[] keys)
        {
            // moved keeps the order the lines have in Lines, not the order of keys:
            // Move("abstractCN", "abstractEN", "abstractEN.text", "keywordsEN") takes the three
            // English lines out and inserts them where abstractCN then stands, just before it.
            var moved = Lines.Where(l => keys.Contains(l.Key)).ToList();
            // KeyValuePair equality compares key and value, so only lines equal to a moved one are
            // removed.
            Lines.RemoveAll(moved.Contains);
            // If beforeKey is absent, or is itself among the moved keys, FindIndex gives -1 and
            // InsertRange throws.
            Lines.InsertRange(Lines.FindIndex(l => l.Key == beforeKey), moved);
            return this;
        }

        /// <summary>
        /// FindIndex gives -1 for an unknown beforeKey, and Insert then throws.
        /// </summary>
        public Thesis Insert(string beforeKey, string key, string xml) { Lines.Insert(Lines.FindIndex(l => l.Key == beforeKey), new KeyValuePair<string, string>(key, xml)); return this; }

        public string this[string key]
        {
            // The getter throws on an unknown key through First. The setter keeps the line's
            // position and throws on an unknown key, since the list index would be -1.
            get => Lines.First(l => l.Key == key).Value;
            set => Lines[Lines.FindIndex(l => l.Key == key)] = new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        /// Removes every line with exactly this key, and does nothing when there is none.
        /// </summary>
        public Thesis Remove(string key) { Lines.RemoveAll(l => l.Key == key); return this; }

        /// <summary>
        /// The lines become the body's children in order, with sectPr appended after them.
        /// </summary>
        public string Save() =>
            Docs.Save(string.Concat(Lines.Select(l => l.Value)) + "<w:sectPr>" + SectionProperties + "</w:sectPr>", DefaultStyles, Numbering, DocumentTitle, Creator);

        /// <summary>
        /// The template file is expected in the output folder beside the test assembly.
        /// </summary>
        public static string Template => Path.Combine(AppContext.BaseDirectory, "standardFormat.docx");

        /// <summary>A task on this thesis and the shipped template, initialised as the console entries do.</summary>
        public Task Initialize(params IEssayChecker[] checkers)
        {
            // The caller owns the returned Task; Task is disposable, as the plugin test's using
            // shows.
            var task = new Task { FilePath = Save() };
            task.taskSetting.StandardFormatDocumentPath = Template;
            foreach (var checker in checkers)
                task.AddAChecker(checker);
            task.Initialize();
            return task;
        }
    }
}
