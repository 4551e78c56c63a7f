/*
 * Keeps a font table on top of HashedList, with an Arial size-10 font as the default value and a
 * default count of 4. Each CalculateFs method clones the font at an index, changes one property
 * and adds the result through AddValue. It returns the index AddValue gives, so formatting changes
 * never modify a stored font in place. ParseFont fills a clone of the default from a record before
 * storing it, and StoreData writes out the fonts listed in Referred in that order.
 */
using System;
using System.Runtime.CompilerServices;
using cyvera.Collections;

namespace cyvera.Core
{
	public class FontList : HashedList
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FontList()
		{
			RuntimeInitializer.Initialize();
			_DefaultCount = 4;
			_StartIndex = 0;
			_DefaultValue = CreateFontValue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private FontValue CreateFontValue()
		{
			FontValue FontValue = new FontValue();
			FontValue.Size = 10;
			FontValue.FontName = "Arial";
			FontValue.ColorIndex = 32767;
			return FontValue;
		}

		public new FontValue this[int Index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetFont(Index);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetValue(Index, value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FontValue GetFont(int Index)
		{
			return (FontValue)GetValue(Index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FontValue GetFontClone(int Index)
		{
			// Clone hands out a separate object, so callers can change the returned font without
			// touching the one in the list.
			return (FontValue)GetFont(Index).Clone();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FontValue GetFontClone()
		{
			return GetFontClone(-1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int SetFont(int OldIndex, FontValue Value)
		{
			return ChangeValue(OldIndex, Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int AddFont(FontValue Value)
		{
			return AddValue(Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StoreData(BlobList DataList, XlFileFormat FileFormat)
		{
			int[] Refs = Referred;
			// With no referred fonts nothing is appended.
			if (Refs == null)
			{
				return;
			}
			int count = Refs.Length;
			for (int i = 0; i < count; i++)
			{
				FontValue fontValue = GetFont(Refs[i]);
				DataList.Append(fontValue.SaveToBlob(FileFormat));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public new int GetSaveIndex(int Index)
		{
			int num = base.GetSaveIndex(Index);
			// Saved indices 0 to 3 stay as they are and 4 or above shift up by one, e.g. 4 becomes
			// 5, so no saved index equals 4.
			if (num >= 4)
			{
				num++;
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ParseFont(int index, XlFileFormat FileFormat, Blob data)
		{
			// Parsing starts from a copy of the font for index -1, so fields the record does not
			// set keep that font's values.
			FontValue fontClone = GetFontClone();
			bool flag = fontClone.ParseBlob(FileFormat, data);
			// The slot is overwritten only when the parse succeeds; a failed parse leaves the list
			// unchanged.
			if (flag)
			{
				this[index] = fontClone;
			}
			return flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDefaultCount(int Value)
		{
			_DefaultCount = Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsFontName(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			// Value is cast, not converted, so it must already be a string; the bool, ushort and
			// byte casts below likewise throw InvalidCastException for any other boxed type, e.g.
			// an int.
			fontValue.FontName = (string)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsBold(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Bold = (bool)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsSize(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Size = Convert.ToDouble(Value);
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsColor(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.ColorIndex = (ushort)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsItalic(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Italic = (bool)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsStriked(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Strikethrough = (bool)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsOutLine(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.OutlineFont = (bool)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsShadow(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Shadow = (bool)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsUnderLine(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Underline = (byte)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsSubscript(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Subscript = (bool)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsSuperscript(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Superscript = (bool)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsCharset(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Charset = (byte)Value;
			return AddValue(fontValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CalculateFsFamily(int XFIndex, object Value)
		{
			FontValue fontValue = GetFontClone(XFIndex);
			fontValue.Family = (byte)Value;
			return AddValue(fontValue);
		}
	}
}
