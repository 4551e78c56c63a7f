using System;
using System.Collections;

namespace PrivovanSoft.Excel;

/// <summary>
/// Provides access to modify cell formatting.
/// </summary>
public sealed class CellStyle
{
	/// <summary>
	/// Setters call EnsureOwnStyle before writing. That clones data while data.IsShared() holds, so a
	/// write never lands in the record held at that moment.
	/// </summary>
	private CellFormatInfo data;

	/// <summary>
	/// Records which properties were set explicitly on this style. MergeFrom copies a field from
	/// the other style only while its flag here is clear.
	/// </summary>
	internal CellFormatInfo.ChangedProperties changedFlags;

	internal CellFormatInfo GetStyleData()
	{
		return data;
	}

	/// <summary>
	/// Compares by reference, so an equal-valued copy of the default record does not count as
	/// default.
	/// </summary>
	public bool IsDefault => data == data.GetOwner().GetDefaultRecord();

	internal CellStyle(DocumentStyleTable styles)
	{
		data = styles.GetDefaultRecord();
	}

	/// <summary>
	/// Keeps the source's record only when IsShared() holds and it belongs to the same WorkbookStyles.
	/// Otherwise the record is cloned into the target workbook and queued.
	/// </summary>
	internal CellStyle(CellStyle source, WorkbookStyles styles)
	{
		data = source.data;
		if (!data.IsShared() || data.GetOwner() != styles)
		{
			this.CloneData(styles);
			this.RegisterInQueue();
		}
		changedFlags = source.changedFlags;
	}

	public CellStyle()
	{
		// Not bound to any workbook. The size is in twips, as in the document constructor below,
		// so 200 twips is 10 pt.
		data = new CellFormatInfo(null, false, StringTable.Z(401685439), 200);
	}

	internal CellStyle(ExcelDocument document)
	{
		data = new CellFormatInfo(null, false, document.DefaultFontName, document.defaultFontSizeTwips);
	}

	internal void EnsureOwnStyle()
	{
		if (data.IsShared())
		{
			CloneData(data.GetOwner());
			RegisterInQueue();
		}
	}

	private void CloneData(WorkbookStyles styles)
	{
		data = data.CloneUnshared(styles);
	}

	/// <summary>
	/// The queue holds at most styles.queueCapacity entries. When it is full, the oldest queued style is
	/// compacted before this one is added.
	/// </summary>
	private void RegisterInQueue()
	{
		WorkbookStyles styles = data.GetOwner();
		Queue queue = styles.GetQueue();
		if (queue.Count >= styles.queueCapacity)
		{
			((CellStyle)queue.Dequeue()).CompactStyle();
		}
		queue.Enqueue(this);
	}

