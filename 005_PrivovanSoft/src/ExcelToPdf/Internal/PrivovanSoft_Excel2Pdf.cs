/*
 * Holds a cell's formatting and works out the style a cell finally uses; it also gives a small
 * base for operations that report to a listener once applied. Each CellStyle wraps one data
 * object. Every setter first calls EnsureWritable, which, when data.qTBEqfjlVv() is true, swaps in
 * a clone in the same collection and queues this style through TrackClone, so the write lands on
 * the clone and the old data object is left as it was. Setters also set a flag in
 * changedProperties, and Merge uses those flags so explicitly set values win over inherited ones.
 * ResolveCellStyle layers cell, row and column styles through Combine and Merge, then adds a date
 * format for DateTime values; ConvertToDateTimeIfFormatted goes the other way, turning numbers
 * into DateTime when the format calls for it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Drawing;
using System.Collections;
using System.Drawing.Text;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using cyvera.Spreadsheet;

namespace ExcelToPdf.Internal
{
	/// <summary>
	/// Base for operations whose work is done in Apply and then reported to the stored listener.
	/// </summary>
	internal abstract class NotifyingOperation : Vq68f2PDO3Yl2VJFIDE.DWxx4rPSxd9qtSCRWTf
	{
		/// <summary>
		/// Stores the listener as given; it is used only by ApplyAndNotify.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NotifyingOperation(AYARbQm0li8PZKRGIkM.doWYghmDE5tMlH7WsHf listener)
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			this.listener = listener;
		}

		/// <summary>
		/// Runs Apply before notifying, so the listener's jmiDbwQ5Gsm sees the finished result; if
		/// Apply throws, the listener is not called.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ApplyAndNotify()
		{
			this.Apply();
			this.listener.jmiDbwQ5Gsm(this);
		}

		/// <summary>
		/// Subclasses put the actual change here; call ApplyAndNotify instead when the listener
		/// must hear of it.
		/// </summary>
		protected abstract void Apply();

		/// <summary>
		/// Set by the constructor and passed this operation through jmiDbwQ5Gsm after each
		/// ApplyAndNotify.
		/// </summary>
		protected AYARbQm0li8PZKRGIkM.doWYghmDE5tMlH7WsHf listener;
	}
}

namespace cyvera.Spreadsheet
{
	/// <summary>
	/// Represents the cell style.
	/// </summary>
	public sealed class CellStyle
	{
		/// <summary>
		/// Uses the object returned by styleCollection.A8TEpftctw() directly as its data; any later
		/// write goes through EnsureWritable first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CellStyle(UpmYjTQR0f4YMAr4Kdc.E3y9toQFN9ht1yXtBF1 styleCollection)
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			this.data = (kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy)styleCollection.A8TEpftctw();
		}

		/// <summary>
		/// Copy constructor: starts on the other style's data and clones it into parentCollection,
		/// queuing it with TrackClone, when data.qTBEqfjlVv() is false or the data belongs to
		/// another collection. When qTBEqfjlVv() is true and the collection matches, the data stays
		/// shared until a setter or Merge calls EnsureWritable. The changed flags are copied too,
		/// so Merge keeps treating the same properties as explicitly set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CellStyle(CellStyle style, a0e4SOVoY2Kn0NaWT0.WUHn4gJ52i6HOQTUlk parentCollection)
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			this.data = style.data;
			if (!this.data.qTBEqfjlVv() || this.data.xmPEbQgXmb() != parentCollection)
			{
				this.CloneData(parentCollection);
				this.TrackClone();
			}
			this.changedProperties = style.changedProperties;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:cyvera.Spreadsheet.CellStyle" /> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CellStyle()
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			// Builds new data from a fixed font name and size value; the ExcelFile overload below
			// differs only in taking those two from the file's defaults.
			this.data = new kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy(null, false, "Arial", 200);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:cyvera.Spreadsheet.CellStyle" /> class.
		/// </summary>
		/// <param name="ef">ExcelFile object</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CellStyle(ExcelFile ef)
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			this.data = new kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy(null, false, ef.DefaultFontName, ef.DefaultFontSize);
		}

		/// <summary>
		/// Returns the live data object that this style currently wraps, for use inside the
		/// assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy GetData()
		{
			return this.data;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is default.
		/// </summary>
		public bool IsDefault
		{
			// True only when this style's data is the very object its collection's A8TEpftctw()
			// returns; a separate object with equal values counts as not default.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return object.ReferenceEquals(this.data, this.data.xmPEbQgXmb().A8TEpftctw());
			}
		}

		/// <summary>
		/// Called before every write. When data.qTBEqfjlVv() is true, the data is cloned within its
		/// own collection and the clone is queued; otherwise writes go to the current data in
		/// place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void EnsureWritable()
		{
			if (this.data.qTBEqfjlVv())
			{
				this.CloneData(this.data.xmPEbQgXmb());
				this.TrackClone();
			}
		}

		/// <summary>
		/// Passes the target collection to Clone: the copy constructor uses this to move data into
		/// a different collection, and EnsureWritable uses it to stay in the current one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloneData(a0e4SOVoY2Kn0NaWT0.WUHn4gJ52i6HOQTUlk collection)
		{
			this.data = (kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy)this.data.Clone(collection);
		}

		/// <summary>
		/// Keeps the collection's queue of cloned styles bounded by cHCEPaiZs6. Once the queue is
		/// full, the oldest entry is dequeued and consolidated before this one is added. Example:
		/// with a limit of 3 and three styles queued, a fourth clone consolidates the first, and
		/// the queue stays at 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TrackClone()
		{
			a0e4SOVoY2Kn0NaWT0.WUHn4gJ52i6HOQTUlk collection = this.data.xmPEbQgXmb();
			Queue queue = collection.A5LE1ivyOl();
			if (queue.Count >= collection.cHCEPaiZs6)
			{
				((CellStyle)queue.Dequeue()).Consolidate();
			}
			queue.Enqueue(this);
		}

		/// <summary>
		/// Fills this style from other for every property not flagged in this.changedProperties, so
		/// values set directly here win. Example: if only FontSize was set here, this style keeps
		/// its size and takes alignment, font name and the rest from other. Source values are
		/// copied whether or not other flagged them. The method returns at once, changing nothing,
		/// when raBsL9pCxDW(2688) returns true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Merge(CellStyle other)
		{
			if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(2688))
			{
				return;
			}
			// The writes below go to whatever data EnsureWritable leaves in place, possibly a
			// fresh clone, not to the object held before.
			this.EnsureWritable();
			kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy target = this.data;
			kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy source = other.data;
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.HorizontalAlignment) == 0)
			{
				target.oANz5YCxOQ = source.oANz5YCxOQ;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.VerticalAlignment) == 0)
			{
				target.nqEzDm4voH = source.nqEzDm4voH;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.PatternStyle) == 0)
			{
				target.aD0zQDie7G = source.aD0zQDie7G;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.PatternForegroundColor) == 0)
			{
				target.ukRzHCqRkb = source.ukRzHCqRkb;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.PatternBackgroundColor) == 0)
			{
				target.xq8zZeBArt = source.xq8zZeBArt;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.Indent) == 0)
			{
				target.tiazypiKmX = source.tiazypiKmX;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.Rotation) == 0)
			{
				target.k7WzMnJNP3 = source.k7WzMnJNP3;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.Locked) == 0)
			{
				target.v6Tzreci8o = source.v6Tzreci8o;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FormulaHidden) == 0)
			{
				target.wW8zkFM8HT = source.wW8zkFM8HT;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.WrapText) == 0)
			{
				target.XKRzJh4wuq = source.XKRzJh4wuq;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.ShrinkToFit) == 0)
			{
				target.YOizOaPBFY = source.YOizOaPBFY;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.NumberFormat) == 0)
			{
				target.jujzXQGmOq = source.jujzXQGmOq;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FontName) == 0)
			{
				target.xkoz0ANWEI.yBnzxtd0vm = source.xkoz0ANWEI.yBnzxtd0vm;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FontSize) == 0)
			{
				target.xkoz0ANWEI.jyizLcgfwk = source.xkoz0ANWEI.jyizLcgfwk;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FontColor) == 0)
			{
				target.xkoz0ANWEI.cfHzT8Bh6w = source.xkoz0ANWEI.cfHzT8Bh6w;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FontWeight) == 0)
			{
				target.xkoz0ANWEI.QAlzlKYOmg = source.xkoz0ANWEI.QAlzlKYOmg;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FontItalic) == 0)
			{
				target.xkoz0ANWEI.QAOzmOufiw = source.xkoz0ANWEI.QAOzmOufiw;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FontStrikeout) == 0)
			{
				target.xkoz0ANWEI.puDz29amZk = source.xkoz0ANWEI.puDz29amZk;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FontScript) == 0)
			{
				target.xkoz0ANWEI.WamzpldeB1 = source.xkoz0ANWEI.WamzpldeB1;
			}
			if ((this.changedProperties & kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FontUnderline) == 0)
			{
				target.xkoz0ANWEI.xphzY3t4lP = source.xkoz0ANWEI.xphzY3t4lP;
			}
			// Borders use their own flags in DASzCZ6IAs, not changedProperties. Each of indices 0
			// to 3 is cast to IndividualBorder and mapped to its flag, and both the yJ7zdE0lqA and
			// UVBzAtxrgl entries for that side are copied only when the target lacks that flag.
			for (int i = 0; i < 4; i++)
			{
				if ((target.DASzCZ6IAs & CellBorder.SjRz4PQAyR((IndividualBorder)i)) == 0)
				{
					target.yJ7zdE0lqA[i] = source.yJ7zdE0lqA[i];
					target.UVBzAtxrgl[i] = source.UVBzAtxrgl[i];
				}
			}
			// Index 4 follows the same rule, keyed on the Diagonal flag.
			if ((target.DASzCZ6IAs & MultipleBorders.Diagonal) == 0)
			{
				target.yJ7zdE0lqA[4] = source.yJ7zdE0lqA[4];
				target.UVBzAtxrgl[4] = source.UVBzAtxrgl[4];
			}
			// Taking the union of both flag sets means a later Merge into this style will not
			// overwrite what other had flagged.
			target.DASzCZ6IAs |= source.DASzCZ6IAs;
			this.changedProperties |= other.changedProperties;
		}

		/// <summary>
		/// Replaces data with the result of data.C45EIGVqFb(); if that call throws, the exception
		/// is dropped and the current data is kept. TrackClone calls this on the oldest queued
		/// style.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Consolidate()
		{
			try
			{
				this.data = (kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy)this.data.C45EIGVqFb();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Gets or sets cell's horizontal alignment.
		/// </summary>
		public HorizontalAlignmentStyle HorizontalAlignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.oANz5YCxOQ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setters follow this order: EnsureWritable, then the write, then the flag that
				// Merge checks.
				this.EnsureWritable();
				this.data.oANz5YCxOQ = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.HorizontalAlignment;
			}
		}

		/// <summary>
		/// Gets or sets cell's vertical alignment.
		/// </summary>
		public VerticalAlignmentStyle VerticalAlignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.nqEzDm4voH;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EnsureWritable();
				this.data.nqEzDm4voH = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.VerticalAlignment;
			}
		}

		/// <summary>
		/// Specifies the pattern with which this cell will be filled.
		/// </summary>
		public ExcelFillPattern FillPattern
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Each read creates a new ExcelFillPattern around this style.
				return new ExcelFillPattern(this);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Makes data writable, then hands this style to value.pWszqHrMDk; this method sets
				// no changed flag.
				this.EnsureWritable();
				value.pWszqHrMDk(this);
			}
		}

		/// <summary>
		/// Gets or sets the number of spaces to indent the text in the cell. Value must not be negative.
		/// </summary>
		/// <exception cref="T:System.ArgumentOutOfRangeException">The assigned value is negative.</exception>
		public int Indent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.tiazypiKmX;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Checked before EnsureWritable, so a rejected value leaves the data neither
				// cloned nor changed.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value", value, "Indent must be greater or equal to 0.");
				}
				this.EnsureWritable();
				this.data.tiazypiKmX = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.Indent;
			}
		}

		/// <summary>
		/// Gets or sets the text rotation in the cell.
		/// Values must be between -90 degrees and 90 degrees.
		/// </summary>
		public int Rotation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Vertical text is stored as 255 in the same field, so it reads as 0 here. As a
				// result, assigning 0 while text is vertical matches this getter, returns early
				// and leaves the text vertical; set IsTextVertical to false to clear it.
				if (this.IsTextVertical)
				{
					return 0;
				}
				return this.data.k7WzMnJNP3;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Assigning the current value does nothing and does not flag Rotation.
				if (value == this.Rotation)
				{
					return;
				}
				// The range -90 to 90 is inclusive; 255 can only be written through
				// IsTextVertical.
				if (value < -90 || value > 90)
				{
					throw new ArgumentOutOfRangeException("value", value, "Rotation must be between -90 and 90.");
				}
				this.EnsureWritable();
				this.data.k7WzMnJNP3 = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.Rotation;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether text is rotated vertically (letters are stacked).
		/// </summary>
		public bool IsTextVertical
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.k7WzMnJNP3 == 255;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Writes only on a real change: true on non-vertical text stores 255, false on
				// vertical text resets the rotation to 0, and both set the Rotation flag.
				if (this.IsTextVertical)
				{
					if (!value)
					{
						this.EnsureWritable();
						this.data.k7WzMnJNP3 = 0;
						this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.Rotation;
						return;
					}
				}
				else if (value)
				{
					this.EnsureWritable();
					this.data.k7WzMnJNP3 = 255;
					this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.Rotation;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this cell is locked.
		/// </summary>
		public bool Locked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.v6Tzreci8o;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EnsureWritable();
				this.data.v6Tzreci8o = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.Locked;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether cell's formula is hidden when the worksheet is protected.
		/// </summary>
		public bool FormulaHidden
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.wW8zkFM8HT;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EnsureWritable();
				this.data.wW8zkFM8HT = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.FormulaHidden;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether all the content is displayed in the cell by force wrapping it on multiple lines.
		/// </summary>
		public bool WrapText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.XKRzJh4wuq;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EnsureWritable();
				this.data.XKRzJh4wuq = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.WrapText;
			}
		}

		/// <summary>
		/// Specifies that the size of the displayed text should be reduced in size to fit the cell’s width when displayed in the spreadsheet.
		/// </summary>
		public bool ShrinkToFit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.YOizOaPBFY;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EnsureWritable();
				this.data.YOizOaPBFY = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.ShrinkToFit;
			}
		}

		/// <summary>
		/// Gets or sets the cell’s number format.
		/// </summary>
		/// <value>The number format.</value>
		public string NumberFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.data.jujzXQGmOq;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EnsureWritable();
				// Null is stored as an empty string, so values set here never read back as null;
				// ApplyDateTimeFormat treats an empty format as missing.
				if (value == null)
				{
					value = string.Empty;
				}
				this.data.jujzXQGmOq = value;
				this.changedProperties |= kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior.NumberFormat;
			}
		}

		/// <summary>
		/// Gets or sets the cell's font.
		/// </summary>
		public ExcelFont Font
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Each read creates a new ExcelFont around this style.
				return new ExcelFont(this);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EnsureWritable();
				// Makes data writable and hands this style to value.GXhzVlCnjp; this method sets
				// no changed flag.
				value.GXhzVlCnjp(this);
			}
		}

		/// <summary>
		/// Gets or sets the cell borders.
		/// </summary>
		public CellBorders Borders
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Each read creates a new CellBorders around this style.
				return new CellBorders(this);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EnsureWritable();
				// Makes data writable and hands this style to value.Qh6zbDltAP; this method sets
				// no changed flag.
				value.Qh6zbDltAP(this);
			}
		}

		/// <summary>
		/// Row and column styles apply only when values is null; otherwise the given style comes
		/// back unchanged. A row or column reporting IsStyleDefault is skipped as null. With
		/// RowThenColumn, the row's flagged properties win over the column's, otherwise the
		/// column's win; the cell's own style then wins over that result. Example: the cell sets
		/// FontSize, the row WrapText and the column Indent; the result carries all three, and any
		/// clash is settled in that order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static CellStyle ResolveRowColumnStyle(RowColumnResolutionMethod method, ExcelRow row, ExcelColumn column, jdBrVgl7sMaJTLkXStj.KaBtKslj12E3iZf5Aqx values, CellStyle style)
		{
			if (values == null)
			{
				CellStyle rowStyle;
				if (!row.IsStyleDefault)
				{
					rowStyle = row.Style;
				}
				else
				{
					rowStyle = null;
				}
				CellStyle columnStyle;
				if (!column.IsStyleDefault)
				{
					columnStyle = column.Style;
				}
				else
				{
					columnStyle = null;
				}
				CellStyle combined;
				if (method == RowColumnResolutionMethod.RowThenColumn)
				{
					combined = CellStyle.Combine(rowStyle, columnStyle);
				}
				else
				{
					combined = CellStyle.Combine(columnStyle, rowStyle);
				}
				style = CellStyle.Combine(style, combined);
			}
			return style;
		}

		/// <summary>
		/// Null on either side yields the other unchanged. When first.GetData().qTBEqfjlVv() is
		/// true, a copy of first is merged, and its EnsureWritable in Merge clones the data, so
		/// first is untouched; otherwise first itself is merged and returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static CellStyle Combine(CellStyle first, CellStyle second)
		{
			if (first == null)
			{
				return second;
			}
			if (second == null)
			{
				return first;
			}
			CellStyle cellStyle;
			if (first.GetData().qTBEqfjlVv())
			{
				cellStyle = new CellStyle(first, first.GetData().xmPEbQgXmb());
			}
			else
			{
				cellStyle = first;
			}
			cellStyle.Merge(second);
			return cellStyle;
		}

		/// <summary>
		/// Applies row and column layering, then the DateTime default format. Afterwards, if the
		/// result's data.qTBEqfjlVv() is false, it calls K1mzvEChpW() on the file's OFhsU2gd47F()
		/// collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static CellStyle ResolveCellStyle(ExcelWorksheet worksheet, int row, int column, jdBrVgl7sMaJTLkXStj.KaBtKslj12E3iZf5Aqx values, object value, CellStyle style)
		{
			ExcelFile excelFile = worksheet.RwcUO154j5();
			style = CellStyle.ResolveRowColumnStyle(excelFile.RowColumnResolutionMethod, worksheet.Rows[row], worksheet.Columns[column], values, style);
			CellStyle.ApplyDateTimeFormat(value, ref style, excelFile);
			if (style != null && !style.GetData().qTBEqfjlVv())
			{
				excelFile.OFhsU2gd47F().K1mzvEChpW();
			}
			return style;
		}

		/// <summary>
		/// Acts only for DateTime values whose style has no number format. A missing style is
		/// created in the file's OFhsU2gd47F() collection; a style whose data.qTBEqfjlVv() is true
		/// is first replaced by a copy, so the caller's object is not changed. The new style is
		/// passed back through ref.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ApplyDateTimeFormat(object value, ref CellStyle style, ExcelFile file)
		{
			if (value is DateTime && (style == null || style.NumberFormat == null || style.NumberFormat.Length == 0))
			{
				if (style == null)
				{
					style = new CellStyle(file.OFhsU2gd47F());
				}
				else if (style.GetData().qTBEqfjlVv())
				{
					style = new CellStyle(style, style.GetData().xmPEbQgXmb());
				}
				style.NumberFormat = "yyyy-m-d hh:mm";
			}
		}

		/// <summary>
		/// Turns an int or double into DateTime when the style's format id, read from
		/// iwezRf1NZc.SN2zElntRH, is 14 to 22 inclusive or when mU94psJKsV returns true for the
		/// format string. Other values, and any value with a null style, pass through unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConvertToDateTimeIfFormatted(object value, CellStyle style, bool use1904DateSystem)
		{
			if (style != null && (value is double || value is int))
			{
				int formatId = style.GetData().iwezRf1NZc.SN2zElntRH;
				if ((formatId >= 14 && formatId <= 22) || T5PkaaH6BZnxQP1KEAm.iZQOv6HasMLDu6OAnw5.mU94psJKsV(style.GetData().jujzXQGmOq))
				{
					// A boxed int cannot be unboxed straight to double, so it is converted first;
					// otherwise the double cast below would throw InvalidCastException.
					if (value is int)
					{
						value = (double)((int)value);
					}
					value = ExcelCell.ConvertExcelNumberToDateTime((double)value, use1904DateSystem);
				}
			}
			return value;
		}

		/// <summary>
		/// The wrapped data; EnsureWritable, CloneData and Consolidate can replace it, so a
		/// reference obtained through GetData may go stale after a write.
		/// </summary>
		private kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy data;

		/// <summary>
		/// Flags for properties set through this style. Merge leaves flagged properties alone and
		/// adds the other style's flags.
		/// </summary>
		internal kHJrvlQv8QHKdxThGwZ.SJCQ6bQl7MFN6FSWSFy.GDyb6XQnmhJ7OGk1Ior changedProperties;
	}
}
