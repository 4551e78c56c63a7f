/*
 * Root of the RTF object model: it keeps page size, margins, a font table and a color table, and
 * holds sections as its children. Loading hands a stream to RtfParser, which fills this object.
 * Saving creates an RtfState with kw_rtf as the current destination and calls Render, which writes
 * the header, the font and color tables, the page settings and then each section. New sections
 * take a copy of the page settings current when AddSection is called.
 */
using System.IO;
using System.Text;

namespace cyvera.rtf
{
	/// <summary>
	/// This is a root object in the document object model. A unit of serialization
	/// to or from RTF.
	/// </summary>
	public class RtfDocument : RtfContent
	{
		#region Fields

		private int pageWidth;
		private int pageHeight;
		private int marginLeft;
		private int marginRight;
		private int marginTop;
		private int marginBottom;

		RtfFontCollection fonts;
		RtfColorCollection colors;
		#endregion

		#region Constructors

		public RtfDocument()
		{
			this.objectType = RtfObjectType.Document;

			fonts = new RtfFontCollection ();
			colors = new RtfColorCollection ();
			
			// Defaults are set after the collections exist; these page values are what AddSection
			// copies into each new section unless they are changed first.
			SetDefaultValues ();
		}
		#endregion

		#region Public properties

		public RtfSection LastSection
		{
			get 
			{ 
				// With no children, GetItem receives -1 and returns null, so this yields null
				// rather than throwing; otherwise the last child is cast to RtfSection.
				return (RtfSection)this [ItemCount - 1]; 
			}
		}
		
		/// <summary>
		/// Page width.
		/// </summary>
		public int PageWidth
		{
			get 
			{ 
				return this.pageWidth; 
			}
			set 
			{ 
				pageWidth = value; 
			}
		}

		/// <summary>
		/// Page height.
		/// </summary>
		public int PageHeight
		{
			get 
			{ 
				return this.pageHeight; 
			}
			set 
			{ 
				pageHeight = value; 
			}
		}

		/// <summary>
		/// Left page margin.
		/// </summary>
		public int MarginLeft
		{
			get 
			{ 
				return this.marginLeft; 
			}
			set 
			{ 
				marginLeft = value; 
			}
		}

		/// <summary>
		/// Right page margin.
		/// </summary>
		public int MarginRight
		{
			get 
			{ 
				return this.marginRight; 
			}
			set 
			{ 
				marginRight = value; 
			}
		}

		/// <summary>
		/// Top page margin.
		/// </summary>
		public int MarginTop
		{
			get 
			{ 
				return this.marginTop; 
			}
			set 
			{ 
				marginTop = value; 
			}
		}

		/// <summary>
		/// Bottom page margin.
		/// </summary>
		public int MarginBottom
		{
			get 
			{ 
				return this.marginBottom; 
			}
			set 
			{ 
				marginBottom = value; 
			}
		}
		
		/// <summary>
		/// The list of fonts in the document.
		/// </summary>
		public RtfFontCollection Fonts
		{
			get 
			{ 
				return fonts; 
			}
		}		
	
		/// <summary>
		/// The list of colors in the document.
		/// </summary>
		public RtfColorCollection Colors
		{
			get 
			{ 
				return colors; 
			}
		}
		#endregion

		#region Private methods

		private void SetDefaultValues ()
		{
			PageWidth = 12240;
			PageHeight = 15840;
			MarginLeft = MarginRight = 1800;
			MarginTop = MarginBottom = 1440;
		}
		#endregion

		#region Stream methods
		
		/// <summary>
		/// Load RTF document from stream.
		/// </summary>
		public void LoadFromStream(Stream stream)
		{
			RtfParser parser = new RtfParser (stream);
			parser.ParseDocument (this);
		}

		public void LoadFromFile(string filename)
		{
			// The file must already exist (FileMode.Open), and it is closed in the finally block
			// even when parsing throws.
			FileStream stream = new FileStream (filename, FileMode.Open, FileAccess.Read);
			try
			{
				LoadFromStream (stream);
			}
			finally
			{
				stream.Close ();
			}
		}
		#endregion

