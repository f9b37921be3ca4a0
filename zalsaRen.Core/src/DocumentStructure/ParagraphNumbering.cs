using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml;
namespace zalsaRen.Core.DocumentStructure
{
    /// <summary>
    /// Provides functions for numbering in documents
    /// </summary>
    public class ParagraphNumbering
    {
        /// <summary>
        /// Given a specific numId and certain level, the function extract its corresponding Level object from the abstractNum collection or numberinginstance collection
        /// The precedure is 
        /// 1.check the override settings for this level defined in the numbering instance, this is the cascade effect of the latter over the former.
        /// 2.otherwise get the level object defined in the abstractive numbering collection
        /// 3.if the startOverride is defined, then it replaces the start value of the level.
        /// 4.if no level is found, check the numbering of the linked numbering style and the styles it is based on
        /// </summary>
        /// <param name="numId">numberId</param>
        /// <param name="lvl">level</param>
        /// <param name="abstractNumCollection">the abstract num sub-document</param>
        /// <param name="instanceNumCollection">the number instance sub-document</param>
        /// <returns></returns>
        public static Level GetResolvedLevel(int numId, int lvl, IEnumerable<AbstractNum> abstractNumCollection, IEnumerable<NumberingInstance> instanceNumCollection,Dictionary<string,Style> styleDict, out AbstractNum abstractNum, bool treatNumIdAsAbstractId = false)
        {
            // The out value is reset here and reassigned by every inner lookup, so on return it
            // holds the AbstractNum of the last lookup tried, not necessarily the first.
            abstractNum = null;
            Level resolvedLevel=_GetResolvedLevel(numId, lvl, abstractNumCollection, instanceNumCollection, out abstractNum, treatNumIdAsAbstractId);
            if (resolvedLevel != null)
                return resolvedLevel;
            if (abstractNum != null)
                if (abstractNum.NumberingStyleLink != null)
                {
                    string style = abstractNum.NumberingStyleLink.Val;
                    // The style indexer throws KeyNotFoundException when the linked style id is
                    // not in styleDict; it is not caught here.
                    Style Style = styleDict[style];
                    NumberingProperties styleNumPr;
                    int styleNumId;
                    int styleLevel;
                    if (Style.StyleParagraphProperties != null)
                        if (Style.StyleParagraphProperties.NumberingProperties != null)
                        {
                            styleNumPr = Style.StyleParagraphProperties.NumberingProperties;
                            if (styleNumPr.NumberingId != null)
                            {
                                styleNumId = styleNumPr.NumberingId.Val;
                                // A style that names a numbering id but no level reference is read
                                // as level 0.
                                styleLevel=0;
                                if(styleNumPr.NumberingLevelReference!=null)
                                     styleLevel = styleNumPr.NumberingLevelReference.Val;
                                // The lookup of the linked style itself comes before any of its
                                // base styles, so a level found there wins over one from a base
                                // style.
                                resolvedLevel = _GetResolvedLevel(styleNumId, styleLevel, abstractNumCollection, instanceNumCollection, out abstractNum, treatNumIdAsAbstractId);
                                if (resolvedLevel != null)
                                    return resolvedLevel;
                            }
                        }
                    // The base chain is followed until a style has no BasedOn; a chain that loops
                    // back on itself never ends.
                    while (Style.BasedOn != null)
                    {
                        // Each step replaces the current style, so only the latest base is checked
                        // on the next pass.
                        Style = styleDict[Style.BasedOn.Val];
                        if (Style.StyleParagraphProperties != null)
                            if (Style.StyleParagraphProperties.NumberingProperties != null)
                            {
                                styleNumPr = Style.StyleParagraphProperties.NumberingProperties;
                                if (styleNumPr.NumberingId != null)
                                {
                                    styleNumId = styleNumPr.NumberingId.Val;
                                    styleLevel = 0;
                                    if (styleNumPr.NumberingLevelReference != null)
                                        styleLevel = styleNumPr.NumberingLevelReference.Val;
                                    resolvedLevel = _GetResolvedLevel(styleNumId, styleLevel, abstractNumCollection, instanceNumCollection, out abstractNum, treatNumIdAsAbstractId);
                                    if (resolvedLevel != null)
                                        return resolvedLevel;
                                }
                            }
                    }
                }
            return null;
        }
        private static Level _GetResolvedLevel(int numId, int lvl, IEnumerable<AbstractNum> abstractNumCollection, IEnumerable<NumberingInstance> instanceNumCollection, out AbstractNum abstractNum, bool treatNumIdAsAbstractId = false)
        {
            abstractNum = null;
            //the resolved level  predefine  null
            Level resolvedLevel=null;
            //the level override carrying a start override
            LevelOverride levelOverride = null;
            //abstNumId should be first be assigned with the numId
            int abstNumId = numId;
            if (treatNumIdAsAbstractId)
            {
                //get the abstractNum objct from abstractnum collection
                abstractNum = abstractNumCollection.FirstOrDefault(o => (int)o.AbstractNumberId == abstNumId);
            }
            //when treateNumIdAsAbstractId=false, we query the instance collection first to get the abstNumId
            else
            {

                // Only the first instance with a matching id is used; any later duplicate is
                // ignored.
                NumberingInstance numberingInstance = instanceNumCollection.FirstOrDefault(o => (int)o.NumberID == numId);
                if (numberingInstance == null)
                    return null;
                if (numberingInstance.AbstractNumId == null)
                    return null;
                //get the numId corresponding the abstractNumId
                abstNumId=numberingInstance.AbstractNumId.Val;
                //find the AbstractNum object from  Abstract colleciton
                abstractNum = abstractNumCollection.FirstOrDefault(o => (int)o.AbstractNumberId == abstNumId);
                //find the level overrided for this level
                LevelOverride levelOverrideWithLevel = numberingInstance.ChildElements.FirstOrDefault(o => o is LevelOverride && (o as LevelOverride).LevelIndex != null && (int)(o as LevelOverride).LevelIndex == lvl && (o as LevelOverride).Level != null) as LevelOverride;

                //if the overrided level
                if (levelOverrideWithLevel != null)
                    resolvedLevel = levelOverrideWithLevel.Level;

                //find the start override for this level
                levelOverride = numberingInstance.ChildElements.FirstOrDefault(o => o is LevelOverride && (o as LevelOverride).LevelIndex != null && (int)(o as LevelOverride).LevelIndex == lvl && (o as LevelOverride).Elements<StartOverrideNumberingValue>().Count() != 0) as LevelOverride;

                if (resolvedLevel != null)
                {
                    if (levelOverride != null)
                    {
                        // The level object is shared with the document tree, so writing the start
                        // override here changes the loaded numbering part itself. This line
                        // assumes the override's first child is the start override and that the
                        // level already has a start value.
                        resolvedLevel.StartNumberingValue.Val = (levelOverride.FirstChild as StartOverrideNumberingValue).Val;

                    }
                    // Defaults are filled in after the override is applied: a missing start
                    // becomes 1 and a missing restart becomes -1, the marker that
                    // AdjustNumberingInformation reads as "no explicit restart".
                    resolvedLevel.StartNumberingValue = resolvedLevel.StartNumberingValue != null ? resolvedLevel.StartNumberingValue : new StartNumberingValue { Val = 1 };

                    resolvedLevel.LevelRestart = resolvedLevel.LevelRestart != null ? resolvedLevel.LevelRestart : new LevelRestart { Val = -1 };
                    // A level defined inside the override is returned without looking at the
                    // abstract definition, and its NumberingFormat is not defaulted.
                    return resolvedLevel;
                }
            }
            // This is reached when no override level exists, or when the id is treated as an
            // abstract id; abstractNum is dereferenced here without a null check.
            resolvedLevel = abstractNum.ChildElements.FirstOrDefault(o => o is Level && (int)(o as Level).LevelIndex == lvl) as Level;

            //the start value in the instance level override replaces the one of the abstract level
            if (!treatNumIdAsAbstractId)
                if (levelOverride != null && resolvedLevel != null)
            {
                // The start override applies to a copy, so other instances of the same abstract
                // level keep the level's own start.
                resolvedLevel = (Level)resolvedLevel.CloneNode(true);
                resolvedLevel.StartNumberingValue = new StartNumberingValue { Val = levelOverride.Elements<StartOverrideNumberingValue>().First().Val };
            }
            if (resolvedLevel == null)
                return null;
            resolvedLevel.StartNumberingValue = resolvedLevel.StartNumberingValue != null ? resolvedLevel.StartNumberingValue : new StartNumberingValue { Val = 1 };

            resolvedLevel.LevelRestart = resolvedLevel.LevelRestart != null ? resolvedLevel.LevelRestart : new LevelRestart { Val = -1 };
            resolvedLevel.NumberingFormat = resolvedLevel.NumberingFormat != null ? resolvedLevel.NumberingFormat : new NumberingFormat();
            return resolvedLevel;
        }

