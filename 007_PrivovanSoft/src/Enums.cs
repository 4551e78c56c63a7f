/*
 * Defines numeric enumerations, each with explicit values and an explicit underlying type of byte,
 * ushort or int. Two are [Flags] sets whose members are single bits meant to be combined. The rest
 * are plain code lists, several with gaps or a non-zero start, so conversions must use the exact
 * values shown.
 */
using System;

/// <summary>
/// Byte-backed, so a stored value fits in one byte. Visible is 0, which is also the default for an
/// unset field.
/// </summary>
internal enum StatusCode : byte
{
	Visible = 0,
	Hidden = 1,
	VeryHidden = 2,
}

/// <summary>
/// The two non-zero members are large fixed constants rather than a run, so only exact matches map
/// to a name.
/// </summary>
internal enum BitmapColorSpace : int
{
	LCS_CALIBRATED_RGB = 0,
	LCS_sRGB = 1934772034,
	LCS_WINDOWS_COLOR_SPACE = 1466527264,
}

internal enum HttpMethod : byte
{
	Get = 0,
	Post = 1,
	Put = 2,
	Delete = 3,
	Options = 4,
	Head = 5,
	Trace = 6,
	Connect = 7,
}

internal enum AlphaMode : int
{
	UNSPECIFIED = 0,
	ASSOCALPHA = 1,
	UNASSALPHA = 2,
}

/// <summary>
/// The numbers differ from ImageFormat3: Jpeg is 2 here but 0 there. A cast between the two enums
/// therefore changes the format, and conversion has to go by name.
/// </summary>
internal enum ImageFormat4 : int
{
	Bmp = 0,
	Gif = 1,
	Jpeg = 2,
	Png = 3,
	Tiff = 4,
	Wmp = 5,
}

internal enum BorderEdge2 : byte
{
	Void = 0,
	Box = 1,
	Above = 2,
	Below = 3,
	HSides = 4,
	VSides = 5,
	LHS = 6,
	RHS = 7,
	Border = 8,
}

internal enum EncryptionLevelKind : int
{
	RC4_40 = 0,
	RC4_128 = 1,
}

/// <summary>
/// Single-bit flags that leave bits 2, 4, 8, 512, 4096 and 8192 unused. For example, ShowAutoBreaks
/// | FitToPage is 1 + 256 = 257.
/// </summary>
[Flags]
internal enum AddressInfo : ushort
{
	ShowAutoBreaks = 1,
	Dialog = 16,
	ApplyStyles = 32,
	RowGroupBelow = 64,
	ColGroupRight = 128,
	FitToPage = 256,
	ShowRowOutline = 1024,
	ShowColumnOutline = 2048,
	AlternateExpEval = 16384,
	AlternateForEntry = 32768,
}

/// <summary>
/// Bits combine: REDUCEDIMAGE | MASK is 5, and 0 has no name.
/// </summary>
[Flags]
internal enum PageKind : int
{
	REDUCEDIMAGE = 1,
	PAGE = 2,
	MASK = 4,
}

internal enum Corner : int
{
	BottomRight = 0,
	TopRight = 1,
	BottomLeft = 2,
	TopLeft = 3,
}

internal enum ContainerKind : int
{
	Start = 0,
	End = 1,
	Point = 2,
}

