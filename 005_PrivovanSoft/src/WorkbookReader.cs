/*
 * Loads a spreadsheet package into the workbook model held by els, reading parts through elr in a
 * fixed order: theme, shared strings, styles, the workbook part with every sheet part it lists,
 * then document properties. Style sections are first gathered into position-indexed lists of
 * fonts, fills, borders, number formats and cell formats. ResolveStyles then copies them into
 * CellFormat objects, which rows, columns and cells later pick by index through GetCellFormat.
 * Cell values refer to shared strings by index, and a shared formula is split once into a token
 * template and re-expanded with a row and column shift for each cell that reuses it. When
 * keepRawParts is set, sections the model does not hold are kept as raw XML on eu and Iu records,
 * and most readers use an advance flag so that a call which already moved the reader is not
 * followed by a second Read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using PrivovanSoft.Excel;
using SkiaSharp;

/// <summary>
/// State is shared across one load: ReadStyles fills the style lists and the palette, ReadSheetList
/// fills definedNames, and the worksheet readers then look all of them up by position. None of
/// these lists is cleared in this class, so their indexes stay valid for the whole of LoadWorkbook.
/// </summary>
internal sealed class WorkbookReader : Mu
{
	/// <summary>
	/// Created by SheetReader.BuildPalette at the start of ReadStyles, then overwritten from entry
	/// 0 upward by ReadIndexedColors. GetPaletteColor resolves theme indexes against it and falls
	/// back to entry 0 for an index past the end.
	/// </summary>
	private SKColor[] palette;

	/// <summary>
	/// When true, sections that the model does not represent are captured as raw XML strings on eu
	/// and Iu records. Several loops then set their advance flag to false, because ReadOuterXml has
	/// already moved the reader past the element.
	/// </summary>
	private bool keepRawParts;

	/// <summary>
	/// Created lazily by ReadDrawing and kept across all sheets, so an image part referenced by
	/// several pictures is read from the package once. GetCachedImageStream hands out the cached
	/// MemoryStream instance itself, rewound to position 0.
	/// </summary>
	internal Dictionary<string, MemoryStream> ImageCache;

	/// <summary>
	/// A list position is the shared-string index that cells use in ReadSheetData. Each item
	/// element has to add exactly one entry, including empty items, or every later index would
	/// point at the wrong string.
	/// </summary>
	private List<RichTextCollection> sharedStrings = new List<RichTextCollection>();

	/// <summary>
	/// Keyed by the numeric id that ReadNumberFormats reads. ResolveStyles looks a format code up
	/// by the id stored in a cell format's FormatIndex.
	/// </summary>
	private WX numberFormats = new WX(true);

	/// <summary>
	/// FontInfo objects in document order. A cell format names its font by position in this list.
	/// </summary>
	private ArrayList fonts = new ArrayList();

	/// <summary>
	/// db fill records in document order, looked up by position in ResolveStyles, which checks the
	/// index against Count first.
	/// </summary>
	private ArrayList fills = new ArrayList();

	/// <summary>
	/// OK border records in document order. ResolveStyles copies their style array, color array and
	/// flags into a cell format by position.
	/// </summary>
	private ArrayList borders = new ArrayList();

	/// <summary>
	/// CellFormat objects in document order. The position is the style index carried by row, column
	/// and cell attributes and resolved in GetCellFormat, which returns null for an index past the
	/// end.
	/// </summary>
	private ArrayList cellFormats = new ArrayList();

	/// <summary>
	/// SheetEntry objects for defined names, filled by ReadSheetList before any worksheet is read.
	/// This lets IsDefinedName recognise those names while shared formulas are tokenised, and
	/// ReadWorkbook then attaches them to sheets.
	/// </summary>
	private ArrayList definedNames = new ArrayList();

	/// <summary>
	/// Divisor that turns drawing coordinates into points. For example, 914400 becomes 72 and 12700
	/// becomes 1; the division is done in double, so fractions are kept.
	/// </summary>
	private double emuPerPoint = 12700d;

	public WorkbookReader(xa source, Workbook workbook, bool keepRaw) : base(source, workbook)
	{
		keepRawParts = keepRaw;
		// The eu record is created before any part is read, because ReadStyles later casts els.P
		// to eu to store raw XML, and ReadIndexedColors stores the palette there.
		if (keepRaw)
		{
			eu rawWorkbook = new eu();
			rawWorkbook.u = (string)elr.iur[StringDecoder.Z(-1320930894)];
			els.P = rawWorkbook;
		}
	}

	/// <summary>
	/// Twelve default color strings, one per theme slot. ReadThemeColor overwrites a slot when the
	/// theme part supplies a value, and slot 11 doubles as the fallback in GetThemeColor for
	/// indexes outside 1 to 11.
	/// </summary>
	private string[] themeColors = new string[12]
	{
		StringDecoder.Z(-1320793103),
		StringDecoder.Z(-1320931237),
		StringDecoder.Z(-1320931242),
		StringDecoder.Z(-1320931231),
		StringDecoder.Z(-1320931204),
		StringDecoder.Z(-1320931313),
		StringDecoder.Z(-1320931302),
		StringDecoder.Z(-1320931307),
		StringDecoder.Z(-1320931296),
		StringDecoder.Z(-1320931277),
		StringDecoder.Z(-1320931122),
		StringDecoder.Z(-1320931111)
	};

	/// <summary>
	/// The order matters. ReadTheme runs first because ReadColor, used by ReadSharedStrings and
	/// ReadStyles, reads themeColors through GetThemeColor. Shared strings and styles must be
	/// complete before ReadWorkbook, since cells index sharedStrings and cellFormats.
	/// ClearFormatIndexes comes after ResolveStyles, which ran inside ReadStyles and already copied
	/// what the FormatIndex records pointed at.
	/// </summary>
	public override void LoadWorkbook()
	{
		ReadTheme();
		ReadSharedStrings();
		ReadStyles();
		ReadWorkbook();
		ReadDocumentProperties();
		ClearFormatIndexes();
		els.mec().Z();
	}

	/// <summary>
	/// Streams the shared-string part and keeps four pieces of state between nodes: the item
	/// collection being built, the current run, the font gathered for that run and the buffered
	/// text. Plain items are turned into runs as soon as their text is read. Text inside a run is
	/// held until the run's end element, so the font collected within the run can be attached.
	/// </summary>
	private void ReadSharedStrings()
	{
		// Without this part nothing is added, and any cell whose type selects the shared-string
		// branch would then index an empty list and throw.
		if (!elr.iur.Contains(StringDecoder.Z(-1320931116)))
		{
			return;
		}
		using (XmlTextReader reader = new XmlTextReader(elr.xaFgZ(StringDecoder.Z(-1320931116))))
		{
			RichTextCollection item = null;
			RichTextItem run = null;
			kG font = null;
			string text = null;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string name = reader.LocalName;
					if (name == null)
					{
						continue;
					}
					// These property handlers write into the font object created by the
					// font-properties element further down, so they rely on that element appearing
					// before them inside the run.
					if (name == "b")
					{
						font.Z(new bool?(true));
					}
					else if (name == "i")
					{
						font.u(new bool?(true));
					}
					else if (name == "r")
					{
						// Marks that the following text belongs to a run. The branch at 110 uses
						// this to buffer the text instead of emitting it at once.
						run = new RichTextItem(string.Empty, null);
					}
					else if (name == "t")
					{
						// Text that is not inside a run. After a fixed substring is removed, it is
						// split on '\n' and each line becomes its own run without a font. All
						// lines except the last get a fixed suffix appended; for example "ab\ncd"
						// gives two runs, "ab" plus the suffix, then "cd". Clearing text
						// afterwards keeps a later run end from adding it again.
						if (run == null)
						{
							text = DecodeEscapes(reader.ReadString());
							string[] lines = text.Replace(StringDecoder.Z(-1320848767), string.Empty).Split(new char[1] { '\n' });
							for (int i = 0; i < lines.Length; i++)
							{
								run = new RichTextItem(lines[i], null);
								if (i < lines.Length - 1)
								{
									run.Z += StringDecoder.Z(-1320690625);
								}
								item.Add(run);
								run = null;
							}
							text = null;
						}
						else
						{
							// Inside a run the text is only buffered; the run end at 205 turns it
							// into runs with the font attached.
							text = DecodeEscapes(reader.ReadString());
						}
					}
					else if (name == "u")
					{
						// With no attribute the underline is Single. Two recognised values give
						// Double and Single, and any other value leaves the font's underline as it
						// was.
						string underline = reader.GetAttribute(StringDecoder.Z(-1320846337));
						if (underline != null)
						{
							if (underline == StringDecoder.Z(-1320688225))
							{
								font.Z(new UnderlineStyle?(UnderlineStyle.Double));
							}
							if (underline == StringDecoder.Z(-1320847291))
							{
								font.Z(new UnderlineStyle?(UnderlineStyle.Single));
							}
						}
						else
						{
							font.Z(new UnderlineStyle?(UnderlineStyle.Single));
						}
					}
					else if (name == StringDecoder.Z(-1320931088))
					{
						item = new RichTextCollection();
						if (reader.IsEmptyElement)
						{
							sharedStrings.Add(item);
						}
					}
					else if (name == StringDecoder.Z(-1320849931))
					{
						// The invariant culture makes "10.5" parse the same under any locale. A
						// missing or non-numeric attribute makes double.Parse throw, which aborts
						// the whole load.
						font.Z(double.Parse(reader.GetAttribute(StringDecoder.Z(-1320846337)), NumberStyles.Float, CultureInfo.InvariantCulture));
					}
					else if (name == StringDecoder.Z(-1320856806))
					{
						// A new kG is created per properties element, and the run end sets font
						// back to null, so runs never share a font object across source runs.
						font = new kG();
					}
					else if (name == StringDecoder.Z(-1320686321))
					{
						// The color starts as opaque black, and ReadColor replaces it only when
						// the color element gives an rgb value or a nonzero third-form index.
						SKColor color = new SKColor((byte)0, (byte)0, (byte)0);
						int themeIndex = -1;
						ReadColor(reader, ref color, ref themeIndex);
						font.Z(new SKColor?(color));
					}
					else if (name == StringDecoder.Z(-1320931195))
					{
						font.Z(reader.GetAttribute(StringDecoder.Z(-1320846337)));
					}
					else if (name == StringDecoder.Z(-1320708656))
					{
						font.C(new bool?(true));
					}
					else if (name == StringDecoder.Z(-1320859856))
					{
						// With no attribute the element is ignored. One recognised value sets the
						// font through U and another through y, and anything else changes nothing.
						string position = reader.GetAttribute(StringDecoder.Z(-1320846337));
						if (position == null)
						{
							continue;
						}
						if (position == StringDecoder.Z(-1320851485))
						{
							font.U(new bool?(true));
						}
						if (position == StringDecoder.Z(-1320851501))
						{
							font.y(new bool?(true));
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					string name = reader.LocalName;
					// The item is committed when it closes, so it holds every run added since its
					// start element.
					if (name == StringDecoder.Z(-1320931088))
					{
						sharedStrings.Add(item);
					}
					else if (name == StringDecoder.Z(-1320832187))
					{
						if (text != null)
						{
							string[] lines = text.Replace(StringDecoder.Z(-1320848767), string.Empty).Split(new char[1] { '\n' });
							for (int i = 0; i < lines.Length; i++)
							{
								run = new RichTextItem(lines[i], null);
								if (font != null)
								{
									run.u = font;
								}
								item.Add(run);
								if (i < lines.Length - 1)
								{
									run.Z += StringDecoder.Z(-1320690625);
								}
								run = null;
							}
						}
						// Resetting all three fields stops a later run from inheriting this run's
						// font or text.
						font = null;
						text = null;
						run = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Dispatches each top-level section of the styles part to its reader and then calls
	/// ResolveStyles. Section readers that stop on their own end element let the loop's Read move
	/// past it, while Skip and ReadOuterXml already leave the reader on the next node.
	/// </summary>
	private void ReadStyles()
	{
		Stream stream = elr.xaFgZ(StringDecoder.Z(-1320931166));
		// The palette is built before any section is read, because ReadIndexedColors writes into
		// it and ResolveStyles reads from it.
		SheetReader.BuildPalette(ref palette);
		using (XmlTextReader reader = new XmlTextReader(stream))
		{
			reader.MoveToContent();
			// When a handler has already moved the reader to the next node, advance is set to
			// false so the loop test does not call Read and lose that node; it is set back to true
			// at the top of each pass.
			bool advance = true;
			while (!advance || reader.Read())
			{
				advance = true;
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320931147))
				{
					ReadNumberFormats(reader);
				}
				else if (name == StringDecoder.Z(-1320927389))
				{
					ReadFonts(reader);
				}
				else if (name == StringDecoder.Z(-1320927361))
				{
					ReadFills(reader);
				}
				else if (name == StringDecoder.Z(-1320927417))
				{
					ReadBorders(reader);
				}
				else if (name == StringDecoder.Z(-1320927407))
				{
					ReadCellFormats(reader);
				}
				else if (name == StringDecoder.Z(-1320927477))
				{
					ReadIndexedColors(reader);
				}
				else if (name == StringDecoder.Z(-1320927482))
				{
					ReadDifferentialFormats(reader);
				}
				else if (name == StringDecoder.Z(-1320927469))
				{
					ReadTableStyles(reader);
				}
				else if (name == StringDecoder.Z(-1320856849))
				{
					// When raw parts are not kept, this element is not skipped, so the loop goes
					// on to walk its descendants through the same dispatch.
					if (keepRawParts)
					{
						((eu)els.P).y = reader.ReadOuterXml();
						advance = false;
					}
				}
				else
				{
					// An unrecognised element is skipped whole, so none of its descendants can be
					// mistaken for a section name.
					reader.Skip();
					advance = false;
				}
			}
		}
		// Runs only after the whole part is read, because cell formats refer to fonts, fills,
		// borders and number formats by position, and theme indexes need the final palette.
		ResolveStyles();
	}

	private void ReadNumberFormats(XmlReader reader)
	{
		// An empty container yields no EndElement, so the loop below would never meet its end
		// condition and would run on into the sibling sections; the same guard appears in the
		// other section readers.
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320931147)))
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == StringDecoder.Z(-1320860314))
			{
				// Each format element adds its id and code to numberFormats, which ResolveStyles
				// later reads by id.
				int id = sG.nwa(reader, StringDecoder.Z(-1320927455));
				string code = sG.Z(reader, StringDecoder.Z(-1320927438));
				numberFormats.Z(id, code);
			}
		}
	}

	/// <summary>
	/// Builds one FontInfo at a time. AddFont commits it when the font element ends, or at once
	/// when the element is empty, and the method returns on the container's end element, leaving
	/// the reader there for ReadStyles.
	/// </summary>
	private void ReadFonts(XmlReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		FontInfo font = new FontInfo((string)null, -1);
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == null)
				{
					continue;
				}
				if (name == "b")
				{
					// Bold is set to weight 700 only when the attribute is absent or equals one
					// fixed value; any other value keeps the default weight.
					string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
					if (value == null || value == StringDecoder.Z(-1320848743))
					{
						font.U = 700;
					}
				}
				else if (name == "i")
				{
					string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
					if (value == null || value == StringDecoder.Z(-1320848743))
					{
						font.b = true;
					}
				}
				else if (name == "u")
				{
					string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
					// A missing value falls back to a fixed default name. Enum.Parse ignores case,
					// and a name that is not an UnderlineStyle member throws ArgumentException.
					if (value == null)
					{
						value = StringDecoder.Z(-1320847291);
					}
					font.M = (UnderlineStyle)Enum.Parse(typeof(UnderlineStyle), value, true);
				}
				else if (name == StringDecoder.Z(-1320693547))
				{
					// An empty font element has no end element to trigger AddFont, so it is
					// committed here.
					if (reader.IsEmptyElement)
					{
						AddFont(ref font);
					}
				}
				else if (name == StringDecoder.Z(-1320699021))
				{
					font.u = sG.Z(reader, StringDecoder.Z(-1320846337));
				}
				else if (name == StringDecoder.Z(-1320708656))
				{
					string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
					if (value == null || value == StringDecoder.Z(-1320848743))
					{
						font.D = true;
					}
				}
				else if (name == StringDecoder.Z(-1320859856))
				{
					string value = sG.Z(reader, StringDecoder.Z(-1320846337));
					// One fixed value is excluded. Any other value is parsed into ScriptPosition
					// ignoring case and throws if it names no member.
					if (value != StringDecoder.Z(-1320688637))
					{
						font.t = (ScriptPosition)Enum.Parse(typeof(ScriptPosition), value, true);
					}
				}
				else if (name == StringDecoder.Z(-1320849931))
				{
					// The size is stored as twentieths, truncated: 11 becomes 220 and 10.5 becomes
					// 210.
					font.C = (int)(20f * sG.nwb(reader, StringDecoder.Z(-1320846337)));
				}
				else if (name == StringDecoder.Z(-1320686321))
				{
					// The color goes into font.y and a theme index into font.Z. The theme index is
					// resolved later against the palette in ResolveStyles.
					ReadColor(reader, ref font.y, ref font.Z);
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement)
			{
				if (reader.LocalName == StringDecoder.Z(-1320693547))
				{
					AddFont(ref font);
				}
				else if (reader.LocalName == StringDecoder.Z(-1320927389))
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Fills in missing values before the font is stored: a size of -1 takes els.K and a null name
	/// takes els.mdz(). The first font stored also writes its name through els.U and its size to
	/// els.K. So a later font with no size inherits the first font's size; for example, with the
	/// first font at 220, a later sizeless font becomes 220 as well.
	/// </summary>
	private void AddFont(ref FontInfo font)
	{
		if (font.C == -1)
		{
			font.C = els.K;
		}
		if (font.u == null)
		{
			font.u = els.mdz();
		}
		if (fonts.Count == 0)
		{
			els.U(font.u);
			els.K = font.C;
		}
		fonts.Add(font);
		// The caller's variable gets a fresh instance, so elements that follow cannot change the
		// font already stored in the list.
		font = new FontInfo((string)null, -1);
	}

	/// <summary>
	/// Reads the theme part, if present, into the twelve themeColors slots and registers each
	/// slot's color in qG.y under a vG key. The keys do not follow slot order: slots 3 to 8 go to
	/// keys 1 to 6, slot 0 to 7, slot 2 to 8, slot 11 to 9, slot 1 to 10, slot 10 to 11 and slot 9
	/// to 12. Without the part, the default slot strings remain and nothing is registered.
	/// </summary>
	private void ReadTheme()
	{
		if (!elr.iur.ContainsKey(StringDecoder.Z(-1320927295)))
		{
			return;
		}
		// Key 13 is paired with an empty color before any slot is read.
		qG.y.Add((vG)13, SKColors.Empty);
		Stream stream = elr.xaFgZ(StringDecoder.Z(-1320927295));
		bool positioned = false;
		using (XmlTextReader reader = new XmlTextReader(stream))
		{
			// After qG.Z has consumed its element, positioned is true and the next pass skips
			// Read, so the node qG.Z left the reader on is still examined.
			while (positioned || reader.Read())
			{
				positioned = false;
				// Only end elements are passed over. Text and whitespace nodes fall through with
				// an empty LocalName and match no branch.
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320853064))
				{
					ReadThemeColor(reader, 0);
					qG.y.Add((vG)7, SKColor.Parse(themeColors[0]));
				}
				else if (name == StringDecoder.Z(-1320853424))
				{
					ReadThemeColor(reader, 11);
					qG.y.Add((vG)9, SKColor.Parse(themeColors[11]));
				}
				else if (name == StringDecoder.Z(-1320853066))
				{
					ReadThemeColor(reader, 2);
					qG.y.Add((vG)8, SKColor.Parse(themeColors[2]));
				}
				else if (name == StringDecoder.Z(-1320853394))
				{
					ReadThemeColor(reader, 1);
					qG.y.Add((vG)10, SKColor.Parse(themeColors[1]));
				}
				else if (name == StringDecoder.Z(-1320853208))
				{
					ReadThemeColor(reader, 3);
					qG.y.Add((vG)1, SKColor.Parse(themeColors[3]));
				}
				else if (name == StringDecoder.Z(-1320853190))
				{
					ReadThemeColor(reader, 4);
					qG.y.Add((vG)2, SKColor.Parse(themeColors[4]));
				}
				else if (name == StringDecoder.Z(-1320853196))
				{
					ReadThemeColor(reader, 5);
					qG.y.Add((vG)3, SKColor.Parse(themeColors[5]));
				}
				else if (name == StringDecoder.Z(-1320853050))
				{
					ReadThemeColor(reader, 6);
					qG.y.Add((vG)4, SKColor.Parse(themeColors[6]));
				}
				else if (name == StringDecoder.Z(-1320853040))
				{
					ReadThemeColor(reader, 7);
					qG.y.Add((vG)5, SKColor.Parse(themeColors[7]));
				}
				else if (name == StringDecoder.Z(-1320853022))
				{
					ReadThemeColor(reader, 8);
					qG.y.Add((vG)6, SKColor.Parse(themeColors[8]));
				}
				else if (name == StringDecoder.Z(-1320853076))
				{
					ReadThemeColor(reader, 9);
					qG.y.Add((vG)12, SKColor.Parse(themeColors[9]));
				}
				else if (name == StringDecoder.Z(-1320853294))
				{
					ReadThemeColor(reader, 10);
					qG.y.Add((vG)11, SKColor.Parse(themeColors[10]));
				}
				else if (name == StringDecoder.Z(-1320859222))
				{
					qG.Z(reader);
					positioned = true;
				}
			}
		}
	}

	/// <summary>
	/// Steps from the slot element to its first child; MoveToContent skips any whitespace in
	/// between. One child kind supplies the color through one attribute and the other through a
	/// second attribute. Any other child, or a missing attribute, leaves the slot as it was.
	/// </summary>
	private void ReadThemeColor(XmlTextReader reader, int index)
	{
		reader.Read();
		reader.MoveToContent();
		string name = reader.LocalName;
		if (name == StringDecoder.Z(-1320854403))
		{
			string lastColor = reader.GetAttribute(StringDecoder.Z(-1320854492));
			if (lastColor != null)
			{
				themeColors[index] = lastColor;
			}
			return;
		}
		if (name != StringDecoder.Z(-1320854448))
		{
			return;
		}
		string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
		if (value != null)
		{
			themeColors[index] = value;
		}
	}

	/// <summary>
	/// Indexes 1 to 11 map to slot index - 1, and anything else maps to slot 11. For example 1
	/// gives slot 0, 11 gives slot 10, and 0 or 12 give slot 11. The slot string is then turned
	/// into a color by sG.nwj.
	/// </summary>
	private SKColor GetThemeColor(int index)
	{
		string value = (index >= 1 && index <= 11) ? themeColors[index - 1] : themeColors[11];
		return sG.nwj(value);
	}

	/// <summary>
	/// Takes the first of three attribute forms that is present. rgb sets the color and leaves
	/// themeIndex alone. The theme form only sets themeIndex, which ResolveStyles resolves later
	/// against the palette. The third form is a slot index, where -1 means absent; it sets the
	/// color at once from GetThemeColor, tinted when the tint attribute is nonzero.
	/// </summary>
	private void ReadColor(XmlReader reader, ref SKColor color, ref int themeIndex)
	{
		string rgb = reader.GetAttribute(StringDecoder.Z(-1320691807));
		if (rgb != null)
		{
			color = sG.nwj(rgb);
			return;
		}
		string theme = reader.GetAttribute(StringDecoder.Z(-1320927250));
		if (theme != null)
		{
			themeIndex = int.Parse(theme);
			return;
		}
		int index = sG.Z(reader, StringDecoder.Z(-1320927240), -1);
		if (index != -1)
		{
			SKColor baseColor = GetThemeColor(index);
			float tint = sG.Z(reader, StringDecoder.Z(-1320854474), 0f);
			color = ((tint == 0f) ? baseColor : ApplyTint(baseColor, tint));
		}
	}

	/// <summary>
	/// Same precedence as the ref overload, but the value goes into a BF through its typed Z and u
	/// overloads: the rgb color, the theme integer, or the slot index plus tint and the resolved
	/// color. Callers assign the returned BF back to the field they passed in.
	/// </summary>
	private BF ReadColor(XmlReader reader, BF color)
	{
		string rgb = reader.GetAttribute(StringDecoder.Z(-1320691807));
		if (rgb != null)
		{
			color.Z(sG.nwj(rgb));
		}
		else
		{
			string theme = reader.GetAttribute(StringDecoder.Z(-1320927250));
			if (theme != null)
			{
				color.u(int.Parse(theme));
			}
			else
			{
				color.Z(sG.Z(reader, StringDecoder.Z(-1320927240), -1));
				if (color.jhw() != -1)
				{
					SKColor baseColor = GetThemeColor(color.jhw());
					color.Z(sG.Z(reader, StringDecoder.Z(-1320854474), 0f));
					color.Z((color.jhv() == 0f) ? baseColor : ApplyTint(baseColor, color.jhv()));
				}
			}
		}
		return color;
	}

	/// <summary>
	/// Tints each channel on its own. The three-byte SKColor constructor produces an opaque color
	/// whatever the source alpha was.
	/// </summary>
	private static SKColor ApplyTint(SKColor color, float tint)
	{
		int red = ApplyTint(color.Red, tint);
		int green = ApplyTint(color.Green, tint);
		int blue = ApplyTint(color.Blue, tint);
		return new SKColor((byte)red, (byte)green, (byte)blue);
	}

	/// <summary>
	/// A negative tint darkens toward 0 and a positive tint lightens toward 255. For example, 200
	/// with -0.25 gives 150, and 100 with 0.5 gives 100 + 155 × 0.5 = 177.5, truncated to 177.
	/// </summary>
	private static int ApplyTint(byte component, float tint)
	{
		if (tint < 0f)
		{
			return (int)(component * (1f + tint));
		}
		int remaining = 255 - component;
		return (int)(component + remaining * tint);
	}

	/// <summary>
	/// Accumulates one db at a time. The pattern element sets the fill style, and two color
	/// children fill the pairs (u, y) and (C, U). The fill is committed at its end element and the
	/// method returns at the container's end element.
	/// </summary>
	private void ReadFills(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		db fill = new db();
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320927244))
				{
					string patternType = reader.GetAttribute(StringDecoder.Z(-1320927322));
					if (patternType != null)
					{
						fill.Z = ParseFillStyle(patternType);
					}
				}
				else if (name == StringDecoder.Z(-1320927334))
				{
					ReadColor(reader, ref fill.u, ref fill.y);
				}
				else if (name == StringDecoder.Z(-1320927340))
				{
					ReadColor(reader, ref fill.C, ref fill.U);
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement)
			{
				if (reader.LocalName == StringDecoder.Z(-1320685837))
				{
					fills.Add(fill);
					fill = new db();
				}
				if (reader.LocalName == StringDecoder.Z(-1320927361))
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Parses the name into XlsxFillStyle ignoring case and keeps its numeric value as an Ib. An
	/// unknown name throws ArgumentException.
	/// </summary>
	private static Ib ParseFillStyle(string value)
	{
		return (Ib)(int)Enum.Parse(typeof(XlsxFillStyle), value, true);
	}

	/// <summary>
	/// Tracks which side is being read: 0 to 3 are passed to ReadBorderLine, which casts them to
	/// BorderSide, and 4 only records a line style without adding a side flag. A color element
	/// writes into the slot of the current side. The side returns to -1 when a side element closes,
	/// and the two container attributes add flags 16 and 32 when they equal a fixed value.
	/// </summary>
	private void ReadBorders(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		OK border = new OK();
		int side = -1;
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320692818))
				{
					if (reader.GetAttribute(StringDecoder.Z(-1320927675)) == StringDecoder.Z(-1320848743))
					{
						border.C |= (gX)16;
					}
					if (reader.GetAttribute(StringDecoder.Z(-1320927660)) == StringDecoder.Z(-1320848743))
					{
						border.C |= (gX)32;
					}
					// An empty border element has no end element, so it is committed here, which
					// keeps positions in borders aligned with border indexes.
					if (reader.IsEmptyElement)
					{
						AddBorder(ref border);
					}
				}
				else if (name == StringDecoder.Z(-1320683002))
				{
					side = 2;
					ReadBorderLine(reader, border, side);
				}
				else if (name == StringDecoder.Z(-1320682989))
				{
					side = 3;
					ReadBorderLine(reader, border, side);
				}
				else if (name == StringDecoder.Z(-1320684034))
				{
					side = 0;
					ReadBorderLine(reader, border, side);
				}
				else if (name == StringDecoder.Z(-1320688432))
				{
					side = 1;
					ReadBorderLine(reader, border, side);
				}
				else if (name == StringDecoder.Z(-1320927308))
				{
					side = 4;
					string style = reader.GetAttribute(StringDecoder.Z(-1320699098));
					if (style != null && style != StringDecoder.Z(-1320682533))
					{
						border.u[side] = (LineStyle)Enum.Parse(typeof(LineStyle), style, true);
					}
				}
				else if (name == StringDecoder.Z(-1320686321))
				{
					ReadColor(reader, ref border.Z[side], ref border.y[side]);
				}
			}
			else if (reader.NodeType == XmlNodeType.EndElement)
			{
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320683002) || name == StringDecoder.Z(-1320682989) || name == StringDecoder.Z(-1320684034) || name == StringDecoder.Z(-1320688432) || name == StringDecoder.Z(-1320927308))
				{
					side = -1;
				}
				else if (name == StringDecoder.Z(-1320692818))
				{
					AddBorder(ref border);
				}
				else if (name == StringDecoder.Z(-1320927417))
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Builds an rG for each named style element and appends it to els.fts when the style closes.
	/// Inside a style, elements carrying a type and a size set C, u or y for three recognised
	/// types; sizes of -1 or below and unknown types are ignored. Style elements without a name are
	/// passed over, and their children match nothing in the outer loop.
	/// </summary>
	private void ReadTableStyles(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320927469)))
		{
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != StringDecoder.Z(-1320927623))
			{
				continue;
			}
			string name = reader.GetAttribute(StringDecoder.Z(-1320699021));
			if (name == null)
			{
				continue;
			}
			rG style = new rG(name);
			while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320927623)))
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == StringDecoder.Z(-1320927736))
				{
					string type = reader.GetAttribute(StringDecoder.Z(-1320698965));
					int size = sG.nwa((XmlReader)reader, StringDecoder.Z(-1320927728));
					if (type != null && size > -1)
					{
						if (type == StringDecoder.Z(-1320852227))
						{
							style.C = size;
						}
						if (type == StringDecoder.Z(-1320927700))
						{
							style.u = size;
						}
						if (type == StringDecoder.Z(-1320927684))
						{
							style.y = size;
						}
					}
				}
			}
			els.fts.Add(style);
		}
	}

	/// <summary>
	/// Builds one lF per differential-format element and appends it to els.b when that element
	/// closes, whether or not any property was found. Unlike the cell-format path, each property
	/// sets a presence flag and a value separately. This lets the format say that a property was
	/// given, even when its value is off.
	/// </summary>
	private void ReadDifferentialFormats(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		lF format = null;
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320927482)))
		{
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != StringDecoder.Z(-1320927539))
			{
				continue;
			}
			format = new lF();
			while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320927539)))
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320693547))
				{
					while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320693547)))
					{
						if (reader.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						string property = reader.LocalName;
						// Bold, italic and the similar flags first mark the property as present,
						// then set the value only when the attribute is absent or equals the fixed
						// value. An explicit other value therefore gives present but off.
						if (property == "b")
						{
							format.y(true);
							string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
							if (value == null || value == StringDecoder.Z(-1320848743))
							{
								format.C(true);
							}
						}
						else if (property == "i")
						{
							format.b(true);
							string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
							if (value == null || value == StringDecoder.Z(-1320848743))
							{
								format.U(true);
							}
						}
						else if (property == "u")
						{
							format.D(true);
							string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
							if (value == null)
							{
								value = StringDecoder.Z(-1320847291);
							}
							format.Z((UnderlineStyle)Enum.Parse(typeof(UnderlineStyle), value, true));
						}
						else if (property == StringDecoder.Z(-1320708656))
						{
							format.u(true);
							string value = reader.GetAttribute(StringDecoder.Z(-1320846337));
							if (value == null || value == StringDecoder.Z(-1320848743))
							{
								format.Z(true);
							}
						}
						else if (property == StringDecoder.Z(-1320859856))
						{
							format.t(true);
							// Same exclusion and ScriptPosition parsing as in ReadFonts, with a
							// presence flag in front.
							string value = sG.Z((XmlReader)reader, StringDecoder.Z(-1320846337));
							if (value != StringDecoder.Z(-1320688637))
							{
								format.Z((ScriptPosition)Enum.Parse(typeof(ScriptPosition), value, true));
							}
						}
						else if (property == StringDecoder.Z(-1320849931))
						{
							format.M(true);
							// The size is stored as read, unlike ReadFonts, which stores
							// twentieths.
							format.Z(sG.nwb((XmlReader)reader, StringDecoder.Z(-1320846337)));
						}
						else if (property == StringDecoder.Z(-1320686321))
						{
							format.gys = ReadColor((XmlReader)reader, format.gys);
						}
						else if (property == StringDecoder.Z(-1320699021))
						{
							format.e(true);
							format.Z(sG.Z((XmlReader)reader, StringDecoder.Z(-1320846337)));
						}
					}
				}
				else if (name == StringDecoder.Z(-1320685837))
				{
					while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320685837)))
					{
						if (reader.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						string property = reader.LocalName;
						if (property == StringDecoder.Z(-1320927244))
						{
							format.m(true);
							string patternType = reader.GetAttribute(StringDecoder.Z(-1320927322));
							if (patternType != null)
							{
								format.Z(ParseFillStyle(patternType));
							}
						}
						else if (property == StringDecoder.Z(-1320927334))
						{
							format.gyx = ReadColor((XmlReader)reader, format.gyx);
							// When a fill color differs from BF.U while the pattern is still 0,
							// the pattern becomes 1, so a format that gives only a color still
							// produces a visible fill. The same rule applies to the second color
							// at 911.
							if (format.gyx != BF.U && (int)format.nbq() == 0)
							{
								format.Z((Ib)1);
							}
						}
						else if (property == StringDecoder.Z(-1320927340))
						{
							format.gyy = ReadColor((XmlReader)reader, format.gyy);
							if (format.gyy != BF.U && (int)format.nbq() == 0)
							{
								format.Z((Ib)1);
							}
						}
					}
				}
				else if (name == StringDecoder.Z(-1320858096))
				{
					string horizontal = reader.GetAttribute(StringDecoder.Z(-1320681986));
					if (!string.IsNullOrEmpty(horizontal))
					{
						format.k(true);
						// One fixed horizontal value is replaced by another before parsing, so
						// that value parses as the member named by the replacement string.
						if (horizontal == StringDecoder.Z(-1320927525))
						{
							horizontal = StringDecoder.Z(-1320927508);
						}
						format.Z((HorizontalAlignmentStyle)Enum.Parse(typeof(HorizontalAlignmentStyle), horizontal, true));
					}
					string vertical = reader.GetAttribute(StringDecoder.Z(-1320682099));
					if (!string.IsNullOrEmpty(vertical))
					{
						format.p(true);
						format.Z((VerticalAlignmentStyle)Enum.Parse(typeof(VerticalAlignmentStyle), vertical, true));
					}
					string indent = reader.GetAttribute(StringDecoder.Z(-1320849551));
					if (!string.IsNullOrEmpty(indent))
					{
						format.O(true);
						format.Z(int.Parse(indent));
					}
					string rotationText = reader.GetAttribute(StringDecoder.Z(-1320927503));
					if (!string.IsNullOrEmpty(rotationText))
					{
						// 255 sets two flags instead of an angle. Values 91 to 180 become 90 -
						// value, so 135 becomes -45, and everything else, such as 45, is kept as
						// it is.
						int rotation = int.Parse(rotationText);
						if (rotation == 255)
						{
							format.d(true);
							format.I(true);
						}
						else if (rotation > 90 && rotation <= 180)
						{
							format.x(true);
							format.u(90 - rotation);
						}
						else
						{
							format.x(true);
							format.u(rotation);
						}
					}
					// Any non-empty value marks shrink as present, but it is switched on only when
					// it equals the fixed value. Wrap at 971 follows the same rule.
					string shrink = reader.GetAttribute(StringDecoder.Z(-1320854248));
					if (!string.IsNullOrEmpty(shrink))
					{
						format.v(true);
					}
					if (shrink == StringDecoder.Z(-1320848743))
					{
						format.E(true);
					}
					string wrap = reader.GetAttribute(StringDecoder.Z(-1320927610));
					if (!string.IsNullOrEmpty(wrap))
					{
						format.H(true);
					}
					if (wrap == StringDecoder.Z(-1320848743))
					{
						format.N(true);
					}
				}
				else if (name == StringDecoder.Z(-1320692818))
				{
					// An empty border element inside a differential format carries no sides, so it
					// is skipped and the format is still added.
					if (reader.IsEmptyElement)
					{
						continue;
					}
					// A border inside a differential format also accepts two extra element names.
					// Side -2 covers indexes 2 and 3 (Left and Right in ReadBorderLine), and side
					// -3 covers indexes 0 and 1 (Top and Bottom). A color read under one of them
					// is written to both sides of the pair.
					OK border = new OK();
					int side = -1;
					if (reader.GetAttribute(StringDecoder.Z(-1320927675)) == StringDecoder.Z(-1320848743))
					{
						border.C |= (gX)16;
					}
					if (reader.GetAttribute(StringDecoder.Z(-1320927660)) == StringDecoder.Z(-1320848743))
					{
						border.C |= (gX)32;
					}
					while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320692818)))
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							string property = reader.LocalName;
							if (property == StringDecoder.Z(-1320683002))
							{
								side = 2;
								ReadBorderLine(reader, border, side);
							}
							else if (property == StringDecoder.Z(-1320682989))
							{
								side = 3;
								ReadBorderLine(reader, border, side);
							}
							else if (property == StringDecoder.Z(-1320684034))
							{
								side = 0;
								ReadBorderLine(reader, border, side);
							}
							else if (property == StringDecoder.Z(-1320688432))
							{
								side = 1;
								ReadBorderLine(reader, border, side);
							}
							else if (property == StringDecoder.Z(-1320682099))
							{
								side = -2;
								ReadBorderLine(reader, border, side);
							}
							else if (property == StringDecoder.Z(-1320681986))
							{
								side = -3;
								ReadBorderLine(reader, border, side);
							}
							else if (property == StringDecoder.Z(-1320927308))
							{
								side = 4;
								string style = reader.GetAttribute(StringDecoder.Z(-1320699098));
								if (style != null && style != StringDecoder.Z(-1320682533))
								{
									border.u[side] = (LineStyle)Enum.Parse(typeof(LineStyle), style, true);
								}
							}
							else if (property == StringDecoder.Z(-1320686321))
							{
								// A color element met while no side is open (side -1) is ignored
								// here, whereas ReadBorders indexes the arrays with the side
								// directly.
								if (side >= 0)
								{
									ReadColor((XmlReader)reader, ref border.Z[side], ref border.y[side]);
								}
								else if (side == -2)
								{
									ReadColor((XmlReader)reader, ref border.Z[2], ref border.y[2]);
									ReadColor((XmlReader)reader, ref border.Z[3], ref border.y[3]);
								}
								else if (side == -3)
								{
									ReadColor((XmlReader)reader, ref border.Z[0], ref border.y[0]);
									ReadColor((XmlReader)reader, ref border.Z[1], ref border.y[1]);
								}
							}
						}
						else if (reader.NodeType == XmlNodeType.EndElement)
						{
							string property = reader.LocalName;
							if (property == StringDecoder.Z(-1320683002) || property == StringDecoder.Z(-1320682989) || property == StringDecoder.Z(-1320684034) || property == StringDecoder.Z(-1320688432) || property == StringDecoder.Z(-1320927308))
							{
								side = -1;
							}
						}
					}
					format.r = border;
				}
			}
			els.b.Add(format);
		}
	}

	/// <summary>
	/// Stores the border and gives the caller a fresh one, so later elements cannot change the
	/// stored record.
	/// </summary>
	private void AddBorder(ref OK border)
	{
		borders.Add(border);
		border = new OK();
	}

	/// <summary>
	/// A missing style or one fixed style value leaves the border unchanged. Otherwise the side
	/// flag from GK.Z is added to C and the parsed LineStyle is stored at the side's index. -2 and
	/// -3 write the same style to both sides of their pair.
	/// </summary>
	private static void ReadBorderLine(XmlTextReader reader, OK border, int side)
	{
		string style = reader.GetAttribute(StringDecoder.Z(-1320699098));
		if (style == null || style == StringDecoder.Z(-1320682533))
		{
			return;
		}
		if (side >= 0)
		{
			border.C |= GK.Z((BorderSide)side);
			border.u[side] = (LineStyle)Enum.Parse(typeof(LineStyle), style, true);
		}
		else if (side == -2)
		{
			border.C |= GK.Z(BorderSide.Left);
			border.C |= GK.Z(BorderSide.Right);
			border.u[2] = (LineStyle)Enum.Parse(typeof(LineStyle), style, true);
			border.u[3] = (LineStyle)Enum.Parse(typeof(LineStyle), style, true);
		}
		else if (side == -3)
		{
			border.C |= GK.Z(BorderSide.Top);
			border.C |= GK.Z(BorderSide.Bottom);
			border.u[0] = (LineStyle)Enum.Parse(typeof(LineStyle), style, true);
			border.u[1] = (LineStyle)Enum.Parse(typeof(LineStyle), style, true);
		}
	}

	/// <summary>
	/// Each format element is turned into a CellFormat and appended, so a list position equals the
	/// style index that cells use. Alignment and protection children apply to the format read just
	/// before them, and only when that format's flags allow it.
	/// </summary>
	private void ReadCellFormats(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		CellFormat format = null;
		// These hold the flags returned by the most recent CreateCellFormat. They start so that
		// alignment is accepted and protection is not.
		bool applyAlignment = true;
		bool applyProtection = false;
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320927407)))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string name = reader.LocalName;
			if (name == StringDecoder.Z(-1320927596))
			{
				format = CreateCellFormat(reader, out applyAlignment, out applyProtection);
				cellFormats.Add(format);
			}
			else if (name == StringDecoder.Z(-1320858096))
			{
				if (applyAlignment)
				{
					ReadAlignment(reader, format);
				}
			}
			else if (name == StringDecoder.Z(-1320927581))
			{
				if (applyProtection)
				{
					// The locked-style value defaults to true and the second value to false when
					// its attribute is missing.
					format.u(sG.Z((XmlReader)reader, StringDecoder.Z(-1320862507), true));
					format.C(sG.Z((XmlReader)reader, StringDecoder.Z(-1320687821), false));
				}
			}
		}
	}

	/// <summary>
	/// Creates the CellFormat with an empty FormatIndex and records the number format, font, fill
	/// and border ids. An id is kept only when it is non-empty and, except for the fill, its apply
	/// attribute does not equal a fixed value. ResolveStyles later turns the kept ids into values.
	/// A non-numeric id throws Pi with all raw attribute values in the message; other exceptions,
	/// such as an overflow, are not wrapped.
	/// </summary>
	private CellFormat CreateCellFormat(XmlTextReader reader, out bool applyAlignment, out bool applyProtection)
	{
		CellFormat format = new CellFormat(els);
		FormatInfo info = format.Z();
		info.etf = new FormatIndex();
		string formatId = reader.GetAttribute(StringDecoder.Z(-1320927455));
		string fontId = reader.GetAttribute(StringDecoder.Z(-1320927566));
		string fillId = reader.GetAttribute(StringDecoder.Z(-1320927923));
		string borderId = reader.GetAttribute(StringDecoder.Z(-1320927912));
		string applyFormat = reader.GetAttribute(StringDecoder.Z(-1320927895));
		string applyFont = reader.GetAttribute(StringDecoder.Z(-1320927887));
		string applyFill = reader.GetAttribute(StringDecoder.Z(-1320927999));
		string applyBorder = reader.GetAttribute(StringDecoder.Z(-1320927983));
		try
		{
			if (applyFormat != StringDecoder.Z(-1320690641) && !string.IsNullOrEmpty(formatId))
			{
				info.etf.b = int.Parse(formatId);
			}
			if (applyFont != StringDecoder.Z(-1320690641) && !string.IsNullOrEmpty(fontId))
			{
				info.etf.u = int.Parse(fontId);
			}
			if (!string.IsNullOrEmpty(fillId))
			{
				info.etf.D = int.Parse(fillId);
			}
			if (applyBorder != StringDecoder.Z(-1320690641) && !string.IsNullOrEmpty(borderId))
			{
				info.etf.t = int.Parse(borderId);
			}
		}
		catch (FormatException ex)
		{
			throw new Pi(StringDecoder.Z(-1320927961) + formatId + StringDecoder.Z(-1320927773) + fontId + StringDecoder.Z(-1320927760) + fillId + StringDecoder.Z(-1320927867) + borderId + StringDecoder.Z(-1320927832) + applyFormat + StringDecoder.Z(-1320928182) + applyFont + StringDecoder.Z(-1320928164) + applyFill + StringDecoder.Z(-1320928154) + applyBorder + StringDecoder.Z(-1320686898), (Exception)ex);
		}
		// The assignment inside the condition sets the out flag from an attribute that defaults to
		// true. When it is true, mask 1635 is ORed into hyf.
		if (applyAlignment = sG.Z((XmlReader)reader, StringDecoder.Z(-1320928242), true))
		{
			format.hyf |= (FormatInfo.aoe)1635;
		}
		applyProtection = sG.Z((XmlReader)reader, StringDecoder.Z(-1320928239), false);
		return format;
	}

	/// <summary>
	/// Applies horizontal and vertical alignment, indent, rotation, shrink and wrap straight to the
	/// cell format, without the presence flags used for differential formats. Rotation is mapped as
	/// there: 255 sets a flag, 91 to 180 becomes 90 - value, and any other value is kept. Shrink
	/// and wrap are set only when equal to the fixed value.
	/// </summary>
	private void ReadAlignment(XmlTextReader reader, CellFormat format)
	{
		string horizontal = reader.GetAttribute(StringDecoder.Z(-1320681986));
		if (!string.IsNullOrEmpty(horizontal))
		{
			if (horizontal == StringDecoder.Z(-1320927525))
			{
				horizontal = StringDecoder.Z(-1320927508);
			}
			format.Z((HorizontalAlignmentStyle)Enum.Parse(typeof(HorizontalAlignmentStyle), horizontal, true));
		}
		string vertical = reader.GetAttribute(StringDecoder.Z(-1320682099));
		if (!string.IsNullOrEmpty(vertical))
		{
			format.Z((VerticalAlignmentStyle)Enum.Parse(typeof(VerticalAlignmentStyle), vertical, true));
		}
		string indent = reader.GetAttribute(StringDecoder.Z(-1320849551));
		if (!string.IsNullOrEmpty(indent))
		{
			format.Z(int.Parse(indent));
		}
		string rotationText = reader.GetAttribute(StringDecoder.Z(-1320927503));
		if (!string.IsNullOrEmpty(rotationText))
		{
			int rotation = int.Parse(rotationText);
			if (rotation == 255)
			{
				format.Z(true);
			}
			else if (rotation > 90 && rotation <= 180)
			{
				format.u(90 - rotation);
			}
			else
			{
				format.u(rotation);
			}
		}
		if (reader.GetAttribute(StringDecoder.Z(-1320854248)) == StringDecoder.Z(-1320848743))
		{
			format.y(true);
		}
		if (reader.GetAttribute(StringDecoder.Z(-1320927610)) == StringDecoder.Z(-1320848743))
		{
			format.U(true);
		}
	}

	/// <summary>
	/// Overwrites palette entries from index 0 in document order; color elements without an rgb
	/// attribute are passed over and take no index.
	/// </summary>
	private void ReadIndexedColors(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		int index = 0;
		bool published = false;
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320927477)))
		{
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != StringDecoder.Z(-1320928197))
			{
				continue;
			}
			string rgb = reader.GetAttribute(StringDecoder.Z(-1320691807));
			if (rgb == null)
			{
				continue;
			}
			if (rgb.Length == 8)
			{
				// An eight-character value loses its first two characters, so "FF336699" becomes
				// "336699" before sG.nwj reads it.
				rgb = rgb.Substring(2);
			}
			palette[index] = sG.nwj(rgb);
			index++;
			// The raw eu record receives the palette array once. Because it stores the array
			// reference, colors written afterwards are visible through rawWorkbook.C as well.
			if (!published)
			{
				published = true;
				eu rawWorkbook = els.P as eu;
				if (rawWorkbook != null)
				{
					rawWorkbook.C = palette;
				}
			}
		}
	}

	/// <summary>
	/// First resolves each pending theme index against the palette, then copies the values each
	/// cell format points at into its FormatInfo and ORs the matching bits into hyf: 2048 for a
	/// number format, 1044480 for a font and 28 for a fill. A border copies its styles, colors and
	/// flags without adding bits.
	/// </summary>
	private void ResolveStyles()
	{
		foreach (FontInfo font in fonts)
		{
			// Font colors and fill foregrounds are compared with black, and fill backgrounds with
			// white, which are the values those colors hold when no rgb was read.
			ResolveThemeColor(ref font.Z, ref font.y, new SKColor((byte)0, (byte)0, (byte)0));
		}
		foreach (db fill in fills)
		{
			ResolveThemeColor(ref fill.y, ref fill.u, new SKColor((byte)0, (byte)0, (byte)0));
			ResolveThemeColor(ref fill.U, ref fill.C, new SKColor((byte)255, (byte)255, (byte)255));
		}
		foreach (OK border in borders)
		{
			for (int i = 0; i < 5; i++)
			{
				ResolveThemeColor(ref border.y[i], ref border.Z[i], new SKColor((byte)0, (byte)0, (byte)0));
			}
		}
		foreach (CellFormat format in cellFormats)
		{
			FormatInfo info = format.Z();
			FormatIndex index = info.etf;
			if (index.b > -1)
			{
				// The number format code is looked up by id in numberFormats.
				info.p = (string)numberFormats[index.b];
				format.hyf |= (FormatInfo.aoe)2048;
			}
			if (index.u > -1)
			{
				info.O = (FontInfo)fonts[index.u];
				format.hyf |= (FormatInfo.aoe)1044480;
			}
			// The fill is used only when its index falls inside fills. Its style, foreground and
			// background are copied separately.
			if (index.D > -1 && index.D < fills.Count)
			{
				db fill = (db)fills[index.D];
				info.y = fill.Z;
				info.b = fill.u;
				info.U = fill.C;
				format.hyf |= (FormatInfo.aoe)28;
			}
			if (index.t > -1)
			{
				OK border = (OK)borders[index.t];
				info.d = border.u;
				info.I = border.Z;
				info.x = border.C;
			}
		}
	}

	/// <summary>
	/// Drops each format's FormatIndex once loading is done; ResolveStyles has already copied what
	/// it pointed at.
	/// </summary>
	private void ClearFormatIndexes()
	{
		foreach (object format in cellFormats)
		{
			((CellFormat)format).Z().etf = null;
		}
	}

	/// <summary>
	/// Does nothing when no theme index is pending. Otherwise the color is replaced by the palette
	/// entry only while it still equals the default, compared through its string form, and the
	/// index is reset to -1 so that a later call leaves the color alone.
	/// </summary>
	private void ResolveThemeColor(ref int themeIndex, ref SKColor color, SKColor defaultColor)
	{
		if (themeIndex != -1)
		{
			if (color.ToString() == defaultColor.ToString())
			{
				color = GetPaletteColor(themeIndex);
			}
			themeIndex = -1;
		}
	}

	/// <summary>
	/// Any index past the last entry falls back to entry 0. For example, with 56 entries, index 60
	/// returns entry 0.
	/// </summary>
	private SKColor GetPaletteColor(int index)
	{
		if (index > palette.Length - 1)
		{
			index = 0;
		}
		return palette[index];
	}

	/// <summary>
	/// Reads the sheet list and each sheet part in order, then attaches the defined names gathered
	/// meanwhile and selects the active sheet. The defined names have to wait until every sheet
	/// exists, because an entry can name any sheet.
	/// </summary>
	private void ReadWorkbook()
	{
		Zb sheets = els.mdv();
		Fi relationships = new Fi();
		relationships.Z(StringDecoder.Z(-1320930894), elr);
		int activeTab;
		// The returned part paths are in the order the sheets were added to sheets, so position i
		// in both refers to the same sheet.
		string[] sheetParts = ReadSheetList(sheets, relationships, out activeTab);
		for (int i = 0; i < sheetParts.Length; i++)
		{
			ReadWorksheet(sheets[i], sheetParts[i]);
		}
		string[] sheetNames = sheets.lub();
		foreach (SheetEntry entry in definedNames)
		{
			SheetNameMatcher matcher = new SheetNameMatcher();
			matcher.entry = entry;
			string name = matcher.entry.relationId;
			string firstPart = matcher.entry.firstPart;
			string secondPart = matcher.entry.secondPart;
			bool isLocal = matcher.entry.isLocalReference;
			int sheetIndex = matcher.entry.sheetIndex;
			// An entry is attached to a sheet only when its formula parsed as a valid reference.
			// For an entry without a localSheetId (isLocal true), the sheet named in the reference
			// must also exist. Such entries go to that named sheet, and the others to the sheet at
			// their localSheetId position; in both cases the range is resolved on the sheet named
			// in the reference.
			if (matcher.entry.isValidReference && (!isLocal || Array.Exists(sheetNames, new Predicate<string>(matcher.MatchesSheetName))))
			{
				(isLocal ? sheets.Z(matcher.entry.sheetName) : sheets[sheetIndex]).nlm().Z((object[])null, name, sheets.Z(matcher.entry.sheetName).nlr().mpo(firstPart, secondPart), isLocal);
				continue;
			}
			// Anything that is not a usable sheet range, such as a constant or a formula, is
			// stored through els.med() with its raw formula text and sheetIndex, which is -1 when
			// no localSheetId was given.
			els.med().Z(name, matcher.entry.formulaText, sheetIndex);
		}
		sheets.Z(sheets[activeTab]);
	}

	/// <summary>
	/// Walks the workbook part once. Sheet elements create sheets and collect part paths, another
	/// element gives the active tab, defined-name elements become SheetEntry objects, and a last
	/// element passes a flag to els.u. activeTab stays 0 when no value is given.
	/// </summary>
	private string[] ReadSheetList(Zb sheets, Fi relationships, out int activeTab)
	{
		relationships.jrp(StringDecoder.Z(-1320928204));
		ArrayList parts = new ArrayList();
		activeTab = 0;
		using (XmlTextReader reader = new XmlTextReader(elr.xaFgZ(StringDecoder.Z(-1320930894))))
		{
			reader.MoveToContent();
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320928124))
				{
					string sheetName = sG.Z((XmlReader)reader, StringDecoder.Z(-1320699021));
					string relationId = sG.Z((XmlReader)reader, StringDecoder.Z(-1320928422));
					// The part path is a fixed folder prefix plus only the file name of the
					// relationship target, so a target such as "x/sheet2.xml" yields the prefix
					// followed by "sheet2.xml".
					string part = StringDecoder.Z(-1320928425) + Path.GetFileName(relationships[relationId].C);
					string state = reader.GetAttribute(StringDecoder.Z(-1320928391));
					SheetData sheet = sheets.u(sheetName);
					// Two recognised state values set Hidden and VeryHidden. A missing attribute
					// or any other value leaves the sheet's visibility as sheets.u created it.
					if (state != null)
					{
						if (state == StringDecoder.Z(-1320687821))
						{
							sheet.J = SheetVisibility.Hidden;
						}
						else if (state == StringDecoder.Z(-1320928395))
						{
							sheet.J = SheetVisibility.VeryHidden;
						}
					}
					parts.Add(part);
				}
				else if (name == StringDecoder.Z(-1320928112))
				{
					string tab = reader.GetAttribute(StringDecoder.Z(-1320928508));
					if (!string.IsNullOrEmpty(tab))
					{
						activeTab = int.Parse(tab);
					}
				}
				else if (name == StringDecoder.Z(-1320928091))
				{
					int localSheetId = sG.Z((XmlReader)reader, StringDecoder.Z(-1320928492), -1);
					string definedName = sG.Z((XmlReader)reader, StringDecoder.Z(-1320699021));
					// The defined name's text content becomes the formula, which the SheetEntry
					// constructor immediately tries to split into a sheet name and a range.
					string formula = reader.ReadString();
					definedNames.Add(new SheetEntry(localSheetId, definedName, formula));
				}
				else if (name == StringDecoder.Z(-1320928437))
				{
					els.u(sG.Z((XmlReader)reader, StringDecoder.Z(-1320928455), false));
				}
			}
		}
		return (string[])parts.ToArray(typeof(string));
	}

	/// <summary>
	/// Reads a linked part of the sheet into a new lX, if the package holds it. The lX is
	/// registered before the part is parsed, so it is kept even when the part supplies none of its
	/// three values. The range is split at ':' into two corners.
	/// </summary>
	private void ReadLinkedPart(SheetData sheet, string part)
	{
		if (!elr.iur.Contains(part))
		{
			return;
		}
		// The container is created on first use, so several linked parts on one sheet end up in
		// the same oX.
		if (sheet.nly().mdu() == null)
		{
			sheet.nly().Z(new oX(sheet.nly()));
		}
		lX linked = new lX(sheet);
		sheet.nly().mdu().Z(linked);
		using (XmlTextReader reader = new XmlTextReader(elr.xaFgZ(part)))
		{
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320928310))
				{
					string value = reader.GetAttribute(StringDecoder.Z(-1320699021));
					if (value != null)
					{
						linked.u = value;
					}
				}
				else if (name == StringDecoder.Z(-1320928297))
				{
					string range = reader.GetAttribute(StringDecoder.Z(-1320801753));
					if (range != null)
					{
						string[] bounds = range.Split(new char[1] { ':' });
						linked.C = sheet.nlr().mpo(bounds[0], bounds[1]);
					}
				}
				else if (name == StringDecoder.Z(-1320928288))
				{
					string value = reader.GetAttribute(StringDecoder.Z(-1320699021));
					if (value != null)
					{
						linked.y = value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same pattern as ReadLinkedPart, but the table goes into sheet.I. Its name and range come
	/// from the root element's attributes, and one further element's name attribute becomes
	/// table.y.
	/// </summary>
	private void ReadTablePart(SheetData sheet, string part)
	{
		if (!elr.iur.Contains(part))
		{
			return;
		}
		if (sheet.I == null)
		{
			sheet.I = new oX(sheet.nly());
		}
		lX table = new lX(sheet);
		sheet.I.Z(table);
		using (XmlTextReader reader = new XmlTextReader(elr.xaFgZ(part)))
		{
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320683472))
				{
					string value = reader.GetAttribute(StringDecoder.Z(-1320699021));
					if (value != null)
					{
						table.u = value;
					}
					value = reader.GetAttribute(StringDecoder.Z(-1320801753));
					if (value != null)
					{
						string[] bounds = value.Split(new char[1] { ':' });
						table.C = sheet.nlr().mpo(bounds[0], bounds[1]);
					}
				}
				else if (name == StringDecoder.Z(-1320928370))
				{
					string value = reader.GetAttribute(StringDecoder.Z(-1320699021));
					if (value != null)
					{
						table.y = value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads the relationships of one sheet part first, because tables, linked parts, drawings,
	/// legacy drawings and hyperlinks all resolve ids through them. The sheet body is then streamed
	/// once, with each recognised element handed to its reader.
	/// </summary>
	private void ReadWorksheet(SheetData sheet, string part)
	{
		Fi relationships = new Fi();
		Iu rawParts = new Iu();
		relationships.Z(part, elr);
		foreach (object item in relationships)
		{
			Ri relation = item as Ri;
			if (relation.C.Contains(StringDecoder.Z(-1320683472)))
			{
				// The first two characters of the target are dropped before the fixed folder
				// prefix is added. The two checks are independent, so a target matching both
				// substrings is read as both kinds of part.
				ReadTablePart(sheet, StringDecoder.Z(-1320928367) + relation.C.Substring(2));
			}
			if (relation.C.Contains(StringDecoder.Z(-1320928337)))
			{
				ReadLinkedPart(sheet, StringDecoder.Z(-1320928367) + relation.C.Substring(2));
			}
		}
		// The Iu record is attached before the body is read, because ReadSheetProperties,
		// ReadDrawing and ReadLegacyDrawing cast sheet.G to Iu when raw parts are kept.
		if (keepRawParts)
		{
			rawParts.y = part;
			sheet.G = rawParts;
		}
		using (XmlTextReader reader = new XmlTextReader(elr.xaFgZ(part)))
		{
			reader.MoveToContent();
			bool advance = true;
			// After ReadOuterXml or Skip, advance is false and the reader already sits on the next
			// node. The EOF test keeps the loop from treating the end of the stream as a node
			// still to be examined.
			while ((!advance && !reader.EOF) || reader.Read())
			{
				advance = true;
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320928322))
				{
					ReadSheetProperties(sheet, reader);
				}
				else if (name == StringDecoder.Z(-1320699625))
				{
					ReadColumns(sheet, (XmlReader)reader);
				}
				else if (name == StringDecoder.Z(-1320928696))
				{
					ReadSheetData(sheet, reader);
				}
				else if (name == StringDecoder.Z(-1320928760))
				{
					ReadMergeCells(sheet, reader);
				}
				else if (name == StringDecoder.Z(-1320928557))
				{
					ReadPrintOptions(sheet, reader);
				}
				else if (name == StringDecoder.Z(-1320928680))
				{
					ReadPageSetup(sheet, reader);
				}
				else if (name == StringDecoder.Z(-1320928523))
				{
					ReadPageMargins(sheet, reader);
				}
				else if (name == StringDecoder.Z(-1320928737))
				{
					ReadSheetViews(sheet, reader);
				}
				else if (name == StringDecoder.Z(-1320861457))
				{
					ReadDrawing(sheet, relationships[sG.Z((XmlReader)reader, StringDecoder.Z(-1320928422))].C);
				}
				else if (name == StringDecoder.Z(-1320928613))
				{
					ReadLegacyDrawing(sheet, relationships, reader);
				}
				else if (name == StringDecoder.Z(-1320928589))
				{
					if (keepRawParts)
					{
						// With raw parts kept, the legacy picture path is recorded the same way
						// ReadLegacyPictures builds it, from a fixed folder and the target's file
						// name.
						rawParts.U = Path.Combine(StringDecoder.Z(-1320928995), Path.GetFileName(relationships[sG.Z((XmlReader)reader, StringDecoder.Z(-1320928422))].C));
					}
					ReadLegacyPictures(sheet, relationships[sG.Z((XmlReader)reader, StringDecoder.Z(-1320928422))].C);
				}
				else if (name == StringDecoder.Z(-1320928593))
				{
					ReadDefaultColumnWidth(sheet, (XmlReader)reader);
					ReadDefaultRowHeight(sheet, (XmlReader)reader);
				}
				else if (name == StringDecoder.Z(-1320928955))
				{
					// Protection is switched on only when the attribute is true. A hash is then
					// parsed as hexadecimal, so "CC1A" becomes 52250; an unparseable value keeps
					// sheet.nlt(), the hash the sheet already had.
					if (sG.Z((XmlReader)reader, StringDecoder.Z(-1320928124), false))
					{
						sheet.Z(true);
						string password = reader.GetAttribute(StringDecoder.Z(-1320741355));
						if (password != null)
						{
							ushort hash;
							sheet.Z(ushort.TryParse(password, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hash) ? hash : sheet.nlt());
						}
					}
					if (keepRawParts)
					{
						rawParts.M = sheet.nlt();
						rawParts.e = reader.ReadOuterXml();
						advance = false;
					}
				}
				else if (name == StringDecoder.Z(-1320928722))
				{
					if (keepRawParts)
					{
						rawParts.b = reader.ReadOuterXml();
						advance = false;
					}
				}
				else if (name == StringDecoder.Z(-1320928911))
				{
					ReadConditionalFormatting(sheet, (XmlReader)reader);
					advance = false;
				}
				else if (name == StringDecoder.Z(-1320928707))
				{
					ReadHyperlinks(sheet, (XmlReader)reader, relationships);
				}
				else if (name == StringDecoder.Z(-1320928544))
				{
					ReadHeaderFooter(sheet, reader);
				}
				else if (name == StringDecoder.Z(-1320928913))
				{
					if (keepRawParts)
					{
						rawParts.t = reader.ReadOuterXml();
						advance = false;
					}
				}
				else if (name == StringDecoder.Z(-1320928564))
				{
					if (keepRawParts)
					{
						rawParts.k = reader.ReadOuterXml();
						advance = false;
					}
				}
				else if (name == StringDecoder.Z(-1320928664))
				{
					ReadPageBreaks(sheet, reader, StringDecoder.Z(-1320928664));
				}
				else if (name == StringDecoder.Z(-1320928648))
				{
					ReadPageBreaks(sheet, reader, StringDecoder.Z(-1320928648));
				}
				else if (name == StringDecoder.Z(-1320856849))
				{
					if (keepRawParts)
					{
						rawParts.I = reader.ReadOuterXml();
						advance = false;
					}
				}
				else
				{
					reader.Skip();
					advance = false;
				}
			}
		}
	}

	/// <summary>
	/// The container name decides whether breaks go to the row collection (nlv) or the column
	/// collection (nlw). A break with a nonzero min or max is stored with its bounds, while one
	/// with both at 0 is stored by id alone; missing attributes count as 0.
	/// </summary>
	private static void ReadPageBreaks(SheetData sheet, XmlTextReader reader, string containerName)
	{
		bool rowBreaks = containerName == StringDecoder.Z(-1320928664);
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != containerName))
		{
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != StringDecoder.Z(-1320928991))
			{
				continue;
			}
			int id = sG.Z((XmlReader)reader, StringDecoder.Z(-1320699816), 0);
			int min = sG.Z((XmlReader)reader, StringDecoder.Z(-1320704413), 0);
			int max = sG.Z((XmlReader)reader, StringDecoder.Z(-1320704391), 0);
			if (min != 0 || max != 0)
			{
				if (rowBreaks)
				{
					sheet.nlv().Z(id, min, max);
				}
				else
				{
					sheet.nlw().Z(id, min, max);
				}
			}
			else if (rowBreaks)
			{
				sheet.nlv().nva(id);
			}
			else
			{
				sheet.nlw().kyc(id);
			}
		}
	}

	/// <summary>
	/// Four attributes are read before the children. Each recognised child's text is read with
	/// ReadElementString, which already moves the reader past the element, so advance is false and
	/// the loop does not Read again. Unrecognised nodes set advance back to true so the loop keeps
	/// moving.
	/// </summary>
	private static void ReadHeaderFooter(SheetData sheet, XmlTextReader reader)
	{
		gi headerFooter = sheet.nmd();
		headerFooter.Z(sG.Z((XmlReader)reader, StringDecoder.Z(-1320928961), true));
		headerFooter.y(sG.Z((XmlReader)reader, StringDecoder.Z(-1320928832), true));
		headerFooter.u(sG.Z((XmlReader)reader, StringDecoder.Z(-1320928811), false));
		headerFooter.C(sG.Z((XmlReader)reader, StringDecoder.Z(-1320928776), false));
		if (reader.IsEmptyElement)
		{
			return;
		}
		bool advance = true;
		while ((!advance || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320928544)))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				advance = true;
				continue;
			}
			advance = false;
			string name = reader.LocalName;
			if (name == StringDecoder.Z(-1320928895))
			{
				headerFooter.Z(reader.ReadElementString());
			}
			else if (name == StringDecoder.Z(-1320928880))
			{
				headerFooter.u(reader.ReadElementString());
			}
			else if (name == StringDecoder.Z(-1320928857))
			{
				headerFooter.C(reader.ReadElementString());
			}
			else if (name == StringDecoder.Z(-1320928843))
			{
				headerFooter.y(reader.ReadElementString());
			}
			else if (name == StringDecoder.Z(-1320929189))
			{
				headerFooter.U(reader.ReadElementString());
			}
			else if (name == StringDecoder.Z(-1320929173))
			{
				headerFooter.b(reader.ReadElementString());
			}
			else
			{
				advance = true;
			}
		}
	}

	/// <summary>
	/// Each column element covers a 1-based range min to max, which is passed on zero-based. The
	/// width goes in 256ths of a unit, truncated: 8.43 becomes 2158. The style index is resolved to
	/// a CellFormat, or null.
	/// </summary>
	private void ReadColumns(SheetData sheet, XmlReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320699625)))
		{
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != StringDecoder.Z(-1320708386))
			{
				continue;
			}
			int min = sG.nwa(reader, StringDecoder.Z(-1320704413));
			int max = sG.nwa(reader, StringDecoder.Z(-1320704391));
			bool customWidth = sG.Z(reader, StringDecoder.Z(-1320929157), false);
			float width = sG.Z(reader, StringDecoder.Z(-1320687567), 0f);
			int outlineLevel;
			bool collapsed;
			bool hidden;
			ReadOutline(reader, out outlineLevel, out collapsed, out hidden);
			CellFormat format = GetCellFormat(reader, StringDecoder.Z(-1320699098));
			sheet.nlq().Z(min - 1, max - 1, 255, customWidth, (int)(width * 256f), outlineLevel, collapsed, hidden, format);
		}
	}

	/// <summary>
	/// Missing attributes give level 0, not collapsed and not hidden.
	/// </summary>
	private static void ReadOutline(XmlReader reader, out int outlineLevel, out bool collapsed, out bool hidden)
	{
		outlineLevel = sG.Z(reader, StringDecoder.Z(-1320929271), 0);
		collapsed = sG.Z(reader, StringDecoder.Z(-1320929250), false);
		hidden = sG.Z(reader, StringDecoder.Z(-1320687821), false);
	}

	/// <summary>
	/// Walks rows, cells, formulas and values in a single pass. Row and column positions carry over
	/// between elements, so rows and cells without an explicit reference continue from the previous
	/// one. Shared formulas are kept as templates local to this sheet.
	/// </summary>
	private void ReadSheetData(SheetData sheet, XmlTextReader reader)
	{
		Cell cell = null;
		string cellType = null;
		bool storeValue = true;
		List<RelativeFormulaTemplate> sharedFormulas = new List<RelativeFormulaTemplate>();
		if (reader.IsEmptyElement)
		{
			return;
		}
		int row = -1;
		int column = -1;
		// The loop starts on the container element itself. That node matches no branch, so the
		// Read at 1988 moves to the first child, and the loop ends on the container's end element.
		while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320928696))
		{
			bool advance = true;
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == StringDecoder.Z(-1320682851))
				{
					string reference = reader.GetAttribute(StringDecoder.Z(-1320832187));
					if (reference != null)
					{
						// An explicit row reference goes through fi.mnk; without one the row
						// follows the previous row. The column is reset so that the first
						// unreferenced cell of the row lands in the first column.
						row = fi.mnk(reference);
					}
					else
					{
						row++;
					}
					column = -1;
					float height = sG.Z((XmlReader)reader, StringDecoder.Z(-1320929234), 0f);
					bool customHeight = sG.Z((XmlReader)reader, StringDecoder.Z(-1320929243), false);
					bool customFormat = sG.Z((XmlReader)reader, StringDecoder.Z(-1320929078), false);
					int outlineLevel;
					bool collapsed;
					bool hidden;
					ReadOutline(reader, out outlineLevel, out collapsed, out hidden);
					CellFormat rowFormat = customFormat ? GetCellFormat(reader, StringDecoder.Z(-1320695461)) : null;
					// Heights are stored in twentieths, so 15 becomes 300. The row counts as
					// custom when the custom flag is set or any nonzero height is given.
					sheet.nlp()[row].Z(customHeight || height != 0f, (int)(height * 20f), outlineLevel, collapsed, hidden, rowFormat);
				}
				else if (name == StringDecoder.Z(-1320804587))
				{
					// Reset for each cell, because a formula element in the previous cell may have
					// cleared it.
					storeValue = true;
					string reference = reader.GetAttribute(StringDecoder.Z(-1320832187));
					if (reference != null)
					{
						gK.Z(reference, out row, out column);
					}
					else
					{
						column++;
					}
					// The cell is fetched by the current row and column, so an unreferenced cell
					// takes the column after the previous cell.
					cell = sheet.nlp()[row].lif()[column];
					cellType = reader.GetAttribute(StringDecoder.Z(-1320808042));
					CellFormat cellFormat = GetCellFormat(reader, StringDecoder.Z(-1320695461));
					if (cellFormat != null)
					{
						cell.JKFgZ(cellFormat);
					}
				}
				else if (name == StringDecoder.Z(-1320856526))
				{
					string sharedRange = null;
					string sharedIndex = null;
					string formulaType = reader.GetAttribute(StringDecoder.Z(-1320808042));
					if (formulaType == StringDecoder.Z(-1320929057))
					{
						sharedRange = reader.GetAttribute(StringDecoder.Z(-1320801753));
						sharedIndex = reader.GetAttribute(StringDecoder.Z(-1320931088));
					}
					// The formula text is prefixed with a fixed string. ReadElementString leaves
					// the reader on the next node, hence advance is false.
					string formula = string.Concat(StringDecoder.Z(-1320684353), reader.ReadElementString());
					advance = false;
					// Without raw parts, the cached value that follows a formula is not stored, so
					// only the formula is kept on the cell.
					if (!keepRawParts)
					{
						storeValue = false;
					}
					if (formulaType == StringDecoder.Z(-1320929057))
					{
						// The cell carrying the shared range holds the full formula and becomes
						// the template, tokenised relative to its own row and column. Later cells
						// carrying only the shared index get that template shifted to their
						// position.
						if (sharedRange != null)
						{
							cell.JKFgZ(formula);
							List<object> tokens = SplitFormula(formula);
							RelativeFormulaTemplate template = new RelativeFormulaTemplate();
							template.SetBaseRow(row);
							template.SetBaseColumn(column);
							template.SetTokens(tokens);
							sharedFormulas.Add(template);
						}
						else if (sharedIndex != null)
						{
							// sharedFormulas is indexed by the index attribute directly, so the
							// Nth template added on this sheet must carry index N; any other
							// numbering picks the wrong template or throws.
							cell.JKFgZ(ExpandSharedFormula(sharedFormulas[Convert.ToInt32(sharedIndex)], row, column));
						}
					}
					else
					{
						cell.JKFgZ(formula);
					}
				}
				else if (name == StringDecoder.Z(-1320799948))
				{
					string text = reader.ReadElementString();
					advance = false;
					if (cellType == null)
					{
						// A value with no type attribute goes down the numeric branch.
						cellType = StringDecoder.Z(-1320692878);
					}
					object value;
					if (cellType == StringDecoder.Z(-1320695461))
					{
						// The cell receives the shared RichTextCollection object itself, so every
						// cell using that index holds the same instance.
						value = sharedStrings[int.Parse(text)];
					}
					else if (cellType == StringDecoder.Z(-1320708670))
					{
						// Only "1" and "0" are accepted; any other integer throws Pi, and a
						// non-integer throws from int.Parse.
						int flag = int.Parse(text);
						if (flag == 1)
						{
							value = true;
						}
						else if (flag == 0)
						{
							value = false;
						}
						else
						{
							throw new Pi(StringDecoder.Z(-1320929040));
						}
					}
					else if (cellType == StringDecoder.Z(-1320692878))
					{
						// Parsed with the invariant culture, so "1.5" reads the same under any
						// locale, then handed to sG.Z.
						value = sG.Z(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
					}
					else if (cellType == StringDecoder.Z(-1320856978) || cellType == StringDecoder.Z(-1320929046))
					{
						value = text;
					}
					else
					{
						value = null;
					}
					// Unknown types give a null value. When storing is allowed, the first call on
					// the cell is made before the value is set.
					if (storeValue)
					{
						((CellData)cell).JKFgZ();
						cell.JKFgZ(value);
					}
				}
				else if (name == StringDecoder.Z(-1320808042))
				{
					// This element's text is unescaped by DecodeEscapes and set on the cell
					// directly as an object.
					cell.JKFgZ((object)DecodeEscapes(reader.ReadElementString()));
					advance = false;
				}
			}
			// Only branches that did not move the reader themselves leave advance true, so each
			// node is read exactly once.
			if (advance)
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Splits a formula into parts that alternate between literal text at even positions and int[]
	/// references at odd positions, which is the layout ExpandSharedFormula walks. State 0 is
	/// between words, state 1 collects a word of letters, digits and '$', and state 2 copies a
	/// quoted string verbatim, so references inside quotes are never shifted.
	/// </summary>
	private List<object> SplitFormula(string formula)
	{
		List<object> parts = new List<object>();
		StringBuilder current = new StringBuilder();
		StringBuilder token = null;
		int state = 0;
		foreach (char c in formula)
		{
			if (state == 0)
			{
				if (char.IsLetterOrDigit(c) || c == '$')
				{
					state = 1;
					token = new StringBuilder();
					token.Append(c);
				}
				else if (c == '"')
				{
					current.Append(c);
					state = 2;
				}
				else
				{
					current.Append(c);
				}
			}
			else if (state == 1)
			{
				if (char.IsLetterOrDigit(c) || c == '$')
				{
					token.Append(c);
					continue;
				}
				string word = token.ToString();
				// A word followed by '(' is a function name and is kept as text. Other words are
				// tried as cell references.
				if (c != '(')
				{
					string absoluteColumn;
					string absoluteRow;
					// For a reference, the text so far, plus an absolute column prefix if there is
					// one, becomes a string part, and the int[] follows it. The new text part
					// starts with any absolute row text and the ending character. For example
					// "A1+B2" yields "", [A1], "+", [B2] once the end of input is handled.
					int[] reference = ParseCellReference(word, out absoluteColumn, out absoluteRow);
					if (reference != null)
					{
						if (absoluteColumn != null)
						{
							current.Append(absoluteColumn);
						}
						parts.Add(current.ToString());
						parts.Add(reference);
						current = new StringBuilder();
						if (absoluteRow != null)
						{
							current.Append(absoluteRow);
						}
						current.Append(c);
						state = 0;
						continue;
					}
				}
				// A word that is not a reference, such as "10" or a defined name, is copied back
				// unchanged.
				current.Append(word);
				current.Append(c);
				state = 0;
			}
			else if (state == 2)
			{
				current.Append(c);
				if (c == '"')
				{
					state = 0;
				}
			}
		}
		// A word still open at the end of the formula is handled the same way. An absolute row
		// part is appended as a trailing string, which keeps text at even positions.
		if (state == 1)
		{
			string word = token.ToString();
			string absoluteColumn;
			string absoluteRow;
			int[] reference = ParseCellReference(word, out absoluteColumn, out absoluteRow);
			if (reference != null)
			{
				if (absoluteColumn != null)
				{
					current.Append(absoluteColumn);
				}
				parts.Add(current.ToString());
				parts.Add(reference);
				if (absoluteRow != null)
				{
					parts.Add(absoluteRow);
				}
				return parts;
			}
			current.Append(word);
		}
		parts.Add(current.ToString());
		return parts;
	}

	/// <summary>
	/// Returns {row, column} for a relative reference such as "B2", with -1 in the slot that is
	/// absolute. It returns null for defined names, words without column letters, words with
	/// non-digits after the letters, words without digits, fully absolute references such as
	/// "$B$2", and anything that Hi.jwb or fi.mnk reject. An absolute column or row is returned as
	/// a prefixed string through the out parameters.
	/// </summary>
	private int[] ParseCellReference(string text, out string absoluteColumn, out string absoluteRow)
	{
		absoluteColumn = null;
		absoluteRow = null;
		if (IsDefinedName(text))
		{
			return null;
		}
		bool rowIsAbsolute = false;
		bool columnIsAbsolute = false;
		int column = 0;
		int state = 0;
		string letters = string.Empty;
		string digits = string.Empty;
		foreach (char c in text)
		{
			if (state == 0)
			{
				state = 1;
				if (c == '$')
				{
					columnIsAbsolute = true;
					continue;
				}
			}
			if (state == 1)
			{
				if (char.IsLetter(c))
				{
					letters += c.ToString();
					continue;
				}
				try
				{
					if (letters == string.Empty)
					{
						return null;
					}
					column = Hi.jwb(letters);
				}
				catch
				{
					return null;
				}
				state = 2;
			}
			if (state == 2)
			{
				state = 3;
				if (c == '$')
				{
					rowIsAbsolute = true;
					continue;
				}
			}
			if (state == 3)
			{
				if (!char.IsDigit(c))
				{
					return null;
				}
				digits += c.ToString();
			}
		}
		// A word made only of letters, such as "SUM" not followed by '(', ends in state 1 with no
		// digits and is rejected here.
		if (state != 3 && string.IsNullOrEmpty(digits))
		{
			return null;
		}
		int rowIndex;
		try
		{
			rowIndex = fi.mnk(digits);
		}
		catch
		{
			return null;
		}
		// A reference with both parts absolute never moves, so it is returned as null and stays in
		// the plain text.
		if (rowIsAbsolute && columnIsAbsolute)
		{
			return null;
		}
		int[] result = new int[2] { -1, -1 };
		if (rowIsAbsolute)
		{
			absoluteRow = StringDecoder.Z(-1320744927) + digits;
		}
		else
		{
			result[0] = rowIndex;
		}
		if (columnIsAbsolute)
		{
			absoluteColumn = StringDecoder.Z(-1320744927) + letters;
		}
		else
		{
			result[1] = column;
		}
		return result;
	}

	/// <summary>
	/// Rebuilds a formula from a template for the cell at row and column. Each relative part is
	/// shifted by the distance from the template's base cell. For example, a template at row 2
	/// whose reference holds row r gives row r + 3 for a cell at row 5; a -1 part was absolute and
	/// is already in the surrounding text.
	/// </summary>
	private string ExpandSharedFormula(RelativeFormulaTemplate template, int row, int column)
	{
		int baseRow = template.GetBaseRow();
		int baseColumn = template.GetBaseColumn();
		List<object> tokens = template.GetTokens();
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < tokens.Count; i++)
		{
			if (i % 2 == 0)
			{
				builder.Append((string)tokens[i]);
				continue;
			}
			int[] reference = (int[])tokens[i];
			if (reference[1] != -1)
			{
				builder.Append(Hi.jwa(reference[1] + column - baseColumn));
			}
			if (reference[0] != -1)
			{
				builder.Append(fi.mnj(reference[0] + row - baseRow));
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Checks the names gathered from this workbook part first, then the names already held by
	/// els.med(). The explicit enumerator and Dispose mirror a foreach over a non-generic
	/// IEnumerable.
	/// </summary>
	private bool IsDefinedName(string name)
	{
		foreach (SheetEntry entry in definedNames)
		{
			if (entry.relationId == name)
			{
				return true;
			}
		}
		IEnumerator names = els.med().Z();
		try
		{
			while (names.MoveNext())
			{
				if (((pa)names.Current).Z() == name)
				{
					return true;
				}
			}
		}
		finally
		{
			IDisposable disposable = names as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return false;
	}

	/// <summary>
	/// Returns null when the attribute is missing or the index is at or past the end of
	/// cellFormats. A non-numeric value makes int.Parse throw.
	/// </summary>
	private CellFormat GetCellFormat(XmlReader reader, string attribute)
	{
		string value = reader.GetAttribute(attribute);
		if (value == null)
		{
			return null;
		}
		int index = int.Parse(value);
		if (index >= cellFormats.Count)
		{
			return null;
		}
		return (CellFormat)cellFormats[index];
	}

	/// <summary>
	/// Each merge element's range is split at the first ':'. Two-part ranges are marked as merged,
	/// and a single cell without ':' is ignored.
	/// </summary>
	private void ReadMergeCells(SheetData sheet, XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320928760)))
		{
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != StringDecoder.Z(-1320929096))
			{
				continue;
			}
			string[] range = sG.Z((XmlReader)reader, StringDecoder.Z(-1320801753)).Split(new char[1] { ':' }, 2);
			if (range != null && range.Length == 2)
			{
				sheet.nlr().mpo(range[0], range[1]).gKFgZ(true);
			}
		}
	}

	/// <summary>
	/// The code name attribute is kept only with raw parts. The children set the custom-scale flag
	/// on the page setup, two nmc values, each defaulting to its current value, and, with raw
	/// parts, one element kept as raw XML, after which positioned skips the next Read.
	/// </summary>
	private void ReadSheetProperties(SheetData sheet, XmlTextReader reader)
	{
		if (keepRawParts)
		{
			string codeName = reader.GetAttribute(StringDecoder.Z(-1320933560));
			if (codeName != null)
			{
				((Iu)sheet.G).p = codeName;
			}
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		bool positioned = false;
		while ((positioned || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320928322)))
		{
			positioned = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string name = reader.LocalName;
			if (name == StringDecoder.Z(-1320933543))
			{
				sheet.nmb().SetHasCustomScale(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933624), false));
			}
			else if (name == StringDecoder.Z(-1320933521))
			{
				sheet.nmc().t(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933608), sheet.nmc().t()));
				sheet.nmc().M(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933587), sheet.nmc().M()));
			}
			else if (name == StringDecoder.Z(-1320933505))
			{
				if (keepRawParts)
				{
					((Iu)sheet.G).O = reader.ReadOuterXml();
					positioned = true;
				}
			}
		}
	}

	/// <summary>
	/// Captures the custom-scale flag before SetScale and sets it again afterwards when it was
	/// true, so a true value set earlier by ReadSheetProperties survives the SetScale call. A scale
	/// outside 10 to 400 is replaced by 100, so 5 becomes 100 while 400 is kept. A first page
	/// number of 2147483647 or more is ignored.
	/// </summary>
	private void ReadPageSetup(SheetData sheet, XmlTextReader reader)
	{
		PageSetup pageSetup = sheet.nmb();
		bool hasCustomScale = pageSetup.GetHasCustomScale();
		int scale = sG.Z((XmlReader)reader, StringDecoder.Z(-1320692348), 100);
		if (scale < 10 || scale > 400)
		{
			scale = 100;
		}
		pageSetup.SetScale(scale);
		if (hasCustomScale)
		{
			pageSetup.SetHasCustomScale(hasCustomScale);
		}
		pageSetup.SetPaperKind((LX)sG.Z((XmlReader)reader, StringDecoder.Z(-1320933582), 1));
		uint firstPage = sG.Z((XmlReader)reader, StringDecoder.Z(-1320933438), 1u);
		if (firstPage < 2147483647u)
		{
			pageSetup.SetFirstPage((int)firstPage);
		}
		// The fit width and fit height default to 1 and are narrowed to ushort.
		sheet.nmb().fitWidth = (ushort)sG.Z((XmlReader)reader, StringDecoder.Z(-1320933420), 1);
		sheet.nmb().fitHeight = (ushort)sG.Z((XmlReader)reader, StringDecoder.Z(-1320933381), 1);
		pageSetup.SetShowFormulas(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933495), false));
		pageSetup.SetPrintInColor(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933475), false));
		pageSetup.SetDifferentFirstPage(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933463), false));
		// Print quality and the next value share the default 600. ParseUnsigned also falls back to
		// 600 for values above int.MaxValue.
		pageSetup.SetPrintQuality(ParseUnsigned(reader.GetAttribute(StringDecoder.Z(-1320933456)), 600));
		pageSetup.SetPrintAreaRows(ParseUnsigned(reader.GetAttribute(StringDecoder.Z(-1320933820)), 600));
		pageSetup.SetFitToPages(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933782), 1));
		pageSetup.SetUseFitToPage(ParseBinaryFlag(reader.GetAttribute(StringDecoder.Z(-1320691894)), true));
		pageSetup.SetPrintHeadingsAndGrid(ParseTrueOrOne(reader.GetAttribute(StringDecoder.Z(-1320933787)), false));
		pageSetup.SetBlackAndWhiteComments(ParseOne(reader.GetAttribute(StringDecoder.Z(-1320933787)), false));
		pageSetup.SetDraftMode(ParseOnOff(reader.GetAttribute(StringDecoder.Z(-1320933878)), false));
	}

	private void ReadPrintOptions(SheetData sheet, XmlTextReader reader)
	{
		PageSetup pageSetup = sheet.nmb();
		pageSetup.SetPrintComments(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933862), false));
		pageSetup.SetPrintHeadings(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933846), false));
		pageSetup.SetPrintGridlines(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933829), false));
		pageSetup.SetShowHeaders(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933694), false));
	}

	/// <summary>
	/// An empty or missing value gives the default. uint.Parse throws on negative or non-numeric
	/// text, and values above int.MaxValue give the default, so "3000000000" returns defaultValue.
	/// </summary>
	private int ParseUnsigned(string value, int defaultValue)
	{
		if (string.IsNullOrEmpty(value))
		{
			return defaultValue;
		}
		long number = uint.Parse(value);
		if (number <= int.MaxValue)
		{
			return (int)number;
		}
		return defaultValue;
	}

	/// <summary>
	/// One fixed value gives true and another gives false. A missing value or any other text gives
	/// the default.
	/// </summary>
	private static bool ParseBinaryFlag(string value, bool defaultValue)
	{
		if (value != null)
		{
			if (value == StringDecoder.Z(-1320685903))
			{
				return true;
			}
			if (value == StringDecoder.Z(-1320686270))
			{
				return false;
			}
		}
		return defaultValue;
	}

	/// <summary>
	/// Returns true for either of two fixed values and the default otherwise, so it can never
	/// return false when the default is true.
	/// </summary>
	private static bool ParseTrueOrOne(string value, bool defaultValue)
	{
		if (value == null || (value != StringDecoder.Z(-1320933653) && value != StringDecoder.Z(-1320933639)))
		{
			return defaultValue;
		}
		return true;
	}

	/// <summary>
	/// Like ParseTrueOrOne but with a single accepted value.
	/// </summary>
	private static bool ParseOne(string value, bool defaultValue)
	{
		if (value == null || value != StringDecoder.Z(-1320933639))
		{
			return defaultValue;
		}
		return true;
	}

	/// <summary>
	/// Same scheme as ParseBinaryFlag, with a different pair of recognised values.
	/// </summary>
	private static bool ParseOnOff(string value, bool defaultValue)
	{
		if (value != null)
		{
			if (value == StringDecoder.Z(-1320933643))
			{
				return true;
			}
			if (value == StringDecoder.Z(-1320933734))
			{
				return false;
			}
		}
		return defaultValue;
	}

	/// <summary>
	/// Sets the six page margins from six attributes, each read as a number by sG.nwb.
	/// </summary>
	private void ReadPageMargins(SheetData sheet, XmlTextReader reader)
	{
		sheet.nmb().margins.Z((double)sG.nwb((XmlReader)reader, StringDecoder.Z(-1320684034)));
		sheet.nmb().margins.u((double)sG.nwb((XmlReader)reader, StringDecoder.Z(-1320688432)));
		sheet.nmb().margins.C((double)sG.nwb((XmlReader)reader, StringDecoder.Z(-1320683002)));
		sheet.nmb().margins.y((double)sG.nwb((XmlReader)reader, StringDecoder.Z(-1320682989)));
		sheet.nmb().margins.b((double)sG.nwb((XmlReader)reader, StringDecoder.Z(-1320709180)));
		sheet.nmb().margins.U((double)sG.nwb((XmlReader)reader, StringDecoder.Z(-1320709175)));
	}

	/// <summary>
	/// Applies settings only from the view element whose attribute reads as 0 through sG.nwa. Pane
	/// elements are used only while inside that view, because inView turns false at any other view
	/// element. The paired C and y calls pick their overload by argument type, so an int and a bool
	/// setting share a name.
	/// </summary>
	private void ReadSheetViews(SheetData sheet, XmlTextReader reader)
	{
		bool inView = false;
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320928737)))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if (reader.LocalName == StringDecoder.Z(-1320933713))
			{
				if (sG.nwa((XmlReader)reader, StringDecoder.Z(-1320933697)) == 0)
				{
					ReadTopLeftCell(sheet, reader);
					sheet.nmc().C(sG.Z((XmlReader)reader, StringDecoder.Z(-1320934078), 100));
					sheet.nmc().y(sG.Z((XmlReader)reader, StringDecoder.Z(-1320934060), 100));
					sheet.nmc().Z(sG.Z((XmlReader)reader, StringDecoder.Z(-1320934027), false));
					sheet.nmc().u(sG.Z((XmlReader)reader, StringDecoder.Z(-1320934118), true));
					sheet.nmc().C(sG.Z((XmlReader)reader, StringDecoder.Z(-1320934098), true));
					sheet.nmc().y(sG.Z((XmlReader)reader, StringDecoder.Z(-1320934090), true));
					sheet.nmc().U(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933946), false));
					sheet.nmc().b(sG.Z((XmlReader)reader, StringDecoder.Z(-1320933932), true));
					sheet.nmc().D(ParseEnabled(reader.GetAttribute(StringDecoder.Z(-1320799009)), false));
					inView = true;
				}
				else
				{
					inView = false;
				}
			}
			else if (reader.LocalName == StringDecoder.Z(-1320933901) && inView)
			{
				string stateText = reader.GetAttribute(StringDecoder.Z(-1320928391));
				// A missing pane state gives Split and a missing pane position gives TopLeft.
				// Other values are parsed ignoring case and throw if they name no member.
				PanesState state = ((stateText == null) ? PanesState.Split : ((PanesState)Enum.Parse(typeof(PanesState), stateText, true)));
				float horizontalSplit = sG.Z((XmlReader)reader, StringDecoder.Z(-1320934008), 0f);
				float verticalSplit = sG.Z((XmlReader)reader, StringDecoder.Z(-1320933989), 0f);
				string topLeft = reader.GetAttribute(StringDecoder.Z(-1320933994));
				string paneText = reader.GetAttribute(StringDecoder.Z(-1320933980));
				PanePosition pane = ((paneText == null) ? PanePosition.TopLeft : ((PanePosition)Enum.Parse(typeof(PanePosition), paneText, true)));
				sheet.Z(new zG(state, horizontalSplit, verticalSplit, topLeft, pane));
			}
		}
	}

	/// <summary>
	/// Converts the top-left cell reference into row and column through gK.Z and stores both on
	/// nmc; without the attribute, nmc keeps its earlier values.
	/// </summary>
	private void ReadTopLeftCell(SheetData sheet, XmlTextReader reader)
	{
		string reference = reader.GetAttribute(StringDecoder.Z(-1320933994));
		if (reference != null)
		{
			int row;
			int column;
			gK.Z(reference, out row, out column);
			sheet.nmc().Z(row);
			sheet.nmc().u(column);
		}
	}

	/// <summary>
	/// Returns true only for one fixed value and the default for everything else.
	/// </summary>
	private static bool ParseEnabled(string value, bool defaultValue)
	{
		if (value == null || value != StringDecoder.Z(-1320934325))
		{
			return defaultValue;
		}
		return true;
	}

	/// <summary>
	/// Loads the legacy drawing part as an XmlDocument, registers three namespace prefixes for its
	/// XPath queries, and turns each selected node into a picture. The image is decoded from a
	/// fixed folder plus the file name of the relationship target. Nodes whose bitmap fails to
	/// decode are dropped.
	/// </summary>
	private void ReadLegacyPictures(SheetData sheet, string part)
	{
		string path = Path.Combine(StringDecoder.Z(-1320928995), Path.GetFileName(part));
		Fi relationships = new Fi();
		relationships.Z(path, elr);
		using (XmlReader reader = XmlReader.Create(elr.xaFgZ(path)))
		{
			XmlNamespaceManager namespaces = new XmlNamespaceManager(new NameTable());
			namespaces.AddNamespace(StringDecoder.Z(-1320799948), StringDecoder.Z(-1320881482));
			namespaces.AddNamespace(StringDecoder.Z(-1320797200), StringDecoder.Z(-1320881532));
			namespaces.AddNamespace(StringDecoder.Z(-1320763160), StringDecoder.Z(-1320934308));
			XmlDocument document = new XmlDocument
			{
				PreserveWhitespace = false
			};
			document.Load(reader);
			foreach (XmlNode node in document.SelectNodes(StringDecoder.Z(-1320934385), namespaces))
			{
				string title = SelectNodeText(node, StringDecoder.Z(-1320934369), namespaces);
				double width = ReadStyleValue(node, StringDecoder.Z(-1320687567), namespaces);
				double height = ReadStyleValue(node, StringDecoder.Z(-1320687411), namespaces);
				string description = SelectNodeText(node, StringDecoder.Z(-1320934379), namespaces);
				string relationId = SelectNodeText(node, StringDecoder.Z(-1320934350), namespaces);
				SKBitmap bitmap = SKBitmap.Decode(elr.xaFgZ(Path.Combine(StringDecoder.Z(-1320919814), Path.GetFileName(relationships[relationId].C))));
				if (bitmap != null)
				{
					oF picture = new oF(title, width, height, bitmap, description);
					sheet.nmd().m.Add(picture);
				}
			}
		}
	}

	/// <summary>
	/// The style text is split on ';' and each entry on ':'. The key must match exactly, since
	/// spaces are not trimmed. A fixed two-character suffix is stripped before parsing, so an entry
	/// with the value 12.5 and that suffix returns 12.5. A matching entry that does not parse, or
	/// no match at all, gives 0.
	/// </summary>
	private double ReadStyleValue(XmlNode node, string key, XmlNamespaceManager namespaces)
	{
		foreach (string entry in SelectNodeText(node, StringDecoder.Z(-1320934177), namespaces).Split(new char[1] { ';' }))
		{
			string[] pair = entry.Split(new char[1] { ':' });
			if (pair[0] == key && pair.Length > 1)
			{
				double value;
				if (double.TryParse(pair[1].EndsWith(StringDecoder.Z(-1320695422)) ? pair[1].Substring(0, pair[1].Length - 2) : pair[1], NumberStyles.Number, CultureInfo.InvariantCulture, out value))
				{
					return value;
				}
				return 0d;
			}
		}
		return 0d;
	}

	/// <summary>
	/// An attribute yields its value, and an element yields its InnerText. A null node or a query
	/// with no match yields an empty string, so callers never receive null.
	/// </summary>
	internal string SelectNodeText(XmlNode node, string xpath, XmlNamespaceManager namespaces)
	{
		if (node == null)
		{
			return string.Empty;
		}
		XmlNode selected = node.SelectSingleNode(xpath, namespaces);
		if (selected != null)
		{
			if (selected.NodeType == XmlNodeType.Attribute)
			{
				if (selected.Value == null)
				{
					return string.Empty;
				}
				return selected.Value;
			}
			return selected.InnerText;
		}
		return string.Empty;
	}

	/// <summary>
	/// Parses a drawing part and hands each anchor element of three recognised kinds to ReadAnchor.
	/// With raw parts, the path and the value 1 are recorded on the sheet's Iu first.
	/// </summary>
	private void ReadDrawing(SheetData sheet, string part)
	{
		string path = Path.Combine(StringDecoder.Z(-1320928995), Path.GetFileName(part));
		Fi relationships = new Fi();
		if (keepRawParts)
		{
			Iu rawParts = (Iu)sheet.G;
			rawParts.Z = path;
			rawParts.u = 1;
		}
		relationships.Z(path, elr);
		XElement root = XElement.Load(elr.xaFgZ(path));
		if (ImageCache == null)
		{
			ImageCache = new Dictionary<string, MemoryStream>();
		}
		foreach (XElement anchor in root.Elements())
		{
			string name = anchor.Name.LocalName;
			if (name == StringDecoder.Z(-1320934166) || name == StringDecoder.Z(-1320934146) || name == StringDecoder.Z(-1320934271))
			{
				ReadAnchor(sheet, anchor, relationships);
			}
		}
	}

	/// <summary>
	/// Collects placement from an anchor's children: two cell points, a size and an offset in
	/// points, and the shape itself. It then places the shape according to the anchor kind: the
	/// first kind uses both cell points and editAs, the second uses the absolute bounds, and the
	/// third uses the first cell point plus the size. An anchor without a recognised shape is
	/// dropped.
	/// </summary>
	private void ReadAnchor(SheetData sheet, XElement anchor, Fi relationships)
	{
		ZG editAs = (ZG)2;
		lJ from = null;
		lJ to = null;
		ui bounds = new ui(-1d, -1d, 0d, 0d);
		SourceShape shape = null;
		foreach (XAttribute attribute in anchor.Attributes())
		{
			if (attribute.Name.LocalName != StringDecoder.Z(-1320934251))
			{
				continue;
			}
			string value = attribute.Value;
			// editAs starts at 2. Two recognised values give 1 and 0, any other value gives 2, and
			// the last matching attribute wins.
			if (value == StringDecoder.Z(-1320934240))
			{
				editAs = (ZG)1;
			}
			else if (value == StringDecoder.Z(-1320687621))
			{
				editAs = (ZG)0;
			}
			else
			{
				editAs = (ZG)2;
			}
		}
		foreach (XElement child in anchor.Elements())
		{
			string name = child.Name.LocalName;
			if (name == StringDecoder.Z(-1320682901))
			{
				from = ReadAnchorPoint(sheet, child, StringDecoder.Z(-1320682901));
			}
			else if (name == StringDecoder.Z(-1320682912))
			{
				to = ReadAnchorPoint(sheet, child, StringDecoder.Z(-1320682912));
			}
			else if (name == StringDecoder.Z(-1320856838))
			{
				int width = 0;
				int height = 0;
				foreach (XAttribute attribute in child.Attributes())
				{
					string attributeName = attribute.Name.LocalName;
					if (attributeName == StringDecoder.Z(-1320857529))
					{
						int.TryParse(attribute.Value, out width);
					}
					else if (attributeName == StringDecoder.Z(-1320683622))
					{
						int.TryParse(attribute.Value, out height);
					}
				}
				// The size is carried into bounds in points while the position parts stay
				// unchanged. For example, 914400 by 457200 becomes 72 by 36. A value that fails
				// int.TryParse counts as 0.
				bounds = new ui(bounds.Z(), bounds.C(), width / emuPerPoint, height / emuPerPoint);
			}
			else if (name == StringDecoder.Z(-1320850017))
			{
				int position = 0;
				foreach (XAttribute attribute in child.Attributes())
				{
					string attributeName = attribute.Name.LocalName;
					if (attributeName == StringDecoder.Z(-1320763160))
					{
						int.TryParse(attribute.Value, out position);
						// Each coordinate replaces one position part of bounds, which starts at -1
						// so that an anchor without this element keeps -1.
						bounds = new ui(position / emuPerPoint, bounds.C(), bounds.U(), bounds.b());
					}
					else if (attributeName == StringDecoder.Z(-1320849079))
					{
						int.TryParse(attribute.Value, out position);
						bounds = new ui(bounds.Z(), position / emuPerPoint, bounds.U(), bounds.b());
					}
				}
			}
			else if (name == StringDecoder.Z(-1320853613) || name == StringDecoder.Z(-1320853590) || name == StringDecoder.Z(-1320934222) || name == StringDecoder.Z(-1320853623))
			{
				shape = ReadShape(sheet.Z(), child, relationships);
			}
		}
		if (shape == null)
		{
			return;
		}
		string anchorName = anchor.Name.LocalName;
		if (anchorName == StringDecoder.Z(-1320934166))
		{
			shape.Z(from);
			shape.u(to);
			shape.Z(editAs);
			sheet.Z().Z(shape);
		}
		else if (anchorName == StringDecoder.Z(-1320934146))
		{
			shape.Z(bounds);
			sheet.Z().Z(shape);
		}
		else if (anchorName == StringDecoder.Z(-1320934271))
		{
			shape.Z(shape.Z(from, new CellSize(bounds.U(), bounds.b())));
			shape.jgj();
			shape.Z(editAs);
			sheet.Z().Z(shape);
		}
	}

	/// <summary>
	/// Dispatches a drawing element to the picture reader, the ShapeItem path shared by two element
	/// names, or the group reader. Any other name gives null, which callers treat as no shape.
	/// </summary>
	private SourceShape ReadShape(Xi container, XElement element, Fi relationships)
	{
		string name = element.Name.LocalName;
		if (name == StringDecoder.Z(-1320853590))
		{
			return ReadPicture(container, element, relationships);
		}
		if (name == StringDecoder.Z(-1320853613) || name == StringDecoder.Z(-1320934222))
		{
			return new ShapeItem(container, container.Z(), qG.Z(element, this, relationships));
		}
		if (name == StringDecoder.Z(-1320853623))
		{
			return ReadGroupShape(container, element, relationships);
		}
		return null;
	}

	/// <summary>
	/// Builds a group whose transform is read from a properties child. The transform has three
	/// items: a size, an offset and a third size set through the non-nullable CellSize overload,
	/// all converted to points. Child shapes are read recursively into the group's own container,
	/// so groups can nest, and children that give null are left out.
	/// </summary>
	private Ji ReadGroupShape(Xi container, XElement element, Fi relationships)
	{
		Ji group = new Ji(container, container.Z());
		foreach (XElement child in element.Elements())
		{
			string name = child.Name.LocalName;
			if (name == StringDecoder.Z(-1320853550))
			{
				foreach (XElement property in child.Elements())
				{
					if (property.Name.LocalName != StringDecoder.Z(-1320857506))
					{
						continue;
					}
					foreach (XElement item in property.Elements())
					{
						string itemName = item.Name.LocalName;
						if (itemName == StringDecoder.Z(-1320856838))
						{
							int width = 0;
							int height = 0;
							foreach (XAttribute attribute in item.Attributes())
							{
								string attributeName = attribute.Name.LocalName;
								if (attributeName == StringDecoder.Z(-1320857529))
								{
									int.TryParse(attribute.Value, out width);
								}
								else if (attributeName == StringDecoder.Z(-1320683622))
								{
									int.TryParse(attribute.Value, out height);
								}
							}
							group.M.Z(new CellSize?(new CellSize(width / emuPerPoint, height / emuPerPoint)));
						}
						else if (itemName == StringDecoder.Z(-1320684092))
						{
							int x = 0;
							int y = 0;
							foreach (XAttribute attribute in item.Attributes())
							{
								string attributeName = attribute.Name.LocalName;
								if (attributeName == StringDecoder.Z(-1320763160))
								{
									int.TryParse(attribute.Value, out x);
								}
								else if (attributeName == StringDecoder.Z(-1320849079))
								{
									int.TryParse(attribute.Value, out y);
								}
							}
							group.M.Z(new PathCommand?(new PathCommand(x / emuPerPoint, y / emuPerPoint)));
						}
						else if (itemName == StringDecoder.Z(-1320857525))
						{
							int width = 0;
							int height = 0;
							foreach (XAttribute attribute in item.Attributes())
							{
								string attributeName = attribute.Name.LocalName;
								if (attributeName == StringDecoder.Z(-1320857529))
								{
									int.TryParse(attribute.Value, out width);
								}
								else if (attributeName == StringDecoder.Z(-1320683622))
								{
									int.TryParse(attribute.Value, out height);
								}
							}
							group.M.Z(new CellSize(width / emuPerPoint, height / emuPerPoint));
						}
					}
				}
			}
			else if (name == StringDecoder.Z(-1320853590) || name == StringDecoder.Z(-1320853613) || name == StringDecoder.Z(-1320934222) || name == StringDecoder.Z(-1320853623))
			{
				SourceShape shape = ReadShape(group.Z, child, relationships);
				if (shape != null)
				{
					group.Z.Z(shape);
				}
			}
		}
		return group;
	}

	/// <summary>
	/// Gathers the image stream, crop amounts, size and offset from a picture element. A picture
	/// whose image could not be resolved returns null and is dropped by ReadAnchor. Size defaults
	/// to 0 by 0 and offset to -1,-1 when the element gives none.
	/// </summary>
	private Wi ReadPicture(Xi container, XElement element, Fi relationships)
	{
		string imagePath = null;
		MemoryStream stream = null;
		PathCommand offset = new PathCommand(-1d, -1d);
		CellSize size = new CellSize(0d, 0d);
		int cropLeft = 0;
		int cropTop = 0;
		int cropRight = 0;
		int cropBottom = 0;
		foreach (XElement child in element.Elements())
		{
			string name = child.Name.LocalName;
			if (name == StringDecoder.Z(-1320856942))
			{
				foreach (XElement item in child.Elements())
				{
					string itemName = item.Name.LocalName;
					if (itemName == StringDecoder.Z(-1320856896))
					{
						foreach (XAttribute attribute in item.Attributes())
						{
							if (attribute.Name.LocalName == StringDecoder.Z(-1320688449))
							{
								imagePath = StringDecoder.Z(-1320919814) + Path.GetFileName(relationships[attribute.Value].C);
							}
						}
						if (imagePath != null)
						{
							// The stream comes from ImageCache, so pictures of the same image
							// share one MemoryStream instance unless cropping replaces it.
							stream = GetCachedImageStream(imagePath);
						}
					}
					else if (itemName == StringDecoder.Z(-1320856867))
					{
						foreach (XAttribute attribute in item.Attributes())
						{
							string attributeName = attribute.Name.LocalName;
							if (attributeName == StringDecoder.Z(-1320846971))
							{
								int.TryParse(attribute.Value, out cropLeft);
							}
							else if (attributeName == StringDecoder.Z(-1320808042))
							{
								int.TryParse(attribute.Value, out cropTop);
							}
							else if (attributeName == StringDecoder.Z(-1320832187))
							{
								int.TryParse(attribute.Value, out cropRight);
							}
							else if (attributeName == StringDecoder.Z(-1320708670))
							{
								int.TryParse(attribute.Value, out cropBottom);
							}
						}
					}
				}
			}
			else if (name == StringDecoder.Z(-1320857579))
			{
				foreach (XElement property in child.Elements())
				{
					if (property.Name.LocalName != StringDecoder.Z(-1320857506))
					{
						continue;
					}
					foreach (XElement item in property.Elements())
					{
						string itemName = item.Name.LocalName;
						if (itemName == StringDecoder.Z(-1320856838))
						{
							int width = 0;
							int height = 0;
							foreach (XAttribute attribute in item.Attributes())
							{
								string attributeName = attribute.Name.LocalName;
								if (attributeName == StringDecoder.Z(-1320857529))
								{
									int.TryParse(attribute.Value, out width);
								}
								else if (attributeName == StringDecoder.Z(-1320683622))
								{
									int.TryParse(attribute.Value, out height);
								}
							}
							size = new CellSize(width / emuPerPoint, height / emuPerPoint);
						}
						else if (itemName == StringDecoder.Z(-1320684092))
						{
							int x = 0;
							int y = 0;
							foreach (XAttribute attribute in item.Attributes())
							{
								string attributeName = attribute.Name.LocalName;
								if (attributeName == StringDecoder.Z(-1320763160))
								{
									int.TryParse(attribute.Value, out x);
								}
								else if (attributeName == StringDecoder.Z(-1320849079))
								{
									int.TryParse(attribute.Value, out y);
								}
							}
							offset = new PathCommand(x / emuPerPoint, y / emuPerPoint);
						}
					}
				}
			}
		}
		if (stream == null)
		{
			return null;
		}
		// Cropping happens only when some crop is nonzero. CropImage returns a new stream, so the
		// cached stream stays uncropped for other pictures.
		if (cropLeft != 0 || cropRight != 0 || cropBottom != 0 || cropTop != 0)
		{
			stream = CropImage(stream, cropLeft, cropTop, cropRight, cropBottom);
		}
		Wi picture = new Wi(container, container.Z(), stream, Wi.Z(imagePath));
		picture.M.Z(new CellSize?(size));
		picture.M.Z(new PathCommand?(offset));
		return picture;
	}

	private MemoryStream CropImage(MemoryStream stream, int left, int top, int right, int bottom)
	{
		// Crop amounts are applied in parts of 100000 of the image size.
		int divisor = 100000;
		SKBitmap source = SKBitmap.Decode((Stream)stream);
		// If the bytes do not decode as a bitmap, the original stream is returned rewound and the
		// picture keeps the uncropped image.
		if (source == null)
		{
			stream.Position = 0L;
			return stream;
		}
		// Crop values are fractions of the image size in units of 1/100000. For example, a left
		// crop of 25000 removes a quarter of the width.
		int leftPixels = (int)((long)source.Width * left / divisor);
		int rightPixels = (int)((long)source.Width * right / divisor);
		int topPixels = (int)((long)source.Height * top / divisor);
		int bottomPixels = (int)((long)source.Height * bottom / divisor);
		// The target keeps what the crops leave. For example, a 400-pixel-wide image with left
		// 25000 and right 10000 loses 100 and 40 pixels and becomes 260 wide.
		SKBitmap cropped = new SKBitmap(source.Width - rightPixels - leftPixels, source.Height - bottomPixels - topPixels, false);
		using (SKCanvas canvas = new SKCanvas(cropped))
		{
			canvas.Clear(SKColor.Empty);
			canvas.DrawBitmap(source, new SKRect((float)leftPixels, (float)topPixels, (float)(source.Width - rightPixels), (float)(source.Height - bottomPixels)), new SKRect(0f, 0f, (float)cropped.Width, (float)cropped.Height), (SKPaint)null);
		}
		stream = new MemoryStream();
		// The cropped bitmap is encoded as PNG and rewound so that the picture reads it from the
		// start.
		cropped.Encode((Stream)stream, SKEncodedImageFormat.Png, 100);
		stream.Position = 0L;
		return stream;
	}

	/// <summary>
	/// Requires ImageCache to exist, which ReadDrawing ensures. A cached stream is rewound and
	/// returned as the same instance; otherwise a new MemoryStream is filled from the package
	/// through sG.u and cached under the path.
	/// </summary>
	internal MemoryStream GetCachedImageStream(string path)
	{
		MemoryStream stream = null;
		if (ImageCache.TryGetValue(path, out stream))
		{
			stream.Seek(0L, SeekOrigin.Begin);
		}
		else
		{
			stream = new MemoryStream();
			sG.u(elr.xaFgZ(path), (Stream)stream);
			ImageCache.Add(path, stream);
		}
		return stream;
	}

	/// <summary>
	/// Resolves the legacy drawing part, reads its note shapes, then reads the comments part that
	/// the sheet relationships name through jro. Shapes come first because ReadComments only
	/// creates comments that have a shape.
	/// </summary>
	private void ReadLegacyDrawing(SheetData sheet, Fi relationships, XmlTextReader reader)
	{
		string path = Path.Combine(StringDecoder.Z(-1320928995), Path.GetFileName(relationships[sG.Z((XmlReader)reader, StringDecoder.Z(-1320928422))].C));
		if (keepRawParts)
		{
			((Iu)sheet.G).m = path;
		}
		Hashtable shapes = ReadVmlShapes(sheet, path);
		ReadComments(sheet, shapes, relationships.jro(StringDecoder.Z(-1320864173)));
	}

	/// <summary>
	/// Streams the comments part. Author names are listed in order so that a comment's author index
	/// can pick one, and text pieces inside a comment are joined. At each comment's end, a comment
	/// is created on its cell only when ReadVmlShapes found a shape for that cell; the shape's
	/// visibility and, when present, its anchor values are copied to the comment.
	/// </summary>
	private void ReadComments(SheetData sheet, Hashtable shapes, string commentsPart)
	{
		ArrayList authors = new ArrayList();
		string reference = null;
		string text = null;
		int authorIndex = 0;
		bool inComment = false;
		if (commentsPart == null)
		{
			return;
		}
		using (XmlTextReader reader = new XmlTextReader(elr.xaFgZ(string.Concat(StringDecoder.Z(-1320934578), Path.GetFileName(commentsPart)))))
		{
			reader.MoveToContent();
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == StringDecoder.Z(-1320741831))
					{
						authors.Add(reader.ReadString());
					}
					else if (reader.LocalName == StringDecoder.Z(-1320850397))
					{
						reference = reader.GetAttribute(StringDecoder.Z(-1320801753));
						authorIndex = sG.nwa((XmlReader)reader, StringDecoder.Z(-1320934565));
						inComment = true;
					}
					else if (reader.LocalName == StringDecoder.Z(-1320808042) && inComment)
					{
						// A comment's text can arrive in several pieces, which are joined in
						// document order; for example "Hi " and "there" give "Hi there".
						if (text == null)
						{
							text = reader.ReadString();
						}
						else
						{
							text += reader.ReadString();
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == StringDecoder.Z(-1320850397))
				{
					Cell cell = sheet.nlr().Z(reference);
					int row;
					int column;
					gK.Z(reference, out row, out column);
					fK shape = (fK)shapes[cell];
					if (shape != null)
					{
						qi comment = ((CellData)cell).JKFgZ();
						comment.hvh = sheet;
						fK anchor = comment.nsx();
						comment.u(authors[authorIndex].ToString());
						comment.Z(text);
						comment.Z(shape.mmj());
						anchor.Z((int)(ushort)row);
						anchor.u((int)(ushort)column);
						if (shape.b)
						{
							((mK)anchor).u(((mK)shape).u());
							anchor.C(shape.C());
							anchor.b(shape.b());
							anchor.D(shape.D());
							anchor.y(shape.y());
							anchor.U(shape.U());
							anchor.t(shape.t());
							anchor.M(shape.M());
							anchor.b = true;
						}
						inComment = false;
						text = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans the legacy drawing part for note shapes and builds a table from cell to fK, holding
	/// visibility and, when present, the eight anchor numbers. The first note found for a cell
	/// wins. Any exception while reading gives an empty table, which leaves that sheet's comments
	/// without shapes.
	/// </summary>
	private Hashtable ReadVmlShapes(SheetData sheet, string path)
	{
		bool isNote = false;
		bool visible = false;
		int column = 0;
		int row = 0;
		string[] anchor = null;
		Hashtable shapes = new Hashtable();
		Stream stream = elr.xaFgZ(path);
		try
		{
			using (XmlTextReader reader = new XmlTextReader(stream))
			{
				reader.MoveToContent();
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.LocalName == StringDecoder.Z(-1320699388))
						{
							// A shape whose style contains a fixed substring starts out visible. A
							// visibility element inside the note can override this, and the
							// shape's end element resets the flag.
							if (reader.GetAttribute(StringDecoder.Z(-1320699098)).IndexOf(StringDecoder.Z(-1320934572)) != -1)
							{
								visible = true;
							}
						}
						else if (reader.LocalName == StringDecoder.Z(-1320934541))
						{
							if (object.Equals(reader.GetAttribute(StringDecoder.Z(-1320934654)), StringDecoder.Z(-1320934639)))
							{
								isNote = true;
							}
						}
						else if (isNote)
						{
							string name = reader.LocalName;
							if (name == StringDecoder.Z(-1320922778))
							{
								column = Convert.ToInt32(reader.ReadElementString());
							}
							else if (name == StringDecoder.Z(-1320918671))
							{
								row = Convert.ToInt32(reader.ReadElementString());
							}
							else if (name == StringDecoder.Z(-1320934610))
							{
								// The anchor text is trimmed and split on ',' into the eight
								// numbers used at 3134; each is parsed with int.Parse.
								anchor = reader.ReadString().Trim().Split(new char[1] { ',' });
							}
							else if (name == StringDecoder.Z(-1320934599))
							{
								// An empty visibility element counts as true; otherwise its
								// content is read as a boolean.
								visible = reader.IsEmptyElement || reader.ReadContentAsBoolean();
							}
						}
					}
					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						if (reader.LocalName == StringDecoder.Z(-1320934541) && isNote)
						{
							fK shape = new fK();
							shape.Z(visible);
							if (anchor != null)
							{
								((mK)shape).u(int.Parse(anchor[0]));
								shape.C(int.Parse(anchor[1]));
								shape.y(int.Parse(anchor[2]));
								shape.U(int.Parse(anchor[3]));
								shape.b(int.Parse(anchor[4]));
								shape.D(int.Parse(anchor[5]));
								shape.t(int.Parse(anchor[6]));
								shape.M(int.Parse(anchor[7]));
								shape.b = true;
								anchor = null;
							}
							// The key is the object sheet.nlr().Z returns for the column and row,
							// and ReadComments looks shapes up by the cell object for the
							// comment's reference. A comment finds its shape only when the two
							// lookups produce equal keys.
							if (!shapes.ContainsKey(sheet.nlr().Z(column, row)))
							{
								shapes.Add(sheet.nlr().Z(column, row), shape);
							}
							isNote = false;
						}
						else if (reader.LocalName == StringDecoder.Z(-1320699388))
						{
							visible = false;
						}
					}
				}
			}
		}
		catch
		{
			return new Hashtable();
		}
		return shapes;
	}

	/// <summary>
	/// Reads the column, row and their two offsets from the point element; missing children give 0,
	/// and malformed numbers make int.Parse or long.Parse throw. The result binds the point to the
	/// column and row objects of the sheet.
	/// </summary>
	private static lJ ReadAnchorPoint(SheetData sheet, XElement element, string anchorName)
	{
		int column = 0;
		int row = 0;
		long columnOffset = 0L;
		long rowOffset = 0L;
		foreach (XElement child in element.Elements())
		{
			string name = child.Name.LocalName;
			if (name == StringDecoder.Z(-1320708386))
			{
				column = int.Parse(child.Value);
			}
			else if (name == StringDecoder.Z(-1320934453))
			{
				columnOffset = long.Parse(child.Value);
			}
			else if (name == StringDecoder.Z(-1320682851))
			{
				row = int.Parse(child.Value);
			}
			else if (name == StringDecoder.Z(-1320934458))
			{
				rowOffset = long.Parse(child.Value);
			}
		}
		return new lJ(sheet.nlq()[column], sheet.nlp()[row], columnOffset, rowOffset);
	}

	/// <summary>
	/// The default width is stored in 256ths. A missing attribute reads as -1, giving -256, which
	/// is replaced by 2340.
	/// </summary>
	private void ReadDefaultColumnWidth(SheetData sheet, XmlReader reader)
	{
		sheet.u((int)(sG.Z(reader, StringDecoder.Z(-1320934447), -1f) * 256f));
		if (sheet.nmj() < 0)
		{
			sheet.u(2340);
		}
	}

	/// <summary>
	/// A missing default height reads as -1 and is replaced by 12.75.
	/// </summary>
	private void ReadDefaultRowHeight(SheetData sheet, XmlReader reader)
	{
		sheet.Z((double)sG.Z(reader, StringDecoder.Z(-1320934405), -1f));
		if (sheet.nlu() < 0d)
		{
			sheet.Z(12.75);
		}
	}

	/// <summary>
	/// Each rule element becomes a BK added to sheet.d, and it covers every range listed in the
	/// container's attribute. The attribute is split on whitespace and each range on ':', with a
	/// single cell used as both ends; "A1:B2 C3" gives (A1, B2) and (C3, C3). Two attributes map
	/// onto zK and lK codes, and unrecognised values give 0.
	/// </summary>
	private void ReadConditionalFormatting(SheetData sheet, XmlReader reader)
	{
		string ranges = reader.GetAttribute(StringDecoder.Z(-1320934516));
		if (ranges == null)
		{
			return;
		}
		string[] rangeList = ranges.Split(Array.Empty<char>());
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320928911)))
		{
			if (reader.LocalName != StringDecoder.Z(-1320934504) || reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			BK rule = new BK();
			sheet.d.Add(rule);
			foreach (string range in rangeList)
			{
				string[] bounds = range.Split(new char[1] { ':' });
				rule.Z.Add(new ValueTuple<string, string>(bounds[0], (bounds.Length > 1) ? bounds[1] : bounds[0]));
			}
			string kind = reader.GetAttribute(StringDecoder.Z(-1320698965));
			if (kind == StringDecoder.Z(-1320934485))
			{
				rule.Z((zK)1);
			}
			else if (kind == StringDecoder.Z(-1320934490))
			{
				rule.Z((zK)2);
			}
			else
			{
				rule.Z((zK)0);
			}
			string type = reader.GetAttribute(StringDecoder.Z(-1320895057));
			lK ruleType = (lK)0;
			if (type != null)
			{
				if (type == StringDecoder.Z(-1320934475))
				{
					ruleType = (lK)3;
				}
				else if (type == StringDecoder.Z(-1320934821))
				{
					ruleType = (lK)4;
				}
				else if (type == StringDecoder.Z(-1320934811))
				{
					ruleType = (lK)5;
				}
				else if (type == StringDecoder.Z(-1320934900))
				{
					ruleType = (lK)6;
				}
				else if (type == StringDecoder.Z(-1320934890))
				{
					ruleType = (lK)1;
				}
				else if (type == StringDecoder.Z(-1320934828))
				{
					ruleType = (lK)2;
				}
				else if (type == StringDecoder.Z(-1320854375))
				{
					ruleType = (lK)7;
				}
				else if (type == StringDecoder.Z(-1320934878))
				{
					ruleType = (lK)8;
				}
			}
			rule.Z(ruleType);
			rule.Z(sG.Z(reader, StringDecoder.Z(-1320934863), -1));
			rule.u(sG.Z(reader, StringDecoder.Z(-1320927728), -1));
			bool advance = true;
			while ((!advance || reader.Read()) && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320934504)))
			{
				advance = true;
				if (reader.LocalName != StringDecoder.Z(-1320934718) || reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				// For rule types 7 and 8, the first formula goes through Z and, once jig() holds a
				// value, the second goes through u; other types pass every formula to Z.
				// ReadElementString moves the reader on, hence advance is false.
				if ((rule.jif() == (lK)7 || rule.jif() == (lK)8) && rule.jig() != null)
				{
					rule.u(reader.ReadElementString());
				}
				else
				{
					rule.Z(reader.ReadElementString());
				}
				advance = false;
			}
		}
	}

	/// <summary>
	/// A link covering one cell, or a range that is merged, is applied to its first cell only.
	/// Otherwise it is applied to every cell of the rectangle, so a two-by-three block produces six
	/// ApplyHyperlink calls. The target comes from the relationship only when the link has a
	/// relation id.
	/// </summary>
	private void ReadHyperlinks(SheetData sheet, XmlReader reader, Fi relationships)
	{
		while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != StringDecoder.Z(-1320928707)))
		{
			if (reader.LocalName != StringDecoder.Z(-1320853277) || reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string[] range = sG.Z(reader, StringDecoder.Z(-1320801753)).Split(new char[1] { ':' });
			string location = reader.GetAttribute(StringDecoder.Z(-1320858135));
			string linkText = reader.GetAttribute(StringDecoder.Z(-1320928297));
			string relationId = reader.GetAttribute(StringDecoder.Z(-1320928422));
			string target = (relationId == null) ? null : relationships[relationId].C;
			int firstRow;
			int firstColumn;
			gK.Z(range[0], out firstRow, out firstColumn);
			if (range.Length == 1 || sheet.nlr().mpo(range[0], range[1]).gKFgu())
			{
				ApplyHyperlink(sheet.nlr().Z(firstRow, firstColumn).jzd(), firstRow, firstColumn, target, linkText, location);
				continue;
			}
			int lastRow;
			int lastColumn;
			gK.Z(range[1], out lastRow, out lastColumn);
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					ApplyHyperlink(sheet.nlr().Z(row, column).jzd(), row, column, target, linkText, location);
				}
			}
		}
	}

	/// <summary>
	/// The location is set whenever present. Display text takes precedence over the target, and the
	/// target, together with the true flag, is used only when there is no display text.
	/// </summary>
	private static void ApplyHyperlink(ni link, int row, int column, string target, string linkText, string location)
	{
		link.u(row);
		link.Z(column);
		if (location != null)
		{
			link.Z(location);
		}
		if (linkText != null)
		{
			link.u(linkText);
			return;
		}
		if (target != null)
		{
			link.u(target);
			link.Z(true);
		}
	}

	/// <summary>
	/// Reads core properties, extended properties from the path Mu.Z(elr) gives, and custom
	/// properties into els.meb(). Any part missing from the package is skipped.
	/// </summary>
	private void ReadDocumentProperties()
	{
		XmlDocument document;
		if ((document = LoadPart(StringDecoder.Z(-1320869449))) != null)
		{
			ReadCoreProperties(document, els.meb(), false);
		}
		if ((document = LoadPart(Mu.Z(elr))) != null)
		{
			ReadCoreProperties(document, els.meb(), true);
		}
		if ((document = LoadPart(StringDecoder.Z(-1320866031))) != null)
		{
			ReadCustomProperties(document, els.meb());
		}
	}

	/// <summary>
	/// Returns null when the package has no such part, so callers can skip it without catching
	/// exceptions.
	/// </summary>
	private XmlDocument LoadPart(string path)
	{
		if (elr.iur.ContainsKey(path))
		{
			XmlDocument document = new XmlDocument();
			document.Load(elr.xaFgZ(path));
			return document;
		}
		return null;
	}

	/// <summary>
	/// Each child element that NK.Z recognises for this part kind adds its first child node's
	/// value, or an empty string when the element has no children; unrecognised children are
	/// ignored.
	/// </summary>
	private static void ReadCoreProperties(XmlDocument document, HostContext host, bool extended)
	{
		foreach (XmlNode node in document.DocumentElement.ChildNodes)
		{
			vK property;
			if ((property = NK.Z(node.LocalName, node.NamespaceURI, extended)) != null)
			{
				host.Z().Add(property.oec(), (node.FirstChild != null) ? node.FirstChild.Value : string.Empty);
			}
		}
	}

	/// <summary>
	/// The local name of the first child of each property selects a converter through ea.Z. The
	/// converter turns the inner text into a value, stored under the property's name attribute.
	/// Properties whose type ea.Z does not recognise are skipped.
	/// </summary>
	private static void ReadCustomProperties(XmlDocument document, HostContext host)
	{
		foreach (XmlNode node in document.DocumentElement.ChildNodes)
		{
			Ma converter;
			if ((converter = ea.Z(node.FirstChild.LocalName)) != null)
			{
				XmlNode valueNode = node.FirstChild.FirstChild;
				host.kkz().Add(node.Attributes[StringDecoder.Z(-1320699021)].Value, converter.kjb().Invoke((valueNode == null) ? string.Empty : valueNode.Value));
			}
		}
	}

	/// <summary>
	/// Text without anything sG.C flags is returned as the same string, avoiding a rebuild.
	/// </summary>
	private static string DecodeEscapes(string text)
	{
		if (!sG.C(text))
		{
			return text;
		}
		return UnescapeCharacters(text);
	}

	/// <summary>
	/// Wherever sG.Z reports a sequence at position i, the four hexadecimal characters at i + 2
	/// become one character; for example "0041" gives 'A'. The position then moves on by seven
	/// characters in total. Only positions below Length - 6 are tested, so the last six characters
	/// are copied through as they are.
	/// </summary>
	private static string UnescapeCharacters(string text)
	{
		StringBuilder builder = new StringBuilder();
		int limit = text.Length - 6;
		int i = 0;
		for (; i < limit; i++)
		{
			if (sG.Z(text, i))
			{
				builder.Append((char)int.Parse(text.Substring(i + 2, 4), NumberStyles.HexNumber));
				i += 6;
			}
			else
			{
				builder.Append(text[i]);
			}
		}
		for (; i < text.Length; i++)
		{
			builder.Append(text[i]);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Holds a shared formula's tokens from SplitFormula together with the row and column of the
	/// cell that defined it. ExpandSharedFormula shifts each reference by the distance from this
	/// base.
	/// </summary>
	private sealed class RelativeFormulaTemplate
	{
		private int baseRow;

		private int baseColumn;

		/// <summary>
		/// Alternates string text at even positions and int[] {row, column} references at odd
		/// positions.
		/// </summary>
		private List<object> tokens;

		public int GetBaseRow()
		{
			return baseRow;
		}

		public void SetBaseRow(int value)
		{
			baseRow = value;
		}

		public int GetBaseColumn()
		{
			return baseColumn;
		}

		public void SetBaseColumn(int value)
		{
			baseColumn = value;
		}

		public List<object> GetTokens()
		{
			return tokens;
		}

		public void SetTokens(List<object> value)
		{
			tokens = value;
		}
	}

	/// <summary>
	/// Carries the entry into the predicate that Array.Exists calls, so each sheet name is compared
	/// with the entry's sheetName by ordinal, case-sensitive equality.
	/// </summary>
	private sealed class SheetNameMatcher
	{
		public SheetEntry entry;

		internal bool MatchesSheetName(string name)
		{
			return name == entry.sheetName;
		}
	}

	/// <summary>
	/// One defined name read from the workbook part, with the pieces ReadWorkbook needs to attach
	/// it to a sheet range. If the formula is not a plain reference, isValidReference is false and
	/// only the raw formula is used.
	/// </summary>
	private sealed class SheetEntry
	{
		/// <summary>
		/// True when no localSheetId was given, that is when the constructor received -1.
		/// </summary>
		public bool isLocalReference;

		public int sheetIndex;

		/// <summary>
		/// Holds the defined name itself, which IsDefinedName and ReadWorkbook compare and attach
		/// under this field.
		/// </summary>
		public string relationId;

		public string sheetName;

		public string firstPart;

		public string secondPart;

		public string formulaText;

		/// <summary>
		/// True only when the formula passed the substring checks, SplitReference removed something
		/// from the first corner, gK.Z accepted both corners and IsExternalReference did not match.
		/// </summary>
		public bool isValidReference;

		public SheetEntry(int localSheetId, string name, string formula)
		{
			formulaText = formula;
			// A formula is treated as a reference only when it lacks one fixed substring, contains
			// a second and lacks a third. Anything else stays invalid and keeps just its text.
			if (formula.IndexOf(StringDecoder.Z(-1320908615)) == -1 && formula.IndexOf(StringDecoder.Z(-1320848870)) != -1 && formula.IndexOf(StringDecoder.Z(-1320692885)) == -1)
			{
				bool valid = SplitReference(ExtractReference(formula));
				// A corner that fails the sg.nwl test on its last character gets a row appended: 1
				// for the first corner and 1048576 for the second. A bare column "X" therefore
				// spans "X1" to "X1048576".
				AppendDefaultRow(ref firstPart, 1);
				AppendDefaultRow(ref secondPart, 1048576);
				isValidReference = valid && gK.Z(firstPart, secondPart) && !IsExternalReference(formula);
			}
			else
			{
				isValidReference = false;
			}
			sheetIndex = localSheetId;
			isLocalReference = localSheetId == -1;
			relationId = name;
		}

		/// <summary>
		/// Returns true when the formula begins with any of three fixed prefixes.
		/// </summary>
		private static bool IsExternalReference(string reference)
		{
			return reference.StartsWith(StringDecoder.Z(-1320930922)) || reference.StartsWith(StringDecoder.Z(-1320930900)) || reference.StartsWith(StringDecoder.Z(-1320686983));
		}

		/// <summary>
		/// Appends the row only when sG.nwl returns false for the final character of the reference.
		/// </summary>
		private void AppendDefaultRow(ref string reference, int row)
		{
			if (!sG.nwl(reference.Substring(reference.Length - 1, 1)))
			{
				reference = reference + row.ToString();
			}
		}

		/// <summary>
		/// Searches successive occurrences of a fixed separator and returns the text before the
		/// first one at which sG.Z over that prefix and the quote character is even. When no
		/// occurrence qualifies, the whole string is returned.
		/// </summary>
		private string ExtractReference(string reference)
		{
			int index = -1;
			string result;
			while (true)
			{
				index = reference.IndexOf(StringDecoder.Z(-1320692885), index + 1);
				if (index == -1)
				{
					result = reference;
					break;
				}
				result = reference.Substring(0, index);
				if (sG.Z(result, '\'') % 2 == 0)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Takes the sheet name from before the last '!'. When the reference starts with a fixed
		/// prefix, the first character and the character just before '!' are removed. A fixed
		/// replacement is then applied to the name. The range after '!' is split at ':', and a
		/// single corner serves as both corners. The result is true only when the replacement on
		/// the first corner removed at least one character.
		/// </summary>
		private bool SplitReference(string reference)
		{
			int index = reference.LastIndexOf('!');
			sheetName = reference.StartsWith(StringDecoder.Z(-1320817045)) ? reference.Substring(1, index - 2) : reference.Substring(0, index);
			sheetName = sheetName.Replace(StringDecoder.Z(-1320930885), StringDecoder.Z(-1320817045));
			string[] parts = reference.Substring(index + 1).Split(new char[1] { ':' });
			firstPart = parts[0].Replace(StringDecoder.Z(-1320744927), string.Empty);
			secondPart = (parts.Length > 1) ? parts[1].Replace(StringDecoder.Z(-1320744927), string.Empty) : firstPart;
			return firstPart.Length < parts[0].Length;
		}
	}
}
