/*
 * Gives copy-on-write access to an XfEntry style record that can be shared through a WeakRegistry.
 * Getters read entry fields directly. Setters call MakeWritable first, which clones the entry when
 * entry.lff() is true and queues the handle in the registry's bounded reserved queue; they then
 * write the field and set a ChangedFlags bit. MergeFrom uses those bits so values set explicitly
 * survive a merge. The static helpers layer styles through Combine and handle date-formatted
 * values.
 */
using System;
using System.Collections;


internal sealed class StyleHandle
{
	private XfEntry entry;

	/// <summary>
	/// Holds one bit per field set through this handle, from 1 for u up to 0x80000 for O.M.
	/// MergeFrom leaves flagged fields alone and ORs in the other handle's bits.
	/// </summary>
	internal XfEntry.aql ChangedFlags;

	internal StyleHandle(TaskQueue queue)
	{
		// Shares the registry's current entry without cloning it; a later setter clones it only if
		// entry.lff() is true.
		entry = (XfEntry)((WeakRegistry)queue).GetCurrent();
	}

	internal StyleHandle(StyleHandle source, WeakRegistry registry)
	{
		entry = source.entry;
		// Clones when the entry is not lff() or belongs to another registry. An lff() entry in the
		// same registry stays shared until the first write makes MakeWritable copy it.
		if (!entry.lff() || (object)entry.Z() != registry)
		{
			CloneInto(registry);
			Register();
		}
		ChangedFlags = source.ChangedFlags;
	}

	public StyleHandle()
	{
		entry = new XfEntry(null, false, EmbeddedStrings.GetString(-1352018205), 200);
	}

	internal StyleHandle(Workbook workbook)
	{
		entry = new XfEntry(null, false, workbook.GetSheetTitle(), workbook.zoomScale);
	}

	internal XfEntry Entry()
	{
		return entry;
	}

	public bool IsDefault()
	{
		// True only when this handle still points at the very entry its registry reports as
		// current.
		return (object)entry == entry.Z().GetCurrent();
	}

	internal void MakeWritable()
	{
		if (entry.lff())
		{
			CloneInto(entry.Z());
			Register();
		}
	}

	private void CloneInto(WeakRegistry registry)
	{
		entry = (XfEntry)entry.SKFgZ(registry);
	}

	private void Register()
	{
		WeakRegistry registry = entry.Z();
		Queue reserved = registry.GetReserved();
		// The reserved queue is capped at registry.Limit, and when it is full the oldest handle is
		// released first. With Limit 2 and handles A and B queued, registering C releases A.
		if (reserved.Count >= registry.Limit)
		{
			((StyleHandle)reserved.Dequeue()).Release();
		}
		reserved.Enqueue(this);
	}

	internal void MergeFrom(StyleHandle other)
	{
		MakeWritable();
		XfEntry target = entry;
		XfEntry source = other.entry;
		// Each field is copied from other only when this handle has not set it. With ChangedFlags
		// 0x41, u and t are kept and every other field comes from other.
		if ((ChangedFlags & (XfEntry.aql)1) == 0)
		{
			target.u = source.u;
		}
		if ((ChangedFlags & (XfEntry.aql)2) == 0)
		{
			target.C = source.C;
		}
		if ((ChangedFlags & (XfEntry.aql)4) == 0)
		{
			target.y = source.y;
		}
		if ((ChangedFlags & (XfEntry.aql)8) == 0)
		{
			target.U = source.U;
		}
		if ((ChangedFlags & (XfEntry.aql)0x10) == 0)
		{
			target.b = source.b;
		}
		if ((ChangedFlags & (XfEntry.aql)0x20) == 0)
		{
			target.D = source.D;
		}
		if ((ChangedFlags & (XfEntry.aql)0x40) == 0)
		{
			target.t = source.t;
		}
		if ((ChangedFlags & (XfEntry.aql)0x80) == 0)
		{
			target.M = source.M;
		}
		if ((ChangedFlags & (XfEntry.aql)0x100) == 0)
		{
			target.e = source.e;
		}
		if ((ChangedFlags & (XfEntry.aql)0x200) == 0)
		{
			target.m = source.m;
		}
		if ((ChangedFlags & (XfEntry.aql)0x400) == 0)
		{
			target.k = source.k;
		}
		if ((ChangedFlags & (XfEntry.aql)0x800) == 0)
		{
			target.p = source.p;
		}
		if ((ChangedFlags & (XfEntry.aql)0x1000) == 0)
		{
			target.O.u = source.O.u;
		}
		if ((ChangedFlags & (XfEntry.aql)0x2000) == 0)
		{
			target.O.y = source.O.y;
		}
		if ((ChangedFlags & (XfEntry.aql)0x4000) == 0)
		{
			target.O.U = source.O.U;
		}
		if ((ChangedFlags & (XfEntry.aql)0x8000) == 0)
		{
			target.O.C = source.O.C;
		}
		if ((ChangedFlags & (XfEntry.aql)0x10000) == 0)
		{
			target.O.b = source.O.b;
		}
		if ((ChangedFlags & (XfEntry.aql)0x20000) == 0)
		{
			target.O.D = source.O.D;
		}
		if ((ChangedFlags & (XfEntry.aql)0x40000) == 0)
		{
			target.O.t = source.O.t;
		}
		if ((ChangedFlags & (XfEntry.aql)0x80000) == 0)
		{
			target.O.M = source.O.M;
		}
		// Border slots 0 to 3 are copied per side unless target.x already has that side's flag.
		// Slot 4 is copied only when neither bit of 48 is set.
		for (int i = 0; i < 4; i++)
		{
			if ((target.x & ColorSlot.FlagFor((BorderSide2)i)) == 0)
			{
				target.I[i] = source.I[i];
				target.d[i] = source.d[i];
			}
		}
		if ((target.x & (BorderEdges)48) == 0)
		{
			target.I[4] = source.I[4];
			target.d[4] = source.d[4];
		}
		// Border flags and changed bits both become the union of the two handles, so later merges
		// keep these fields too.
		target.x |= source.x;
		ChangedFlags |= other.ChangedFlags;
	}

