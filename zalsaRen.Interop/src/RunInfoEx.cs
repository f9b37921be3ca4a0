using System;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using zalsaRen.Interop.FontServices;

namespace zalsaRen.Interop {
	/// <summary>
	/// Wraps the RunInfo built by Helper for one run, so callers can query its properties by name.
	/// </summary>
	public class RunInfoEx {
		private RunInfo runInfo;
		public RunInfoEx(WordprocessingDocument wd, Run run, Core.HostApplications hostApplication = Core.HostApplications.Unknown) {
			var helper = new Helper(wd.MainDocumentPart.Document);
			this.runInfo = helper.GetRunInfo(run);
		}

		/// <param name="propertyName">Possible properties: characterscale, color, fontfamily, runfonts, fontsize, isbold, bold, w:b, isitalic, italic, w:i, isunderline, underline, w:u, text, verticaltextalignment, spacing, w:s</param>
		/// <remarks>Colour, size and font name come back as plain strings, so callers can assign, parse and compare them by value.</remarks>
		public dynamic this[string propertyName] {
			get {
				// Names are matched case-insensitively, so "Bold" and "W:B" work the same as
				// "bold" and "w:b".
				propertyName = propertyName.ToLowerInvariant();
				switch (propertyName) {
					case "characterscale":
						return this.runInfo.CharacterScale;
					case "color":
						return this.runInfo.Color.Value;
					case "fontfamily":
						return this.runInfo.FontFamily;
					// The font name resolved for the run's kind of text.
					case "runfonts":
						return this.runInfo.FontFamily.Font;
					case "fontsize":
						return this.runInfo.FontSize.Value;
					// Several aliases, including the WordprocessingML element names, map to one
					// field.
					case "isbold":
					case "bold":
					case "w:b":
						return this.runInfo.IsBold;
					case "isitalic":
					case "italic":
					case "w:i":
						return this.runInfo.IsItalic;
					case "isunderline":
					case "underline":
					case "w:u":
						return this.runInfo.IsUnderline;
					case "text":
						return this.runInfo.Text;
					case "verticaltextalignment":
						return this.runInfo.VerticalTextAlignment;
					case "spacing":
					case "w:s":
						return this.runInfo.Spacing;
					default:
						// Any name outside the listed set throws instead of returning null.
						throw new NotImplementedException($"The query for property {propertyName} isn't supported in this build");
				}
			}
		}
	}
}
