/*
 * Holds a whole RTF document: page size, margins, character set, layout flags, the font, color,
 * style, list and list-override tables, and a list of sections stored as items. Loading turns a
 * file, stream or string into bytes and passes them to RtfParser. The parser calls Dispatch as
 * header keywords arrive, and Dispatch copies page and margin values into both the document and
 * the parser state's current section format. Saving renders the header, then the tables, then each
 * section into a StringBuilder, which is written out one byte per character. Reset supplies the
 * defaults and runs only from the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace PrivovanSoft.Document.Html
{
	internal class RtfDocument : RtfContent
	{
		public bool UseHTMLParagraphAutoSpacing { get; set; }
		public bool WidowOrphanControl { get; set; }

		/// <summary>
		/// Write-only property. The assigned value is discarded, and the setter only sets _trial to
		/// true.
		/// </summary>
		public string Serial { set { _trial = true; } }
		/// <summary>
		/// Casts the last item to RtfSection, so the document must hold at least one item before
		/// this is read.
		/// </summary>
		public new RtfSection LastSection
		{
			get { return (RtfSection)this[ItemCount - 1]; }
		}

		//
		// paperw and paperh in twentieths (1/20) of a point.
		//
		private int _paperw;
		public int PageWidth
		{
			get { return _paperw; }
			set { _paperw = value; }
		}

		private int _paperh;
		public int PageHeight
		{
			get { return _paperh; }
			set { _paperh = value; }
		}

		//
		// margin left.
		//
		private int _margl;
		public int MarginLeft
		{
			get { return _margl; }
			set { _margl = value; }
		}

		private int _margr;
		public int MarginRight
		{
			get { return _margr; }
			set { _margr = value; }
		}

		private int _margt;
		public int MarginTop
		{
			get { return _margt; }
			set { _margt = value; }
		}

		private int _margb;
		public int MarginBottom
		{
			get { return _margb; }
			set { _margb = value; }
		}

		internal int _deff; // default font
		internal RtfCharSet _charset; // character set
		internal int _ansicpg; // ANSI code page

		private bool _landscape;
		public bool Landscape
		{
			get { return _landscape; }
			set { _landscape = value; }
		}

		/// <summary>
		/// 720 twentieths of a point is 36 points, or half an inch. DefaultTab has no setter, so
		/// only code that reaches the internal field can change it.
		/// </summary>
		internal int _deftab = 720;
		public int DefaultTab
		{
			get { return _deftab; }
		}

		//
		// Contained objects
		//
		private RtfFontCollection fonts;
		public RtfFontCollection Fonts
		{
			get { return fonts; }
		}

		private RtfColorCollection colors;
		public RtfColorCollection Colors
		{
			get { return colors; }
		}

		private RtfStyleSheet stylesheet;
		public RtfStyleSheet StyleSheet
		{
			get { return stylesheet; }
		}

		private RtfListTable listtable;
		public RtfListTable ListTable
		{
			get { return listtable; }
			set { listtable = value; }
		}

		private RtfListOverrideTable listoverridetable;
		public RtfListOverrideTable ListOverrideTable
		{
			get { return listoverridetable; }
			set { listoverridetable = value; }
		}

		//
		// Default attribute
		//
		public RtfColor DefaultColor
		{
			// Returns the first entry of the color table.
			get { return Colors[0]; }
		}

		public RtfFont DefaultFont
		{
			get
			{
				// The collection indexer takes a list position, not an RTF font number, and
				// returns null when _deff is out of range. Example: _deff = 5 with two fonts gives
				// null, so the first font is used instead. The collection constructor always puts
				// a font there.
				RtfFont f = Fonts[_deff];
				if (f != null)
					return f;
				return Fonts[0];
			}
		}

		//
		// RTF source reset
		//
		private void Reset()
		{
			// 12240 / 20 = 612 points, which is 8.5 inches; 15840 / 20 = 792 points, which is 11
			// inches. The top and bottom margins of 1134 are about 2 cm each.
			PageWidth = 12240;
			PageHeight = 15840;
			MarginLeft = 1701; //left 3cm
			MarginRight = 850; //right 1.5cm
			MarginTop = MarginBottom = 1134;

			// _deff is not set here, so a new document keeps its default of 0.
			_charset = RtfCharSet.ansi;
			_ansicpg = 0;
			_landscape = false;

			UseHTMLParagraphAutoSpacing = false;
			WidowOrphanControl = false;
		}


		private bool _trial;


		//
		// Constructor
		//

		public RtfDocument()
			: base()
		{
			// All tables are created before Reset runs. The font collection already holds one
			// default font at this point.
			objectType = RtfObjectType.Document;
			fonts = new RtfFontCollection();
			colors = new RtfColorCollection();
			stylesheet = new RtfStyleSheet();
			listtable = new RtfListTable();
			listoverridetable = new RtfListOverrideTable();
			_trial = true;
			Reset();
		}

		/// <summary>
		/// Parses into this instance in place. Nothing here clears existing sections or tables
		/// first.
		/// </summary>
		public new void LoadFromBytes(byte[] array)
		{
			RtfParser p = new RtfParser(array);
			p.ParseDocument(this);
		}

		public void LoadFromString(string inputString)
		{
			// The string is encoded as UTF-8, so any non-ASCII character reaches the parser as a
			// multi-byte sequence.
			LoadFromBytes(Encoding.UTF8.GetBytes(inputString));
		}

		public new void LoadFromFile(string filename)
		{

			// Failures to open the file reach the caller. Exceptions thrown while reading or
			// parsing are passed on as well, and the document may be left partly loaded.
			using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
				try
				{
					LoadFromStream(fs);
				}
				catch (Exception)
				{ throw; }
		}

		public void LoadFromStream(Stream stream)
		{
			// Reads the entire stream into memory before parsing starts.
			byte[] buff = RandomAccessFileOrArray.InputStreamToArray(stream);
			// convert it
			this.LoadFromBytes(buff);
		}

		private void AddTrialInfo()
		{
		}

		public new StringBuilder ToStringBuilder()
		{
			if (_trial)
				AddTrialInfo();

			// A fresh RtfState is built on each call, and the rtf destination is opened on it
			// before Render walks the document.
			RtfState state = new RtfState(this);
			state.NewDestination(RtfKeyword.kw_rtf);
			StringBuilder sb = new StringBuilder();
			Render(state, sb);
			return sb;
		}

		public new void SaveToStream(Stream stream)
		{
			StringBuilder sb = this.ToStringBuilder();

			char[] buff = new char[sb.Length];
			sb.CopyTo(0, buff, 0, sb.Length);

			for (int i = 0; i < buff.Length; i++)
			{
				// Casting keeps only the low 8 bits of each char. For example, U+0410 is written
				// as byte 0x10.
				stream.WriteByte((byte)buff[i]);
			}
		}

		public new void SaveToFile(string filename)
		{

			// FileMode.Create truncates an existing file. Save errors are passed on to the caller
			// after that, but a failed save can leave a short or empty file.
			using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
				try
				{
					this.SaveToStream(fs);
				}
				catch (Exception)
				{ throw; }
		}

		/// <summary>
		/// Copies the document's current page layout into the new section. Later changes to the
		/// document's layout do not reach sections that already exist.
		/// </summary>
		public RtfSection AddSection()
		{
			RtfSection section = new RtfSection();
			// setup default page layout
			section.Format.PageWidth = this.PageWidth;
			section.Format.PageHeight = this.PageHeight;
			section.Format.MarginLeft = this.MarginLeft;
			section.Format.MarginRight = this.MarginRight;
			section.Format.MarginTop = this.MarginTop;
			section.Format.MarginBottom = this.MarginBottom;
			section.Format.Landscape = this.Landscape;
			// The section is appended at the end, so it becomes LastSection.
			this.AddItem(section);
			return section;
		}

		//
		// Parser callbacks
		//

		internal void Dispatch(RtfState state, RtfKeyword keyword, int value)
		{
			// Each page and margin keyword updates both the document field and the current section
			// format in the parser state, so the section being built gets the same value.
			if (keyword == RtfKeyword.kw_paperw)
			{
				_paperw = value;
				state.SectionFormat.PageWidth = value;
				return;
			}
			if (keyword == RtfKeyword.kw_paperh)
			{
				_paperh = value;
				state.SectionFormat.PageHeight = value;
				return;
			}
			if (keyword == RtfKeyword.kw_margl)
			{
				_margl = value;
				state.SectionFormat.MarginLeft = value;
				return;
			}

			if (keyword == RtfKeyword.kw_margr)
			{
				_margr = value;
				state.SectionFormat.MarginRight = value;
				return;
			}

			if (keyword == RtfKeyword.kw_margt)
			{
				_margt = value;
				state.SectionFormat.MarginTop = value;
				return;
			}

			if (keyword == RtfKeyword.kw_margb)
			{
				_margb = value;
				state.SectionFormat.MarginBottom = value;
				return;
			}

			// For subgroup-1 keywords, the charset comes from the keyword's DefaultValue, and the
			// value argument is ignored.
			if (keyword.SubGroup == 1)
			{
				_charset = (RtfCharSet)keyword.DefaultValue;
				return;
			}

			if (keyword == RtfKeyword.kw_ansicpg)
			{
				_ansicpg = value;
				return;
			}

			// The next three flags are only ever set to true by Dispatch. A later keyword cannot
			// clear them.
			if (keyword == RtfKeyword.kw_landscape)
			{
				_landscape = true;
				return;
			}

			if (keyword == RtfKeyword.kw_htmautsp)
			{
				UseHTMLParagraphAutoSpacing = true;
				return;
			}

			if (keyword == RtfKeyword.kw_widowctrl)
			{
				WidowOrphanControl = true;
				return;
			}

		}

		//
		// Rendering methods
		//

		internal override void Render(RtfState state, StringBuilder sb)
		{
			// RTF header
			RtfKeyword.kw_groupbegin.Render(sb);

			// Header order: rtf version, charset, code page and default font keyword, then the
			// five tables, then page layout and flags.
			RtfKeyword.kw_rtf.Render(sb, 1, true);

			// A charset other than these four emits no charset keyword.
			switch (this._charset)
			{
				case RtfCharSet.ansi:
					RtfKeyword.kw_ansi.Render(sb);
					break;
				case RtfCharSet.mac:
					RtfKeyword.kw_mac.Render(sb);
					break;
				case RtfCharSet.pc:
					RtfKeyword.kw_pc.Render(sb);
					break;
				case RtfCharSet.pca:
					RtfKeyword.kw_pca.Render(sb);
					break;
			}

			RtfKeyword.kw_ansicpg.Render(sb, _ansicpg);
			RtfKeyword.kw_stshfdbch.Render(sb, 0, true);
			sb.Append('\n');

			Fonts.Render(state, sb);
			Colors.Render(state, sb);
			StyleSheet.Render(state, sb);
			ListTable.Render(state, sb);
			ListOverrideTable.Render(state, sb);

			RtfKeyword.kw_jexpand.Render(sb);
			RtfKeyword.kw_viewkind.Render(sb, 1, true); // Page view
			RtfKeyword.kw_paperw.Render(sb, PageWidth, true);
			RtfKeyword.kw_paperh.Render(sb, PageHeight, true);
			RtfKeyword.kw_margl.Render(sb, MarginLeft, true);
			RtfKeyword.kw_margr.Render(sb, MarginRight, true);
			RtfKeyword.kw_margt.Render(sb, MarginTop, true);
			RtfKeyword.kw_margb.Render(sb, MarginBottom, true);

			// Boolean overloads write the keyword according to the flag.
			RtfKeyword.kw_landscape.Render(sb, Landscape);
			RtfKeyword.kw_htmautsp.Render(sb, UseHTMLParagraphAutoSpacing);
			RtfKeyword.kw_widowctrl.Render(sb, WidowOrphanControl);

			// The whole document
			for (int i = 0; i < ItemCount; i++)
			{
				((RtfSection)GetItem(i)).Render(state, sb);
				// A separator is written only between sections. Three sections produce two
				// separators.
				if (i < ItemCount - 1)
					sb.Append(RtfKeyword.kw_sect);
			}

			sb.Append(RtfKeyword.kw_groupend);
		}
	}
}