        internal Dictionary<Paragraph, string> ParagraphNumberingLevelText = new Dictionary<Paragraph, string>();
        /// <summary>
        /// Maps abstract numbering id to level index to counter value.
        /// </summary>
        internal Dictionary<int, Dictionary<int, int>> AbstractNumId_LvlId_CurrentIdx = new Dictionary<int, Dictionary<int, int>>();

        /// <summary>
        /// Per paragraph, the number label built by AdjustNumberingInformation, e.g. "2.1.3".
        /// </summary>
        internal Dictionary<Paragraph, string> ParagraphNumberingDecimalFmt = new Dictionary<Paragraph, string>();

        /// <summary>
        /// Per paragraph, the number format of its level, recorded by
        /// DocumentStructureHelper.GetParagraphLevelNumbering.
        /// </summary>
        internal Dictionary<Paragraph, NumberFormatValues> ParagraphNumberingFormat = new Dictionary<Paragraph, NumberFormatValues>();


        private List<NumberingInformation> numberingInformation = new List<NumberingInformation>();

        /// <summary>
        /// Per abstract numbering id, the deepest level referenced by the last label built, used to
        /// detect a step back to a shallower level.
        /// </summary>
        private Dictionary<int, int> abstractLastLevelRefernence = new Dictionary<int, int>();

