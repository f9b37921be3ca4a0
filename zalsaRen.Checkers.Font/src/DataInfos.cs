using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace zalsaRen.Checkers.Font
{
	/// <summary>
	/// Description of FontFamily.
	/// </summary>
	public class FontFamily
	{
		/*****************
		 * w:rFonts
		 * <w:Font w:ascii="华文新魏" w:fareast="隶书" w:hint="fareast"/>
		 * */
		
		/// <summary>
		/// xml中<w:Font 之后的属性值，文档中设置的字体
		/// </summary>
		public string Font;

		/// <summary>
		/// 西欧语言字体格式1
		/// </summary>
		public string AsciiTheme;
		/// <summary>
		/// 西欧语言字体格式2
		/// 示例   head/body 还有可能具体的字体
		/// </summary>
		public string Ascii;
		
		/// <summary>
		/// 亚洲字体1
		/// </summary>
		public string EastAsiaTheme;
		/// <summary>
		/// 亚洲字体2
		/// </summary>
		public string EastAsia;
		
		/// <summary>
		/// 不支持的特定范围1
		/// </summary>
		public string HighAnsiTheme;
		/// <summary>
		/// 不支持的特定范围2
		/// </summary>
		public string HighAnsi;
		
		/// <summary>
		/// 填充顺序
		/// </summary>
		public string Hint;		//"default", "eastAsia", "cs"；
		/// <summary>
		/// Every field starts as the literal string "null" rather than a null reference, so
		/// ToString and string comparisons never meet a real null; callers must test for "null" to
		/// detect a font slot the document never set.
		/// </summary>
		public FontFamily()
		{
            EastAsiaTheme
                = EastAsia
                = HighAnsi
                = HighAnsiTheme
                = Hint
				= AsciiTheme
				= Ascii
				= Font
				= "null";
		}
		
		/// <summary>
		/// 为了测试输出
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Concatenation order fixes the debug text layout; the values printed are whatever was
			// copied in, theme names included as their enum text.
			return "asciitheme: " + AsciiTheme + 
				   " ascii: " + Ascii + 
				   " eastasiatheme: " + EastAsiaTheme + 
				   " eastasia: " + EastAsia + 
				   " highansitheme: " + HighAnsiTheme + 
				   " highansi: " + HighAnsi + 
				   " hint: " + Hint +
				   "  font:  " + Font;
		} 	
	}
	
	/// <summary>
	/// Description of DefaultProperties.
	/// </summary>
	public class DefaultProperties
	{
        /// <summary>
        /// 字体
        /// </summary>
		public FontFamily FontFamily = new FontFamily();
		/// <summary>
		/// 加粗
		/// </summary>
		public bool IsBold;			// 使用是否为bold注意区分，这里判断太过粗糙
		/// <summary>
		/// 下划线
		/// </summary>
		public bool IsUnderline;	
		/// <summary>
		/// 斜体
		/// </summary>
		public bool IsItalic;		// 同上
		
		/// <summary>
		/// 字号
		/// </summary>
		public string Fontsize;
		
		/// <summary>
		/// 颜色
		/// </summary>
		public string Color;

        /// <summary>
        /// These three are Open XML elements used only as value holders; they are not attached to
        /// any document tree.
        /// </summary>
        public Wordprocessing.VerticalTextAlignment VerticalTextAlignment = new VerticalTextAlignment();
        public CharacterScale CharacterScale = new CharacterScale();
        public Spacing Spacing = new Spacing();
        /// <summary>
        /// Defaults stand for "nothing specified": not bold, underlined or italic, size "null",
        /// color "auto", baseline position, and zero character scale and spacing.
        /// </summary>
        public DefaultProperties()
        {
            IsBold = false;
            IsUnderline = false;
            IsItalic = false;
            Fontsize = "null";
            Color = "auto";
            VerticalTextAlignment.Val = VerticalPositionValues.Baseline;
            // Zero here means unset, not a real scale; a document value replaces it only when
            // present.
            CharacterScale.Val = 0;
            Spacing.Val = 0;   
        }
	}	
}
