/*
 * Holds the settings a converter reads while generating Markdown; every property is a plain
 * auto-property with no defaults or checks, so unset strings stay null and unset numbers stay
 * zero.
 */
using zalsaRen.Core;

namespace WordToMarkdown
{
    public class GenerationOptions
    {
        public bool GenerateDecimalTitle
        {
            get;
            set;
        }

        public string SymbolInsertAfterDecimalTitle
        {
            get;
            set;
        }

        public string ReturnPattern
        {
            get;
            set;
        }

        public HostApplications HostApplication
        {
            get;
            set;
        }

        public double PaperWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Compared against paragraph left indents measured in millimetres.
        /// </summary>
        public double TreatAsCodeIndentationThreshold
        {
            get;
            set;
        }

        public string CodeIndentationPattern
        {
            get;
            set;
        }
    }
}