        Regex levelNumberPattern = new Regex(@"(\d+)", RegexOptions.Compiled);

        /// <summary>
        /// Moves the counters for one numbered paragraph and records its decimal label. It must be
        /// called in document order, since each call depends on the counters left by earlier calls.
        /// Calling it twice for the same paragraph throws from Dictionary.Add.
        /// </summary>
        internal void AdjustNumberingInformation(int abstractId, int lvl, String lvlText, int startVal, int restartVal, IEnumerable<AbstractNum> abstractNumCollection, IEnumerable<NumberingInstance> numInsCollection, Paragraph para, Dictionary<string, Style> styleDict)
        {


            //1.first of all make sure the current startVal and restartVal on current lvl has been registered in numberingInformation container
            NumberingInformation numberingInfo = this.numberingInformation.FirstOrDefault(o => o.lvlId == lvl && o.abstractNumId == abstractId);
            //if not , register first
            if (numberingInfo == null)
            {
                // Begins one below the start so the first increment yields the start value, e.g.
                // start 1 gives 0 and then 1.
                numberingInfo = new NumberingInformation { abstractNumId = abstractId, lvlId = lvl, currentIdx = startVal - 1, Start = startVal, Restart = restartVal };
                this.numberingInformation.Add(numberingInfo);
            }
            //2.find some container information about the abstractId
            if (this.abstractLastLevelRefernence.ContainsKey(abstractId))
                if (this.abstractLastLevelRefernence[abstractId] > lvl)
                {
                    //only for spacial numId

                    foreach (NumberingInformation num in this.numberingInformation)
                    {
                        if (num.abstractNumId != abstractId)
                            continue;
                        //encounter the special case 
                        if ((num.Restart == -1) && (num.lvlId > lvl))
                        {
                            // With no explicit restart, every deeper level begins again.
                            num.currentIdx = num.Start - 1;
                            continue;
                        }
                        //encounter the normal case this reset to start-1 
                        if (num.Restart > lvl)
                        {
                            // With an explicit restart, the level is reset when the restart value
                            // is greater than the current level index.
                            num.currentIdx = num.Start - 1;
                        }
                    }

                }


            //for every matched number in the level text, like %1 %2 %3, put its current value into the decimal format

            MatchCollection matches = levelNumberPattern.Matches(lvlText);
            StringBuilder sb = new StringBuilder();
            // Tracks the deepest level index referenced in the level text; -1 means no placeholder
            // was found.
            int deepestLevel = -1;

            List<NumberingInformation> paragraphNumberings = new List<NumberingInformation>();

            foreach (Match m in matches)
            {

                // Digits at the very start of the text have no '%' before them and are copied as
                // literal text.
                if (m.Groups[1].Index == 0)
                {
                    sb.Append(m.Groups[1].Value + ".");
                }
                else
                {
                    int beforeIdx = m.Groups[1].Index - 1;
                    if (lvlText[beforeIdx] == '%')
                    {
                        //parse the character of group[2] into lvl at current
                        NumberingInformation levelNumbering = this.numberingInformation.FirstOrDefault(o => o.lvlId == int.Parse(m.Groups[1].Value[0].ToString()) - 1 && o.abstractNumId == abstractId);
                        if (levelNumbering == null)
                        {
                            Level missingLevel = GetResolvedLevel(abstractId, int.Parse(m.Groups[1].Value[0].ToString()) - 1, abstractNumCollection, numInsCollection, styleDict, out AbstractNum abstractNum, true);
                            // This counter starts at the start value rather than one below it,
                            // unlike the new entry made at the top of this method.
                            levelNumbering = new NumberingInformation { lvlId = (int)missingLevel.LevelIndex, abstractNumId = abstractId, Start = (int)missingLevel.StartNumberingValue.Val, currentIdx = (int)missingLevel.StartNumberingValue.Val, Restart = (int)missingLevel.LevelRestart.Val };
                            this.numberingInformation.Add(levelNumbering);
                        }
                        //if this is exactly the lvl that we work on ,we increment the numbter of the counter
                        if (levelNumbering.lvlId == lvl)
                        {
                            levelNumbering.currentIdx++;
                        }
                        // A counter still at 0, for a level referenced before any paragraph at
                        // that level was seen, shows the level's start value instead.
                        if (levelNumbering.currentIdx == 0)
                        {
                            levelNumbering.currentIdx = levelNumbering.Start;
                        }


                        //%3.
                        if (m.Value.Length != 1)
                        {
                            sb.Append(levelNumbering.currentIdx.ToString() + m.Value.Substring(1, m.Value.Length - 1) + ".");
                        }
                        else
                        {
                            sb.Append(levelNumbering.currentIdx.ToString() + ".");
                        }

                        paragraphNumberings.Add(levelNumbering);
                        if (deepestLevel < int.Parse(m.Groups[1].Value[0].ToString()) - 1)
                        {
                            deepestLevel = int.Parse(m.Groups[1].Value[0].ToString()) - 1;
                        }
                    }
                    else
                    {
                        sb.Append(m.Groups[1].Value + ".");

                    }

                }
            }
            //system decimal fmt on paragraph
            ParagraphNumberingDecimalFmt.Add(para, sb.ToString().Substring(0, sb.ToString().Length - 1));
            //* update lastpLvlReference
            try
            {
                // The indexer setter adds the key when it is missing, so this assignment stores
                // the value in both cases.
                this.abstractLastLevelRefernence[abstractId] = deepestLevel;
            }
            catch 
                { this.abstractLastLevelRefernence.Add(abstractId, deepestLevel); }


        }
        /// <summary>
        /// Counter state for one level of one abstract numbering definition, unique by the pair
        /// (abstractNumId, lvlId).
        /// </summary>
        private class NumberingInformation
        {
            public int Restart;
            public int Start;
            public int lvlId;
            public int abstractNumId;
            public int currentIdx;
            /// <summary>
            /// Only 0 or -1 is returned, so this gives equality on the key pair, not an ordering.
            /// </summary>
            public int CompareTo(NumberingInformation other)
            {
                if (this.lvlId == other.lvlId && this.abstractNumId == other.abstractNumId)
                {
                    return 0;
                }
                else
                    return -1;
            }
            /// <summary>
            /// This overload is not an override of object.Equals, so hashed collections and LINQ do
            /// not use it.
            /// </summary>
            public bool Equals(NumberingInformation obj)
            {
                return this.CompareTo(obj) == 0;
            }