		#region Save methods
		
		public StringBuilder ToStringBuilder ()
		{
			RtfState state = new RtfState (this);
			// The state needs kw_rtf as its current destination before rendering, the same setup
			// SaveToStream uses.
			state.NewDestination (RtfKeyword.kw_rtf);

			StringBuilder sb = new StringBuilder ();
			this.Render (state, sb);
			return sb;
		}

		public void SaveToStream (Stream stream)
		{
			RtfState state = new RtfState (this);
			state.NewDestination (RtfKeyword.kw_rtf);
			
			StringBuilder sb = new StringBuilder ();
			this.Render (state, sb);

			// Each UTF-16 character is written as a single byte holding its low eight bits, so the
			// stream receives exactly sb.Length bytes and characters above 255 keep only those
			// bits.
			char[] chars = new char[sb.Length];
			sb.CopyTo (0, chars, 0, sb.Length);

			for (int i = 0; i < chars.Length; i++)
				stream.WriteByte ((byte)chars[i]);
		}

		public void SaveToFile (string filename)
		{
			// FileMode.Create replaces any existing file of that name.
			FileStream stream = new FileStream (filename, FileMode.Create, FileAccess.Write);
			try
			{
				SaveToStream (stream);
			}
			finally
			{
				stream.Close ();
			}
		}
		#endregion

		#region Content manipulation methods

		public RtfSection AddSection()
		{
			RtfSection section = new RtfSection();
			// The section receives the document's values at this moment; later changes to the
			// document's page properties don't reach sections already added.
			section.Format.PageWidth = this.PageWidth;
			section.Format.PageHeight = this.PageHeight;
			section.Format.MarginLeft = this.MarginLeft;
			section.Format.MarginRight = this.MarginRight;
			section.Format.MarginTop = this.MarginTop;
			section.Format.MarginBottom = this.MarginBottom;
			this.AddItem (section);
			return section;
		}
		
		#endregion

		#region Internal methods
		
		internal void SetValue (RtfKeyword keyword, int value)
		{
			// Called with parsed page keywords; a keyword not listed here changes nothing.
			if (keyword == RtfKeyword.kw_paperw)
				this.pageWidth = value;
			else if (keyword == RtfKeyword.kw_paperh)
				this.pageHeight = value;
			else if (keyword == RtfKeyword.kw_margl)
				this.marginLeft = value;
			else if (keyword == RtfKeyword.kw_margr)
				this.marginRight = value;
			else if (keyword == RtfKeyword.kw_margt)
				this.marginTop = value;
			else if (keyword == RtfKeyword.kw_margb)
				this.marginBottom = value;
		}

		#endregion
		
		#region RtfRenderable Members
		
		internal override void Render (RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render (sb);
			RtfKeyword.kw_rtf.Render (sb, 1, true);

			RtfKeyword.kw_ansi.Render (sb);
			RtfKeyword.kw_stshfdbch.Render (sb, 0, true);
			sb.Append ('\n');

			fonts.Render (state, sb);
			colors.Render (state, sb);
			
			RtfKeyword.kw_jexpand.Render (sb);
			RtfKeyword.kw_viewkind.Render (sb, 1, true);

			RtfKeyword.kw_paperw.Render (sb, pageWidth);
			RtfKeyword.kw_paperh.Render (sb, pageHeight);
			
			RtfKeyword.kw_margl.Render (sb, marginLeft);
			RtfKeyword.kw_margr.Render (sb, marginRight);
			RtfKeyword.kw_margt.Render (sb, marginTop);
			RtfKeyword.kw_margb.Render (sb, marginBottom);

			// Sections are separated by kw_sect only between them: three sections get two
			// separators, and a single section gets none.
			for (int i = 0; i < ItemCount; i++) {
				RtfSection s = (RtfSection)GetItem (i);
				s.Render (state, sb);
				
				if (i < ItemCount - 1)
					sb.Append (RtfKeyword.kw_sect);
			}

			// Closes the group opened at the top of the method.
			sb.Append (RtfKeyword.kw_groupend);
		}
		#endregion
	}
}
