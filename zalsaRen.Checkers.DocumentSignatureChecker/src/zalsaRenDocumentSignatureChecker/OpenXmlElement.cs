/*
 * Declares an empty internal class with no members.
 */
namespace zalsaRenDocumentSignatureChecker
{
    internal class OpenXmlElement
    {
    }
}
