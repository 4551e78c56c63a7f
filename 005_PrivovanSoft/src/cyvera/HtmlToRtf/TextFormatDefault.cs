namespace cyvera.HtmlToRtf {
	/// <summary>
	/// No field has an initial value here, so every number starts at 0 and every flag at false.
	/// </summary>
	public class TextFormatDefault {
		public int fontColor, bgColor,bgColorParagraph; // colors in argb format
		public float fontSize;
		public int fontFamily;
		public eAlign alignTextH, alignTextV; 
		public eAlign align; // combines both alignTextH and alignTextV  

		public int sb,sa,li,fi,ri; // space before, space after, list indent, first line indent, right indent
		public bool bold, italic, underline, strike, super, sub, nobr;
	}	
}
