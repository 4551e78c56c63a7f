/*
 * Turns document content into HTML text and its side files. Character formats become numbered CSS
 * classes collected in one buffer, text is escaped one character at a time into HTML or CSS form,
 * and images are either written as numbered files or inlined as base64 data URIs. Before writing,
 * the CSS file and image folder are each resolved from the save options into a path for writing
 * and a path for the markup to reference. The header writer then emits the collected CSS to a
 * separate file or stream, or as an embedded style block, so every class rule must already be
 * registered when it runs. Subclasses supply how a format is hashed and how its CSS properties are
 * written.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Pagination;
using PrivovanSoft.Document.Tables;
using Size = System.Drawing.Size;

#endregion

namespace PrivovanSoft.Document.Html
{
	internal abstract class HtmlWriter
	{
        #region Fields

        protected DocumentCore _document;
        protected HtmlSaveOptions _options;

        protected NumberFormatInfo _nfi2;
        protected NumberFormatInfo _nfi9;

        /// <summary>
        /// Collects CSS rules as GetOrAddCharacterCss registers new formats; WriteHeader later
        /// writes it out as an external or embedded style sheet.
        /// </summary>
        protected CharBuffer _cssStream;
        /// <summary>
        /// Receives body markup; WriteImageAsBase64 appends its data URI here directly.
        /// </summary>
        protected CharBuffer _bodyStream;

        protected ImageRenderer _ir;

        /// <summary>
        /// Resolved by ResolveCssFileName into a path used for writing the file; _cssRefFileName is
        /// the path written into the link tag.
        /// </summary>
        protected string _cssFileName;
        protected string _cssRefFileName;
        /// <summary>
        /// Resolved by ResolveImagesFolderPath: _imagesPath is where image files are created,
        /// _imagesRefPath prefixes the src written into markup.
        /// </summary>
        protected string _imagesPath;
        protected string _imagesRefPath;

        /// <summary>
        /// Numbers image files within this writer, so the first image becomes image1, the next
        /// image2, and so on.
        /// </summary>
        private int _imagesCounter;

        /// <summary>
        /// Maps a picture format to its file extension and data URI subtype; formats missing here
        /// get no extension in WriteImage and fall back to png in WriteImageAsBase64.
        /// </summary>
        private static Dictionary<PictureFormat, string> PictureFormat2Ext = new Dictionary<PictureFormat, string>(6)
	    {
			{PictureFormat.Jpeg, "jpeg"},
			{PictureFormat.Gif, "gif"},
			{PictureFormat.Png, "png"},
            {PictureFormat.Tiff, "tiff"},
			{PictureFormat.Emf, "emf"},
			{PictureFormat.Wmf, "wmf"}
	    };

		/// <summary>
		/// Maps a format hash from CalcHash to its generated class name, so an equal hash reuses
		/// the existing class instead of adding a rule.
		/// </summary>
		private Dictionary<int, string> _characterCss;

        #endregion
        #region Constructors

        protected HtmlWriter()
        {
            // Both format infos fix the decimal separator to "." so CSS numbers never take a
            // culture's comma.
            _nfi2 = new NumberFormatInfo();
            _nfi2.NumberDecimalDigits = 2;
            _nfi2.NumberDecimalSeparator = ".";

            _nfi9 = new NumberFormatInfo();
            _nfi9.NumberDecimalDigits = 9;
            _nfi9.NumberDecimalSeparator = ".";

            _ir = new ImageRenderer();

            _characterCss = new Dictionary<int, string>();

            _cssStream = new CharBuffer();
            _bodyStream = new CharBuffer();

            _imagesCounter = 0;
        }

        #endregion
        #region Conversions

        /// <summary>
        /// Writes only the RGB channels as two uppercase hex digits each, e.g. R=255, G=128, B=0
        /// gives "#FF8000".
        /// </summary>
        protected string Color2Str(Color color)
        {
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        /// <summary>
        /// The cast truncates toward zero rather than rounding, e.g. 10.37 becomes 207.4, then 207,
        /// then 10.35, giving "10.35pt".
        /// </summary>
        protected string Pt2Str(double value)
        {
            //measurements are kept with a precision no better than 1/20pt (twip).
            return (((int) (value*20))/20.0).ToString(_nfi2) + "pt";
        }

        protected string Pt2Str(double value, NumberFormatInfo nfi)
        {
            return value.ToString(nfi) + "pt";
        }

        #endregion

        #region CSS

        /// <summary>
        /// Returns the CSS class for a format, creating it on first sight: the class name comes
        /// from the dictionary count, so the first distinct format becomes "cs1" with a rule ".cs1
        /// {...}\r\n" appended to _cssStream.
        /// </summary>
        protected string GetOrAddCharacterCss(CharacterFormatData format, CharMetrics metrics)
        {
            int hash = CalcHash(format, metrics);
            string css;

            if(_characterCss.TryGetValue(hash, out css))
	            return css;

			css = "cs" + (_characterCss.Count + 1);

            _characterCss.Add(hash, css);

            _cssStream.Append("." + css);
			_cssStream.Append(" {");
			WriteCharacterProps(_cssStream, format, metrics);
			_cssStream.Append("}\r\n");

			return css;
        }

        #endregion

        #region HTML/CSS Text

        /// <summary>
        /// Escapes one UTF-16 unit for HTML text; named entities win in every branch, and the
        /// option only decides whether characters outside 32–127, control characters included,
        /// become decimal references or stay literal.
        /// </summary>
        protected void WriteChar(CharBuffer stream, char ch)
        {
            string name;

            // assumes ch is never on high surrogate
            if (ch >= 32 && ch < 128)
            {
                // must be either ASCII or one of many named HTML entities
                if (HtmlUnicodeEncoding.HtmlSymbols.TryGetValue(ch, out name))
                {
                    stream.Append('&');
                    stream.Append(name);
                    stream.Append(';');
                }
                else
                {
                    stream.Append(ch);
                }
                return;
            }

            // extended HTML char, convert it to &#0000; form
            if (_options.UseNumericCharacterReference)
            {
                if (HtmlUnicodeEncoding.HtmlSymbols.TryGetValue(ch, out name))
                {
                    stream.Append('&');
                    stream.Append(name);
                    stream.Append(';');
                }
                else
                {
                    // Without a named entity, a non-ASCII char is written as its decimal UTF-16
                    // code, e.g. 'é' becomes &#233;.
                    int unicodeChar = ch;
                    stream.Append('&');
                    stream.Append('#');
                    stream.Append(unicodeChar.ToString());
                    stream.Append(';');
                }
            }
            else
            {
                if (HtmlUnicodeEncoding.HtmlSymbols.TryGetValue(ch, out name))
                {
                    stream.Append('&');
                    stream.Append(name);
                    stream.Append(';');
                }
                else
                {
                    stream.Append(ch);
                }
            }
        }

        protected void WriteSurrogate(CharBuffer stream, char[] pair)
        {
            stream.Append(pair);
        }

        /// <summary>
        /// Escapes each UTF-16 unit separately through WriteChar, so surrogate pairs get no special
        /// handling here; WriteSurrogate is the path that writes a pair unchanged.
        /// </summary>
        protected void WriteString(CharBuffer stream, string s)
        {
            char[] chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {

                WriteChar(stream, chars[i]);
            }
        }

        /// <summary>
        /// Escapes quotes, backslashes, markup characters and controls as CSS hex escapes, so a
        /// name fits inside a quoted CSS string in a style attribute or a style sheet.
        /// </summary>
        internal static string CssStringEncode(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            var sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                // A hex escape ends with a space so a following hex-looking character isn't read
                // as part of it, e.g. O'Neil becomes O\27 Neil.
                if (ch == '\\' || ch == '\'' || ch == '"' || ch == '<' || ch == '>' || ch == '&' || char.IsControl(ch))
                    sb.Append('\\').Append(((int)ch).ToString("x")).Append(' ');
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Keeps printable ASCII as it is and writes everything else as an uppercase hex escape
        /// followed by a space, e.g. 'é' becomes "\E9 ".
        /// </summary>
        protected void WriteCssString(CharBuffer stream, string s)
        {
            char[] chars = s.ToCharArray();
            foreach (var ch in chars)
            {
                if (ch >= 32 && ch < 128)
                {
                    stream.Append(ch);
                }
                else
                {
                    int v = ch;
                    stream.Append('\\');
                    stream.Append(v.ToString("X"));
                    stream.Append(' ');
                }
            }
        }

        #endregion

        #region Helpers

	    /// <summary>
	    /// Null and empty CssFileName are treated differently. For save path "out/report.html",
	    /// null gives "out/report_files/report.css" referenced as "report_files/report.css", while
	    /// empty or whitespace gives "out/report.css" referenced as "report.css".
	    /// </summary>
	    protected void ResolveCssFileName()
		{
			if (String.IsNullOrWhiteSpace(_options.CssFileName))
			{
			    if (String.IsNullOrWhiteSpace(_options.FileNameForSave))
			    {
                    _cssRefFileName = _cssFileName = Path.GetRandomFileName() + ".css";
                }
                else
                {
                    string dir = Path.GetDirectoryName(_options.FileNameForSave);
                    if (String.IsNullOrWhiteSpace(dir))
                        dir = Directory.GetCurrentDirectory();

                    if (_options.CssFileName == null)
					{
                        string fname = Path.GetFileNameWithoutExtension(_options.FileNameForSave);
                        string cssdir = fname + "_files";

                        _cssFileName = Path.Combine(dir, cssdir, Path.ChangeExtension(fname, "css"));
                        _cssRefFileName = Path.Combine(cssdir, Path.GetFileName(_cssFileName));
                    }
                    else //means empty string
					{
                        _cssFileName = Path.ChangeExtension(_options.FileNameForSave, "css");
						_cssRefFileName = Path.GetFileName(_cssFileName);
					}
				}
			}
			else // CssFileName was provided
			{
				// When CssFileName names only a folder, e.g. "styles/", GetFileName returns empty,
				// so a file named after the save path (or a random name) is placed in that folder,
				// here "styles/report.css".
				_cssFileName = Path.GetFileName(_options.CssFileName);
				if (String.IsNullOrWhiteSpace(_cssFileName))
				{
				    if (String.IsNullOrWhiteSpace(_options.FileNameForSave))
				    {
				        _cssFileName = Path.GetRandomFileName();
				    }
				    else
				    {
				        _cssFileName = Path.GetFileNameWithoutExtension(_options.FileNameForSave);
				    }
                    _cssFileName = Path.Combine(_options.CssFileName, Path.ChangeExtension(_cssFileName, "css"));
				}
				else
				{
					_cssFileName = _options.CssFileName;
				}

				// A rooted CSS path is written and referenced as given; a relative one is
				// referenced as given but written under the save path's directory, or the current
				// directory if that directory is empty.
				if (Path.IsPathRooted(_cssFileName)) // absolute path and file name are allowed.
				{
					_cssRefFileName = _cssFileName; 
				}
				else // only relative file name is allowed.
				{
				    string dir;
				    if (String.IsNullOrWhiteSpace(_options.FileNameForSave))
				    {
				        dir = "";
				    }
                    else
				    {
				        dir = Path.GetDirectoryName(_options.FileNameForSave);
				        if (String.IsNullOrWhiteSpace(dir))
				            dir = Directory.GetCurrentDirectory();
                    }

                    _cssRefFileName = _cssFileName;
					_cssFileName = Path.Combine(dir, _cssRefFileName);
				}
			}
		}

		/// <summary>
		/// Mirrors ResolveCssFileName. A null images path puts images in "&lt;name&gt;_files"
		/// beside the save path, empty or whitespace puts them in the save path's own directory,
		/// and a relative path is joined to that directory.
		/// </summary>
		protected void ResolveImagesFolderPath()
		{
            string relDir;

            if (String.IsNullOrWhiteSpace(_options.ImagesDirectoryPath))
            {
                if (String.IsNullOrWhiteSpace(_options.FileNameForSave))
                {
                    relDir = _imagesPath = "";
                }
                else
                {
                    string dir = Path.GetDirectoryName(_options.FileNameForSave);
                    if (String.IsNullOrWhiteSpace(dir))
                        dir = Directory.GetCurrentDirectory();

                    if (_options.ImagesDirectoryPath == null)
                    {
                        relDir = Path.GetFileNameWithoutExtension(_options.FileNameForSave) + "_files";
                        _imagesPath = Path.Combine(dir, relDir);
                    }
                    else
                    {
                        relDir = "";
                        _imagesPath = dir;
                    }
                }
            }
            else if (Path.IsPathRooted(_options.ImagesDirectoryPath))
            {
                relDir = _imagesPath = _options.ImagesDirectoryPath;
            }
            else
            {
                string dir = null;

                if (!String.IsNullOrWhiteSpace(_options.FileNameForSave))
                {
                    dir = Path.GetDirectoryName(_options.FileNameForSave);
                }

                if (String.IsNullOrWhiteSpace(dir))
                    dir = Directory.GetCurrentDirectory();

                relDir = _options.ImagesDirectoryPath;
                _imagesPath = Path.Combine(dir, relDir);
            }


            // The src prefix defaults to the relative folder when ImagesDirectorySrcPath is null;
            // a blank value means images are referenced by bare file name.
            if (_options.ImagesDirectorySrcPath == null)
            {
                _imagesRefPath = relDir;
            }
            else if (String.IsNullOrWhiteSpace(_options.ImagesDirectorySrcPath))
            {
                _imagesRefPath = "";
            }
            else
            {
                _imagesRefPath = _options.ImagesDirectorySrcPath;
			}
		}

		/// <summary>
		/// Writes the collected CSS either to the caller's stream or to _cssFileName, creating its
		/// directory first.
		/// </summary>
		protected void WriteExternalCss()
		{
			if (_options.CssStream != null)
			{
				// The writer is flushed but not disposed, because disposing it would also close
				// the caller's stream even when KeepCssStreamOpen asks to keep it open.
				StreamWriter sw = new StreamWriter(_options.CssStream, _options.Encoding);
				try
				{
					sw.Write(_cssStream.GetBuffer(), 0, _cssStream.Length);
				}
				finally
				{
					sw.Flush();
					if (!_options.KeepCssStreamOpen)
						_options.CssStream.Dispose();
				}
			}
			else
			{
			    var dirPath = Path.GetDirectoryName(_cssFileName);
			    if (!String.IsNullOrWhiteSpace(dirPath) && !Directory.Exists(dirPath))
			        Directory.CreateDirectory(dirPath);

                using (FileStream fs = File.Create(_cssFileName)) // incapsulates File.Open()
                using (StreamWriter sw = new StreamWriter(fs, _options.Encoding))
                {
                    sw.Write(_cssStream.GetBuffer(), 0, _cssStream.Length);
                }
            }
		}

        /// <summary>
        /// Copies the callback's replacement image, read from its start when seekable, into a new
        /// MemoryStream, and disposes the original image stream unless the callback handed it back.
        /// </summary>
        private static Stream CopyReplacementImage(Stream original, Stream replacement)
        {
            var copy = new MemoryStream();
            if (replacement.CanSeek)
                replacement.Seek(0, SeekOrigin.Begin);
            replacement.CopyTo(copy);

            if (!ReferenceEquals(original, replacement))
                original.Dispose();

            return copy;
        }

        /// <summary>
        /// Saves one image as a numbered file and returns the markup src path with forward slashes,
        /// e.g. ref path "report_files" and PNG gives "report_files/image3.png". The callback may
        /// rename the file or supply replacement data first.
        /// </summary>
        protected string WriteImage(Stream imageStream, ShapeBase shape, PictureFormat format)
        {
            _imagesCounter++;
            string imageFileName = "image" + _imagesCounter;
            if (PictureFormat2Ext.TryGetValue(format, out var ext))
            {
                imageFileName += "." + ext;
            }

            if (_options.ImageSavingCallback != null)
            {
                HtmlImageSavingArgs args = new HtmlImageSavingArgs(_document, shape);
                args.ImageFileName = imageFileName;
                args.ImageStream = imageStream;
                args.ImageFormat = format;

                _options.ImageSavingCallback.ImageSaving(args);
                // The callback's file name is used as is, with no extension or uniqueness added
                // afterwards.
                imageFileName = args.ImageFileName;

                if (args.ImageStream != null)
                {
                    try
                    {
                        // The replacement is copied into a new MemoryStream only when the original
                        // image had data, and the replacement is read from its start when seekable.
                        if (imageStream.Length > 0)
                        {
                            imageStream = CopyReplacementImage(imageStream, args.ImageStream);
                        }
                    }
                    finally
                    {
                        // The callback's stream is flushed and, unless KeepImageStreamOpen is set,
                        // disposed even if copying threw.
                        args.ImageStream.Flush();
                        if (!args.KeepImageStreamOpen)
                            args.ImageStream.Dispose();
                    }
                }
            }

            // Creates the image folder on demand; an empty _imagesPath means files land in the
            // current directory.
            if (!String.IsNullOrWhiteSpace(_imagesPath) && !Directory.Exists(_imagesPath))
                Directory.CreateDirectory(_imagesPath);

            using (FileStream fs = File.Create(Path.Combine(_imagesPath, imageFileName)))
            {
                // An empty image still produces a file, just with no bytes.
                if (imageStream.Length > 0)
                {
                    imageStream.Seek(0, SeekOrigin.Begin);
                    imageStream.CopyTo(fs);
                }
            }

            return Path.Combine(_imagesRefPath, imageFileName).Replace("\\", "/");
        }

        /// <summary>
        /// Appends a data URI such as "data:image/png;base64,..." to the body. The subtype comes
        /// from the format table, or from the extension of the file name the callback sets, so
        /// renaming to "x.gif" yields image/gif.
        /// </summary>
        protected void WriteImageAsBase64(Stream imageStream, PictureFormat format)
        {
            _bodyStream.Append("data:image/");

            if (!PictureFormat2Ext.TryGetValue(format, out var ext))
                ext = "png";

            if (_options.ImageSavingCallback != null)
            {
                string imageFileName = "name." + ext;

                // No shape is passed to the callback for inlined images.
                HtmlImageSavingArgs args = new HtmlImageSavingArgs(_document, null);
                args.ImageFileName = imageFileName;
                args.ImageStream = imageStream;
                args.ImageFormat = format;

                _options.ImageSavingCallback.ImageSaving(args);
                ext = Path.GetExtension(args.ImageFileName).TrimStart('.');

                if (args.ImageStream != null)
                {
                    try
                    {
                        if (imageStream.Length > 0)
                        {
                            imageStream = CopyReplacementImage(imageStream, args.ImageStream);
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

            _bodyStream.Append(ext);
            _bodyStream.Append(";base64,");

            // InsertLineBreaks splits the base64 text into 76-character lines; an empty image
            // leaves the URI with no data after the comma.
            if (imageStream.Length > 0)
            {
                imageStream.Seek(0, SeekOrigin.Begin);

                var imageData = new byte[imageStream.Length];
                imageStream.Read(imageData, 0, imageData.Length);

                _bodyStream.Append(
                    Convert.ToBase64String(imageData, 0, imageData.Length, Base64FormattingOptions.InsertLineBreaks));
            }
        }

		/// <summary>
		/// Any version value not listed falls to the XHTML 1.0 Transitional doctype.
		/// </summary>
		protected void WriteVersion(StreamWriter sw)
		{
			switch (_options.Version)
			{
				case HtmlVersion.Html32:
					sw.Write("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 3.2 Final//EN\">");
					break;
				case HtmlVersion.Html401:
					sw.Write("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">");
					break;
				case HtmlVersion.Html5:
					sw.Write("<!DOCTYPE html>");
					break;
				default:
					sw.Write("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
					break;
			}
		}

		/// <summary>
		/// Writes the head with the generator name and version, an HTML-encoded title, and the CSS.
		/// It must run after all character classes are registered, since only rules already in
		/// _cssStream are emitted, and an empty buffer emits no style at all.
		/// </summary>
		protected void WriteHeader(StreamWriter sw, string title)
		{
            sw.Write("\r\n<head>\r\n");
			sw.Write("\t<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n");
			sw.Write("\t<meta http-equiv=\"Content-Style-Type\" content=\"text/css\" />\r\n");

            string dllName;
            string dllVersion;
            string mainAssembly = string.Empty;
            LicensingV23.GetAssemblyNameAndVersion(out dllName, out dllVersion, out mainAssembly);

            sw.Write("\t<meta name=\"generator\" content=\"" 
                + string.Format(dllName + " " + dllVersion) + "\" />");
            
            if (!String.IsNullOrWhiteSpace(title))
				sw.Write("\r\n\t<title>" + WebUtility.HtmlEncode(title) + "</title>");
			if(_cssStream.Length > 0)
			{
				if (_options.CssExportMode == CssExportMode.External)
				{
					WriteExternalCss(); // _cssStream data will be written to separately located file.

					sw.Write("\r\n\t<link href=\"" + _cssRefFileName + "\" type=\"text/css\" rel=\"stylesheet\" media=\"all\" />");
				}
				else // We use embedded StyleSheet.
				{
					sw.Write("\r\n<style>\r\n");
					sw.Write(_cssStream.GetBuffer(), 0, _cssStream.Length);
					sw.Write("</style>");
				}
			}
			sw.Write("\r\n</head>");
		}

        #endregion
        #region Abstract

        /// <summary>
        /// Must return equal values for formats that should share one CSS class, because the hash
        /// alone keys _characterCss.
        /// </summary>
        protected abstract int CalcHash(CharacterFormatData format, CharMetrics metrics);
        /// <summary>
        /// Writes the declarations placed between the braces of a class rule in _cssStream.
        /// </summary>
        protected abstract void WriteCharacterProps(CharBuffer stream, CharacterFormatData format, CharMetrics metrics);

        #endregion
	}
}
