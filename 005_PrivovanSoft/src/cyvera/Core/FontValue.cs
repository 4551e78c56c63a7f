namespace cyvera.Core
{
	using System;
	using System.Drawing;

	// ----------------------------------------------------------------------------
	/// <summary>
	/// The FONT record contains information about a font used in the current
	/// Excel workbook. 
	/// </summary>
	// ----------------------------------------------------------------------------
	public class FontValue : ICloneable
	{
		/// <summary>
		/// Height is kept in twentieths of a point, the unit of the FONT record, so 11 pt is 220.
		/// </summary>
		private ushort height;
		private ushort clr;
		private byte bold;
		private byte italic;
		private byte strikethrough;
		private byte outline;
		private byte shadow;
		private byte underline;
		private byte subscript;
		private byte superscript;
		private byte family;
		private byte charset;
		private string fname;

		// ----------------------------------------------------------------------------
		public object Clone()
		{
			// Every field is a value type or an immutable string, so the copy shares nothing that
			// can change.
			FontValue v = new FontValue();
			v.height = this.height;
			v.clr = this.clr;
			v.bold = this.bold;
			v.italic = this.italic;
			v.strikethrough = this.strikethrough;
			v.outline = this.outline;
			v.shadow = this.shadow;

			v.underline = this.underline;
			v.subscript = this.subscript;
			v.superscript = this.superscript;
			v.family = this.family;
			v.charset = this.charset;
			v.fname = this.fname;
			return v;
		}

		// ----------------------------------------------------------------------------
		public override bool Equals(object Value)
		{
			FontValue other = Value as FontValue;
			if (other == null)
				return false;

			// Compares the same fields that GetHashCode mixes, so equal fonts hash alike. String
			// == is ordinal and case-sensitive.
			return
				other.height			== this.height			&&
				other.clr				== this.clr				&&
				other.bold				== this.bold			&&
				other.italic			== this.italic			&&
				other.strikethrough		== this.strikethrough	&&
				other.outline			== this.outline			&&
				other.shadow			== this.shadow			&&
				other.underline			== this.underline		&&
				other.subscript			== this.subscript		&&
				other.superscript		== this.superscript		&&
				other.family			== this.family			&&
				other.charset			== this.charset			&&
				other.fname				== this.fname			;
		}

		// ----------------------------------------------------------------------------
		public override int GetHashCode()
		{
			// Unchecked, so the multiply-and-shift mixing wraps on overflow rather than throwing.
			unchecked
			{
				int hash = 0;
				// The ushort operands are promoted to int, so the colour fills the upper 16 bits
				// and the height the lower 16 bits.
				hash = 33 * hash + (height | clr << 16);
				hash += hash >> 5;
				hash = 33 * hash + (bold | italic << 8 | strikethrough << 16 | outline << 24);
				hash += hash >> 5;
				hash = 33 * hash + (shadow | underline << 8 | subscript << 16 | superscript << 24);
				hash += hash >> 5;
				hash = 33 * hash + (family | charset << 8);
				hash += hash >> 5;
				hash = 33 * hash + fname.GetHashCode();
				hash += hash >> 5;
				return hash;
			}
		}

		// ----------------------------------------------------------------------------
		public double Size
		{
			get { return this.height / 20.0; }
			// Rounds to the nearest twentieth, so 10.5 stores 210 and 10.52 also stores 210.
			set { this.height = (ushort) Math.Round(value * 20); }
		}

		public ushort ColorIndex
		{
			get { return this.clr; }
			set { this.clr = value; }
		}

		/// <summary>
		/// <c>true</c> if the font weight is bold; <c>false</c> otherwise.
		/// </summary>
		public bool Bold
		{
			get { return this.bold > 0; }
			set { this.bold = (byte) (value ? 1 : 0); }
		}
		
		/// <summary>
		/// <c>true</c> if the font is italic; <c>false</c> otherwise.
		/// </summary>
		public bool Italic
		{
			get { return this.italic > 0; }
			set { this.italic = (byte) (value ? 1 : 0); }
		}

		public bool Strikethrough
		{
			get { return this.strikethrough > 0; }
			set { this.strikethrough = (byte) (value ? 1 : 0); }
		}
		
		public bool OutlineFont
		{
			get { return this.outline > 0; }
			set { this.outline = (byte) (value ? 1 : 0); }
		}

		/// <summary>
		/// <c>true</c> if the font has a shadow; <c>false</c> otherwise.
		/// </summary>
		public bool Shadow
		{
			get { return this.shadow > 0; }
			set { this.shadow = (byte) (value ? 1 : 0); }
		}

		public byte Underline
		{
			get { return this.underline; }
			set { this.underline = value; }
		}
		public bool Subscript
		{
			get { return this.subscript > 0; }
			set
			{
				this.subscript = (byte) (value ? 1 : 0);
				// Subscript and superscript exclude each other: setting one true clears the other,
				// and setting one false leaves the other alone.
				if (this.Subscript && this.Superscript)
					this.Superscript = false;
			}
		}
		public bool Superscript
		{
			get { return this.superscript > 0; }
			set
			{
				this.superscript = (byte) (value ? 1 : 0);
				if (this.Subscript && this.Superscript)
					this.Subscript = false;
			}
		}
		public byte Family
		{
			get { return this.family; }
			set { this.family = value; }
		}
		public byte Charset
		{
			get { return this.charset; }
			set { this.charset = value; }
		}
		public string FontName
		{
			get { return this.fname; }
			set { this.fname = value; }
		}

		// ----------------------------------------------------------------------------
		internal Blob ToBlob(XlFileFormat format)
		{
			Blob blob;
			if (format == XlFileFormat.xlExcel5) {
				// Capacity is 4 header bytes, 14 fixed bytes and one length byte, plus one byte
				// per character. "Arial" needs 24.
				blob = new Blob(19 + this.fname.Length); // without 1 byte for encoding
			} else {
				// Adds one flag byte and uses two bytes per character, so "Arial" needs 30.
				blob = new Blob(20 + this.fname.Length*2); // with 1 byte for encoding
			}
			blob.AddWord(0x0031);								// BIFF record id
			blob.AddWord(0x0000);								// record size

			// ----- font data -----

			blob.AddWord(this.height);           				// font height in 1/20" points
			// Bit 1 is italic, bit 3 strikeout, bit 4 outline and bit 5 shadow. Bold is carried by
			// the weight word, not by a flag.
			Int32 afx = ((this.Italic ? 1:0) << 1) | ((this.Strikethrough ? 1:0) << 3) | ((this.OutlineFont ? 1:0) << 4) | ((this.Shadow ? 1:0) << 5);
			blob.AddWord((UInt16)afx);                          // font attributes

			// color
			if (this.clr == 0)
				blob.AddWord(0x7FFF);							// default text color
			else
				blob.AddWord(this.clr);

			// 0x02BC is weight 700 and 0x0190 is weight 400. FromBlob treats only exactly 700 as
			// bold, so any other weight reads as not bold.
			blob.AddWord(this.Bold ? (UInt16)0x02BC : (UInt16)0x0190);// bold weight

			// ----- selective formatting data -----

			blob.AddWord((ushort)(this.Superscript ? 1 : (this.Subscript ? 2 : 0)));	// superscript/subscript
			blob.AddByte(this.Underline);  					    // underline style
			blob.AddByte(this.Family);						// font family
			blob.AddByte(this.Charset);						// character set
			blob.AddByte(0x0000);							// unknown
			
			// The length is a count of characters, not bytes.
			blob.AddByte((byte)this.fname.Length);
			if (format == XlFileFormat.xlExcel5) {
				blob.AddAnsiString(this.fname);
			} else {
				blob.AddByte(0x1);         // flag for unicode
				blob.AddWideString(this.fname);	
			}
			// Record size excludes the 4-byte id and size header. For "Arial" in BIFF8 it is 26.
			blob.SetWord((UInt16)(blob.DataLength - 4), 2);		// record size
			return blob;
		}
		
		// ----------------------------------------------------------------------------
		/// <summary>
		/// Sets all the class members to the values obtained from a BIFF FONT
		/// record.
		/// </summary>
		/// <param name="format">The current Excel file format.</param>
		/// <param name="blob">
		/// A <c>Blob</c> containing the binary FONT record.
		/// </param>
		/// <returns>
		/// <c>true</c> if the record has been successfully decoded;
		/// <c>false</c> otherwise.
		/// </returns>
		// ----------------------------------------------------------------------------
		internal bool FromBlob(XlFileFormat format, Blob blob)
		{
			// This blob starts at the record body, without the id and size words that ToBlob
			// writes.
			UInt32 index = 0;

			// ----- font data -----

			this.height = blob.GetWord(index);
			index += 2;

			UInt16 flags = blob.GetWord(index);
			index += 2;
			this.Italic = (flags & 0x2) == 0x2;
			this.Strikethrough = (flags & 0x8) == 0x8;
			this.OutlineFont = (flags & 0x10) == 0x10;
			this.Shadow = (flags & 0x20) == 0x20;

			// Stored exactly as read, so a colour written as 0x7FFF for index 0 reads back as
			// 0x7FFF.
			this.clr = blob.GetWord(index);
			index += 2;

			this.Bold = blob.GetWord(index) == 0x02BC;
			index += 2;

			// ----- selective formatting data -----

			UInt16 fm = blob.GetWord(index);
			index += 2;
			// Superscript is set before subscript, so when both bits are present, subscript wins
			// and superscript is cleared.
			this.Superscript = (fm & 1) == 1;
			this.Subscript = (fm & 2) == 2;

			this.Underline = blob.GetByte(index++);							// underline style
			this.Family = blob.GetByte(index++);							// font family
			this.Charset = blob.GetByte(index++);							// character set
			index += 1;														// unknown
			// The name starts at offset 14, after the fixed fields.
			this.fname = blob.GetBiffString((int)index, true, format == XlFileFormat.xlExcel97);
			// Always returns true.
			return true;
		}
	}
}
