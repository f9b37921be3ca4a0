using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Interop
{
    static class ApplicationSpecificDefaults
    {
        /// <summary>
        /// In a case that default value also is not specified in word or OpenOffice's default styles.xml file
        /// </summary>
        public static object GetDefaultValueByAppName(Core.HostApplications appName, string propertyName, Type type = null)
        {
            // An int request returns 0 before the host application is checked, so every
            // application gets 0 for integer properties.
            if(type != null && type == typeof(int))
                return 0;

            // The defaults below are those of the editors' Chinese installations and serve every
            // host.
            switch (appName)
            {
                default:
                    if (propertyName == "FontFamily")
                    {
                        return "Calibri";
                    }
                    else if (propertyName == "Indentation")
                    {
                        // Every offset and its character-based counterpart is zero, so no
                        // indentation of any kind applies.
                        return new Indentation() { Left = "0", LeftChars = 0, Right = "0", RightChars = 0, FirstLine = "0", FirstLineChars = 0, Hanging = "0", HangingChars = 0 };
                    }
                    else if (propertyName == "Justification")
                    {
                        return new Justification() { Val = JustificationValues.Left };
                    }
                    else if (propertyName == "FontSize")
                    {
                        var fontSize = new FontSize();
                        // Open XML font sizes are in half-points, so 21 means 10.5 pt.
                        fontSize.Val = "21";
                        return fontSize;
                    }
                    else if (propertyName == "DefaultTabStop")
                    {
                        var tabStop = new DefaultTabStop();
                        // The tab stop is in twentieths of a point, so 420 gives tab stops every
                        // 21 pt.
                        tabStop.Val = (Int16Value) 420;
                        return tabStop;
                    }
                    else if (propertyName == "SpacingBetweenLines")
                    {
                        // Line is in 240ths of a line (259 is 1.08 lines); After is in twips, and the
                        // zero *Lines values leave Before and After to say the spacing.
                        return new SpacingBetweenLines() { Before = "0", After = "320", BeforeLines = 0, Line = "259", AfterLines = 0 };
                    }

                    // An unrecognised property name falls through to the final null.
                    break;
            }

            return null;
        }
    }
}
