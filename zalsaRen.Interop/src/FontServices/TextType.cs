namespace zalsaRen.Interop.FontServices
{
    /// <summary>
    /// 文字类型
    /// </summary>
    public enum TextType
    {
        /// <summary>
        /// 西文字母
        /// </summary>
        EnglishLetter,
        /// <summary>
        /// 汉字
        /// </summary>
        ChineseWord,
        /// <summary>
        /// 空格
        /// </summary>
        Space,
        /// <summary>
        /// 标点符号
        /// </summary>
        Punctuation,
        /// <summary>
        /// 数字
        /// </summary>
        Digit,
    }
}
