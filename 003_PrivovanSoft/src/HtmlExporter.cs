/*
 * Base class for HTML export. Derived classes supply a style key and the CSS declarations; this
 * class turns lengths, colors and characters into HTML or CSS text. It folds equal styles into
 * numbered CSS classes, saves equal images only once as numbered files or writes them as base64
 * data URIs, and writes the doctype and head. Styles collect in CssBuffer through EnsureStyle, and
 * WriteHead later emits them, either as an external sheet linked by @import or inline.
 * InitCssPaths and InitImagePaths must run before SaveImage, WriteCssFile or WriteHead, which read
 * the paths they resolve. Every style must be registered before WriteHead, which emits the buffer
 * once.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

using Color = PrivovanSoft.Document.Color;

internal abstract class HtmlExporter
{
	/// <summary>
	/// Options drives every formatting and path choice. The constructor sets neither field, so both
	/// must be assigned before any member that reads them runs.
	/// </summary>
	protected DocumentCore SourceDocument;
	protected HtmlSaveOptions Options;

	/// <summary>
	/// Both providers fix '.' as the decimal separator, so CSS numbers never pick up a comma from
	/// the current culture.
	/// </summary>
	protected System.Globalization.NumberFormatInfo IntegerFormat;
	protected System.Globalization.NumberFormatInfo PreciseFormat;

	/// <summary>
	/// CssBuffer collects the class rules that EnsureStyle writes and is emitted by WriteHead or
	/// WriteCssFile; ImageBuffer collects the src attribute text from WriteBase64Image.
	/// </summary>
	protected CharBuffer CssBuffer;
	protected CharBuffer ImageBuffer;
	protected SkiaRenderer2 StyleSheet;

	protected string CssFilePath;
	protected string CssHref;
	protected string ImagesDirPath;
	protected string ImagesDirSrcPath;
	protected string FontsDirPath;
	protected string FontsDirSrcPath;

	/// <summary>
	/// pictureCount numbers new image files. styleCache maps a ComputeKey result to its class name,
	/// and imagesCache maps each returned image src to the bytes written, for duplicate detection.
	/// </summary>
	private int pictureCount;
	private Dictionary<int, string> styleCache;
	private Dictionary<string, byte[]> imagesCache;

	/// <summary>
	/// Formats missing from this map get no file extension in SaveImage and the png subtype in
	/// WriteBase64Image.
	/// </summary>
	private static Dictionary<PictureFormat, string> imageFormats = new Dictionary<PictureFormat, string>
	{
		{PictureFormat.Jpeg, "jpeg"},
		{PictureFormat.Gif, "gif"},
		{PictureFormat.Png, "png"},
		{PictureFormat.Tiff, "tiff"},
		{PictureFormat.Wmf, "wmf"},
		{PictureFormat.Emf, "emf"}
	};

	protected HtmlExporter()
	{
		IntegerFormat = new System.Globalization.NumberFormatInfo();
		IntegerFormat.NumberDecimalDigits = 2;
		IntegerFormat.NumberDecimalSeparator = ".";

		PreciseFormat = new System.Globalization.NumberFormatInfo();
		PreciseFormat.NumberDecimalDigits = 9;
		PreciseFormat.NumberDecimalSeparator = ".";

		StyleSheet = new SkiaRenderer2();

		styleCache = new Dictionary<int, string>();
		imagesCache = new Dictionary<string, byte[]>();

		CssBuffer = new CharBuffer();
		ImageBuffer = new CharBuffer();

		pictureCount = 0;
	}

	/// <summary>
	/// EnsureStyle treats styles with equal keys as one class, so the key must differ whenever the
	/// written definition would. WriteDefinition writes the declarations that go between the two
	/// fixed fragments EnsureStyle adds.
	/// </summary>
	protected abstract int ComputeKey(TextStyle style, BorderStyle3 border);
	protected abstract void WriteDefinition(CharBuffer builder, TextStyle style, BorderStyle3 border);

	protected string FormatColor(Color c)
	{
		// Emits #RRGGBB and adds AA only for colors that are not fully opaque. R=255, G=0, B=128,
		// A=255 gives #FF0080; with A=128 it gives #FF008080.
		return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2") + (c.A != 255 ? c.A.ToString("X2") : String.Empty);
	}

	protected string FormatColorAs(Color c, CssColorTypes t)
	{
		switch (t)
		{
			case CssColorTypes.RgbHex:
				return FormatColor(c);

			// Any type other than RgbHex yields rgba with alpha as a one-decimal fraction. A=128
			// gives 128/255, about 0.502, formatted as 0.5; the Replace keeps '.' under cultures
			// that would write 0,5.
			default:
				return $"rgba({c.R},{c.G},{c.B},{(c.A / 255F).ToString("0.0").Replace(',', '.')})";
		}
	}

	protected string GetTitle()
	{
		// A non-null Options.Title wins even when it is empty. Otherwise a non-blank built-in
		// title is used, and the fixed text is the last fallback.
		if (Options.Title != null)
			return Options.Title;

		if (!string.IsNullOrWhiteSpace(SourceDocument.Properties.BuiltIn[BuiltInDocumentProperty.Title]))
			return SourceDocument.Properties.BuiltIn[BuiltInDocumentProperty.Title];

		return "Document title";
	}

	protected string FormatLength(double t)
	{
		// Points pass through unconverted, the other listed units go through LengthUnitConverter,
		// and any other unit falls back to points. Each value is truncated toward zero to a
		// multiple of 0.05: 12.37pt gives 247.4, then 247, then 12.35pt.
		if (Options.MeasurementUnits == LengthUnit.Point)
			return ((((int)(t * 20)) / 20.0).ToString(IntegerFormat) + "pt");
		else if (Options.MeasurementUnits == LengthUnit.Pixel)
		{
			t = LengthUnitConverter.FromPoints(t, LengthUnit.Pixel);
			return ((((int)(t * 20)) / 20.0).ToString(IntegerFormat) + "px");
		}
		else if (Options.MeasurementUnits == LengthUnit.Pica)
		{
			t = LengthUnitConverter.FromPoints(t, LengthUnit.Pica);
			return ((((int)(t * 20)) / 20.0).ToString(IntegerFormat) + "pc");
		}
		else if (Options.MeasurementUnits == LengthUnit.Millimeter)
		{
			t = LengthUnitConverter.FromPoints(t, LengthUnit.Millimeter);
			return ((((int)(t * 20)) / 20.0).ToString(IntegerFormat) + "mm");
		}
		else if (Options.MeasurementUnits == LengthUnit.Centimeter)
		{
			t = LengthUnitConverter.FromPoints(t, LengthUnit.Centimeter);
			return ((((int)(t * 20)) / 20.0).ToString(IntegerFormat) + "cm");
		}
		else
			return ((((int)(t * 20)) / 20.0).ToString(IntegerFormat) + "pt");
	}

	/// <summary>
	/// Always appends pt, with no rounding or unit conversion, whatever MeasurementUnits says; the
	/// caller picks the precision through the provider.
	/// </summary>
	protected string FormatNumber(double t, System.Globalization.NumberFormatInfo info)
	{
		return t.ToString(info) + "pt";
	}

	/// <summary>
	/// It compares style class structures and add a new style class in case of unmatched it in cacheStyle.
	/// </summary>
	/// <param name="style"></param>
	/// <param name="border"></param>
	/// <returns>Name of style class, which is mapped to the dictionary.</returns>
	protected string EnsureStyle(TextStyle style, BorderStyle3 border)
	{
		int hash = ComputeKey(style, border);

		// Try to find style in cache
		string className;
		// A key already cached returns its class at once, so each distinct key writes its CSS rule
		// only once.
		if (styleCache.TryGetValue(hash, out className))
			return className;

		// Numbering from the cache count gives c1, c2, and so on in first-use order. Entries are
		// never removed, so names never repeat within one exporter.
		className = "c" + (styleCache.Count + 1);

		styleCache.Add(hash, className);

		// The rule is the selector, a fixed opening fragment, the derived class's declarations,
		// then a fixed closing fragment.
		this.CssBuffer.Write("." + className);
		this.CssBuffer.Write(StringTable.Get(-1806892414));

		WriteDefinition(this.CssBuffer, style, border);

		this.CssBuffer.Write(StringTable.Get(-1806953220));

		return className;
	}

	protected void WriteChar(CharBuffer writer, char symbol)
	{
		// A tab becomes three non-breaking spaces, which HTML does not collapse the way it
		// collapses ordinary whitespace.
		if (symbol == '\t') // tab
		{
			writer.Write('\u00A0');
			writer.Write('\u00A0');
			writer.Write('\u00A0');
			return;
		}
		else if (symbol >= 32 && symbol < 128)
		{
			string name;
			if (HtmlEntities.Names.TryGetValue((int)symbol, out name))
			{
				writer.Write('&');
				writer.Write(name);
				writer.Write(';');
			}
			else
				writer.Write(symbol);
		}
		else if (Options.UseNumericCharacterReference)
		{
			string name;
			if (HtmlEntities.Names.TryGetValue((int)symbol, out name))
			{
				writer.Write('&');
				writer.Write(name);
				writer.Write(';');
			}
			else
			{
				int code = symbol;
				writer.Write('&');
				writer.Write('#');
				writer.Write(code.ToString());
				writer.Write(';');
			}
		}
		else
		{
			string name;
			if (HtmlEntities.Names.TryGetValue((int)symbol, out name))
			{
				writer.Write('&');
				writer.Write(name);
				writer.Write(';');
			}
			else
				writer.Write(symbol);
		}
	}

	protected void WriteChars(CharBuffer writer, char[] symbol)
	{
		// Writes the chars verbatim with no entity substitution, so callers must pass text that is
		// already valid HTML.
		writer.Write(symbol);
	}

	protected void WriteEscaped(CharBuffer writer, string text)
	{
		// Produces CSS escapes: a char outside 32–127 becomes a backslash, at least two uppercase
		// hex digits and a closing space, so U+00E9 gives \E9 and U+0416 gives \416, each followed
		// by a space.
		foreach (char ch in text.ToCharArray())
		{
			if (ch >= 32 && ch < 128)
				writer.Write(ch);
			else
			{
				int code = ch;
				writer.Write('\\');
				writer.Write(code.ToString("X2"));
				writer.Write(' ');
			}
		}
	}

	/// <summary>
	/// Resolves the file path and the link of the external css sheet.
	/// </summary>
	protected void InitCssPaths()
	{
		// A null CssFileName and a blank one take different routes. With a document name, null
		// puts the sheet at <name>_files/<name>.css, while blank puts <name>.css beside the HTML
		// file. Without a document name, a random file name in the current directory serves as
		// both path and link.
		if (String.IsNullOrWhiteSpace(Options.CssFileName))
		{
			if (String.IsNullOrWhiteSpace(Options.HtmlFullFileName))
				CssHref = this.CssFilePath = Path.GetRandomFileName() + ".css";
			else
			{
				string directory = Path.GetDirectoryName(Options.HtmlFullFileName);

				if (String.IsNullOrWhiteSpace(directory))
					directory = Directory.GetCurrentDirectory();

				if (Options.CssFileName == null)
				{
					string filename1 = Path.GetFileNameWithoutExtension(Options.HtmlFullFileName);
					string filename2 = filename1 + "_files";

					// For C:\out\report.html this gives C:\out\report_files\report.css on disk and
					// report_files\report.css as the link, joined with the platform separator.
					this.CssFilePath = Path.Combine(directory, filename2, Path.ChangeExtension(filename1, ".css"));
					this.CssHref = Path.Combine(filename2, Path.GetFileName(this.CssFilePath));
				}
				else
				{
					this.CssFilePath = Path.ChangeExtension(Options.HtmlFullFileName, ".css");
					this.CssHref = Path.GetFileName(this.CssFilePath);
				}
			}
		}
		else
		{
			// File name only. If we pass '/path/save.css' then filename = save.css.
			this.CssFilePath = Path.GetFileName(Options.CssFileName);

			if (String.IsNullOrWhiteSpace(this.CssFilePath))
			{
				// Probably we got lost name. In the case we will use default filename (document name or tmp name).
				if (String.IsNullOrWhiteSpace(Options.HtmlFullFileName))
					this.CssFilePath = Path.GetRandomFileName();
				else
					this.CssFilePath = Path.GetFileNameWithoutExtension(Options.HtmlFullFileName);
				// A CssFileName that ends in a separator, such as styles/, has an empty file name
				// and is used as a directory: with report.html it becomes styles/report.css.
				this.CssFilePath = Path.Combine(Options.CssFileName, Path.ChangeExtension(this.CssFilePath, ".css"));
			}
			else
				this.CssFilePath = Options.CssFileName;

			// CssFilePath is a full path.
			if (Path.IsPathRooted(this.CssFilePath) == true)
			{
				// css link is the full path.
				CssHref = this.CssFilePath;
			}
			// CssFilePath is a local path.
			else
			{
				string directory;

				// A relative path is resolved against the HTML file's directory, or the current
				// directory if the HTML name has none. With no HTML name the directory is empty,
				// so the path stays relative.
				if (String.IsNullOrWhiteSpace(Options.HtmlFullFileName))
					directory = String.Empty;
				else
				{
					directory = Path.GetDirectoryName(Options.HtmlFullFileName);

					if (String.IsNullOrWhiteSpace(directory))
						directory = Directory.GetCurrentDirectory();
				}

				// html relative path;
				this.CssHref = this.CssFilePath;

				// css full path;
				this.CssFilePath = Path.Combine(directory, CssHref);
			}
		}
	}

	/// <summary>
	/// Resolves the directory and the source path of the exported images.
	/// </summary>
	protected void InitImagePaths()
	{
		string srcPath;

		// ImagesDirPath is where files are written; srcPath is the prefix img tags reference. A
		// null option uses <name>_files and a blank one writes beside the HTML file with bare
		// names. With no HTML name, both are empty.
		if (String.IsNullOrWhiteSpace(Options.ImagesDirectoryPath))
		{
			if (String.IsNullOrWhiteSpace(Options.HtmlFullFileName))
				this.ImagesDirPath = srcPath = string.Empty;
			else
			{
				string par = Path.GetDirectoryName(Options.HtmlFullFileName);
				if (String.IsNullOrWhiteSpace(par))
					par = Directory.GetCurrentDirectory();

				// Use <name>_files folder as image directory.
				if (Options.ImagesDirectoryPath == null)
				{
					srcPath = Path.GetFileNameWithoutExtension(Options.HtmlFullFileName) + "_files";
					this.ImagesDirPath = Path.Combine(par, srcPath);
				}
				else
				{
					// We want to place all images where html file located.
					// so use img_file = img_name, without src folder. 
					srcPath = string.Empty;
					this.ImagesDirPath = par;
				}
			}
		}
		else
		{
			// If user passed a full path (C:/temp/images) we don't use html location,
			// else we combine our html location path with user value.
			if (Path.IsPathRooted(Options.ImagesDirectoryPath))
			{
				// A rooted directory is used both on disk and as the src prefix.
				this.ImagesDirPath = srcPath = Options.ImagesDirectoryPath;
			}
			else
			{
				string headLocation = null;
				if (!String.IsNullOrWhiteSpace(Options.HtmlFullFileName))
					headLocation = Path.GetDirectoryName(Options.HtmlFullFileName);

				if (String.IsNullOrWhiteSpace(headLocation))
					headLocation = Directory.GetCurrentDirectory();

				srcPath = Options.ImagesDirectoryPath;
				this.ImagesDirPath = Path.Combine(headLocation, srcPath);
			}
		}

		// An explicit ImagesDirectorySrcPath changes only the src prefix, not where files go; a
		// blank one means bare file names.
		if (Options.ImagesDirectorySrcPath == null)
			ImagesDirSrcPath = srcPath;
		else
		{
			if (String.IsNullOrWhiteSpace(Options.ImagesDirectorySrcPath))
				ImagesDirSrcPath = string.Empty;
			else
				ImagesDirSrcPath = Options.ImagesDirectorySrcPath;
		}
	}

	/// <summary>
	/// Resolves the font directory and src prefix by the same rules as InitImagePaths, reading the
	/// font options instead.
	/// </summary>
	protected void InitFontPaths()
	{
		string srcPath;

		if (String.IsNullOrWhiteSpace(Options.FontsDirectoryPath))
		{
			if (String.IsNullOrWhiteSpace(Options.HtmlFullFileName))
				this.FontsDirPath = srcPath = string.Empty;
			else
			{
				string par = Path.GetDirectoryName(Options.HtmlFullFileName);
				if (String.IsNullOrWhiteSpace(par))
					par = Directory.GetCurrentDirectory();

				// Use <name>_files folder as fonts directory.
				if (Options.FontsDirectoryPath == null)
				{
					srcPath = Path.GetFileNameWithoutExtension(Options.HtmlFullFileName) + "_files";
					this.FontsDirPath = Path.Combine(par, srcPath);
				}
				else
				{
					// We want to place all fonts where html file located,
					// without src folder. 
					srcPath = string.Empty;
					this.FontsDirPath = par;
				}
			}
		}
		else
		{
			// If user passed a full path we don't use html location,
			// else we combine our html location path with user value.
			if (Path.IsPathRooted(Options.FontsDirectoryPath))
			{
				this.FontsDirPath = srcPath = Options.FontsDirectoryPath;
			}
			else
			{
				string headLocation = null;
				if (!String.IsNullOrWhiteSpace(Options.HtmlFullFileName))
					headLocation = Path.GetDirectoryName(Options.HtmlFullFileName);

				if (String.IsNullOrWhiteSpace(headLocation))
					headLocation = Directory.GetCurrentDirectory();

				srcPath = Options.FontsDirectoryPath;
				this.FontsDirPath = Path.Combine(headLocation, srcPath);
			}
		}

		if (Options.FontsDirectorySrcPath == null)
			FontsDirSrcPath = srcPath;
		else
		{
			if (String.IsNullOrWhiteSpace(Options.FontsDirectorySrcPath))
				FontsDirSrcPath = string.Empty;
			else
				FontsDirSrcPath = Options.FontsDirectorySrcPath;
		}
	}

	protected void WriteCssFile()
	{
		// The writer over a caller's stream is flushed but not disposed, since disposing a
		// StreamWriter closes the stream it wraps. The stream itself is closed only when
		// KeepCssStreamOpen is false.
		if (Options.CssStream != null)
		{
			StreamWriter writer = new StreamWriter(Options.CssStream, Options.Encoding);
			try
			{
				writer.Write(CssBuffer.GetBuffer(), 0, CssBuffer.Count);
			}
			finally
			{
				writer.Flush();
				if (!Options.KeepCssStreamOpen)
					Options.CssStream.Dispose();
			}
		}
		else
		{
			// The directory is created when missing, and File.Create overwrites any existing
			// sheet.
			string dir = Path.GetDirectoryName(CssFilePath);
			if (!string.IsNullOrWhiteSpace(dir) && !(Directory.Exists(dir)))
				Directory.CreateDirectory(dir);

			using (FileStream fs = File.Create(CssFilePath))
			using (StreamWriter writer = new StreamWriter(fs, Options.Encoding))
				writer.Write(CssBuffer.GetBuffer(), 0, CssBuffer.Count);
		}
	}

	//<img src="images/img_1.gif">.
	protected string SaveImage(Stream sourceStream, ShapeBase shapeBase, PictureFormat imageFormat)
	{
		// IsDuplicate image.
		var existPicture = imagesCache.FirstOrDefault(x =>
		{
			// Only cached images with the stream's length are compared, byte by byte from position
			// 0. The stream position is left moved, which the later ToArray ignores.
			if (x.Value.Length != sourceStream.Length)
				return false;

			sourceStream.Position = 0;
			for (int i = 0; i < x.Value.Length; i++)
			{
				if (sourceStream.ReadByte() != x.Value[i])
					return false;
			}
			return true;
		});
		// A miss returns a default pair with a null Key, so a non-empty key means a match, and its
		// earlier src is reused without writing a file.
		if (!string.IsNullOrEmpty(existPicture.Key))
			return existPicture.Key;

		// New image.
		this.pictureCount += 1;
		// The counter rises before the callback runs; the third new image is img_3 plus the mapped
		// extension.
		string imageFileName = "img_" + this.pictureCount;

		string imageExtension;
		if (imageFormats.TryGetValue(imageFormat, out imageExtension))
			imageFileName += "." + imageExtension;


		// The callback may rename the file and supply a replacement stream. A replacement is
		// copied into a new MemoryStream, and the source is disposed, only when the source is
		// non-empty. The callback's stream is flushed either way, and disposed unless
		// KeepImageStreamOpen is set.
		if (Options.ImageSavingCallback != null)
		{
			HtmlImageSavingArgs args = new HtmlImageSavingArgs(SourceDocument, shapeBase)
			{
				ImageFileName = imageFileName,
				ImageStream = sourceStream,
				ImageFormat = imageFormat
			};
			Options.ImageSavingCallback.ImageSaving(args);

			imageFileName = args.ImageFileName;

			if (args.ImageStream != null)
			{
				try
				{
					if (sourceStream.Length > 0)
					{
						args.SetImageStreamSizeHint((int)sourceStream.Length);
						MemoryStream copy = CopyFromStart(args.ImageStream);
						sourceStream.Dispose();
						sourceStream = copy;
					}
				}
				finally
				{
					args.ImageStream.Flush();
					if (!args.KeepImageStreamOpen)
						args.ImageStream.Dispose();
				}
			}
		}

		if (!string.IsNullOrWhiteSpace(ImagesDirPath) && !(Directory.Exists(ImagesDirPath)))
			Directory.CreateDirectory(ImagesDirPath);

		// sourceStream must be a MemoryStream, as a callback replacement always is, or this cast
		// throws; ToArray copies all bytes whatever the position.
		byte[] arr_with_image = ((MemoryStream)sourceStream).ToArray();

		File.WriteAllBytes(Path.Combine(ImagesDirPath, imageFileName), arr_with_image);

		// The returned src uses ImagesDirSrcPath with forward slashes: report_files and img_3.png
		// give report_files/img_3.png. This string also keys the duplicate cache.
		string result_fullpath_consisting_image = Path.Combine(ImagesDirSrcPath, imageFileName).Replace('\\', '/');

		this.imagesCache.Add(result_fullpath_consisting_image, arr_with_image);

		return result_fullpath_consisting_image;
	}

	/// <summary>
	/// Copies a callback's replacement image, read from its start when seekable, into a new
	/// MemoryStream, before the stream it may share with the source is disposed.
	/// </summary>
	private static MemoryStream CopyFromStart(Stream stream)
	{
		MemoryStream copy = new MemoryStream();
		if (stream.CanSeek)
			stream.Position = 0;
		stream.CopyTo(copy);
		return copy;
	}

	protected void WriteBase64Image(Stream sourceStream, PictureFormat imageFormat)
	{
		// Only the opening quote of the src attribute is written here; the caller must close it
		// after the data URI.
		this.ImageBuffer.Write("src=\"");
		string imageExtension = "png";
		string knownExtension;
		if (imageFormats.TryGetValue(imageFormat, out knownExtension))
			imageExtension = knownExtension;

		if (Options.ImageSavingCallback != null)
		{
			HtmlImageSavingArgs args = new HtmlImageSavingArgs(SourceDocument, null)
			{
				ImageFileName = "image_placeholder." + imageExtension,
				ImageStream = sourceStream,
				ImageFormat = imageFormat
			};
			Options.ImageSavingCallback.ImageSaving(args);

			// The extension of the file name the callback leaves sets the MIME subtype, so
			// image_placeholder.jpeg yields data:image/jpeg.
			imageExtension = Path.GetExtension(args.ImageFileName).TrimStart('.');

			if (args.ImageStream != null)
			{
				try
				{
					if (sourceStream.Length > 0)
					{
						MemoryStream copy = CopyFromStart(args.ImageStream);
						sourceStream.Dispose();
						sourceStream = copy;
					}
				}
				finally
				{
					args.ImageStream.Flush();
					if (!args.KeepImageStreamOpen)
						args.ImageStream.Dispose();
				}
			}
		}

		this.ImageBuffer.Write("data:image/" + imageExtension);
		this.ImageBuffer.Write(";base64,");

		// An empty stream leaves nothing after base64,; otherwise the whole stream is read from
		// its start and encoded.
		if (sourceStream.Length > 0)
		{
			sourceStream.Seek(0, SeekOrigin.Begin);
			byte[] buffer = new byte[sourceStream.Length];
			sourceStream.Read(buffer, 0, buffer.Length);
			var base64 = Convert.ToBase64String(buffer, 0, buffer.Length);
			this.ImageBuffer.Write(base64);
		}
	}

	protected void WriteDoctype(StreamWriter sw)
	{
		// Unrecognized versions get the HTML 3.2 doctype, the same as Html32.
		switch (this.Options.Version)
		{
			case HtmlVersion.Html32:
				sw.Write("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 3.2 Final//EN\">");
				break;
			case HtmlVersion.Html401:
				sw.Write("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\"\r\n\t\"http://www.w3.org/TR/html4/strict.dtd\">");
				break;
			case HtmlVersion.Html5:
				sw.Write("<!DOCTYPE html>");
				break;
			default:
				sw.Write("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 3.2 Final//EN\">");
				break;
		}
	}

	protected void WriteHead(StreamWriter sw, string title)
	{
		sw.Write("\r\n<html xmlns=\"http://www.w3.org/TR/REC-html40\">\r\n" +
			"<head><meta http-equiv=\"Content-Type\" content=\"text/html;");

		string codePage = "windows-1252";
		// Only the listed encoding body names are declared as the charset; any other encoding is
		// declared as windows-1252.
		switch (this.Options.Encoding.BodyName)
		{
			case "windows-1251":
			case "windows-1252":
			case "utf-8":
			case "unicode":
			case "unicodeFFFE":
				codePage = this.Options.Encoding.BodyName;
				break;
		}

		sw.Write(" charset=" + codePage + "\">\r\n");
		sw.Write(StringTable.Get(-1806944225));

		string fullName, version, companyName;
		CorePropertiesSource.GetProductDetails(out fullName, out companyName, out version);
		sw.Write("<meta name=\"Author\" content=\"" + String.Format(fullName + " by " + companyName, new object[0]) + "\">\r\n");

		// The title is HTML-encoded, so markup characters in it stay text.
		sw.Write("<title>" + System.Net.WebUtility.HtmlEncode(title) + "</title>\r\n<style type=\"text/css\">\r\n");

		// All CSS must be collected before this call. External writes the sheet now and links it
		// through CssHref; Inline embeds the buffer inside comment markers. An empty buffer leaves
		// the style element empty and writes no file.
		if (CssBuffer.Count > 0)
		{
			if (Options.CssExportMode == CssExportMode.External)
			{
				this.WriteCssFile();
				sw.Write("\r\n@import url(\"" + CssHref + "\");\r\n");
			}
			else
			{
				sw.Write("<!--\r\n");
				sw.Write(CssBuffer.GetBuffer(), 0, CssBuffer.Count);
				sw.Write("\r\n-->\r\n");
			}
		}

		sw.Write("</style></head>\r\n<body>\r\n");
	}
}
