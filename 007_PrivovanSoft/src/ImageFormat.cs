/// <summary>
/// Image file formats, with Unknown as the zero default.
/// </summary>
internal enum ImageFormat
{
	Unknown,
	Jpeg,
	Gif,
	Png,
	Tiff,
	Bmp,
	Svg,
	Wmf,
	Emf
}
