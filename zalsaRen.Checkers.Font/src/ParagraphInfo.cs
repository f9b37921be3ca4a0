/*
 * Holds one paragraph's style id and the RunInfo of each of its runs, and prints them between
 * banner lines for inspection.
 */
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Wordprocessing;


namespace zalsaRen.Checkers.Font
{
	/// <summary>
	/// Description of ParagraphInfo.
	/// </summary>
	public class ParagraphInfo
	{
		/// <summary>
		/// 每一段的样式id
		/// </summary>
        public String ParagrahStyleId;

        /// <summary>
        /// Runs are kept in the order they are added.
        /// </summary>
        public List<RunInfo> RunInfos = new List<RunInfo>();
        public ParagraphInfo()
        {
            // Until a style id is assigned, the text "0" is the value printed.
            ParagrahStyleId = "0";
        }

        public override string ToString()
        {
            string re = "************ - New Paragraph - *************\n"
                        + "[ ParagraphStyleId ] ( " + ParagrahStyleId + " )\n";
            foreach (RunInfo ri in RunInfos)
            {
                re += ri.ToString() + "\n";
            }
            re += "************* - Paragraph Over - ***********\n\n";
            return re;
        }
	}
}