	internal void Release()
	{
		// Swaps in the entry that entry.lfg() returns; any exception leaves the old entry in
		// place.
		try
		{
			entry = (XfEntry)entry.lfg();
		}
		catch
		{
		}
	}

	public HorizontalAlignment Font()
	{
		return entry.u;
	}

	public void Font(HorizontalAlignment value)
	{
		MakeWritable();
		entry.u = value;
		ChangedFlags |= (XfEntry.aql)1;
	}

	public JustificationKind Fill()
	{
		return entry.C;
	}

	public void Fill(JustificationKind value)
	{
		MakeWritable();
		entry.C = value;
		ChangedFlags |= (XfEntry.aql)2;
	}

	public BorderAppearance GetBorders()
	{
		return new BorderAppearance(this);
	}

	public void Borders(BorderAppearance value)
	{
		MakeWritable();
		// MakeWritable runs before value copies its appearance in, so the writes go to a cloned
		// entry whenever the current one is lff().
		value.CopyAppearanceTo(this);
	}

	public int Indent()
	{
		return entry.D;
	}

	public void Indent(int value)
	{
		if (value < 0)
		{
			// A negative indent throws before MakeWritable, so the entry is neither cloned nor
			// changed.
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351977480), value, EmbeddedStrings.GetString(-1351977489));
		}
		MakeWritable();
		entry.D = value;
		ChangedFlags |= (XfEntry.aql)32;
	}

	public int Rotation()
	{
		// A stacked entry stores 255 in t, which this getter reports as 0.
		if (IsStacked())
		{
			return 0;
		}
		return entry.t;
	}

	public void Rotation(int value)
	{
		// An unchanged value returns before the range check and sets no ChangedFlags bit.
		if (value == entry.t)
		{
			return;
		}
		// The stacked value 255 falls outside this range, so only Stacked can store it.
		if (value < -90 || value > 90)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351977981), value, EmbeddedStrings.GetString(-1351977930));
		}
		MakeWritable();
		entry.t = value;
		ChangedFlags |= (XfEntry.aql)64;
	}

	public bool IsStacked()
	{
		return entry.t == 255;
	}

	public void Stacked(bool value)
	{
		if (IsStacked())
		{
			if (!value)
			{
				// Clearing the stacked state goes through Rotation(0), which also sets the 0x40
				// bit.
				Rotation(0);
			}
		}
		else if (value)
		{
			MakeWritable();
			entry.t = byte.MaxValue;
			ChangedFlags |= (XfEntry.aql)64;
		}
	}

	public bool WrapText()
	{
		return entry.M;
	}

	public void WrapText(bool value)
	{
		MakeWritable();
		entry.M = value;
		ChangedFlags |= (XfEntry.aql)128;
	}

	internal bool Locked()
	{
		return entry.e;
	}

	internal void Locked(bool value)
	{
		MakeWritable();
		entry.e = value;
		ChangedFlags |= (XfEntry.aql)256;
	}

	public bool ShrinkToFit()
	{
		return entry.m;
	}

	public void ShrinkToFit(bool value)
	{
		MakeWritable();
		entry.m = value;
		ChangedFlags |= (XfEntry.aql)512;
	}

	public bool Hidden()
	{
		return entry.k;
	}

	public void Hidden(bool value)
	{
		MakeWritable();
		entry.k = value;
		ChangedFlags |= (XfEntry.aql)1024;
	}

	public string NumberFormat()
	{
		return entry.p;
	}

	public void NumberFormat(string value)
	{
		MakeWritable();
		// Null is stored as empty, which the empty-format test in ApplyDateFormat also catches.
		if (value == null)
		{
			value = string.Empty;
		}
		entry.p = value;
		ChangedFlags |= (XfEntry.aql)2048;
	}

	public StyleAccessor Alignment()
	{
		return new StyleAccessor(this);
	}

	public void Alignment(StyleAccessor value)
	{
		MakeWritable();
		value.CopyStateFrom(this);
	}

	public BorderCollection Protection()
	{
		return new BorderCollection(this);
	}

	public void Protection(BorderCollection value)
	{
		MakeWritable();
		value.Z(this);
	}

	internal static StyleHandle BuildStyle(Listener listener, NodeEntry row, AutoSizeColumn column, BorderedCell cell, StyleHandle style)
	{
		// When a cell is given, the style passed in is returned unchanged.
		if (cell == null)
		{
			// Row and column styles count only when kho() is false. Listener 0 puts the row first,
			// so its set fields win over the column's, and the given style then wins over both.
			StyleHandle rowStyle = (row.kho() ? null : row.khn());
			StyleHandle columnStyle = (column.kho() ? null : column.khn());
			StyleHandle combined = (((int)listener == 0) ? Combine(rowStyle, columnStyle) : Combine(columnStyle, rowStyle));
			style = Combine(style, combined);
		}
		return style;
	}

	private static StyleHandle Combine(StyleHandle first, StyleHandle second)
	{
		if (first == null)
		{
			return second;
		}
		if (second == null)
		{
			return first;
		}
		StyleHandle result;
		// An lff() entry is never merged in place: a new handle takes the merge, and its
		// MakeWritable clones before writing. Otherwise first itself is changed.
		if (first.Entry().lff())
		{
			result = new StyleHandle(first, first.Entry().Z());
		}
		else
		{
			result = first;
		}
		result.MergeFrom(second);
		return result;
	}

	internal static StyleHandle CreateStyle(Worksheet sheet, int row, int column, BorderedCell cell, object value, StyleHandle style)
	{
		Workbook workbook = sheet.GetStyleTable();
		StyleHandle result = BuildStyle(workbook.GetListener(), sheet.GetRows()[row], sheet.GetColumns()[column], cell, style);
		ApplyDateFormat(value, ref result, workbook);
		if (result != null && !result.Entry().lff())
		{
			workbook.GetRowBuffer().GetCurrent();
		}
		return result;
	}

	private static void ApplyDateFormat(object value, ref StyleHandle style, Workbook workbook)
	{
		// Only DateTime values whose style is null or has a null or empty format get the fixed
		// format. A shared entry is first copied into a new handle.
		if (value is DateTime && (style == null || style.NumberFormat() == null || style.NumberFormat().Length == 0))
		{
			if (style == null)
			{
				style = new StyleHandle(workbook.GetRowBuffer());
			}
			else if (style.Entry().lff())
			{
				style = new StyleHandle(style, style.Entry().Z());
			}
			style.NumberFormat(EmbeddedStrings.GetString(-1351977907));
		}
	}

	internal static object AdjustNumericValue(object value, StyleHandle style, bool option)
	{
		if (style != null && (value is double || value is int))
		{
			int formatId = style.Entry().fkz.b;
			// Format ids 14 to 22 inclusive, or a format string that Tu.IsDateFormat accepts,
			// trigger conversion. For example, int 45000 with id 14 becomes 45000.0 and is passed
			// to Cell.Z with option.
			if ((formatId >= 14 && formatId <= 22) || Tu.IsDateFormat(style.Entry().p))
			{
				if (value is int)
				{
					value = (double)(int)value;
				}
				value = Cell.Z((double)value, option);
			}
		}
		return value;
	}
}