	/// <summary>
	/// Fills only the fields this style has not set itself, so its own values win. Side borders 0
	/// to 3 are guarded by their own bits in borders, and entry 4 by the Diagonal bit. Afterwards both
	/// the mask and the flags take the other style's bits, so a later merge cannot overwrite values
	/// taken here.
	/// </summary>
	internal void MergeFrom(CellStyle other)
	{
		// Clones first so merged values are not written into a record that IsShared() marks.
		EnsureOwnStyle();
		CellFormatInfo record = data;
		CellFormatInfo otherRecord = other.data;
		if ((changedFlags & CellFormatInfo.ChangedProperties.HorizontalAlignment) == 0)
		{
			record.horizontalAlignment = otherRecord.horizontalAlignment;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.VerticalAlignment) == 0)
		{
			record.verticalAlignment = otherRecord.verticalAlignment;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FillPattern) == 0)
		{
			record.fillPattern = otherRecord.fillPattern;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FillPatternForeground) == 0)
		{
			record.fillPatternColor = otherRecord.fillPatternColor;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FillPatternBackground) == 0)
		{
			record.fillBackColor = otherRecord.fillBackColor;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.Indentation) == 0)
		{
			record.indent = otherRecord.indent;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.Rotation) == 0)
		{
			record.rotation = otherRecord.rotation;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.Locked) == 0)
		{
			record.locked = otherRecord.locked;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.Hidden) == 0)
		{
			record.formulaHidden = otherRecord.formulaHidden;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.WrapText) == 0)
		{
			record.wrapText = otherRecord.wrapText;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.AdjustToSize) == 0)
		{
			record.shrinkToFit = otherRecord.shrinkToFit;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.NumberFormat) == 0)
		{
			record.formatString = otherRecord.formatString;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FontName) == 0)
		{
			record.font.name = otherRecord.font.name;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FontSize) == 0)
		{
			record.font.size = otherRecord.font.size;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FontColor) == 0)
		{
			record.font.color = otherRecord.font.color;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FontWeight) == 0)
		{
			record.font.weight = otherRecord.font.weight;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FontItalic) == 0)
		{
			record.font.italic = otherRecord.font.italic;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FontStrikeout) == 0)
		{
			record.font.strikeout = otherRecord.font.strikeout;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FontUnderline) == 0)
		{
			record.font.underline = otherRecord.font.underline;
		}
		if ((changedFlags & CellFormatInfo.ChangedProperties.FontScript) == 0)
		{
			record.font.script = otherRecord.font.script;
		}
		for (int i = 0; i < 4; i++)
		{
			if ((record.borders & CellBorder.ToMultipleBorders((SingleBorder)i)) == 0)
			{
				record.lineColors[i] = otherRecord.lineColors[i];
				record.lineStyles[i] = otherRecord.lineStyles[i];
			}
		}
		if ((record.borders & MultipleBorders.Diagonal) == 0)
		{
			record.lineColors[4] = otherRecord.lineColors[4];
			record.lineStyles[4] = otherRecord.lineStyles[4];
		}
		record.borders |= otherRecord.borders;
		changedFlags |= other.changedFlags;
	}

	internal void CompactStyle()
	{
		try
		{
			// Any failure is swallowed and the current record is kept.
			data = data.GetShared();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Horizontal alignment of the content of the cell.
	/// </summary>
	public HorizontalAlignmentStyle HorizontalAlignment
	{
		get
		{
			return data.horizontalAlignment;
		}
		set
		{
			EnsureOwnStyle();
			data.horizontalAlignment = value;
			changedFlags |= CellFormatInfo.ChangedProperties.HorizontalAlignment;
		}
	}

	/// <summary>
	/// Returns or sets vertical alignment of the content of the cell.
	/// </summary>
	public VerticalAlignmentStyle VerticalAlignment
	{
		get
		{
			return data.verticalAlignment;
		}
		set
		{
			EnsureOwnStyle();
			data.verticalAlignment = value;
			changedFlags |= CellFormatInfo.ChangedProperties.VerticalAlignment;
		}
	}

	/// <summary>
	/// Returns background fill of the cell.
	/// </summary>
	public ExcelFill Fill
	{
		get
		{
			return new ExcelFill(this);
		}
		set
		{
			EnsureOwnStyle();
			value.CopyTo(this);
		}
	}

	/// <summary>
	/// Gets or sets the number of 3-space characters of padding added to the edge of the cell. Available only if HorizontalAlignment = Left/Right.
	/// </summary>
	public int Indentation
	{
		get
		{
			return data.indent;
		}
		set
		{
			// Checked before EnsureOwnStyle, so a rejected value leaves the record uncloned and
			// unflagged.
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(StringTable.Z(401762065), value, StringTable.Z(401762076));
			}
			EnsureOwnStyle();
			data.indent = value;
			changedFlags |= CellFormatInfo.ChangedProperties.Indentation;
		}
	}

	/// <summary>
	/// Rotation of the text within the cell. Can be set to any value within  -90 .. 90. If IsTextVertical then Rotation equals 0.
	/// </summary>
	public int Rotation
	{
		get
		{
			if (IsTextVertical)
			{
				return 0;
			}
			return data.rotation;
		}
		set
		{
			// Setting the current value returns without cloning or flagging.
			if (value == data.rotation)
			{
				return;
			}
			// The field also holds 255 as the vertical-text marker. This range check keeps that
			// value out of reach of Rotation.
			if (value < -90 || value > 90)
			{
				throw new ArgumentOutOfRangeException(StringTable.Z(401762248), value, StringTable.Z(401762263));
			}
			EnsureOwnStyle();
			data.rotation = value;
			changedFlags |= CellFormatInfo.ChangedProperties.Rotation;
		}
	}

	/// <summary>
	/// Text rotation is vertical. This corresponds to -Rotation == 90.
	/// </summary>
	public bool IsTextVertical
	{
		get
		{
			return data.rotation == 255;
		}
		set
		{
			if (IsTextVertical)
			{
				if (!value)
				{
					// Clearing goes through Rotation, so it reuses that setter's cloning and
					// flagging. 0 differs from the stored 255, so the setter does not return
					// early.
					Rotation = 0;
				}
			}
			else if (value)
			{
				EnsureOwnStyle();
				data.rotation = byte.MaxValue;
				changedFlags |= CellFormatInfo.ChangedProperties.Rotation;
			}
		}
	}

	/// <summary>
	/// Is the cell locked.
	/// </summary>
	public bool Locked
	{
		get
		{
			return data.locked;
		}
		set
		{
			EnsureOwnStyle();
			data.locked = value;
			changedFlags |= CellFormatInfo.ChangedProperties.Locked;
		}
	}

	internal bool GetHidden()
	{
		return data.formulaHidden;
	}

	internal void SetHidden(bool hidden)
	{
		EnsureOwnStyle();
		data.formulaHidden = hidden;
		changedFlags |= CellFormatInfo.ChangedProperties.Hidden;
	}

	/// <summary>
	/// Does the text in the cell wrap across multiple rows.
	/// </summary>
	public bool WrapText
	{
		get
		{
			return data.wrapText;
		}
		set
		{
			EnsureOwnStyle();
			data.wrapText = value;
			changedFlags |= CellFormatInfo.ChangedProperties.WrapText;
		}
	}

	/// <summary>
	/// If text is too long, font can be shrinked to accommodate all the text within cell.
	/// </summary>
	public bool AdjustToSize
	{
		get
		{
			return data.shrinkToFit;
		}
		set
		{
			EnsureOwnStyle();
			data.shrinkToFit = value;
			changedFlags |= CellFormatInfo.ChangedProperties.AdjustToSize;
		}
	}

	/// <summary>
	/// This is the string representation of the number format used by the cell. Number format determines how the numbers are displayed to the users.
	/// </summary>
	public string NumberFormat
	{
		get
		{
			return data.formatString;
		}
		set
		{
			EnsureOwnStyle();
			// Null is stored as an empty string, so the getter returns "" after a null was
			// assigned.
			if (value == null)
			{
				value = string.Empty;
			}
			data.formatString = value;
			changedFlags |= CellFormatInfo.ChangedProperties.NumberFormat;
		}
	}

	/// <summary>
	/// Format of the cell text.
	/// </summary>
	public ExcelFont Font
	{
		get
		{
			return new ExcelFont(this);
		}
		set
		{
			EnsureOwnStyle();
			value.CopyTo(this);
		}
	}

	/// <summary>
	/// Borders of the cell.
	/// </summary>
	public CellBorders Borders
	{
		get
		{
			return new CellBorders(this);
		}
		set
		{
			EnsureOwnStyle();
			value.CopyBordersTo(this);
		}
	}

	/// <summary>
	/// Row and column styles are merged in only when range is null. The priority decides which of
	/// the two wins, and the cell's own style wins over both.
	/// </summary>
	internal static CellStyle ResolveStyle(StylePriority priority, ExcelRow row, ExcelColumn column, CellRange2 range, CellStyle style)
	{
		if (range == null)
		{
			CellStyle obj = (row.IsStyleDefault ? null : row.Style);
			CellStyle cellStyle = (column.IsStyleDefault ? null : column.Style);
			CellStyle cellStyle2 = ((priority == StylePriority.Row) ? Combine(obj, cellStyle) : Combine(cellStyle, obj));
			style = Combine(style, cellStyle2);
		}
		return style;
	}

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
		// A record marked by IsShared() is merged into a new copy, so first keeps its record. Otherwise
		// first itself is changed and returned.
		CellStyle cellStyle = (first.GetStyleData().IsShared() ? new CellStyle(first, first.GetStyleData().GetOwner()) : first);
		cellStyle.MergeFrom(second);
		return cellStyle;
	}

	internal static CellStyle ResolveCellStyle(ExcelWorksheet worksheet, int rowIndex, int columnIndex, CellRange2 range, object value, CellStyle style)
	{
		ExcelDocument document = worksheet.GetWorkbook();
		style = CellStyle.ResolveStyle(document.GetStylePriority(), worksheet.Rows[rowIndex], worksheet.Columns[columnIndex], range, style);
		CellStyle.ApplyDefaultDateFormat(value, ref style, document);
		if (style != null && !style.GetStyleData().IsShared())
		{
			document.GetStyleTable().GetDefaultRecord();
		}
		return style;
	}

	private static void ApplyDefaultDateFormat(object value, ref CellStyle style, ExcelDocument document)
	{
		// A DateTime with no number format gets a default one. A missing style is created, and one
		// whose record IsShared() marks is copied before the format is set.
		if (value is DateTime && (style == null || style.NumberFormat == null || style.NumberFormat.Length == 0))
		{
			if (style == null)
			{
				style = new CellStyle(document.GetStyleTable());
			}
			else if (style.GetStyleData().IsShared())
			{
				style = new CellStyle(style, style.GetStyleData().GetOwner());
			}
			style.NumberFormat = StringTable.Z(401762178);
		}
	}

	internal static object ConvertNumericDate(object value, CellStyle style, bool use1904)
	{
		if (style != null && (value is double || value is int))
		{
			int formatId = style.GetStyleData().formatId.value;
			// Built-in format ids 14 to 22, or a format string the importer takes as a date, turn
			// the number into a DateTime.
			if ((formatId >= 14 && formatId <= 22) || SpreadsheetImporter.IsDateFormat(style.GetStyleData().formatString))
			{
				// A boxed int cannot be unboxed straight to double (that throws
				// InvalidCastException), so it is widened first.
				if (value is int)
				{
					value = (double)(int)value;
				}
				value = ExcelCell.ConvertNumberToDateTime((double)value, use1904);
			}
		}
		return value;
	}
}