internal enum DigestAlgorithm : int
{
	Unknown = 0,
	/// <summary>
	/// PKCS1 and PKCS7_SHA1 are marked [Obsolete] without the error flag. Code that references them
	/// still builds but raises a warning, and their values 1 and 4 are unchanged.
	/// </summary>
	[Obsolete("PKCS#1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
	PKCS1 = 1,
	CAdES = 2,
	PKCS7 = 3,
	[Obsolete("PKCS#7 SHA-1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
	PKCS7_SHA1 = 4,
	RFC3161 = 5,
}

internal enum ValueKind : int
{
	Null = 0,
	Number = 1,
	Name = 2,
	String = 3,
	IndirectObject = 4,
	Dictionary = 5,
	Boolean = 6,
	Array = 7,
	Stream = 8,
}

/// <summary>
/// Not marked [Flags], although the values from 16 up are single bits; the three low values are a
/// plain 0 to 2 sequence.
/// </summary>
internal enum ClipPrecision : int
{
	CLIP_DEFAULT_PRECIS = 0,
	CLIP_CHARACTER_PRECIS = 1,
	CLIP_STROKE_PRECIS = 2,
	CLIP_LH_ANGLES = 16,
	CLIP_TT_ALWAYS = 32,
	CLIP_DFA_DISABLE = 64,
	CLIP_EMBEDDED = 128,
}

internal enum ListMarker : int
{
	Bullet = 0,
	BulletCircle = 1,
	BulletSquare = 2,
	BulletDiamonds = 3,
	BulletArrow = 4,
	BulletCheckmark = 5,
	LowerLetterWithBracket = 6,
	NumberWithDot = 7,
	NumberWithBracket = 8,
	UpperRomanNumberWithDot = 9,
	UpperLetterWithDot = 10,
	LowerLetterWithDot = 11,
	LowerRomanNumberWithDot = 12,
}

/// <summary>
/// Values jump from 5 to 11, so 6 through 10 have no name.
/// </summary>
internal enum BitmapCompression : int
{
	BI_RGB = 0,
	BI_RLE8 = 1,
	BI_RLE4 = 2,
	BI_BITFIELDS = 3,
	BI_JPEG = 4,
	BI_PNG = 5,
	BI_CMYK = 11,
	BI_CMYKRLE8 = 12,
	BI_CMYKRLE4 = 13,
}

internal enum FillRule : int
{
	NonzeroWindingNumber = 0,
	EvenOdd = 1,
}

internal enum DibColorUsage : int
{
	DIB_RGB_COLORS = 0,
	DIB_PAL_COLORS = 1,
	DIB_PAL_INDICES = 2,
}

internal enum PaperSize2 : int
{
	Undefined = 0,
	Letter = 1,
	LetterSmallPaper = 2,
	TabloidPaper = 3,
	LedgerPaper = 4,
	LegalPaper = 5,
	StatementPaper = 6,
	ExecutivePaper = 7,
	A3 = 8,
	A4 = 9,
	A4SmallPaper = 10,
	A5 = 11,
	B4 = 12,
	B5 = 13,
	FolioPaper = 14,
	QuartoPaper = 15,
	StandardPaper = 16,
	StandardPaper2 = 17,
	NotePaper = 18,
	_9Envelope = 19,
	_10Envelope = 20,
	_11Envelope = 21,
	_12Envelope = 22,
	_14Envelope = 23,
	CPaper = 24,
	DPaper = 25,
	EPaper = 26,
	DLEnvelope = 27,
	C5Envelope = 28,
	C3Envelope = 29,
	/// <summary>
	/// 30 is skipped between C3Envelope and C6Envelope, and 48 and 49 are skipped before
	/// LetterExtraPaper. Casting any of those ints gives an unnamed value.
	/// </summary>
	C6Envelope = 31,
	C65Envelope = 32,
	B4Envelope = 33,
	B5Envelope = 34,
	B6Envelope = 35,
	ItalyEnvelope = 36,
	MonarchEnvelope = 37,
	_6_34_envelope = 38,
	USStandardFanfold = 39,
	GermanStandardFanfold = 40,
	GermanLegalFanfold = 41,
	ISOB4 = 42,
	JapaneseDoublePostcard = 43,
	StandardPaper3 = 44,
	StandardPaper4 = 45,
	StandardPaper5 = 46,
	InviteEnvelope = 47,
	LetterExtraPaper = 50,
	LegalExtraPaper = 51,
	TabloidExtraPaper = 52,
	A4ExtraPaper = 53,
	LetterTransversePaper = 54,
	A4TransversePaper = 55,
	LetterExtraTransversePaper = 56,
	SuperA_SuperA_A4Paper = 57,
	SuperB_SuperB_A3Paper = 58,
	LetterPlusPaper = 59,
	A4PlusPaper = 60,
	A5TransversePaper = 61,
	JISB5TransversePaper = 62,
	A3ExtraPaper = 63,
	A5ExtraPaper = 64,
	ISOB5ExtraPaper = 65,
	A2Paper = 66,
	A3TransversePaper = 67,
	A3ExtraTransversePaper = 68,
}

internal enum JustificationKind : int
{
	Top = 0,
	Center = 1,
	Bottom = 2,
	Justify = 3,
	Distributed = 4,
}

internal enum ImageFormat3 : int
{
	Jpeg = 0,
	Png = 1,
	Tiff = 2,
	Gif = 3,
	Emf = 4,
	Wmf = 5,
	Bmp = 6,
	Exif = 7,
	Ico = 8,
	Unknown = 9,
}

/// <summary>
/// Starts at 1, so default(FillOrder), which is 0, has no name.
/// </summary>
internal enum FillOrder : int
{
	MSB2LSB = 1,
	LSB2MSB = 2,
}

internal enum PaneMode : int
{
	Frozen = 0,
	FrozenSplit = 1,
	Split = 2,
}

internal enum ActionOptions : int
{
	LeftTopZoom = 0,
	FitPage = 1,
	FitPageHorizontal = 2,
	FitPageVertical = 3,
	FitRectangle = 4,
	FitContent = 5,
	FitContentHorizontal = 6,
	FitContentVertical = 7,
}
