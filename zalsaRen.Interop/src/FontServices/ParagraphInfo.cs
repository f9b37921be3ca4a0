/*
 * Gathers run formatting per paragraph for the footnotes and endnotes of a Word document.
 * FootnoteInfos and EndnoteInfos each read their notes part and skip notes whose id is below 1.
 * Each paragraph of the remaining notes becomes a ParagraphInfo through one Helper built from the
 * main document. A ParagraphInfo holds a paragraph style id and its RunInfo list. The ToString
 * methods nest, so a collection dump lists each note's id followed by its paragraphs and runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;

namespace zalsaRen.Interop.FontServices {
	[Obsolete("To query paragraph info, try ParagraphInfoEx instead.")]
	public class ParagraphInfo {
		public string ParagrahStyleId;
		public List<RunInfo> RunInfos = new List<RunInfo>();

		public ParagraphInfo() {
			this.ParagrahStyleId = "0";
		}

		public override string ToString() {
			string str = "************ - New Paragraph - *************\n"
						+ "[ ParagraphStyleId ] ( " + this.ParagrahStyleId + " )\n";
			foreach (RunInfo ri in this.RunInfos) {
				// Each run's dump is followed by an extra newline, leaving a blank line between
				// runs.
				str += ri.ToString() + "\n";
			}
			str += "************* - Paragraph Over - ***********\n\n";

			return str;
		}
	}

	/// <summary>
	/// Every footnote has one or more paragraphs
	/// </summary>
	public class FootnoteInfo {
		public Int64 Id;
		/// <summary>
		/// Internal, so only code in this assembly fills it; the order follows the note's
		/// paragraphs.
		/// </summary>
		internal List<ParagraphInfo> FootnoteParagraphInfos = new List<ParagraphInfo>();

		public override string ToString() {
			string str = "[ FootnoteId ( " + this.Id.ToString() + " )]\n";
			foreach (ParagraphInfo pi in this.FootnoteParagraphInfos)
				str += pi.ToString();
			str += "\n";

			return str;
		}
	}

	public class FootnoteInfos {
		public List<FootnoteInfo> FootnoteInfoList = new List<FootnoteInfo>();

		public FootnoteInfos(WordprocessingDocument wd) {
			List<Footnote> fs = new List<Footnote>();
			// With no footnotes part or no footnotes element, the list stays empty.
			if (wd.MainDocumentPart.FootnotesPart != null && wd.MainDocumentPart.FootnotesPart.Footnotes != null) {
				// One Helper, built from the main document, is reused for every paragraph of every
				// note.
				Helper helper = new Helper(wd.MainDocumentPart.Document);
				fs = wd.MainDocumentPart.FootnotesPart.Footnotes.Elements<Footnote>().ToList<Footnote>();
				
				foreach (Footnote f in fs) {
					// Notes with id 0 or below are skipped, so listed ids start at 1.
					if ((Int64)f.Id < 1)
						continue;
					else {
						FootnoteInfo footnote = new FootnoteInfo();
						footnote.Id = (Int64)f.Id;
						foreach (Paragraph p in f.Elements<Paragraph>())
							footnote.FootnoteParagraphInfos.Add(helper.GetParagraphInfo(p));
						
						this.FootnoteInfoList.Add(footnote);
					}
				}
			}

			return;
		}

		public override string ToString() {
			string str = "";
			foreach (FootnoteInfo fi in this.FootnoteInfoList)
				str += fi.ToString();
			str += "\n";

			return str;
		}
	}

	/// <summary>
	/// Every endnote has one or more paragraphs
	/// </summary>
	public class EndnoteInfo {
		public Int64 Id;
		internal List<ParagraphInfo> EndnoteParagraphInfos = new List<ParagraphInfo>();

		public override string ToString() {
			string str = "[ EndnoteId ( " + this.Id.ToString() + " )]\n";
			foreach (ParagraphInfo pi in this.EndnoteParagraphInfos)
				str += pi.ToString();
			str += "\n";

			return str;
		}
	}

	public class EndnoteInfos {
		public List<EndnoteInfo> EndnoteInfoList = new List<EndnoteInfo>();

		public EndnoteInfos(WordprocessingDocument wd) {
			List<Endnote> endnotes = new List<Endnote>();
			// Same flow as FootnoteInfos: a missing part leaves the list empty, and notes with ids
			// below 1 are skipped.
			if (wd.MainDocumentPart.EndnotesPart != null && wd.MainDocumentPart.EndnotesPart.Endnotes != null) {
				Helper helper = new Helper(wd.MainDocumentPart.Document);
				endnotes = wd.MainDocumentPart.EndnotesPart.Endnotes.Elements<Endnote>().ToList<Endnote>();

				foreach (Endnote note in endnotes) {
					if ((Int64)note.Id < 1)
						continue;
					else {
						EndnoteInfo endnote = new EndnoteInfo();
						endnote.Id = (Int64)note.Id;
						foreach (Paragraph p in note.Elements<Paragraph>())
							endnote.EndnoteParagraphInfos.Add(helper.GetParagraphInfo(p));

						this.EndnoteInfoList.Add(endnote);
					}
				}
			}

			return;
		}

		public override string ToString() {
			string str = "";
			foreach (EndnoteInfo ei in this.EndnoteInfoList)
				str += ei.ToString();
			str += "\n";

			return str;
		}
	}
}
