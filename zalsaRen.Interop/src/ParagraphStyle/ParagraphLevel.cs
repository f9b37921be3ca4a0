/*
 * Finds the numbering level definition that applies to a numbered paragraph. It collects abstract
 * numbering definitions and numbering instances from the numbering part, gets a style dictionary,
 * and reads the paragraph's numId and ilvl. These go to ParagraphNumbering.GetResolvedLevel when
 * an instance with that numId exists; otherwise the result is null.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using zalsaRen.Core.DocumentStructure;

namespace zalsaRen.Interop.ParagraphStyle {
	public static class ParagraphLevel {

		/// <summary>
		/// Resolves the level corresponding to the paragraph.  
		/// </summary>
		public static Level GetParagraphLevel(Paragraph element, WordprocessingDocument wd, Core.HostApplications ha = Core.HostApplications.Unknown) {
			// The numbering part, the paragraph's ParagraphProperties, and NumberingProperties
			// with its NumberingId and NumberingLevelReference are dereferenced without checks, so
			// each must be present.
			var numberingDefinitionsPart = wd.MainDocumentPart.NumberingDefinitionsPart;
			var numbering = numberingDefinitionsPart.Numbering;
			IEnumerable<AbstractNum> aAbstractNums = null;
			IEnumerable<NumberingInstance> aNumberingInstances = null;
			if (numbering != null) {
				aAbstractNums = numbering.ChildElements
					.Where(o => o.GetType() == typeof(AbstractNum))
					.Cast<AbstractNum>();
				aNumberingInstances = numbering.ChildElements
					.Where(o => o.GetType() == typeof(NumberingInstance))
					.Cast<NumberingInstance>();
			}
			var styleDef = ParagraphPropertiesHelper.FastGetStyleDict(wd, ha);
			var numberingProperties = element.ParagraphProperties.NumberingProperties;
			var refId = numberingProperties.NumberingId.Val;
			var ilvl = numberingProperties.NumberingLevelReference.Val;
			if (aNumberingInstances != null && aAbstractNums != null
				&& aNumberingInstances.FirstOrDefault(o => refId == o.NumberID.Value) != null) {
				Level level = ParagraphNumbering.GetResolvedLevel(refId, ilvl, aAbstractNums, aNumberingInstances, styleDef, out AbstractNum refAbstractNum, false);
				if (level != null) { return level; }
			}
			return null;
		}
	}
}
