/*
 * Character classifiers and run-width estimates used to judge spacing between runs. Both width
 * methods read the run's effective font size, spacing and character scale through
 * FontServices.Helper and turn them into one per-character unit. They then weigh each character as
 * a full or half unit using the classifier methods. ToHostApplicationEnumeration maps an int to
 * HostApplications.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using zalsaRen.Core;

namespace zalsaRen.Interop
{
    public static class Extentions
    {
        static string alphabetAndDigits = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        static string fullWidthPunctuation = "。，”“：；、！？";
        /// <summary>
        /// True only for ASCII digits and letters listed in alphabetAndDigits.
        /// </summary>
        public static bool InAlphabetOrNumber(this char c)
        {
            return alphabetAndDigits.Contains(c);
        }
        /// <summary>
        /// Covers only the full-width marks listed in fullWidthPunctuation.
        /// </summary>
        public static bool IsPunctuation(this char c)
        {
            return fullWidthPunctuation.Contains(c);
        }

        public static bool IsSyntaxRequringAdditionalSpacingBetweenRun(this char c)
        {
            // True for a character in either list.
            return IsPunctuation(c) || InAlphabetOrNumber(c);
        }

        /// <summary>
        /// Returns the trailing ASCII spaces plus one. For example, "ab  " stops at 'b' (index 1)
        /// and gives 4 - 1 = 3. An empty or all-space string gives its length. Tabs and full-width
        /// spaces count as non-space.
        /// </summary>
        public static int GetLastCharacterNotSpaceCount(this string s)
        {
            for (int c = s.Length - 1; c >= 0; c--)
            {
                if (s[c] != ' ')
                {
                    return s.Length - c;
                }
            }
            return s.Length;
        }

        /// <summary>
        /// Returns the leading ASCII spaces plus one. For example, "  ab" stops at index 2 and
        /// gives 3. An all-space string returns its length, so "   " and "  a" both give 3.
        /// </summary>
        public static int GetFirstCharacterNotSpaceCount(this string s)
        {   
            for (int c = 0; c < s.Length; c++)
            {
                if (s[c] != ' ')
                {
                    return c + 1;
                }
            }
            return s.Length;
        }

        /// <summary>
        /// Estimates a run's printed width; characters in alphabetAndDigits, fullWidthPunctuation or
        /// spaces count as half a unit, all other characters as one.
        /// </summary>
        public static double GetRunCharacterLengthCountingWhiteSpace(this Run run, WordprocessingDocument wd, Boolean addAdditionalSpace = false)
        {
            double fontHightInCentiMeterBasedOnRun = 10.5;
            double spaceWidthBetweenCharactersInCentimeterBasedOnRun = 0.1;
            double wordScaleFactorBasedOnRun = 1;

            var runInfo = new FontServices.Helper(wd.MainDocumentPart.Document).GetRunInfo(run);

            // FontSize.Value is halved, then multiplied by 2.54/7.2. For example, "21" gives 10.5
            // * 0.3528 ≈ 3.70. double.Parse throws if the value is not numeric.
            fontHightInCentiMeterBasedOnRun = double.Parse(runInfo.FontSize.Value) / 2 * (2.54 / 7.2);
            // Integer division by 20 runs before scaling, so spacing below 20 becomes 0, and 30
            // becomes 1, then ≈ 0.353.
            spaceWidthBetweenCharactersInCentimeterBasedOnRun = ((int)runInfo.Spacing.Val / 20) * (2.54 / 7.2);
            // A character scale of 0 is treated as 100%, and 150 gives 1.5.
            wordScaleFactorBasedOnRun = (long)runInfo.CharacterScale.Val == 0 ? 1 : (long)runInfo.CharacterScale.Val / 100.0;

            // Counts the half-unit characters: those in either list plus ASCII spaces.
            int nonEnglishCharacters = run.InnerText.Where((char o) => { return (o.InAlphabetOrNumber() || o.IsPunctuation()) || o == ' '; }).Count();

            double textWidthInCentimeterBasedOnRun = 0;
            // With unit u = size * scale + spacing, u = 4 and spacing = 0.5, "ab中" has 1 full and
            // 2 half characters: 1*4 - 0.5 + 2*4/2 = 7.5. A single character gets no spacing
            // deduction, so "中" is 4 and "a" is 2. An empty run gives 0.
            if (run.InnerText.Length > 1)
            {
                textWidthInCentimeterBasedOnRun = (fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun +
               spaceWidthBetweenCharactersInCentimeterBasedOnRun) * (run.InnerText.Length - nonEnglishCharacters) -
               spaceWidthBetweenCharactersInCentimeterBasedOnRun + nonEnglishCharacters * (fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun + spaceWidthBetweenCharactersInCentimeterBasedOnRun) / 2;
            }
            else
            {
                textWidthInCentimeterBasedOnRun = (fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun +
               spaceWidthBetweenCharactersInCentimeterBasedOnRun) * (run.InnerText.Length - nonEnglishCharacters) + (fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun + spaceWidthBetweenCharactersInCentimeterBasedOnRun) / 2 * nonEnglishCharacters;
            }

            // The optional extra is half a unit, for example 2 when u = 4.
            if (addAdditionalSpace)
            {
                textWidthInCentimeterBasedOnRun += (fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun + spaceWidthBetweenCharactersInCentimeterBasedOnRun) / 2;
            }

            return textWidthInCentimeterBasedOnRun;
        }

        public static double GetRunCharacterLengthIgnoringStartingWhiteSpace(this Run run, WordprocessingDocument wd, Boolean addAdditionalSpace = false)
        {
            double fontHightInCentiMeterBasedOnRun = 10.5;
            double spaceWidthBetweenCharactersInCentimeterBasedOnRun = 0.1;
            double wordScaleFactorBasedOnRun = 1;

            var runInfo = new FontServices.Helper(wd.MainDocumentPart.Document).GetRunInfo(run);

            fontHightInCentiMeterBasedOnRun = double.Parse(runInfo.FontSize.Value) / 2*(2.54/7.2);
            spaceWidthBetweenCharactersInCentimeterBasedOnRun = ((int)runInfo.Spacing.Val / 20) * (2.54 / 7.2);
            wordScaleFactorBasedOnRun = (long)runInfo.CharacterScale.Val == 0 ? 1 : (long)runInfo.CharacterScale.Val / 100.0;

            
            // Only the text after the leading whitespace is counted, and of it only the half-width
            // characters add half a unit; TrimStart removes full-width spaces too, not just spaces.
            int nonEnglishCharacters = run.InnerText.TrimStart().Where((char o) => { return (o.InAlphabetOrNumber() || o.IsPunctuation()) || o == ' '; }).Count();

            // Counts every leading character TrimStart removes, which covers all Unicode
            // whitespace. These characters add no width.
            int countSpaceStart = run.InnerText.Length - run.InnerText.TrimStart().Length;

            double textWidthInCentimeterBasedOnRun = 0;
            // The branch tests the trimmed length. For example, "  a" has one counted character,
            // so the single-character formula applies and no spacing is deducted. Trailing spaces
            // are still counted as half units.
            if (run.InnerText.Length- countSpaceStart > 1)
            {
                textWidthInCentimeterBasedOnRun = (run.InnerText.Length - countSpaceStart - nonEnglishCharacters) * (spaceWidthBetweenCharactersInCentimeterBasedOnRun + fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun) -
                spaceWidthBetweenCharactersInCentimeterBasedOnRun + nonEnglishCharacters * (spaceWidthBetweenCharactersInCentimeterBasedOnRun + fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun) / 2;
            }
            else
            {
                textWidthInCentimeterBasedOnRun = (run.InnerText.Length - countSpaceStart - nonEnglishCharacters) * (spaceWidthBetweenCharactersInCentimeterBasedOnRun + fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun) +
                nonEnglishCharacters * (spaceWidthBetweenCharactersInCentimeterBasedOnRun + fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun) / 2;
            }


            if (addAdditionalSpace)
            {
                textWidthInCentimeterBasedOnRun += (spaceWidthBetweenCharactersInCentimeterBasedOnRun + fontHightInCentiMeterBasedOnRun * wordScaleFactorBasedOnRun) / 2;
            }

            return textWidthInCentimeterBasedOnRun;
        }


        /// <summary>
        /// Returns HostApplications.Unknown for every input, including 1.
        /// </summary>
        internal static HostApplications ToHostApplicationEnumeration(this int i)
        {
            if (i == 1) return HostApplications.Unknown; else
                return HostApplications.Unknown;
        }
    }
}
