/*
 * Holds the text and effective formatting of a single run, mirroring the fields of
 * DefaultProperties, and renders them as a labelled block for inspection.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml;

namespace zalsaRen.Checkers.Font
{
	/// <summary>
	/// Description of RunInfo.
	/// </summary>
	public class RunInfo
	{
		/// <summary>
		/// 具体数据
		/// </summary>
		public string Text;

		/// <summary>
		/// These are Open XML StringValue rather than string, so an unset size or color stays null
		/// and prints as empty text.
		/// </summary>
		public StringValue FontSize;
		public StringValue Color;
		
		public bool IsBold;
		public bool IsUnderline;
        public bool IsItalic;
		//与paragraph不同，run可直接使用font和RunFond
		public FontFamily FontFamily = new FontFamily();        //w:rFonts

        /// <summary>
        /// These are created empty, so until they are set their Val is null and ToString prints it
        /// as empty text.
        /// </summary>
        public VerticalTextAlignment VerticalTextAlignment = new VerticalTextAlignment();
        public CharacterScale CharacterScale = new CharacterScale();
        public Spacing Spacing = new Spacing();

        /// <summary>
        /// Italic and underline appear under the short labels IsI and IsU.
        /// </summary>
        public override string ToString()
        {
            return "******** - New  Run - ********\n" +
                   "[ innertext (" + Text + ") ]\n" +
                   "[ fontsize (" + FontSize + ") ]" + 
                   " [ IsBold (" + IsBold.ToString() + ") ]" +
                   " [ IsI (" + IsItalic.ToString() + ") ]" +
                   " [ IsU (" + IsUnderline.ToString() + ") ]\n" +
                   "[ color (" + Color + ")]\n" +
                   "[ fontfamily (" + FontFamily.ToString() + ") ]\n" +
                   "[ VerticalTextAlignment ( " + VerticalTextAlignment.Val + " )]" +
                   "\n[ CharacterScale (" + CharacterScale.Val + ") ]" +
                   "\n[ Spacing (" + Spacing.Val + ") ]" +
                   "\n******** - Run Over - ********\n";
        }
	}
}