            public override string ToString()
            {
                return "numInsId: " + this.abstractNumId + "    lvl: " + this.lvlId + "    Current: " + this.currentIdx;
            }
        }
        /// <summary>
        /// when the invoker querys numbering level  from para who is numberbing, 
        /// we Systhesise a decimal format}
        /// This means we sets the numberring format as Decimal,that is we have to get raw number, however,
        /// we cannot get raw number from the paragraph,so we have to give up the advantage from Word software, that is that number generation depends on the format and level values.
        /// there's a pattern for the second level,since according to the format ,the second level value contains the value of its containing first lvl,this means we have to get its parent
        /// value , then increment the 2nd level ourselves.
        /// Though we cannot resolve this problem completely,it is easy to decrease the number since the clear pattern and synthesised enough to produce the satisfactory result.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public int GetTitleParagraphLevelInferedByNumbering(Paragraph p)
        {
            string numberingLevelText;
            try
            {
                numberingLevelText = ParagraphNumberingLevelText[p];
                // The level is the count of '%' placeholders, e.g. "%1.%2." gives 2.
                return numberingLevelText.Split('%').Length - 1;
            }
            catch
            { 
                 // Any failure, including a paragraph that was never recorded, becomes this
                 // exception.
                 throw new ApplicationException("This paragraph does not contain numbering inforamtion");
            }
        }
        public string GetParagraphLevelText(Paragraph p)
        {
            string containedNumberingString;
        
            try
            {
                containedNumberingString = ParagraphNumberingLevelText[p];
                return containedNumberingString;
            }
            catch
            {
                throw new ApplicationException("This paragraph does not contain numbering inforamtion");
            }
        }
        public NumberFormatValues GetParagraphFormatValue(Paragraph p)
        {
            NumberFormatValues format;
            if (ParagraphNumberingFormat.TryGetValue(p, out format))
                return format;
            throw new ApplicationException("This paragraph does not have a numbering property");
        }
        public string GetParagraphLevelStringUnformated(Paragraph p) {
            try
            {
                string decimalFmt = ParagraphNumberingDecimalFmt[p];
                return decimalFmt;
            }
            catch
            {
                throw new ApplicationException("This paragraph does not have a numbering property");
            }
        }
    }
}
