namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Presents the list of supported picture formats.
	/// </summary>
	public enum ExcelPictureFormat
	{
		/// <summary>
		/// JPEG Bitmap.
		/// </summary>
		Jpeg = 0, 

		/// <summary>
		/// W3C PNG Bitmap. 
		/// </summary>
		Png,

		/// <summary>
		/// TIFF Bitmap. Excel 2003 or later.
		/// </summary>
		Tiff,

		/// <summary>
		/// CompuServe Bitmap (<i>.GIF</i>).
		/// </summary>
		Gif,

		/// <summary>
		/// Enhanced Windows Metafile.
		/// </summary>
		Emf,

		/// <summary>
		/// Windows Metafile.
		/// </summary>
		Wmf,

		/// <summary>
		/// Windows Bitmap.
		/// </summary>
		Bmp,
		/// <summary>
		/// Exchangeable image file format (EXIF).
		/// </summary>
		Exif,
		/// <summary>
		/// Windows Icon Resource
		/// </summary>
		Ico
	}
}
