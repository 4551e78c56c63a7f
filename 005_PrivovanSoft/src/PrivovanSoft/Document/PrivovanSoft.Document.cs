/*
 * Holds the page-layout and formatting value types of a document model: per-side border sets,
 * footnote and endnote elements with their settings, padding, page margins and the per-section
 * page setup, plus numeric helpers, OCR hooks and polygon output records. MultipleBorders, Padding
 * and PageMargins are building blocks that PageSetup combines with paper sizes, orientation,
 * columns and a page brush. Several setters clamp or reject values rather than store them as
 * given. Clone methods copy nested mutable parts such as margins, borders, columns and brushes, so
 * a copy can be changed without affecting its source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Border set limited to the sides named in a flags value; each side is addressed by the flag 1
	/// &lt;&lt; (int)side, so a side whose enum value is 2 maps to flag 4.
	/// </summary>
	internal sealed class MultipleBorders: System.Collections.IEnumerable
	{
		private MultipleBorderTypes _borderTypes;

		/// <summary>
		/// When set, this resolver supplies the effective borders and the locally stored custom
		/// borders are ignored by the indexer.
		/// </summary>
		internal IMultipleBordersResolving _borderResolving;

		/// <summary>
		/// Sides allowed by the flags, in SingleBorderType enum order; _customBorders is a parallel
		/// array indexed the same way.
		/// </summary>
		private SingleBorderType[] _supportedTypes;

		/// <summary>
		/// A null slot means no custom border is set for that side.
		/// </summary>
		private SingleBorder?[] _customBorders;

		/// <summary>
		/// Never returns null: the resolver wins when present, otherwise the custom border, and a
		/// missing value becomes SingleBorder.None.
		/// </summary>
		public SingleBorder this[SingleBorderType borderType]
		{
			get
			{
				if (_borderResolving != null)
				{
					return _borderResolving.GetSingleBorder(borderType) ?? SingleBorder.None;
				}
				return GetCustomBorder(borderType) ?? SingleBorder.None;
			}
		}

		internal bool HasCustomBorders
		{
			get
			{
				SingleBorder?[] array = _customBorders;
				// Stops at the first side that has a custom border; an empty supported set yields
				// false.
				for (int i = 0; i < array.Length; i = checked(i + 1))
				{
					if (array[i].HasValue)
					{
						return true;
					}
				}
				return false;
			}
		}

		public IEnumerable<SingleBorderType> SupportedBorderTypes => _supportedTypes;

		internal MultipleBorders(MultipleBorderTypes borderTypes)
		{
			_borderTypes = borderTypes;
			// The cast relies on ToSingleBorderTypes returning an array.
			_supportedTypes = (SingleBorderType[])ToSingleBorderTypes(borderTypes);
			_customBorders = new SingleBorder?[_supportedTypes.Length];
			// Puts every slot into the "not set" state.
			ClearBorders();
		}

		internal SingleBorder? GetCustomBorder(SingleBorderType borderType)
		{
			// Checks the flag first so an unsupported side returns null instead of looking up a
			// missing index.
			if (_borderTypes.HasFlag((MultipleBorderTypes)(1 << (int)borderType)))
			{
				return _customBorders[Array.IndexOf(_supportedTypes, borderType)];
			}
			return null;
		}

		/// <summary>
		/// Unlike the getter this does no flag check, so the side must be one of the supported
		/// types for the index lookup to find it.
		/// </summary>
		internal void SetCustomBorder(SingleBorderType borderType, SingleBorder border)
		{
			_customBorders[Array.IndexOf(_supportedTypes, borderType)] = border;
		}

		/// <summary>
		/// Unlike the indexer, a missing value stays null here rather than becoming
		/// SingleBorder.None, and unsupported sides give null even when a resolver exists.
		/// </summary>
		internal SingleBorder? GetInheritedBorder(SingleBorderType borderType)
		{
			if (_borderTypes.HasFlag((MultipleBorderTypes)(1 << (int)borderType)))
			{
				if (_borderResolving != null)
				{
					return _borderResolving.GetSingleBorder(borderType);
				}
				return GetCustomBorder(borderType);
			}
			return null;
		}

		/// <summary>
		/// Resolved borders in supported-side order, using the same rules as the indexer.
		/// </summary>
		internal SingleBorder[] GetInheritedBorders()
		{
			SingleBorder[] array = new SingleBorder[_supportedTypes.Length];
			for (int i = 0; i < array.Length; i = checked(i + 1))
			{
				array[i] = this[_supportedTypes[i]];
			}
			return array;
		}

		public void Add(MultipleBorderTypes types, BorderStyle style, Color color, double width, double shadow)
		{
			SetBorders(types, style, color, width, shadow);
		}

		public void Add(MultipleBorderTypes types, BorderStyle style, Color color, double width)
		{
			SetBorders(types, style, color, width, 0.0);
		}

		public void ClearBorders()
		{
			ClearBorders(MultipleBorderTypes.All);
		}

		/// <summary>
		/// A side is cleared only when its whole flag is contained in types; sides outside the
		/// supported set are never touched.
		/// </summary>
		public void ClearBorders(MultipleBorderTypes types)
		{
			checked
			{
				for (int i = 0; i < _supportedTypes.Length; i++)
				{
					MultipleBorderTypes multipleBorderTypes = (MultipleBorderTypes)(1 << (int)_supportedTypes[i]);
					if ((types & multipleBorderTypes) == multipleBorderTypes)
					{
						_customBorders[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Every selected supported side gets its own new SingleBorder with the same style, color,
		/// width and shadow; other sides keep their values.
		/// </summary>
		public void SetBorders(MultipleBorderTypes types, BorderStyle style, Color color, double width, double shadow)
		{
			checked
			{
				for (int i = 0; i < _supportedTypes.Length; i++)
				{
					MultipleBorderTypes multipleBorderTypes = (MultipleBorderTypes)(1 << (int)_supportedTypes[i]);
					if ((types & multipleBorderTypes) == multipleBorderTypes)
					{
						_customBorders[i] = new SingleBorder(style, color, width, shadow);
					}
				}
			}
		}

		public void SetBorders(MultipleBorderTypes types, BorderStyle style, Color color, double width)
		{
			SetBorders(types, style, color, width, 0.0);
		}

		/// <summary>
		/// Width and shadow both default to 0.0 here.
		/// </summary>
		public void SetBorders(MultipleBorderTypes types, BorderStyle style, Color color)
		{
			SetBorders(types, style, color, 0.0);
		}

		/// <summary>
		/// Walks every SingleBorderType value and keeps those whose flag bit is set in types, so
		/// the result follows enum order.
		/// </summary>
		public static IEnumerable<SingleBorderType> ToSingleBorderTypes(MultipleBorderTypes types)
		{
			List<SingleBorderType> list = new List<SingleBorderType>();
			foreach (SingleBorderType value in Enum.GetValues(typeof(SingleBorderType)))
			{
				if (types.HasFlag((MultipleBorderTypes)(1 << (int)value)))
				{
					list.Add(value);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Enumerates a snapshot of resolved borders taken now; later changes to the set do not
		/// alter an enumerator already handed out.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			SingleBorder[] array = new SingleBorder[checked(_supportedTypes.Length - 1 + 1)];
			checked
			{
				int num = _supportedTypes.Length - 1;
				for (int i = 0; i <= num; i++)
				{
					array[i] = this[_supportedTypes[i]];
				}
				return array.GetEnumerator();
			}
		}

		/// <summary>
		/// Copies the custom borders; the resolver is not carried over, so the copy reads only its
		/// own custom values.
		/// </summary>
		internal MultipleBorders Clone()
		{
			return new MultipleBorders(_borderTypes)
			{
				_customBorders = (SingleBorder?[])_customBorders.Clone()
			};
		}
	}

	/// <summary>
	/// Footnote or endnote inline that owns its own block content, a character format and an
	/// optional custom mark.
	/// </summary>
	internal sealed class Note : Inline, IContentElement, IFormatResolving
	{
		private NoteType _noteType;

		private BlockCollection _blocks;

		private CharacterFormat _characterFormat;

		private string _customMark;

		private int _noteIndex;

		/// <summary>
		/// Inline collection restricted to Run elements.
		/// </summary>
		private InlineCollection _referenceInlines;

		public override ElementType ElementType => ElementType.Note;

		public NoteType NoteType => _noteType;

		public BlockCollection Blocks => _blocks;

		/// <summary>
		/// Setting a new format detaches the old one's Resolving link and attaches this note; null
		/// throws, and assigning the current instance does nothing.
		/// </summary>
		public CharacterFormat CharacterFormat
		{
			get
			{
				return _characterFormat;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				if (ReferenceEquals(value, _characterFormat))
				{
					return;
				}
				if (_characterFormat != null)
				{
					_characterFormat.Resolving = null;
				}
				value.Resolving = this;
				_characterFormat = value;
			}
		}

		public string CustomMark
		{
			get
			{
				return _customMark;
			}
			set
			{
				_customMark = value;
			}
		}

		internal int NoteIndex
		{
			get
			{
				return _noteIndex;
			}
			set
			{
				_noteIndex = value;
			}
		}

		/// <summary>
		/// Exposes the note's blocks as its only content collection.
		/// </summary>
		IEnumerable<ElementCollection> IContentElement.Content => new ElementCollection[1] { _blocks };

		internal InlineCollection ReferenceInlines => _referenceInlines;

		/// <summary>
		/// Shared initialisation; every public constructor runs this before adding blocks, so the
		/// format and collections exist first.
		/// </summary>
		private Note(DocumentCore document, NoteType type)
			: base(document)
		{
			_noteType = type;
			_blocks = new BlockCollection(this, Array.Empty<ElementType>());
			_customMark = null;
			_noteIndex = 0;
			_referenceInlines = new InlineCollection(this, new ElementType[1] { ElementType.Run });
			// Uses the property setter so the new format is linked back to this note.
			CharacterFormat = new CharacterFormat();
		}

		public Note(DocumentCore document, NoteType type, params Block[] blocks)
			: this(document, type)
		{
			foreach (Block item in blocks)
			{
				_blocks.Add(item);
			}
		}

		public Note(DocumentCore document, NoteType type, IEnumerable<Block> blocks)
			: this(document, type)
		{
			foreach (Block block in blocks)
			{
				_blocks.Add(block);
			}
		}

		public Note(DocumentCore document, NoteType type, string text)
			: this(document, type)
		{
			// A plain string becomes one paragraph in the note.
			_blocks.Add(new Paragraph(document, text));
		}

		/// <summary>
		/// Copies type, revision, format and custom mark; blocks are deep-cloned only when
		/// cloneBlocks is true, otherwise the copy is empty.
		/// </summary>
		protected override Element CloneElement(bool cloneBlocks)
		{
			Note note = new Note(base.Document, NoteType);
			note.Revision = base.Revision?.Clone();
			note.CharacterFormat = CharacterFormat.Clone();
			note.CustomMark = CustomMark;
			if (cloneBlocks)
			{
				foreach (Block block in Blocks)
				{
					note.Blocks.Add(block.Clone(true));
				}
			}
			return note;
		}

		internal override CharacterFormat GetCharacterFormat()
		{
			return _characterFormat;
		}

		/// <summary>
		/// Rebuilds the note inside the session's destination document, exporting the format and,
		/// when asked, each block through the same session.
		/// </summary>
		internal override Element Export(ImportSession session, bool cloneBlocks)
		{
			Note note = new Note(session.DestinationDocument, NoteType);
			note.CharacterFormat = (CharacterFormat)CharacterFormat.Export(session);
			note.CustomMark = CustomMark;
			if (cloneBlocks)
			{
				foreach (Block block in Blocks)
				{
					note.Blocks.Add((Block)block.Export(session, true));
				}
			}
			return note;
		}
	}

	/// <summary>
	/// Numbering and placement options for one kind of note; setters reject combinations that do
	/// not fit the note type.
	/// </summary>
	internal sealed class NoteSettings
	{
		private NoteType _noteType;

		private int _columnCount;

		private NoteLocation _noteLocation;

		private NoteNumbering _noteNumbering;

		private NumberStyle _numberStyle;

		private int _startAt;

		internal NoteType NoteType => _noteType;

		public int ColumnCount
		{
			get
			{
				return _columnCount;
			}
			set
			{
				// Clamped to 0..4, so 7 becomes 4 and -1 becomes 0.
				_columnCount = Math.Max(0, Math.Min(4, value));
			}
		}

		public NoteLocation NoteLocation
		{
			get
			{
				return _noteLocation;
			}
			set
			{
				// Footnotes accept only BelowText or BottomOfPage; any other note type accepts
				// only EndOfDocument or EndOfSection, and anything else throws
				// NotSupportedException.
				if (_noteType == NoteType.Footnote)
				{
					if (value != NoteLocation.BelowText && value != NoteLocation.BottomOfPage)
					{
						throw new NotSupportedException();
					}
				}
				else if (value != NoteLocation.EndOfDocument && value != NoteLocation.EndOfSection)
				{
					throw new NotSupportedException();
				}
				_noteLocation = value;
			}
		}

		public NoteNumbering NoteNumbering
		{
			get
			{
				return _noteNumbering;
			}
			set
			{
				// Per-page restart is refused for endnotes; all other numberings are stored.
				if (_noteType == NoteType.Endnote && value == NoteNumbering.RestartEachPage)
				{
					throw new NotSupportedException();
				}
				_noteNumbering = value;
			}
		}

		public NumberStyle NumberStyle
		{
			get
			{
				return _numberStyle;
			}
			set
			{
				// Only these six styles are accepted; any other value throws and leaves the
				// current style unchanged.
				switch (value)
				{
				case NumberStyle.Decimal:
				case NumberStyle.LowerLetter:
				case NumberStyle.UpperLetter:
				case NumberStyle.LowerRoman:
				case NumberStyle.UpperRoman:
				case NumberStyle.Chicago:
					_numberStyle = value;
					break;
				default:
					throw new NotSupportedException();
				}
			}
		}

		public int StartAt
		{
			get
			{
				return _startAt;
			}
			set
			{
				// Values below 1 are raised to 1, so 0 or -5 become 1.
				_startAt = Math.Max(1, value);
			}
		}

		internal NoteSettings(NoteType type)
		{
			_noteType = type;
			// Footnotes start at bottom of page with decimal numbers, other types at end of
			// document with lower roman numbers; both use continuous numbering from 1.
			if (type == NoteType.Footnote)
			{
				_noteLocation = NoteLocation.BottomOfPage;
				_numberStyle = NumberStyle.Decimal;
			}
			else
			{
				_noteLocation = NoteLocation.EndOfDocument;
				_numberStyle = NumberStyle.LowerRoman;
			}
			_noteNumbering = NoteNumbering.Continuous;
			_startAt = 1;
		}

		internal NoteSettings Clone()
		{
			// A shallow copy is enough because every field is a value type.
			return (NoteSettings)MemberwiseClone();
		}
	}

	internal static class NumericUtils
	{
		/// <summary>
		/// Snaps the fractional part to 0, 0.5 or 1 using thresholds near 0.4 and 0.9: 2.3 gives
		/// 2.0, 2.6 gives 2.5 and 2.95 gives 3.0. The integer part is taken by truncation toward
		/// zero.
		/// </summary>
		public static double Round49(double number)
		{
			double num = number - (int)number;
			if (num < 0.4000000059604645)
			{
				num = 0.0;
			}
			else if (num < 0.8999999761581421)
			{
				num = 0.5;
			}
			else
			{
				num = 1.0;
			}
			return (int)number + num;
		}

		/// <summary>
		/// Truncates precision to a multiple of 1/d: with d = 4 and precision = 2.3, 9.2 truncates
		/// to 9 and the result is 2.25.
		/// </summary>
		public static double Round(double d, double precision)
		{
			return (int)(precision * d) / d;
		}

		/// <summary>
		/// Same as the truncating overload but rounds precision * d with the given midpoint mode,
		/// so d = 4 and 2.3 give 2.25 while 2.4 gives 2.5.
		/// </summary>
		public static double Round(double d, double precision, MidpointRounding mode)
		{
			return Math.Round(precision * d, mode) / d;
		}

		/// <summary>
		/// Carries the lost remainder in error so repeated calls do not drift: with d = 4, 2.3
		/// gives 2.25 and error 0.05; the next 2.3 is treated as 2.35.
		/// </summary>
		public static double Round(double d, double precision, ref double error)
		{
			precision += error;
			double num = (int)(precision * d) / d;
			error = precision - num;
			return num;
		}

		/// <summary>
		/// Same carry of error as above, with rounding by mode instead of truncation.
		/// </summary>
		public static double Round(double d, double precision, ref double error, MidpointRounding mode)
		{
			precision += error;
			double num = Math.Round(precision * d, mode) / d;
			error = precision - num;
			return num;
		}

		/// <summary>
		/// Straight-line interpolation through (x0, y0) and (x1, y1); equal x0 and x1 make the
		/// divisor zero, which gives infinity or NaN in double arithmetic.
		/// </summary>
		public static double Interpolate(double x, double x0, double x1, double y0, double y1)
		{
			return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
		}
	}

	/// <summary>
	/// Event data for an OCR request: carries the source image in, and the handler places the
	/// resulting PDF bytes in OutputPdf; Cancel comes from CancelEventArgs.
	/// </summary>
	internal sealed class OCREventArgs : CancelEventArgs
	{
		private Drawing.ImageData _inputImage;

		private byte[] _outputPdf;

		public Drawing.ImageData InputImage => _inputImage;

		public byte[] OutputPdf
		{
			get
			{
				return _outputPdf;
			}
			set
			{
				_outputPdf = value;
			}
		}

		internal OCREventArgs(Drawing.ImageData image)
		{
			_inputImage = image;
		}
	}

	internal sealed class OCROptions
	{
		/// <summary>
		/// Custom OCR callback mapping input bytes to output bytes.
		/// </summary>
		public delegate byte[] OCRMethod(byte[] data);

		private OCRMethod _method;

		private OCRMode _ocrMode;

		public OCRMethod Method
		{
			get
			{
				return _method;
			}
			set
			{
				_method = value;
			}
		}

		public OCRMode OCRMode
		{
			get
			{
				return _ocrMode;
			}
			set
			{
				_ocrMode = value;
			}
		}

		/// <summary>
		/// Loads the event's image through ImageReader with load options pointing back to these
		/// options, saves the resulting document as PDF into memory and hands the bytes back on the
		/// event.
		/// </summary>
		internal void OCREventHandler(object sender, OCREventArgs e)
		{
			ImageReader imageReader = new ImageReader();
			ImageLoadOptions imageLoadOptions = new ImageLoadOptions();
			imageLoadOptions.OCROptions = this;
			DocumentCore document = imageReader.LoadDocument(e.InputImage.GetStream(), imageLoadOptions);
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				Pdf.Writer.PdfWriter pdfWriter = new Pdf.Writer.PdfWriter();
				pdfWriter.SaveDocument(document, memoryStream, SaveOptions.PdfDefault);
				// The bytes are copied out before the finally block disposes the stream.
				e.OutputPdf = memoryStream.ToArray();
			}
			finally
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
	}

	/// <summary>
	/// Point node linked to neighbours through next and prev.
	/// </summary>
	internal class OutPt
	{
		public int idx;

		public IntPoint pt;

		public OutPt next;

		public OutPt prev;
	}

	/// <summary>
	/// Record holding a chain of OutPt nodes in pts together with the links and bottom data stored
	/// in its fields.
	/// </summary>
	internal class OutRec
	{
		public int idx;

		public bool isHole;

		public OutRec FirstLeft;

		public OutRec AppendLink;

		public OutPt pts;

		public OutPt bottomPt;

		public TEdge bottomE1;

		public TEdge bottomE2;
	}

	/// <summary>
	/// Four-sided spacing where a null side means "inherited"; reading a side turns null into 0.
	/// </summary>
	internal struct Padding : IEquatable<Padding>
	{
		/// <summary>
		/// Nil has all sides unset and None has all sides set to zero; they compare equal because
		/// == uses the resolved values.
		/// </summary>
		public static readonly Padding Nil = new Padding(null);

		public static readonly Padding None = new Padding(0.0);

		private double? _left;

		private double? _right;

		private double? _top;

		private double? _bottom;

		public double Left => _left ?? 0.0;

		public double Right => _right ?? 0.0;

		public double Top => _top ?? 0.0;

		public double Bottom => _bottom ?? 0.0;

		/// <summary>
		/// True when at least one side is still unset and would be filled by Merge.
		/// </summary>
		internal bool HasInheritedValues
		{
			get
			{
				return !_left.HasValue || !_top.HasValue || !_right.HasValue || !_bottom.HasValue;
			}
		}

		public Padding(double? uniformLength)
		{
			_bottom = uniformLength;
			_right = uniformLength;
			_top = uniformLength;
			_left = uniformLength;
		}

		public Padding(double uniformLength, LengthUnit unit)
			: this((double?)LengthUnitConverter.ToPoint(uniformLength, unit))
		{
		}

		/// <summary>
		/// Left and right take the horizontal length, top and bottom the vertical one, all
		/// converted to points.
		/// </summary>
		public Padding(double horizontalLength, double verticalLength, LengthUnit unit)
			: this((double?)LengthUnitConverter.ToPoint(horizontalLength, unit), (double?)LengthUnitConverter.ToPoint(verticalLength, unit), (double?)LengthUnitConverter.ToPoint(horizontalLength, unit), (double?)LengthUnitConverter.ToPoint(verticalLength, unit))
		{
		}

		public Padding(double? left, double? top, double? right, double? bottom)
		{
			_left = left;
			_right = right;
			_top = top;
			_bottom = bottom;
		}

		public Padding(double left, double top, double right, double bottom, LengthUnit unit)
		{
			_left = LengthUnitConverter.ToPoint(left, unit);
			_right = LengthUnitConverter.ToPoint(right, unit);
			_top = LengthUnitConverter.ToPoint(top, unit);
			_bottom = LengthUnitConverter.ToPoint(bottom, unit);
		}

		/// <summary>
		/// Compares the resolved side values, so an unset side equals a side set to 0.
		/// </summary>
		public static bool operator ==(Padding p0, Padding p1)
		{
			if (p0.Bottom == p1.Bottom && p0.Left == p1.Left && p0.Right == p1.Right)
			{
				return p0.Top == p1.Top;
			}
			return false;
		}

		public static bool operator !=(Padding p0, Padding p1)
		{
			return !(p0 == p1);
		}

		public override bool Equals(object o)
		{
			if (o is Padding)
			{
				return Equals((Padding)o);
			}
			return false;
		}

		public bool Equals(Padding other)
		{
			return this == other;
		}

		public override int GetHashCode()
		{
			return HashUtils.CombineHashCodes(_bottom.GetHashCode(), _left.GetHashCode(), _right.GetHashCode(), _top.GetHashCode());
		}

		/// <summary>
		/// Fills only the unset sides from basePadding; sides already set win. Because this is a
		/// struct, calling it on a copy leaves the original unchanged.
		/// </summary>
		internal void Merge(Padding basePadding)
		{
			if (!_left.HasValue)
			{
				_left = basePadding._left;
			}
			if (!_top.HasValue)
			{
				_top = basePadding._top;
			}
			if (!_right.HasValue)
			{
				_right = basePadding._right;
			}
			if (!_bottom.HasValue)
			{
				_bottom = basePadding._bottom;
			}
		}
	}

	/// <summary>
	/// Page margins in points; every setter clamps negative values to 0.
	/// </summary>
	internal sealed class PageMargins
	{
		/// <summary>
		/// Portrait defaults per paper type; the entries are shared, so callers clone before
		/// changing them.
		/// </summary>
		private static Dictionary<PaperType, PageMargins> _defaultMargins;

		private double _bottom;

		private double _footer;

		private double _gutter;

		private double _header;

		private double _left;

		private double _right;

		private double _top;

		static PageMargins()
		{
			_defaultMargins = new Dictionary<PaperType, PageMargins>();
			// With 20 twips per point this gives top and bottom 56.7, left 85.05, right 42.5,
			// header and footer 36 points; Letter below uses the same numbers.
			_defaultMargins[PaperType.A4] = new PageMargins
			{
				Bottom = LengthUnitConverter.Convert(1134.0, LengthUnit.Twip, LengthUnit.Point),
				Left = LengthUnitConverter.Convert(1701.0, LengthUnit.Twip, LengthUnit.Point),
				Top = LengthUnitConverter.Convert(1134.0, LengthUnit.Twip, LengthUnit.Point),
				Right = LengthUnitConverter.Convert(850.0, LengthUnit.Twip, LengthUnit.Point),
				Header = LengthUnitConverter.Convert(720.0, LengthUnit.Twip, LengthUnit.Point),
				Footer = LengthUnitConverter.Convert(720.0, LengthUnit.Twip, LengthUnit.Point),
				Gutter = 0.0
			};
			_defaultMargins[PaperType.Letter] = new PageMargins
			{
				Bottom = LengthUnitConverter.Convert(1134.0, LengthUnit.Twip, LengthUnit.Point),
				Left = LengthUnitConverter.Convert(1701.0, LengthUnit.Twip, LengthUnit.Point),
				Top = LengthUnitConverter.Convert(1134.0, LengthUnit.Twip, LengthUnit.Point),
				Right = LengthUnitConverter.Convert(850.0, LengthUnit.Twip, LengthUnit.Point),
				Header = LengthUnitConverter.Convert(720.0, LengthUnit.Twip, LengthUnit.Point),
				Footer = LengthUnitConverter.Convert(720.0, LengthUnit.Twip, LengthUnit.Point),
				Gutter = 0.0
			};
		}

		/// <summary>
		/// Portrait returns the shared instance itself; landscape returns a new object rotated a
		/// quarter turn, so A4 becomes left 56.7, top 85.05, right 56.7, bottom 42.5. Types without
		/// defaults give null.
		/// </summary>
		internal static PageMargins GetDefaultMargins(PaperType type, Orientation orientation)
		{
			if (_defaultMargins.TryGetValue(type, out var value))
			{
				if (orientation == Orientation.Portrait)
				{
					return value;
				}
				return new PageMargins
				{
					Left = value.Bottom,
					Top = value.Left,
					Right = value.Top,
					Bottom = value.Right,
					Header = value.Header,
					Footer = value.Footer,
					Gutter = value.Gutter
				};
			}
			return null;
		}

		public double Bottom
		{
			get
			{
				return _bottom;
			}
			set
			{
				_bottom = Math.Max(0.0, value);
			}
		}

		public double Footer
		{
			get
			{
				return _footer;
			}
			set
			{
				_footer = Math.Max(0.0, value);
			}
		}

		public double Gutter
		{
			get
			{
				return _gutter;
			}
			set
			{
				_gutter = Math.Max(0.0, value);
			}
		}

		public double Header
		{
			get
			{
				return _header;
			}
			set
			{
				_header = Math.Max(0.0, value);
			}
		}

		public double Left
		{
			get
			{
				return _left;
			}
			set
			{
				_left = Math.Max(0.0, value);
			}
		}

		public double Right
		{
			get
			{
				return _right;
			}
			set
			{
				_right = Math.Max(0.0, value);
			}
		}

		public double Top
		{
			get
			{
				return _top;
			}
			set
			{
				_top = Math.Max(0.0, value);
			}
		}

		public PageMargins Clone()
		{
			return new PageMargins
			{
				Bottom = Bottom,
				Footer = Footer,
				Gutter = Gutter,
				Header = Header,
				Left = Left,
				Right = Right,
				Top = Top
			};
		}
	}

	/// <summary>
	/// Per-section page layout: size, orientation, margins, columns, borders, numbering and page
	/// color.
	/// </summary>
	internal sealed class PageSetup : Drawing.IBrushSetter
	{
		/// <summary>
		/// Portrait paper sizes used both to set the page size by paper type and to recognise the
		/// type from the current size.
		/// </summary>
		private static Dictionary<PaperType, Drawing.Size> _paperSizes;

		private Section _section;

		private double _lineNumberDistanceFromText;

		private LineNumberRestartSetting _lineNumberRestartSetting;

		private int _lineStartingNumber;

		private int _lineNumberIncrement;

		private Orientation _orientation;

		private Drawing.Brush _pageColor;

		private double _pageHeight;

		private PageMargins _pageMargins;

		private NumberStyle _pageNumberStyle;

		private int? _pageStartingNumber;

		private bool _titlePage;

		private double _pageWidth;

		private SectionStart _sectionStart;

		private TextColumnCollection _textColumns;

		private MultipleBorders _borders;

		/// <summary>
		/// A setup can be attached to one section only; assigning a second non-null section throws
		/// InvalidOperationException, while assigning null detaches it.
		/// </summary>
		internal Section Section
		{
			get
			{
				return _section;
			}
			set
			{
				if (value != null && _section != null)
				{
					throw new InvalidOperationException(t.afc(946003933));
				}
				_section = value;
			}
		}

		public double LineNumberDistanceFromText
		{
			get
			{
				return _lineNumberDistanceFromText;
			}
			set
			{
				_lineNumberDistanceFromText = value;
			}
		}

		public LineNumberRestartSetting LineNumberRestartSetting
		{
			get
			{
				return _lineNumberRestartSetting;
			}
			set
			{
				_lineNumberRestartSetting = value;
			}
		}

		public int LineStartingNumber
		{
			get
			{
				return _lineStartingNumber;
			}
			set
			{
				_lineStartingNumber = value;
			}
		}

		public int LineNumberIncrement
		{
			get
			{
				return _lineNumberIncrement;
			}
			set
			{
				// Values below 1 throw ArgumentException.
				if (value < 1)
				{
					throw new ArgumentException(t.afc(946003889));
				}
				_lineNumberIncrement = value;
			}
		}

		public Orientation Orientation
		{
			get
			{
				return _orientation;
			}
			set
			{
				// Changing orientation swaps width and height so the page keeps its paper but
				// turns sideways; setting the same value changes nothing.
				if (_orientation != value)
				{
					double num = _pageWidth;
					_pageWidth = _pageHeight;
					_pageHeight = num;
				}
				_orientation = value;
			}
		}

		public Drawing.Brush PageColor => _pageColor;

		public double PageHeight
		{
			get
			{
				return _pageHeight;
			}
			set
			{
				_pageHeight = value;
			}
		}

		public PageMargins PageMargins
		{
			get
			{
				return _pageMargins;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				_pageMargins = value;
			}
		}

		public NumberStyle PageNumberStyle
		{
			get
			{
				return _pageNumberStyle;
			}
			set
			{
				_pageNumberStyle = value;
			}
		}

		public int? PageStartingNumber
		{
			get
			{
				return _pageStartingNumber;
			}
			set
			{
				_pageStartingNumber = value;
			}
		}

		public bool TitlePage
		{
			get
			{
				return _titlePage;
			}
			set
			{
				_titlePage = value;
			}
		}

		public double PageWidth
		{
			get
			{
				return _pageWidth;
			}
			set
			{
				_pageWidth = value;
			}
		}

		public PaperType PaperType
		{
			get
			{
				// Puts the current size back into portrait order before comparing it with the
				// table.
				Drawing.Size size = ((_orientation == Orientation.Portrait) ? new Drawing.Size(_pageWidth, _pageHeight) : new Drawing.Size(_pageHeight, _pageWidth));
				foreach (KeyValuePair<PaperType, Drawing.Size> item in _paperSizes)
				{
					// Matches within 3.0 of each dimension. C5 and EnvelopeC5, C6 and EnvelopeC6,
					// and LedgerTabloid and Paper11x17 have equal sizes, so the first match found
					// is reported.
					if (Math.Abs(size.Width - item.Value.Width) <= 3.0 && Math.Abs(size.Height - item.Value.Height) <= 3.0)
					{
						return item.Key;
					}
				}
				return PaperType.Custom;
			}
			set
			{
				// Custom has no table entry, so it leaves the page size and margins as they are.
				if (value == PaperType.Custom)
				{
					return;
				}
				Drawing.Size size = _paperSizes[value];
				if (_orientation == Orientation.Portrait)
				{
					_pageWidth = size.Width;
					_pageHeight = size.Height;
				}
				else
				{
					_pageWidth = size.Height;
					_pageHeight = size.Width;
				}
				// Margins are replaced only for types that have defaults; other paper types keep
				// the current margins.
				PageMargins defaultMargins = PageMargins.GetDefaultMargins(value, _orientation);
				if (defaultMargins != null)
				{
					// Cloned because GetDefaultMargins may return the shared default instance.
					_pageMargins = defaultMargins.Clone();
				}
			}
		}

		public SectionStart SectionStart
		{
			get
			{
				return _sectionStart;
			}
			set
			{
				_sectionStart = value;
			}
		}

		public TextColumnCollection TextColumns
		{
			get
			{
				return _textColumns;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				// Stores a copy, so later changes to the caller's collection do not reach this
				// setup.
				_textColumns = value.Clone();
			}
		}

		public MultipleBorders Borders => _borders;

		public PageSetup()
		{
			// Borders of the page cover only the outside sides.
			_borders = new MultipleBorders(MultipleBorderTypes.Outside);
			// The brush gets this setup as its setter so a brush replacement comes back through
			// SetBrush.
			_pageColor = new Drawing.Brush(this);
			ClearFormatting();
		}

		static PageSetup()
		{
			_paperSizes = new Dictionary<PaperType, Drawing.Size>();
			_paperSizes.Add(PaperType.A0, new Drawing.Size(841.0, 1189.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.A1, new Drawing.Size(594.0, 841.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.A2, new Drawing.Size(420.0, 594.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.A3, new Drawing.Size(297.0, 420.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.A4, new Drawing.Size(210.0, 297.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.A5, new Drawing.Size(148.0, 210.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.A6, new Drawing.Size(105.0, 148.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.A7, new Drawing.Size(74.0, 105.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.B0, new Drawing.Size(1000.0, 1414.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.B1, new Drawing.Size(707.0, 1000.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.B2, new Drawing.Size(500.0, 707.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.B3, new Drawing.Size(353.0, 500.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.B4, new Drawing.Size(250.0, 353.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.B5, new Drawing.Size(176.0, 250.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.B6, new Drawing.Size(125.0, 176.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.B7, new Drawing.Size(88.0, 125.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.C0, new Drawing.Size(917.0, 1297.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.C1, new Drawing.Size(648.0, 917.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.C2, new Drawing.Size(458.0, 648.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.C3, new Drawing.Size(324.0, 458.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.C4, new Drawing.Size(229.0, 324.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.C5, new Drawing.Size(162.0, 229.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.C6, new Drawing.Size(114.0, 162.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.C7, new Drawing.Size(81.0, 114.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.EnvelopeC5, new Drawing.Size(162.0, 229.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.EnvelopeC6, new Drawing.Size(114.0, 162.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.EnvelopeDL, new Drawing.Size(110.0, 220.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.Executive, new Drawing.Size(190.0, 254.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.LedgerTabloid, new Drawing.Size(279.0, 432.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.Legal, new Drawing.Size(216.0, 356.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.Letter, new Drawing.Size(216.0, 279.0, LengthUnit.Millimeter));
			_paperSizes.Add(PaperType.Paper11x17, new Drawing.Size(279.0, 432.0, LengthUnit.Millimeter));
		}

		/// <summary>
		/// Changes orientation without swapping width and height, so the caller must set the
		/// dimensions to match.
		/// </summary>
		internal void SetOrientation(Orientation value)
		{
			_orientation = value;
		}

		void Drawing.IBrushSetter.SetBrush(Drawing.Brush brush)
		{
			_pageColor = brush;
		}

		/// <summary>
		/// Builds a fresh default setup and overwrites its values; margins, columns, borders and
		/// brush are copied so the two setups share no mutable parts.
		/// </summary>
		public PageSetup Clone()
		{
			PageSetup pageSetup = new PageSetup();
			pageSetup.LineNumberDistanceFromText = LineNumberDistanceFromText;
			pageSetup.LineNumberRestartSetting = LineNumberRestartSetting;
			pageSetup.LineStartingNumber = LineStartingNumber;
			pageSetup.TitlePage = TitlePage;
			// Set through the field so the Orientation setter does not swap the default size; the
			// width and height copied next are taken as they are.
			pageSetup._orientation = _orientation;
			// The copied brush is bound to the new setup as its owner.
			pageSetup._pageColor = _pageColor.Clone(pageSetup);
			pageSetup.PageHeight = PageHeight;
			pageSetup.PageMargins = PageMargins.Clone();
			pageSetup.PageNumberStyle = PageNumberStyle;
			pageSetup.PageStartingNumber = PageStartingNumber;
			pageSetup.PageWidth = PageWidth;
			pageSetup.SectionStart = SectionStart;
			pageSetup.TextColumns = TextColumns.Clone();
			pageSetup._borders = Borders.Clone();
			return pageSetup;
		}

		/// <summary>
		/// Restores defaults: decimal page numbers, no line numbering restart, line numbers every
		/// line from 1 at 18 points (360 twips), new-page section start, portrait Letter, one text
		/// column, no borders and an empty page color.
		/// </summary>
		public void ClearFormatting()
		{
			PageNumberStyle = NumberStyle.Decimal;
			LineNumberRestartSetting = LineNumberRestartSetting.None;
			LineNumberIncrement = 1;
			LineStartingNumber = 1;
			LineNumberDistanceFromText = LengthUnitConverter.ToPoint(360.0, LengthUnit.Twip);
			TitlePage = false;
			SectionStart = SectionStart.NewPage;
			// Orientation is set before PaperType so the Letter size is stored in portrait order.
			Orientation = Orientation.Portrait;
			PaperType = PaperType.Letter;
			// Sets margins explicitly as well, since the PaperType setter only replaces them when
			// defaults exist.
			PageMargins = PageMargins.GetDefaultMargins(PaperType.Letter, Orientation.Portrait).Clone();
			TextColumns = new TextColumnCollection(1);
			Borders.ClearBorders();
			PageColor.SetEmpty();
		}
	}
}
