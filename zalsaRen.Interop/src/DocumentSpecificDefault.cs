/*
 * Resolves a named formatting or settings value for a Word document by searching the document
 * itself, then merging the result with the host application's default. The private lookup checks
 * several places in a fixed order: its cache, the default paragraph style's paragraph and run
 * properties, the settings part's properties and child elements, the document defaults, and
 * finally the host default. Every non-null value found is stored in a per-document cache under the
 * property name, so a repeated lookup returns at the first cache check. The default paragraph
 * style is cached the same way under "DefaultStyle".
 */
using System;
using System.Linq;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

using zalsaRen.Core;

namespace zalsaRen.Interop
{
	public static class DocumentSpecificDefault
	{
		/// <summary>
		/// Answer document specific setting/preference if defined.  Otherwise, answer the zalsaRen-specific default for the passed host application.
		/// </summary>
		public static T GetDefaultOrSettingByPropertyName<T>(string propertyName, Type type, WordprocessingDocument wordDoc, HostApplications ha = HostApplications.MsOffice2007)
		{
			// The cast is done at run time on the merged value; a null result cast to a
			// non-nullable value type throws.
			return (T) GetDefaultOrSettingByPropertyName(propertyName, type, wordDoc, ha);
		}
		public static dynamic GetDefaultOrSettingByPropertyName(string propertyName, Type type, WordprocessingDocument wordDoc, HostApplications ha = HostApplications.MsOffice2007)
		{
			var val = _GetDefaultOrSettingByPropertyName(propertyName, type, wordDoc, ha);
			// The host default is fetched even when the document supplies a value, so both can
			// take part in the merge below.
			var defaultVal = ApplicationSpecificDefaults.GetDefaultValueByAppName(ha, propertyName, type);
			// The document's value gets priority 0 and the host editor default gets priority 1.
			// MergeProperties combines them by that priority; a source without a value takes no
			// part, since MergeProperties takes the type from the first participant.
			Value_Priority_Pair[] props =
				new Value_Priority_Pair[] { new Value_Priority_Pair { priority = 0, value = val }, new Value_Priority_Pair { priority = 1, value = defaultVal } }.Where(o => o.value != null).ToArray();
			object mergedProp = null;
			// mergedProp starts as null and is filled through the ref parameter.
			InitializationServices.MergeProperties(ref mergedProp, props);
			return mergedProp;
		}
		/// <summary>
		/// Returns the first non-null value found in this order. For example, "SpacingBetweenLines"
		/// set on the default paragraph style returns at the style's paragraph properties and skips
		/// the settings part and document defaults.
		/// </summary>
		private static object _GetDefaultOrSettingByPropertyName(string propertyName, Type type, WordprocessingDocument wordDoc, HostApplications ha = HostApplications.MsOffice2007)
		{
			if (wordDoc == null)
				throw new ApplicationException("Parameter 'wordDoc' is null");
			dynamic returnValue = DocumentElementPropertyCache.WordDocDefaultPropertyCache.GetProperty(wordDoc, propertyName);
			if (returnValue != null)
				return returnValue;

			// The default style is cached separately from the property, so lookups of other names
			// skip the style scan below.
			returnValue = DocumentElementPropertyCache.WordDocDefaultPropertyCache.GetProperty(wordDoc, "DefaultStyle");
			Style defaultStyle = null;
			if (returnValue != null)
			{
				defaultStyle = (Style) returnValue;
			}
			else
			{
				var styleChildElements =
					wordDoc.MainDocumentPart.StyleDefinitionsPart.Styles.ChildElements
						.Where(style => style.LocalName == "style").Cast<Style>();
				// For this host, styles from the part with effects are added after the main style
				// part's styles. Union keeps the first of any duplicates judged equal by the
				// comparer, so main-part definitions win. If that part is missing, the exception
				// is caught and only the main styles are used.
				if (ha == HostApplications.MsOffice2007)
				{
					try
					{ // On Aug 4, 2010, confirmed MS Word 2K7 can handle "Styles.WithEffects" on MDX open
						styleChildElements = styleChildElements.Union(wordDoc.MainDocumentPart.StylesWithEffectsPart.Styles.ChildElements
							.Where(o => o.LocalName == "style").Cast<Style>(), new zalsaRen.Core.DocumentStructure.StyleComparer());
					}
					catch { }
				}
				// Picks the first paragraph style marked as default.
				defaultStyle =
					styleChildElements
						.FirstOrDefault(o => o.Type == StyleValues.Paragraph && o.Default != null && o.Default.Value)
						;
				DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, "DefaultStyle", defaultStyle);
				DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, "Styles-Full", styleChildElements);
			}

			if (defaultStyle != null)
			{
				if (defaultStyle.StyleParagraphProperties != null)
				{
					var paragraphProperties = defaultStyle.StyleParagraphProperties;
					try
					{
						// GetProperty returns null when the type has no property of that name.
						// GetValue then throws, the catch swallows it, and the search moves to the
						// next source.
						returnValue = paragraphProperties.GetType().GetProperty(propertyName).GetValue(paragraphProperties, null);
						if (returnValue != null)
						{
							DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, propertyName, returnValue);
							return returnValue;
						}
					}
					catch { }
				}
				if (defaultStyle.StyleRunProperties != null)
				{
					var runProperties = defaultStyle.StyleRunProperties;
					try
					{
						returnValue = runProperties.GetType().GetProperty(propertyName).GetValue(runProperties, null);
						if (returnValue != null)
						{
							DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, propertyName, returnValue);
							return returnValue;
						}
					}
					catch { }
				}
			}
			var realSettings = wordDoc.MainDocumentPart.DocumentSettingsPart.Settings;
			try
			{
				returnValue = realSettings.GetType().GetProperty(propertyName).GetValue(realSettings, null);
				if (returnValue != null)
				{
					DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, propertyName, returnValue);
					return returnValue;
				}
			}
			catch { }
			// Falls back to the first settings child element whose class name is the property name
			// when the settings type has no property of that name.
			dynamic settingElement = realSettings.ChildElements.FirstOrDefault(o => o.GetType().Name == propertyName);
			if (settingElement != null)
			{
				DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, propertyName, settingElement);
				return settingElement;
			}


			// Run-property defaults are tried before paragraph-property defaults, so a name
			// present on both resolves from the run side.
			var defaults = wordDoc.MainDocumentPart.StyleDefinitionsPart.Styles.DocDefaults;
			var defaultRunProperties = defaults.RunPropertiesDefault.RunPropertiesBaseStyle;
			var defaultParagraphProperties = defaults.ParagraphPropertiesDefault.ParagraphPropertiesBaseStyle;
			try
			{
				returnValue = defaultRunProperties.GetType().GetProperty(propertyName).GetValue(defaultRunProperties, null);
				if (returnValue != null)
				{
					DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, propertyName, returnValue);
					return returnValue;
				}
			}
			catch { }
			try
			{
				returnValue = defaultParagraphProperties.GetType().GetProperty(propertyName).GetValue(defaultParagraphProperties, null);
				if (returnValue != null)
				{
					DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, propertyName, returnValue);
					return returnValue;
				}
			}
			catch { }

			// This call passes no type, unlike the public overload. A null result is not cached,
			// so a later call repeats the whole search.
			returnValue = ApplicationSpecificDefaults.GetDefaultValueByAppName(ha, propertyName);
			if (returnValue != null)
				DocumentElementPropertyCache.WordDocDefaultPropertyCache.StoreProperty(wordDoc, propertyName, returnValue);

			return returnValue;
		}
	}
}
