/// <summary>
/// Handling operation in terms of fonts, preferably
/// top level
/// </summary>
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using zalsaRen.Core.DocumentStructure;

namespace zalsaRen.Interop.FontServices {
	/// <summary>
	/// Empty entry point; Main does nothing.
	/// </summary>
	internal class Program {
		static void Main(string[] args) {
		}
	}

	/// <summary>
	/// For WPS paper, it's a recommended way to specify each single constituent portion for each font name
	/// Each font essentially contains asciitheme, asia, ascii, highanyitheme, fareast for MSO
	/// While for WPS, it's recommended to specify these four: ascii, eastasia, eastasiatheme, and highansi
	/// </summary>
	public class FontFamily {
		/// <summary>
		/// Whole font name. The Run-based RunInfo constructor fills it from the run's ascii font
		/// and the parameterless one sets "Unknown", while the seven other fields keep their
		/// default text.
		/// </summary>
		public string Font;

		public string AsciiTheme;
		public string Ascii;

		public string EastAsiaTheme;
		public string EastAsia;

		public string HighAnsiTheme;
		public string HighAnsi;

		public string Hint;

		public FontFamily() {
			// Every field starts as the four-letter text "null", not a null reference. So two
			// fresh instances print the same string and compare equal inside RunInfo.Equals.
			this.EastAsiaTheme = this.EastAsia = this.HighAnsi = this.HighAnsiTheme = this.Hint = this.AsciiTheme = this.Ascii = this.Font = "null";
		}

		public override string ToString() {
			// RunInfo.Equals compares font families through this string, so every field written
			// here takes part in equality and any field left out would be ignored there.
			return "asciitheme: " + this.AsciiTheme + " ascii: " + this.Ascii + " eastasiatheme: " + this.EastAsiaTheme + " eastasia: " + this.EastAsia + " highansitheme: " + this.HighAnsiTheme + " highansi: " + this.HighAnsi + " hint: " + this.Hint + "  font:  "+this.Font;
		}
	}

	/// <summary>
	/// One run specifies four layers: info on run, paragraph, section, docdefautls
	/// Run info class would be suitable for the modification operations
	/// query for final resulting font attributes is another class that comprises 
	/// more narrowly specified style prperties 
	/// </summary>
	public class RunInfo {
		public string Text;
		/// <summary>
		/// Font size as OOXML size text counted in half-points, so the default 21 means 10.5 pt.
		/// </summary>
		public StringValue FontSize;
		public StringValue Color;
		public bool IsBold;
		public bool IsUnderline;
		public bool IsItalic;

		/// <summary>
		/// Each RunInfo gets its own property objects. Only their Val is set, by the constructors
		/// here and by DocInfo when it resolves document defaults.
		/// </summary>
		public FontFamily FontFamily = new FontFamily();
		public VerticalTextAlignment VerticalTextAlignment = new VerticalTextAlignment();
		public CharacterScale CharacterScale = new CharacterScale();
		public Spacing Spacing = new Spacing();

		public RunInfo() {
			this.Text = "null";
			this.IsBold = false;
			this.IsUnderline = false;
			this.IsItalic = false;
			this.FontSize = "21";	//	default, it's 21
			this.Color = "auto";	//	default, automatic
			this.FontFamily.Font = "Unknown";
			this.VerticalTextAlignment.Val = VerticalPositionValues.Baseline;
			this.CharacterScale.Val = 0;
			this.Spacing.Val = 0;
		}
		
		/// <summary>
		/// Builds the run info from the run properties of an application setting run
		/// </summary>
		/// <param name="applicationSettingRun"></param>
		public RunInfo(Run applicationSettingRun) {
			// The run's own text is not read, and Text gets this fixed marker. Every element read
			// below is dereferenced without checks, so RunProperties, FontSize, Color, RunFonts,
			// VerticalTextAlignment, CharacterScale and Spacing must all be present.
			this.Text = "_%&&_#$@!Application Settings";
			this.FontSize = applicationSettingRun.RunProperties.FontSize.Val;
			this.Color = applicationSettingRun.RunProperties.Color.Val;
			// Bold, italic and underline are true whenever their element is present; the element's
			// val is not read here.
			this.IsBold = (applicationSettingRun.RunProperties.Bold != null) ? true : false;
			this.IsItalic = (applicationSettingRun.RunProperties.Italic != null) ? true : false;
			this.IsUnderline = (applicationSettingRun.RunProperties.Underline != null) ? true : false;
			// Only the ascii font name is copied; the other FontFamily fields keep their "null"
			// text.
			this.FontFamily.Font = applicationSettingRun.RunProperties.RunFonts.Ascii.ToString();
			this.VerticalTextAlignment.Val = applicationSettingRun.RunProperties.VerticalTextAlignment.Val;
			this.CharacterScale.Val = applicationSettingRun.RunProperties.CharacterScale.Val;
			this.Spacing.Val = applicationSettingRun.RunProperties.Spacing.Val;

		}

