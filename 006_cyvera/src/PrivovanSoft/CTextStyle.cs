namespace PrivovanSoft
{
	/// <summary>
	/// Summary description for CTextStyle.
	/// </summary>
	public class CTextStyle
	{

        #region FIELD HIDING...
        CTextAlignment textAlignment;
        int fontSize;
        CFontColor	fontColor;
		eHyperlinkTarget	hyperlinkTarget;
		bool	hyperlinkDetect;
		bool	inlineCSS;
		string	fontFace;
		eFont	font;
		string unusedText;
		internal string title;
		internal eHtmlParts htmlParts;
		string styleName;
		int startCSSNumber;
		internal string css;

		#endregion

		public CTextStyle()
		{
			unusedText = "";
			title = $"U";
			htmlParts = eHtmlParts.Html_completely;
			textAlignment = new CTextAlignment();
			fontSize = 0;
			fontColor = new CFontColor();
			fontFace = "";
			styleName = $"s";
			startCSSNumber = 1;
			font = eFont.Enable;
			HyperlinkTarget = eHyperlinkTarget.None;
			hyperlinkDetect = true;
			inlineCSS = false;
		}

		/// <summary>
		/// Text Color
		/// </summary>
		public CFontColor FontColor
		{
			set
			{
				fontColor = value;
			}
			get
			{
				return fontColor;
			}
		}
		
		public eHyperlinkTarget HyperlinkTarget
		{
			set
			{
				hyperlinkTarget = value;
			}
			get
			{
				return hyperlinkTarget;
			}
		}
		
		public bool HyperlinkDetect
		{
			set
			{
				hyperlinkDetect = value;
			}
			get
			{
				return hyperlinkDetect;
			}
		}
		
		public bool InlineCSS
		{
			set
			{
				inlineCSS = value;
			}
			get
			{
				return inlineCSS;
			}
		}
		
		public CTextAlignment TextAligment
		{
			set
			{
                textAlignment = value;
			}
			get
			{
                return textAlignment;
			}
		}
		
		public string Title
		{
			set
			{
				title = value;
			}
			get
			{
				return title;
			}
		}

		/// <summary>
		/// Text Size, example:  4
		/// </summary>
		public int FontSize
		{
			set
			{
                fontSize = value;
			}
			get
			{
                return fontSize;
			}
		}

		public eFont Font
		{
			set
			{
				font = value;
			}
			get
			{
				return font;
			}
		}

		public string FontFace
		{
            set
            {
                fontFace = value;
            }
            get
            {
                return fontFace;
            }
		}
		public string StyleName
		{
			set
			{
				styleName = value;
			}
			get
			{
				return styleName;
			}
		}

		public int StartCSSNumber
		{
			set
			{
				startCSSNumber = value;
			}
			get
			{
				return startCSSNumber;
			}
		}

		/// <summary>
		/// CTextStyle.CFontColor class for RTF supports of colored text.
		/// </summary>
		public class CFontColor
		{
            internal int red;
            internal int green;
            internal int blue;
			public CFontColor()
			{
                red = -1;
                green = -1;
                blue = -1;
				
			}

			/// <summary>
			/// Set a color of font  (example 0, 0, 0 - black color we will set)
			/// </summary>
			public void SetRGB(int R, int G, int B)
			{
				red = R;
                green = G;
                blue = B;
			}

			/// <summary>
			/// Set a color of font automatically (in this case the color will depend at settings of Web Browser)
			/// </summary>
			public void Auto()
			{
                red = -1;
                green = -1;
                blue = -1;
			}

			/// <summary>
			/// Get a color of font (example R = 0, G = 0, B = 0, black color)
			/// </summary>
			public void GetRGB(ref int R, ref int G, ref int B)
			{
				R = red;
                G = green;
                B = blue;
			}
		}

		/// <summary>
		/// CTextStyle.CTextAlignment class for RTF supports of aligning of text.
		/// </summary>
		public class CTextAlignment
		{
            internal int alignment;
			public CTextAlignment()
			{
                alignment = -1;

			}

			/// <summary>
			/// Set auto alignment of text (left alignment with RTL text or right alignment with LTR text)
			/// </summary>
			public void Auto()
			{
                alignment = -1;
			}

			/// <summary>
			/// Set a left alignment of text
			/// </summary>
			public void Left()
			{
                alignment = 1;
			}

			/// <summary>
			/// Set a center alignment of text
			/// </summary>
			public void Center()
			{
                alignment = 2;
			}

			/// <summary>
			/// Set a right alignment of text
			/// </summary>
			public void Right()
			{
                alignment = 3;
			}

            /// <summary>
            /// Set a justification alignment of text
            /// </summary>
            public void Justify()
            {
                alignment = 4;
            }
		}
    }
}
