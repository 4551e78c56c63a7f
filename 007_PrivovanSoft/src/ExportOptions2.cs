/// <summary>
/// Image export settings covering page size, palette, format, compression, filter, bit depth and
/// resolution. The page-size setters reset the palette, and the resolution setters reject values
/// that are not positive.
/// </summary>
internal sealed class ExportOptions2 : FileHandler
{
	private int pageWidth;
	private int pageHeight;
	private int[] palette;
	private ImageFormatKind format;
	private ImageCompression compression;
	private ImageFilter filter;
	private int bitDepth;
	private double horizontalDpi;
	private double verticalDpi;

	/// <summary>
	/// PageHeight and PageWidth each reset the palette to an empty array, so palette is not null
	/// after construction. Both resolutions start at 300.
	/// </summary>
	public ExportOptions2()
	{
		this.PageHeight(1);
		this.PageWidth(0);
		this.Compression(ImageCompression.None);
		this.Format(ImageFormatKind.Png);
		double dpi;
		this.VerticalDpi(dpi = 300.0);
		this.HorizontalDpi(dpi);
		this.BitDepth(33);
		SetSourcePath(EmbeddedStrings.GetString(-1352035887));
	}
	internal override IStreamSerializer GetFormatInfo
	{
		get
		{
			return new BitmapSource();
		}
	}
	public override string GetFormatName
	{
		get
		{
			return EmbeddedStrings.GetString(-1351953747);
		}
	}
	public int GetSourcePath()
	{
		return pageWidth;
	}
	/// <summary>
	/// Negative sizes clamp to zero, and changing either size discards the palette.
	/// </summary>
	public void PageWidth(int width)
	{
		pageWidth = ((width < 0) ? 0 : width);
		this.Palette(null);
	}
	public int PageHeight()
	{
		return pageHeight;
	}
	public void PageHeight(int height)
	{
		pageHeight = ((height < 0) ? 0 : height);
		this.Palette(null);
	}
	public int[] Palette()
	{
		return palette;
	}
	/// <summary>
	/// Null becomes an empty array. A negative entry throws IndexOutOfRangeException before
	/// anything is stored, so the old palette stays in place. The array itself is kept by
	/// reference.
	/// </summary>
	public void Palette(int[] palette)
	{
		if (palette == null)
		{
			palette = new int[0];
		}
		for (int i = 0; i < palette.Length; i++)
		{
			if (palette[i] < 0)
			{
				throw new System.IndexOutOfRangeException();
			}
		}
		this.palette = palette;
	}
	public ImageFormatKind Format()
	{
		return this.format;
	}
	public void Format(ImageFormatKind format)
	{
		this.format = format;
	}
	public ImageCompression Compression()
	{
		return this.compression;
	}
	public void Compression(ImageCompression compression)
	{
		this.compression = compression;
	}
	public ImageFilter Filter()
	{
		return this.filter;
	}
	public void Filter(ImageFilter filter)
	{
		this.filter = filter;
	}
	public int BitDepth()
	{
		return this.bitDepth;
	}
	public void BitDepth(int bitDepth)
	{
		this.bitDepth = bitDepth;
	}
	/// <summary>
	/// An infinite resolution passes the setter but reads back as 300. Zero or negative values
	/// throw ArgumentOutOfRangeException.
	/// </summary>
	public double HorizontalDpi()
	{
		if (double.IsInfinity(this.horizontalDpi))
		{
			return 300.0;
		}
		return this.horizontalDpi;
	}
	public void HorizontalDpi(double dpi)
	{
		if (dpi <= 0.0)
		{
			throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351953707));
		}
		this.horizontalDpi = dpi;
	}
	public double VerticalDpi()
	{
		if (double.IsInfinity(this.verticalDpi))
		{
			return 300.0;
		}
		return this.verticalDpi;
	}
	public void VerticalDpi(double dpi)
	{
		if (dpi <= 0.0)
		{
			throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351953707));
		}
		this.verticalDpi = dpi;
	}
}