		/// <summary>
		/// A null or a non-RunInfo object gives false. Otherwise equality needs the formatting
		/// fields to match and both Spacing values to read as the same int.
		/// </summary>
		public override bool Equals(Object obj) {
			RunInfo runinfo = obj as RunInfo;
			if (runinfo == null)
				return false;

			// FontFamily, CharacterScale, Color and FontSize are compared by their values, so two
			// separately built instances of the same formatting are equal.
			bool sameFormatting = runinfo.CharacterScale.Val?.Value == this.CharacterScale.Val?.Value && runinfo.Color?.Value == this.Color?.Value && runinfo.FontFamily.ToString() == FontFamily.ToString() && runinfo.FontSize?.Value == this.FontSize?.Value && runinfo.IsBold == this.IsBold && runinfo.IsItalic == this.IsItalic && runinfo.IsUnderline == this.IsUnderline;
			// Both Spacing values go through ValHelper.TryGetValue, and if either read fails the
			// result is false even when every other field matches. Text and VerticalTextAlignment
			// are not compared.
			int otherSpacing, thisSpacing;
			if (cyreFen.Agility.OpenXml.ValHelper.TryGetValue<int>(runinfo.Spacing, out otherSpacing) && cyreFen.Agility.OpenXml.ValHelper.TryGetValue<int>(this.Spacing, out thisSpacing) && otherSpacing == thisSpacing && sameFormatting)
				return true;

			return false;
		}

		public override string ToString() {
			return "******** - New  Run - ********\n"
				+ "[ innertext (" + this.Text + ") ]\n"
				+ "[ fontsize (" + this.FontSize + ") ] [ IsBold (" + this.IsBold.ToString() + ") ] [ IsI (" + this.IsItalic.ToString() + ") ] [ IsU (" + this.IsUnderline.ToString() + ") ]\n"
				+ "[ color (" + this.Color + ")]\n"
				+ "[ fontfamily (" + this.FontFamily.ToString() + ") ]\n" + "[ VerticalTextAlignment ( " + this.VerticalTextAlignment.Val + " )]\n"
			    + "[ CharacterScale (" + this.CharacterScale.Val + ") ]\n"
			    + "[ Spacing (" + this.Spacing.Val + ") ]\n"
				+ "******** - Run Over - ********\n";
		}
	}

	/// <summary>
	/// Run formatting tagged with a style id and a style type, which starts as paragraph.
	/// </summary>
	public class StyleInfo : RunInfo {
		public string StyleId;
		public StyleValues Type = StyleValues.Paragraph;
	}

	/// <summary>
	/// Very simple structure containing all the useful data per document basis
	/// </summary>
	class DocInfo {
		/// <summary>
		/// Styles keyed by StyleId, filled by either constructor.
		/// </summary>
		public Dictionary<string, Style> DocStyles = new Dictionary<string, Style>();
		public DocDefaults DocDefaultStyle = new DocDefaults();
		/// <summary>
		/// The style marked as the default paragraph style when the document has one; otherwise an
		/// empty Style.
		/// </summary>
		public Style ModifiedStyle = new Style();

		/// <summary>
		/// Resolved default run formatting: it starts from RunInfo's defaults, the document
		/// defaults are laid over them, and then the default paragraph style chain is laid over
		/// that.
		/// </summary>
		public RunInfo DefaultRunInfo = new RunInfo();
		/// <summary>
		/// Set only by the Document constructor when a default paragraph style exists; it gates the
		/// style-chain pass.
		/// </summary>
		public bool DefaultRunInfoModified = false;

		public DocInfo() { }

