/*
 * Shared machinery for writers that turn a document into text output with companion files.
 * Subclasses supply ComputeKey and WriteDefinition, and GetOrAddDefinition uses them to emit each
 * distinct definition once into mainBuffer and return its generated name. The path resolvers turn
 * the options into an output file, an image directory and a style location. WriteOutput, SaveImage
 * and WriteDocumentHeader read those paths, so the resolvers need to run first. The other helpers
 * format colours, lengths and characters, and place image bytes either in files or inline in
 * styleBuffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

internal abstract class DocumentWriterBase
{
    /// <summary>
    /// Maps image formats to the extension appended to saved image names; formats not in the table
    /// get no extension in SaveImage.
    /// </summary>
    private static Dictionary<ImageFormat, string> imageExtensions = new Dictionary<ImageFormat, string>(6)
    {
        { ImageFormat.Jpeg, EmbeddedStrings.GetString(-1351952766) },
        { ImageFormat.Gif, EmbeddedStrings.GetString(-1351952711) },
        { ImageFormat.Png, EmbeddedStrings.GetString(-1351952721) },
        { ImageFormat.Tiff, EmbeddedStrings.GetString(-1351954165) },
        { ImageFormat.Wmf, EmbeddedStrings.GetString(-1351954114) },
        { ImageFormat.Emf, EmbeddedStrings.GetString(-1351954124) }
    };

    protected DocumentModel document;
    protected ExportOptions3 options;
    /// <summary>
    /// Both formats share one decimal separator string. twoDigitFormat serves FormatLength, and
    /// preciseFormat keeps 9 decimals for use with FormatLengthWith.
    /// </summary>
    protected NumberFormatInfo twoDigitFormat;
    protected NumberFormatInfo preciseFormat;
    /// <summary>
    /// Collects the definitions written by GetOrAddDefinition; WriteOutput or WriteDocumentHeader
    /// emits it later.
    /// </summary>
    protected CharBuffer mainBuffer;
    /// <summary>
    /// Receives the inline image data appended by WriteImageData.
    /// </summary>
    protected CharBuffer styleBuffer;
    protected SkiaCanvasRenderer resources;
    protected string outputPath;
    protected string relativePath;
    protected string imageDirectory;
    protected string imageRelativeDirectory;
    protected string styleFilePath;
    protected string styleRelativePath;
    /// <summary>
    /// Counts only newly saved images, so file numbers run 1, 2, 3 with no gaps for duplicates.
    /// </summary>
    private int imageCounter;
    /// <summary>
    /// Maps a ComputeKey result to its generated definition name.
    /// </summary>
    private Dictionary<int, string> definitionNames;
    /// <summary>
    /// Maps each saved image's returned relative path to its bytes, so repeated images can be
    /// detected.
    /// </summary>
    private Dictionary<string, byte[]> savedImages;

    /// <summary>
    /// Two requests that produce the same key share one definition, so the key must tell apart
    /// every case that WriteDefinition renders differently.
    /// </summary>
    protected abstract int ComputeKey(PageRequest request, BoxMetrics metrics);

    protected abstract void WriteDefinition(CharBuffer buffer, PageRequest request, BoxMetrics metrics);

    /// <summary>
    /// Creates the formats, buffers and caches. document and options are not set here, so a
    /// subclass must assign both before calling any helper that reads them.
    /// </summary>
    protected DocumentWriterBase()
    {
        this.twoDigitFormat = new NumberFormatInfo();
        this.twoDigitFormat.NumberDecimalDigits = 2;
        this.twoDigitFormat.NumberDecimalSeparator = EmbeddedStrings.GetString(-1352013666);
        this.preciseFormat = new NumberFormatInfo();
        this.preciseFormat.NumberDecimalDigits = 9;
        this.preciseFormat.NumberDecimalSeparator = EmbeddedStrings.GetString(-1352013666);
        this.resources = new SkiaCanvasRenderer();
        this.definitionNames = new Dictionary<int, string>();
        this.savedImages = new Dictionary<string, byte[]>();
        this.mainBuffer = new CharBuffer();
        this.styleBuffer = new CharBuffer();
        this.imageCounter = 0;
    }

    /// <summary>
    /// Concatenates a prefix with the u, C and y components, each formatted with the same format
    /// string. The Z component is appended in that format only when it differs from byte.MaxValue
    /// (255).
    /// </summary>
    protected string FormatColor(Color color)
    {
        return EmbeddedStrings.GetString(-1352013653) + color.u().ToString(EmbeddedStrings.GetString(-1351954134)) + color.C().ToString(EmbeddedStrings.GetString(-1351954134)) + color.y().ToString(EmbeddedStrings.GetString(-1351954134)) + (color.Z() != byte.MaxValue ? color.Z().ToString(EmbeddedStrings.GetString(-1351954134)) : string.Empty);
    }

    /// <summary>
    /// Svg mode delegates to FormatColor. Every other mode lists three components as integers and
    /// the fourth as a fraction of 255, so 128 gives about 0.502. Commas are turned into dots so
    /// cultures with a comma separator give the same text.
    /// </summary>
    protected string FormatColorWithMode(Color color, tY mode)
    {
        switch (mode)
        {
            case tY.Svg:
                return this.FormatColor(color);
            case tY.Rgb:
            default:
                return $"{EmbeddedStrings.GetString(-1351954141)}{color.u()}{EmbeddedStrings.GetString(-1352019671)}{color.C()}{EmbeddedStrings.GetString(-1352019671)}{color.y()}{EmbeddedStrings.GetString(-1352019671)}{((float)color.Z() / (float)byte.MaxValue).ToString(EmbeddedStrings.GetString(-1351954089)).Replace(',', '.')}{EmbeddedStrings.GetString(-1352013645)}";
        }
    }

    /// <summary>
    /// A non-null subtitle option wins even when it is empty. Otherwise a non-blank Title property
    /// is used, and failing that a fixed default.
    /// </summary>
    protected string GetDocumentTitle()
    {
        if (this.options.GetSubtitle() != null)
        {
            return this.options.GetSubtitle();
        }

        if (!string.IsNullOrWhiteSpace(this.document.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Title]))
        {
            return this.document.GetDocumentProperties().Z()[PrivovanSoft.Document.BuiltInDocumentProperty.Title];
        }

        return EmbeddedStrings.GetString(-1351954102);
    }

    /// <summary>
    /// Every branch truncates toward zero to a multiple of 0.05 and then prints two decimals: 12.37
    /// becomes 247.4, then 247, then 12.35. Px and any unlisted unit keep the value unconverted and
    /// share one suffix. Pt, Mm, Pc and Inch first convert from points and use their own suffix.
    /// </summary>
    protected string FormatLength(double value)
    {
        if (this.options.GetLayout() == UnitKind.Px)
        {
            return ((double)((int)(value * 20d) / 20d)).ToString(this.twoDigitFormat) + EmbeddedStrings.GetString(-1352021029);
        }

        if (this.options.GetLayout() == UnitKind.Pt)
        {
            value = UnitConverter2.FromPoints(value, UnitKind.Pt);
            return ((double)((int)(value * 20.0) / 20.0)).ToString(this.twoDigitFormat) + EmbeddedStrings.GetString(-1352021131);
        }

        if (this.options.GetLayout() == UnitKind.Mm)
        {
            value = UnitConverter2.FromPoints(value, UnitKind.Mm);
            return ((double)((int)(value * 20.0) / 20.0)).ToString(this.twoDigitFormat) + EmbeddedStrings.GetString(-1352021050);
        }

        if (this.options.GetLayout() == UnitKind.Pc)
        {
            value = UnitConverter2.FromPoints(value, UnitKind.Pc);
            return ((double)((int)(value * 20.0) / 20.0)).ToString(this.twoDigitFormat) + EmbeddedStrings.GetString(-1352021177);
        }

        if (this.options.GetLayout() == UnitKind.Inch)
        {
            value = UnitConverter2.FromPoints(value, UnitKind.Inch);
            return ((double)((int)(value * 20.0) / 20.0)).ToString(this.twoDigitFormat) + EmbeddedStrings.GetString(-1352021170);
        }

        return ((double)((int)(value * 20.0) / 20.0)).ToString(this.twoDigitFormat) + EmbeddedStrings.GetString(-1352021029);
    }

    /// <summary>
    /// Prints the value with the caller's format and the same suffix as the Px case, with no
    /// rounding step.
    /// </summary>
    protected string FormatLengthWith(double value, NumberFormatInfo format)
    {
        return value.ToString(format) + EmbeddedStrings.GetString(-1352021029);
    }

    /// <summary>
    /// The first request for a key builds a name from a prefix and the next ordinal, so the first
    /// is numbered 1 and the second 2. It writes the name, an opening string, the subclass body and
    /// a closing string into mainBuffer. Later requests with that key just return the stored name,
    /// and names stay unique because entries are never removed.
    /// </summary>
    protected string GetOrAddDefinition(PageRequest request, BoxMetrics metrics)
    {
        int key = this.ComputeKey(request, metrics);
        if (this.definitionNames.TryGetValue(key, out string name))
        {
            return name;
        }

        name = EmbeddedStrings.GetString(-1352010664) + (this.definitionNames.Count + 1).ToString();
        this.definitionNames.Add(key, name);
        this.mainBuffer.Append(EmbeddedStrings.GetString(-1352013666) + name);
        this.mainBuffer.Append(EmbeddedStrings.GetString(-1351881142));
        this.WriteDefinition(this.mainBuffer, request, metrics);
        this.mainBuffer.Append(EmbeddedStrings.GetString(-1351949081));
        return name;
    }

    /// <summary>
    /// A tab becomes three non-breaking spaces. Characters 32 through 127 use a named entity when
    /// SymbolTable has one and are otherwise copied unchanged.
    /// </summary>
    protected void WriteChar(CharBuffer buffer, char c)
    {
        if (c == 9)
        {
            buffer.Append('\u00A0');
            buffer.Append('\u00A0');
            buffer.Append('\u00A0');
            return;
        }

        if (c >= 32 && c < 128)
        {
            if (SymbolTable.SymbolNames.TryGetValue((int)c, out string entity))
            {
                buffer.Append('&');
                buffer.Append(entity);
                buffer.Append(';');
                return;
            }

            buffer.Append(c);
            return;
        }

        // In this mode, non-ASCII characters without a named entity become numeric references,
        // e.g. é becomes &#233;, so the output stays ASCII.
        if (this.options.IsReadOnly())
        {
            if (SymbolTable.SymbolNames.TryGetValue((int)c, out string entity2))
            {
                buffer.Append('&');
                buffer.Append(entity2);
                buffer.Append(';');
                return;
            }

            // Control characters below 32 other than tab also reach this point, so here a newline
            // becomes &#10;.
            int code = (int)c;
            buffer.Append('&');
            buffer.Append('#');
            buffer.Append(code.ToString());
            buffer.Append(';');
            return;
        }

        // Outside that mode, control characters and characters at or above 128 use a named entity
        // when one exists and are otherwise copied unchanged.
        if (SymbolTable.SymbolNames.TryGetValue((int)c, out string entity3))
        {
            buffer.Append('&');
            buffer.Append(entity3);
            buffer.Append(';');
            return;
        }

        buffer.Append(c);
    }

    protected void WriteChars(CharBuffer buffer, char[] chars)
    {
        buffer.Append(chars);
    }

    /// <summary>
    /// Characters 32 to 127 pass through. Every other character becomes a backslash, then its code
    /// in the embedded format, then a trailing space that separates it from the next character.
    /// </summary>
    protected void WriteAsciiEscaped(CharBuffer buffer, string text)
    {
        foreach (char c in text.ToCharArray())
        {
            if (c >= ' ' && c < 128)
            {
                buffer.Append(c);
            }
            else
            {
                int code = (int)c;
                buffer.Append('\\');
                buffer.Append(code.ToString(EmbeddedStrings.GetString(-1351954062)));
                buffer.Append(' ');
            }
        }
    }

    /// <summary>
    /// Sets outputPath, where WriteOutput writes the file, and relativePath, the reference written
    /// into the document header. When the description option is blank, null and whitespace behave
    /// differently. Null places the file inside a new folder named after the source file plus a
    /// suffix, next to the source. A non-null blank value places the file directly beside the
    /// source with the output extension.
    /// </summary>
    protected void ResolvePaths()
    {
        if (string.IsNullOrWhiteSpace(this.options.GetDescription()))
        {
            if (string.IsNullOrWhiteSpace(((FileHandler)this.options).GetSourcePath()))
            {
                // With no source path either, a random file name with the output extension serves
                // as both path and reference, resolved against the current directory.
                this.relativePath = (this.outputPath = Path.GetRandomFileName() + EmbeddedStrings.GetString(-1352035551));
                return;
            }

            string directory = Path.GetDirectoryName(((FileHandler)this.options).GetSourcePath());
            if (string.IsNullOrWhiteSpace(directory))
            {
                directory = Directory.GetCurrentDirectory();
            }

            if (this.options.GetDescription() == null)
            {
                string baseName = Path.GetFileNameWithoutExtension(((FileHandler)this.options).GetSourcePath());
                string folderName = baseName + EmbeddedStrings.GetString(-1351954070);
                this.outputPath = Path.Combine(directory, folderName, Path.ChangeExtension(baseName, EmbeddedStrings.GetString(-1351954017)));
                this.relativePath = Path.Combine(folderName, Path.GetFileName(this.outputPath));
            }
            else
            {
                this.outputPath = Path.ChangeExtension(((FileHandler)this.options).GetSourcePath(), EmbeddedStrings.GetString(-1351954017));
                this.relativePath = Path.GetFileName(this.outputPath);
            }
        }
        else
        {
            // A description whose file-name part is empty, such as one ending in a directory
            // separator, is treated as a folder. The file inside it is named after the source
            // file, or given a random name.
            this.outputPath = Path.GetFileName(this.options.GetDescription());
            if (string.IsNullOrWhiteSpace(this.outputPath))
            {
                if (string.IsNullOrWhiteSpace(((FileHandler)this.options).GetSourcePath()))
                {
                    this.outputPath = Path.GetRandomFileName();
                }
                else
                {
                    this.outputPath = Path.GetFileNameWithoutExtension(((FileHandler)this.options).GetSourcePath());
                }

                this.outputPath = Path.Combine(this.options.GetDescription(), Path.ChangeExtension(this.outputPath, EmbeddedStrings.GetString(-1351954017)));
            }
            else
            {
                this.outputPath = this.options.GetDescription();
            }

            // A rooted path is referenced by its full form. A relative one is referenced as given
            // and resolved against the source file's directory, or the current directory when that
            // directory is empty. With no source path it stays relative.
            if (Path.IsPathRooted(this.outputPath))
            {
                this.relativePath = this.outputPath;
                return;
            }

            string baseDirectory = string.Empty;
            if (!string.IsNullOrWhiteSpace(((FileHandler)this.options).GetSourcePath()))
            {
                baseDirectory = Path.GetDirectoryName(((FileHandler)this.options).GetSourcePath());
                if (string.IsNullOrWhiteSpace(baseDirectory))
                {
                    baseDirectory = Directory.GetCurrentDirectory();
                }
            }

            this.relativePath = this.outputPath;
            this.outputPath = Path.Combine(baseDirectory, this.relativePath);
        }
    }

    /// <summary>
    /// Works like ResolvePaths, but for images. The caption option chooses the directory the files
    /// are written to. The note option chooses the directory prefix used in references: the
    /// caption-derived relative part when the note is null, and no prefix when it is blank.
    /// </summary>
    protected void ResolveImagePaths()
    {
        string relative;
        if (string.IsNullOrWhiteSpace(this.options.GetCaption()))
        {
            if (string.IsNullOrWhiteSpace(((FileHandler)this.options).GetSourcePath()))
            {
                // Without a caption or a source path, images go to the current directory and
                // references get no prefix.
                this.imageDirectory = (relative = string.Empty);
            }
            else
            {
                string directory = Path.GetDirectoryName(((FileHandler)this.options).GetSourcePath());
                if (string.IsNullOrWhiteSpace(directory))
                {
                    directory = Directory.GetCurrentDirectory();
                }

                // Same null-versus-blank split as ResolvePaths: null gives a folder named after
                // the source file plus a suffix, and a blank value uses the source directory
                // itself.
                if (this.options.GetCaption() == null)
                {
                    relative = Path.GetFileNameWithoutExtension(((FileHandler)this.options).GetSourcePath()) + EmbeddedStrings.GetString(-1351954070);
                    this.imageDirectory = Path.Combine(directory, relative);
                }
                else
                {
                    relative = string.Empty;
                    this.imageDirectory = directory;
                }
            }
        }
        else if (Path.IsPathRooted(this.options.GetCaption()))
        {
            this.imageDirectory = (relative = this.options.GetCaption());
        }
        else
        {
            string baseDirectory = null;
            if (!string.IsNullOrWhiteSpace(((FileHandler)this.options).GetSourcePath()))
            {
                baseDirectory = Path.GetDirectoryName(((FileHandler)this.options).GetSourcePath());
            }

            if (string.IsNullOrWhiteSpace(baseDirectory))
            {
                baseDirectory = Directory.GetCurrentDirectory();
            }

            relative = this.options.GetCaption();
            this.imageDirectory = Path.Combine(baseDirectory, relative);
        }

        if (this.options.GetNote() == null)
        {
            this.imageRelativeDirectory = relative;
            return;
        }

        if (string.IsNullOrWhiteSpace(this.options.GetNote()))
        {
            this.imageRelativeDirectory = string.Empty;
            return;
        }

        this.imageRelativeDirectory = this.options.GetNote();
    }

    /// <summary>
    /// Same scheme as ResolveImagePaths, with the header option choosing the location and the
    /// footer option the reference path.
    /// </summary>
    protected void ResolveStylePaths()
    {
        string relative;
        if (string.IsNullOrWhiteSpace(this.options.GetHeader()))
        {
            if (string.IsNullOrWhiteSpace(((FileHandler)this.options).GetSourcePath()))
            {
                this.styleFilePath = (relative = string.Empty);
            }
            else
            {
                string directory = Path.GetDirectoryName(((FileHandler)this.options).GetSourcePath());
                if (string.IsNullOrWhiteSpace(directory))
                {
                    directory = Directory.GetCurrentDirectory();
                }

                if (this.options.GetHeader() == null)
                {
                    relative = Path.GetFileNameWithoutExtension(((FileHandler)this.options).GetSourcePath()) + EmbeddedStrings.GetString(-1351954070);
                    this.styleFilePath = Path.Combine(directory, relative);
                }
                else
                {
                    relative = string.Empty;
                    this.styleFilePath = directory;
                }
            }
        }
        else if (Path.IsPathRooted(this.options.GetHeader()))
        {
            this.styleFilePath = (relative = this.options.GetHeader());
        }
        else
        {
            string baseDirectory = null;
            if (!string.IsNullOrWhiteSpace(((FileHandler)this.options).GetSourcePath()))
            {
                baseDirectory = Path.GetDirectoryName(((FileHandler)this.options).GetSourcePath());
            }

            if (string.IsNullOrWhiteSpace(baseDirectory))
            {
                baseDirectory = Directory.GetCurrentDirectory();
            }

            relative = this.options.GetHeader();
            this.styleFilePath = Path.Combine(baseDirectory, relative);
        }

        if (this.options.GetFooter() == null)
        {
            this.styleRelativePath = relative;
            return;
        }

        if (string.IsNullOrWhiteSpace(this.options.GetFooter()))
        {
            this.styleRelativePath = string.Empty;
            return;
        }

        this.styleRelativePath = this.options.GetFooter();
    }

    /// <summary>
    /// With a caller-supplied stream, the buffer is written to it and the stream is disposed unless
    /// IsEnabled() is true. The StreamWriter is only flushed, never disposed, so that stream can
    /// stay open. Otherwise the directory is created if needed and the file at outputPath is
    /// created or overwritten.
    /// </summary>
    protected void WriteOutput()
    {
        if (this.options.GetOutput() != null)
        {
            StreamWriter streamWriter = new StreamWriter(this.options.GetOutput(), this.options.GetEncoding());
            try
            {
                streamWriter.Write(this.mainBuffer.GetBuffer(), 0, this.mainBuffer.GetCount());
            }
            finally
            {
                streamWriter.Flush();
                if (!this.options.IsEnabled())
                {
                    this.options.GetOutput().Dispose();
                }
            }
        }
        else
        {
            string path = Path.GetDirectoryName(this.outputPath);
            if (!string.IsNullOrWhiteSpace(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            using FileStream fileStream = File.Create(this.outputPath);
            using StreamWriter fileWriter = new StreamWriter(fileStream, this.options.GetEncoding());
            fileWriter.Write(this.mainBuffer.GetBuffer(), 0, this.mainBuffer.GetCount());
        }
    }

    /// <summary>
    /// Returns a forward-slash relative reference to the image, reusing the reference of an earlier
    /// image with identical bytes. The stream must be a MemoryStream, because its bytes are taken
    /// with ToArray, which copies the whole content regardless of Position.
    /// </summary>
    protected string SaveImage(Stream stream, SceneNode2 node, ImageFormat format)
    {
        // Checks the length first, then rewinds and compares byte by byte. This moves the stream
        // position, which does not affect ToArray.
        KeyValuePair<string, byte[]> existing = this.savedImages.FirstOrDefault(entry =>
        {
            if (entry.Value.Length != stream.Length)
            {
                return false;
            }

            stream.Position = 0L;
            for (int i = 0; i < entry.Value.Length; i++)
            {
                if (stream.ReadByte() != entry.Value[i])
                {
                    return false;
                }
            }

            return true;
        });
        // The default pair returned when nothing matches has a null key, which marks the image as
        // new.
        if (!string.IsNullOrEmpty(existing.Key))
        {
            return existing.Key;
        }

        this.imageCounter++;
        // Names are a prefix plus the counter, followed by a separator and the table's extension
        // when the format is listed.
        string path = EmbeddedStrings.GetString(-1352018731) + this.imageCounter.ToString();
        if (imageExtensions.TryGetValue(format, out string extension))
        {
            path = path + EmbeddedStrings.GetString(-1352013666) + extension;
        }

        // A handler from the options receives the proposed name, the stream and the format, and
        // may rename the image and supply a MemoryStream replacement. The replacement's bytes
        // replace the original only when the original is non-empty. The replacement is then
        // disposed unless kpn() is true.
        if (this.options.GetSource() != null)
        {
            MZ imageInfo = new MZ(this.document, node);
            imageInfo.Z(path);
            imageInfo.Z(stream);
            imageInfo.Z(format);
            this.options.GetSource().xZFgZ(imageInfo);
            path = imageInfo.kpm();
            if (imageInfo.kpk() != null)
            {
                try
                {
                    if (stream.Length > 0L)
                    {
                        imageInfo.Z((int)stream.Length);
                        stream.Dispose();
                        byte[] array = (imageInfo.kpk() as MemoryStream).ToArray();
                        stream = new MemoryStream(array);
                    }
                }
                finally
                {
                    imageInfo.kpk().Flush();
                    if (!imageInfo.kpn())
                    {
                        imageInfo.kpk().Dispose();
                    }
                }
            }
        }

        if (!string.IsNullOrWhiteSpace(this.imageDirectory) && !Directory.Exists(this.imageDirectory))
        {
            Directory.CreateDirectory(this.imageDirectory);
        }

        // The file is written under imageDirectory. The returned reference uses
        // imageRelativeDirectory and also serves as the duplicate-detection key.
        byte[] bytes = (stream as MemoryStream).ToArray();
        File.WriteAllBytes(Path.Combine(this.imageDirectory, path), bytes);
        string text = Path.Combine(this.imageRelativeDirectory, path).Replace('\\', '/');
        this.savedImages.Add(text, bytes);
        return text;
    }

    /// <summary>
    /// Appends an inline image to styleBuffer: an opening string, the extension, a separator, and
    /// then the whole stream as Base64. The Base64 part is skipped when the stream is empty.
    /// </summary>
    protected void WriteImageData(Stream stream, ImageFormat format)
    {
        this.styleBuffer.Append(EmbeddedStrings.GetString(-1351952798));
        string value = EmbeddedStrings.GetString(-1351952721);
        imageExtensions.TryGetValue(format, out value);
        if (this.options.GetSource() != null)
        {
            MZ imageInfo = new MZ(this.document, null);
            imageInfo.Z(EmbeddedStrings.GetString(-1351954027) + value);
            imageInfo.Z(stream);
            imageInfo.Z(format);
            this.options.GetSource().xZFgZ(imageInfo);
            // The handler's returned name changes only the extension, which is taken without its
            // leading dot.
            value = Path.GetExtension(imageInfo.kpm()).TrimStart('.');
            if (imageInfo.kpk() != null)
            {
                try
                {
                    if (stream.Length > 0L)
                    {
                        stream.Dispose();
                        stream = new MemoryStream((imageInfo.kpk() as MemoryStream).ToArray());
                    }
                }
                finally
                {
                    imageInfo.kpk().Flush();
                    if (!imageInfo.kpn())
                    {
                        imageInfo.kpk().Dispose();
                    }
                }
            }
        }

        this.styleBuffer.Append(value);
        this.styleBuffer.Append(EmbeddedStrings.GetString(-1351954039));
        if (stream.Length <= 0)
        {
            return;
        }

        // Rewinds first so the whole stream is encoded, whatever position the handler or caller
        // left.
        stream.Seek(0L, SeekOrigin.Begin);
        byte[] array = new byte[stream.Length];
        stream.Read(array, 0, array.Length);
        this.styleBuffer.Append(Convert.ToBase64String(array, 0, array.Length));
    }

    /// <summary>
    /// Writes one fixed declaration string chosen by the export format; formats not listed share a
    /// default.
    /// </summary>
    protected void WriteEncodingDeclaration(StreamWriter writer)
    {
        switch (this.options.GetFormat())
        {
            case pZ.Flv:
                writer.Write(EmbeddedStrings.GetString(-1351953992));
                break;
            case pZ.Fragment:
                writer.Write(EmbeddedStrings.GetString(-1351953926));
                break;
            case pZ.PartialHtml:
                writer.Write(EmbeddedStrings.GetString(-1351954380));
                break;
            default:
                writer.Write(EmbeddedStrings.GetString(-1351954338));
                break;
        }
    }

    /// <summary>
    /// Writes the opening, then a charset label chosen from the output encoding's BodyName, with a
    /// fixed default when no listed name matches. It then writes the product and version from
    /// LicenseValidator, and the title.
    /// </summary>
    protected void WriteDocumentHeader(StreamWriter writer, string title)
    {
        writer.Write(EmbeddedStrings.GetString(-1351954210));
        string charset = EmbeddedStrings.GetString(-1352086286);
        string bodyName = this.options.GetEncoding().BodyName;
        if (bodyName == EmbeddedStrings.GetString(-1352086354))
        {
            charset = EmbeddedStrings.GetString(-1351954201);
        }
        else if (bodyName == EmbeddedStrings.GetString(-1352085955))
        {
            charset = EmbeddedStrings.GetString(-1352086069);
        }
        else if (bodyName == EmbeddedStrings.GetString(-1351954225) || bodyName == EmbeddedStrings.GetString(-1352085748))
        {
            charset = EmbeddedStrings.GetString(-1352085748);
        }
        else if (bodyName == EmbeddedStrings.GetString(-1351954178))
        {
            charset = EmbeddedStrings.GetString(-1351954178);
        }
        else if (bodyName == EmbeddedStrings.GetString(-1351954189))
        {
            charset = EmbeddedStrings.GetString(-1351954189);
        }

        writer.Write(EmbeddedStrings.GetString(-1351953637) + charset + EmbeddedStrings.GetString(-1351953577));
        writer.Write(EmbeddedStrings.GetString(-1351953592));
        LicenseValidator.GetAssemblyInfo(out string product, out string version, out _);
        writer.Write(EmbeddedStrings.GetString(-1351953531) + string.Format(product + EmbeddedStrings.GetString(-1352011435) + version, Array.Empty<object>()) + EmbeddedStrings.GetString(-1351949711));
        writer.Write(EmbeddedStrings.GetString(-1351953443) + title + EmbeddedStrings.GetString(-1351953462));
        // mainBuffer is emitted only when it has content. In OutsideFile mode it is written to its
        // own file and referenced by relativePath, so ResolvePaths must have run; otherwise it is
        // copied inline between wrapper strings.
        if (this.mainBuffer.GetCount() > 0)
        {
            if (this.options.GetMode() == MY.OutsideFile)
            {
                this.WriteOutput();
                writer.Write(EmbeddedStrings.GetString(-1351953411) + this.relativePath + EmbeddedStrings.GetString(-1351953433));
            }
            else
            {
                writer.Write(EmbeddedStrings.GetString(-1351953873));
                writer.Write(this.mainBuffer.GetBuffer(), 0, this.mainBuffer.GetCount());
                writer.Write(EmbeddedStrings.GetString(-1351953827));
            }
        }

        writer.Write(EmbeddedStrings.GetString(-1351953844));
    }
}
