/*
 * Lists five text categories as an enum, valued 0 for EnglishLetter through 4 for Digit.
 */
namespace zalsaRen.Checkers.Font
{
    public enum TextType
    {
        EnglishLetter,
        ChineseWord,
        Space,
        Punctuation,
        Digit,
    }
}
