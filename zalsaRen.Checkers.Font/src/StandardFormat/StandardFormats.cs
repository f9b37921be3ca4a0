/*
 * Declares an internal class whose only member is an empty parameterless constructor, so instances
 * hold no state.
 */
using DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Checkers.Font.StandardFormat
{
    internal class StandardFormats
    {
        public StandardFormats()
        {
        }
    }
}