		public DocInfo(Document doc) {
			Style modifiedstyle = new Style();
			// Dictionary.Add throws on a duplicate StyleId, so style ids must be unique. When
			// several paragraph styles are marked default, the last one read wins.
			foreach (Style s in doc.MainDocumentPart.StyleDefinitionsPart.Styles.Elements<Style>()) {
				this.DocStyles.Add(s.StyleId, s);
				if (s.Type == StyleValues.Paragraph && s.Default != null && (bool)s.Default) {
					this.DefaultRunInfoModified = true;
					modifiedstyle = s;
					this.ModifiedStyle = s;
				}
			}

			//	the document defaults come first; the default paragraph style chain is applied over them
			this.DocDefaultStyle = doc.MainDocumentPart.StyleDefinitionsPart.Styles.DocDefaults;

			// DocDefaults, RunPropertiesDefault and RunPropertiesBaseStyle are dereferenced
			// without checks, so each must exist. Each property below is copied only when present;
			// otherwise the RunInfo default stays.
			if (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.FontSize != null)
				this.DefaultRunInfo.FontSize = this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.FontSize.Val;

			// Bold counts as on when the element has no val or a true val; an explicit false
			// leaves the default false. Italic below follows the same rule.
			if ((this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold.Val == null) ||
			   (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold.Val != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Bold.Val.Value))
				this.DefaultRunInfo.IsBold = true;

			if ((this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic.Val == null) ||
			   (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic.Val != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Italic.Val.Value))
				this.DefaultRunInfo.IsItalic = true;

			// Underline is on when the element has no val or any val other than none, e.g. single
			// or double.
			if ((this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline.Val == null) ||
			   (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline.Val != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Underline.Val != UnderlineValues.None))
				this.DefaultRunInfo.IsUnderline = true;

			if (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Color != null && this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Color.Val != null)
				this.DefaultRunInfo.Color = this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Color.Val.Value;

			if (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.VerticalTextAlignment != null)
				if (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.VerticalTextAlignment.Val != null)
					this.DefaultRunInfo.VerticalTextAlignment.Val = this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.VerticalTextAlignment.Val;

			if (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.CharacterScale != null)
				if (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.CharacterScale.Val != null)
					this.DefaultRunInfo.CharacterScale.Val = this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.CharacterScale.Val;

			if (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Spacing != null)
				if (this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Spacing.Val != null)
					this.DefaultRunInfo.Spacing.Val = this.DocDefaultStyle.RunPropertiesDefault.RunPropertiesBaseStyle.Spacing.Val;

			if (this.DefaultRunInfoModified) {
				Stack<Style> styleContainer = new Stack<Style>();
				HashSet<Style> visitedStyles = new HashSet<Style>();

				bool hasBaseStyle = true;
				//	collect the chain of paragraph styles the default style is based on
				while (hasBaseStyle) {
					// Each pass pushes the current style and marks it visited before looking at
					// its base, so the stack ends with the root base style on top.
					styleContainer.Push(modifiedstyle);
					visitedStyles.Add(modifiedstyle);

					// BasedOn is followed only to a paragraph style not yet visited, so a cycle
					// such as A based on B based on A ends the walk instead of looping. A BasedOn
					// id missing from DocStyles throws KeyNotFoundException.
					if (modifiedstyle.BasedOn != null && modifiedstyle.BasedOn.Val != null && DocStyles[modifiedstyle.BasedOn.Val].Type == StyleValues.Paragraph
						&& !visitedStyles.Contains(DocStyles[modifiedstyle.BasedOn.Val])) {
						modifiedstyle = DocStyles[modifiedstyle.BasedOn.Val];
					}
					else {
						hasBaseStyle = false;
					}

								
				}

				// Popping applies the root base first and the default style last, so derived
				// settings override base ones. Example: A based on B based on C pushes A, B, C;
				// C's size 20 is applied first, then A's 24 replaces it, giving 24.
				while (styleContainer.Count() != 0) {
					modifiedstyle = styleContainer.Pop();
					// A style without run properties changes nothing.
					if (modifiedstyle.StyleRunProperties != null) {
						if (modifiedstyle.StyleRunProperties.FontSize != null && modifiedstyle.StyleRunProperties.FontSize.Val != null) {
							this.DefaultRunInfo.FontSize = modifiedstyle.StyleRunProperties.FontSize.Val;
						}

						// A bold element with no val counts as on; an explicit false clears a bold
						// set by a base style.
						if (modifiedstyle.StyleRunProperties.Bold != null)
							this.DefaultRunInfo.IsBold = modifiedstyle.StyleRunProperties.Bold.Val == null || modifiedstyle.StyleRunProperties.Bold.Val.Value;

						if (modifiedstyle.StyleRunProperties.Italic != null)
							this.DefaultRunInfo.IsItalic = modifiedstyle.StyleRunProperties.Italic.Val == null || modifiedstyle.StyleRunProperties.Italic.Val.Value;

						// An underline val of none clears underline inherited from a base style;
						// any other val, or no val, sets it.
						if (modifiedstyle.StyleRunProperties.Underline != null)
							this.DefaultRunInfo.IsUnderline = modifiedstyle.StyleRunProperties.Underline.Val == null || modifiedstyle.StyleRunProperties.Underline.Val != UnderlineValues.None;

						if (modifiedstyle.StyleRunProperties.Color != null && modifiedstyle.StyleRunProperties.Color.Val != null) {
							this.DefaultRunInfo.Color = modifiedstyle.StyleRunProperties.Color.Val.Value;
						}

						if (modifiedstyle.StyleRunProperties.VerticalTextAlignment != null)
							if (modifiedstyle.StyleRunProperties.VerticalTextAlignment.Val != null)
								this.DefaultRunInfo.VerticalTextAlignment.Val = modifiedstyle.StyleRunProperties.VerticalTextAlignment.Val;

						if (modifiedstyle.StyleRunProperties.CharacterScale != null)
							if (modifiedstyle.StyleRunProperties.CharacterScale.Val != null)
								this.DefaultRunInfo.CharacterScale.Val = modifiedstyle.StyleRunProperties.CharacterScale.Val;

						if (modifiedstyle.StyleRunProperties.Spacing != null)
							if (modifiedstyle.StyleRunProperties.Spacing.Val != null)
								this.DefaultRunInfo.Spacing.Val = modifiedstyle.StyleRunProperties.Spacing.Val;
					}
				}

			}
		}

		/// <summary>
		/// Fills only the style table and document defaults. DefaultRunInfo keeps RunInfo's
		/// defaults and DefaultRunInfoModified stays false, since no resolution runs here.
		/// </summary>
		public DocInfo(List<Style> styles, DocDefaults docDefaultes) {
			this.DocDefaultStyle = docDefaultes;
			foreach (Style s in styles) {
				this.DocStyles.Add(s.StyleId, s);
			}
		}
	}
}
