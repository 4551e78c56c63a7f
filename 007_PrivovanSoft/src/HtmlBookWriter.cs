/*
 * Serializes a DocumentModel into one or more markup documents. Save walks every RootGroup through
 * WriteSections and WriteBlocks, which hand paragraphs, list items, tables and nested containers
 * down to WriteInlines, FlushRun and WriteShape. All body markup goes into the shared styleBuffer,
 * which CurrentSection points at the Output of the newest Section, while reusable class
 * definitions go into mainBuffer. Headings, page breaks and column breaks can start a new Section
 * when the split options allow it, but not inside a table (tableDepth) or while allowSplit is off.
 * Once every Section is built, Save writes them as one file, as part files plus an index page, or
 * as split files, and WriteSection adds headers and footers around each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using SkiaSharp;

/// <summary>
/// Keeps per-save state shared by all its methods; Save has to run first, because it assigns
/// options and document, which every other method reads.
/// </summary>
internal sealed class HtmlBookWriter : DocumentWriterBase, IStreamSerializer
{
	/// <summary>
	/// Maps a ComputeParagraphKey hash to a generated class name, so paragraphs with equal key
	/// values share one definition in mainBuffer.
	/// </summary>
	private Dictionary<int, string> paragraphClasses = new Dictionary<int, string>();

	/// <summary>
	/// Numbers the counter classes made by AddListCounterStyle; Save resets it to 0 and it is
	/// incremented before use, so the first class gets suffix 1.
	/// </summary>
	private int listStyleCounter;

	/// <summary>
	/// Set by Save and cleared by WriteListStyleReset, so the reset block is written at most once
	/// per save, when the first list opens outside inline stylesheet mode.
	/// </summary>
	private bool needsListStyleReset;

	/// <summary>
	/// RootGroup now being written; CurrentSection stamps it into each new Section so that
	/// WriteSection can later fetch that group's headers and footers.
	/// </summary>
	private RootGroup currentSource;

	/// <summary>
	/// Turned off while writing nested ContainerNode4 blocks, headers/footers and index links, so
	/// none of these can start a new Section.
	/// </summary>
	private bool allowSplit = true;

	/// <summary>
	/// Raised by WriteTable for its whole body, nested tables included; the split checks in
	/// WriteInlines and WriteParagraph only fire at zero.
	/// </summary>
	private int tableDepth = 0;

	/// <summary>
	/// Sections in document order; every output mode writes them in this order, and CurrentSection
	/// only ever appends to the end.
	/// </summary>
	private List<Section> sections = new List<Section>();

	public HtmlBookWriter()
	{
	}

	/// <summary>
	/// Returns the same options object, cast so the split, list, index, header/footer and
	/// part-saving settings can be read.
	/// </summary>
	private HtmlSaveOptions GetOptions()
	{
		return (HtmlSaveOptions)(object)options;
	}

	/// <summary>
	/// Converts the value with ToString and HTML-encodes it for use inside an attribute; a null
	/// value hands null to the encoder.
	/// </summary>
	private static string EncodeAttribute(object value)
	{
		return WebUtility.HtmlEncode(value?.ToString());
	}

	/// <summary>
	/// Returns the Section that new body output should go to and points styleBuffer at its Output
	/// as a side effect, so every caller's following appends land there.
	/// </summary>
	private Section CurrentSection()
	{
		Section section;
		// First call of a save: there is nothing to reuse yet, so the first Section is created for
		// the current source.
		if (sections.Count == 0)
		{
			section = new Section();
			section.Source = currentSource;
			sections.Add(section);
		}
		else
		{
			section = sections[sections.Count - 1];
			// A new Section starts only if the last one already has output. Two triggers with no
			// content between them, such as a page break right before a heading, therefore share
			// one Section, and their Flags are OR-ed together.
			if (section.Output.GetCount() > 0)
			{
				section = new Section();
				section.Source = currentSource;
				sections.Add(section);
			}
		}
		// Redirects the shared body buffer, which is how WriteBlocks output ends up in
		// section.Output with no buffer passed around.
		styleBuffer = section.Output;
		return section;
	}

	/// <summary>
	/// Combines the hashes of eighteen PageRequest values into one key; WriteInlines merges
	/// neighbouring runs whose keys match and FlushRun writes them as one group. metrics plays no
	/// part in the key.
	/// </summary>
	protected override int ComputeKey(PageRequest format, BoxMetrics metrics)
	{
		return HashCombiner.Combine(format.IsCachingEnabled.Value.GetHashCode(), format.CachePolicy.Value.GetHashCode(), format.Storage.Value.GetHashCode(), format.IsPreloaded.Value.GetHashCode(), format.IsCompressed.Value.GetHashCode(), format.ExpiryPolicy.Value.GetHashCode(), format.PrimaryKey.GetHashCode(), format.RefreshPolicy.Value.GetHashCode(), format.IsSliding.Value.GetHashCode(), format.RetryDelay.Value.GetHashCode(), format.LoadFactor.Value.GetHashCode(), format.IsNotified.Value.GetHashCode(), format.Threshold.Value.GetHashCode(), format.MaxEntries.Value.GetHashCode(), format.IsAsync.Value.GetHashCode(), format.Mode.Value.GetHashCode(), format.IsLogged.Value.GetHashCode(), format.IsTracked.Value.GetHashCode());
	}

	/// <summary>
	/// Appends one format's declarations to buffer: font size and family (option values override
	/// the format), text color, then each declaration the format enables. OpenSpan uses it for
	/// inline styles and WriteListItem uses it to style items like their list label.
	/// </summary>
	protected override void WriteDefinition(CharBuffer buffer, PageRequest format, BoxMetrics metrics)
	{
		// A GetFontSize value from options takes precedence over format.LoadFactor, so every run
		// gets the same size when that option is set.
		if (options.GetFontSize().HasValue)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351947085) + base.FormatLength((double)options.GetFontSize().Value) + EmbeddedStrings.GetString(-1351947097));
		}
		else
		{
			buffer.Append(EmbeddedStrings.GetString(-1351947085) + base.FormatLength(format.LoadFactor.Value) + EmbeddedStrings.GetString(-1351947097));
		}
		// Same rule for the family: a non-empty GetFontFamily option replaces format.PrimaryKey,
		// and both are CSS-string-encoded.
		if (!string.IsNullOrEmpty(options.GetFontFamily()))
		{
			buffer.Append(PrivovanSoft.Document.Html.HtmlWriter.CssStringEncode(options.GetFontFamily()) + EmbeddedStrings.GetString(-1351949236));
		}
		else
		{
			buffer.Append(PrivovanSoft.Document.Html.HtmlWriter.CssStringEncode(format.PrimaryKey) + EmbeddedStrings.GetString(-1351949236));
		}
		// A color is written when the option sets one, or when ExpiryPolicy is neither transparent
		// nor automatic; the option color wins over the format color.
		if ((!format.ExpiryPolicy.Value.IsTransparent() && !format.ExpiryPolicy.Value.IsAutomatic()) || options.GetTextColor().HasValue)
		{
			if (options.GetTextColor().HasValue)
			{
				string text = EmbeddedStrings.GetString(-1351949243) + FormatColorWithMode(options.GetTextColor().Value, options.GetColorMode()) + EmbeddedStrings.GetString(-1352013802);
				buffer.Append(text);
			}
			else if (format.ExpiryPolicy.Value != Color.Black)
			{
				string text = EmbeddedStrings.GetString(-1351949243) + FormatColorWithMode(format.ExpiryPolicy.Value, options.GetColorMode()) + EmbeddedStrings.GetString(-1352013802);
				buffer.Append(text);
			}
		}
		// A zero Threshold or RetryDelay writes nothing; only nonzero lengths go out.
		if (format.Threshold.Value != 0.0)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351947044) + base.FormatLength(format.Threshold.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		if (format.IsPreloaded.Value)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351949193));
		}
		if (format.IsSliding.Value)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351949156));
		}
		// The else-if means IsNotified is written only when IsCachingEnabled is false; the two
		// never both appear.
		if (format.IsCachingEnabled.Value)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351947065));
		}
		else if (format.IsNotified.Value)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351947035));
		}
		// Mode, IsAsync and IsCompressed share one declaration: the prefix, a value for a nonzero
		// Mode, a value for IsAsync or IsCompressed, then a single ';'. With Mode 0 and only
		// IsCompressed set, just the second value is written.
		if (format.Mode.Value != 0 || format.IsAsync.Value || format.IsCompressed.Value)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946493));
			if (format.Mode.Value != 0)
			{
				buffer.Append(EmbeddedStrings.GetString(-1351946453));
			}
			if (format.IsAsync.Value || format.IsCompressed.Value)
			{
				buffer.Append(EmbeddedStrings.GetString(-1351946408));
			}
			buffer.Append(';');
		}
		// CachePolicy supplies the background-like color; RefreshPolicy is the fallback only when
		// CachePolicy is transparent or automatic.
		if (!format.CachePolicy.Value.IsTransparent() && !format.CachePolicy.Value.IsAutomatic())
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946428) + FormatColorWithMode(format.CachePolicy.Value, options.GetColorMode()) + EmbeddedStrings.GetString(-1352013802));
		}
		else if (!format.RefreshPolicy.Value.IsTransparent() && !format.RefreshPolicy.Value.IsAutomatic())
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946428) + FormatColorWithMode(format.RefreshPolicy.Value, options.GetColorMode()) + EmbeddedStrings.GetString(-1352013802));
		}
		if (format.RetryDelay.Value != 0.0)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946381) + base.FormatLength(format.RetryDelay.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		// Styles None and Inherited write no border at all, so WriteBorder's fallback text is
		// never used for this declaration.
		if (format.Storage.Value.GetStyle() != EdgeKind.None && format.Storage.Value.GetStyle() != EdgeKind.Inherited)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946350));
			WriteBorder(buffer, format.Storage.Value);
			buffer.Append(';');
		}
	}

	/// <summary>
	/// Hashes the eight TextStyle values that WriteParagraphStyle writes, so two paragraphs with
	/// the same key get the same class.
	/// </summary>
	private int ComputeParagraphKey(TextStyle style)
	{
		return HashCombiner.Combine(style.Anchor.Value.GetHashCode(), style.Opacity.Value.GetHashCode(), style.Width.Value.GetHashCode(), style.Alignment.Value.GetHashCode(), style.Height.Value.GetHashCode(), style.Margin.Value.GetHashCode(), style.Spacing.Value.GetHashCode(), style.Padding.Value.GetHashCode());
	}

	/// <summary>
	/// Returns the cached class for a known key. Otherwise it names a new class with the count plus
	/// one and writes its definition to mainBuffer: the first style gets suffix 1, the second
	/// distinct style gets 2, and repeats of the first get suffix 1 back.
	/// </summary>
	private string GetParagraphClass(TextStyle style)
	{
		int key = ComputeParagraphKey(style);
		if (paragraphClasses.TryGetValue(key, out var value))
		{
			return value;
		}
		// The suffix comes from the dictionary size before the add, which keeps the numbers
		// consecutive and unique within one save.
		value = EmbeddedStrings.GetString(-1351946366) + (paragraphClasses.Count + 1).ToString();
		paragraphClasses.Add(key, value);
		// The definition goes to mainBuffer, not styleBuffer, so it sits outside the section
		// bodies and is written once however many paragraphs use it.
		mainBuffer.Append(EmbeddedStrings.GetString(-1352013666) + value);
		mainBuffer.Append(EmbeddedStrings.GetString(-1351881142));
		WriteParagraphStyle(mainBuffer, style);
		mainBuffer.Append(EmbeddedStrings.GetString(-1351949081));
		return value;
	}

	/// <summary>
	/// Writes two definitions to mainBuffer for one counter-styled list and returns the class name;
	/// the class and its counter share the same listStyleCounter number.
	/// </summary>
	private string AddListCounterStyle(int start, string template)
	{
		listStyleCounter++;
		string className = EmbeddedStrings.GetString(-1351946309) + listStyleCounter;
		mainBuffer.Append(EmbeddedStrings.GetString(-1351946319) + className);
		mainBuffer.Append(EmbeddedStrings.GetString(-1351881142));
		string counterName = EmbeddedStrings.GetString(-1351946329) + listStyleCounter;
		mainBuffer.Append(EmbeddedStrings.GetString(-1351946283) + counterName);
		// When start is not 1, the value start - 1 is appended after the counter name; start 3
		// writes 2, and start 1 writes nothing.
		if (start != 1)
		{
			mainBuffer.Append(' ');
			mainBuffer.Append((start - 1).ToString());
		}
		mainBuffer.Append(EmbeddedStrings.GetString(-1351949081));
		mainBuffer.Append(EmbeddedStrings.GetString(-1351946319) + className);
		mainBuffer.Append(EmbeddedStrings.GetString(-1351946261));
		// The label template is written through WriteAsciiEscaped, then the counter name is
		// appended twice with fixed text around it, in the second definition.
		WriteAsciiEscaped(mainBuffer, template);
		mainBuffer.Append(EmbeddedStrings.GetString(-1351946737) + counterName + EmbeddedStrings.GetString(-1351946692) + counterName);
		mainBuffer.Append(EmbeddedStrings.GetString(-1351949081));
		return className;
	}

	/// <summary>
	/// Writes one border value: width, a keyword for the edge style, then an optional color. A zero
	/// width or an Inherited style writes only the fallback text instead.
	/// </summary>
	private void WriteBorder(CharBuffer buffer, Border2 border)
	{
		if (border.GetStyle() != EdgeKind.Inherited && border.GetWidth() != 0.0)
		{
			buffer.Append(base.FormatLength(border.GetWidth()));
			buffer.Append(' ');
			switch (border.GetStyle())
			{
			case EdgeKind.Single:
				buffer.Append(EmbeddedStrings.GetString(-1352013850));
				break;
			case EdgeKind.Dotted:
				buffer.Append(EmbeddedStrings.GetString(-1352014309));
				break;
			case EdgeKind.Double:
				buffer.Append(EmbeddedStrings.GetString(-1352013835));
				break;
			case EdgeKind.Inset:
				buffer.Append(EmbeddedStrings.GetString(-1352008866));
				break;
			case EdgeKind.Outset:
				buffer.Append(EmbeddedStrings.GetString(-1352008878));
				break;
			case EdgeKind.ThreeDEmboss:
				buffer.Append(EmbeddedStrings.GetString(-1352008889));
				break;
			case EdgeKind.ThreeDEngrave:
				buffer.Append(EmbeddedStrings.GetString(-1352008837));
				break;
			// Every EdgeKind not listed, None included, maps to the same default keyword.
			default:
				buffer.Append(EmbeddedStrings.GetString(-1352013887));
				break;
			}
			// A transparent color gets a fixed word, an automatic color gets no color part at all,
			// and any other color is formatted with the configured color mode.
			if (border.GetColor().IsTransparent())
			{
				buffer.Append(' ');
				buffer.Append(EmbeddedStrings.GetString(-1352024787));
			}
			else if (!border.GetColor().IsAutomatic())
			{
				buffer.Append(' ');
				buffer.Append(FormatColorWithMode(border.GetColor().IsAutomatic() ? Color.Black : border.GetColor(), options.GetColorMode()));
			}
		}
		else
		{
			buffer.Append(EmbeddedStrings.GetString(-1352009287));
		}
	}

	/// <summary>
	/// Writes a paragraph's spacing, Padding, alignment and line-height-like settings. The four
	/// edge values go in the order Margin, Height, Spacing, Opacity.
	/// </summary>
	private void WriteParagraphStyle(CharBuffer buffer, TextStyle style)
	{
		// The four edges use shorthand by equality: one value if all match; two (Margin, Height)
		// if Opacity == Height and Margin == Spacing; three if only Opacity == Height; four
		// otherwise. Margin 6, Spacing 6, Height 0, Opacity 0 writes two values, 6 and 0.
		if (style.Opacity.Value == style.Margin.Value && style.Margin.Value == style.Height.Value && style.Height.Value == style.Spacing.Value)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946657) + base.FormatLength(style.Margin.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		else if (style.Opacity.Value == style.Height.Value && style.Margin.Value == style.Spacing.Value)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946657) + base.FormatLength(style.Margin.Value) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(style.Height.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		else if (style.Opacity.Value == style.Height.Value && style.Margin.Value != style.Spacing.Value)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946657) + base.FormatLength(style.Margin.Value) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(style.Height.Value) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(style.Spacing.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		else
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946657) + base.FormatLength(style.Margin.Value) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(style.Height.Value) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(style.Spacing.Value) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(style.Opacity.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		// A zero Padding writes nothing, which is why WriteInlines zeroes Padding on paragraphs it
		// reopens after a split.
		if (style.Padding.Value != 0.0)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946671) + base.FormatLength(style.Padding.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		// Left is the default and writes nothing; Center, Justify and Right each append their own
		// keyword inside one declaration ended by ';'.
		if (style.Anchor.Value != HorizontalAlign.Left)
		{
			buffer.Append(EmbeddedStrings.GetString(-1351946627));
			switch (style.Anchor.Value)
			{
			case HorizontalAlign.Center:
				buffer.Append(EmbeddedStrings.GetString(-1352013960));
				break;
			case HorizontalAlign.Justify:
				buffer.Append(EmbeddedStrings.GetString(-1352013939));
				break;
			case HorizontalAlign.Right:
				buffer.Append(EmbeddedStrings.GetString(-1352009615));
				break;
			}
			buffer.Append(';');
		}
		// Exactly writes Width as a length and Multiple as a percentage; every other mode writes
		// one fixed declaration.
		switch (style.Alignment.Value)
		{
		case AlignmentMode.Exactly:
			buffer.Append(EmbeddedStrings.GetString(-1351946648) + base.FormatLength(style.Width.Value) + EmbeddedStrings.GetString(-1352013802));
			break;
		case AlignmentMode.Multiple:
			// A Width of 1.0 means single spacing and writes nothing; 1.5 becomes the integer 150,
			// written with the percent suffix.
			if (style.Width.GetValueOrDefault() != 1.0)
			{
				int percent = (int)(style.Width.Value * 100.0);
				buffer.Append(EmbeddedStrings.GetString(-1351946648) + percent.ToString() + EmbeddedStrings.GetString(-1351946604));
			}
			break;
		default:
			buffer.Append(EmbeddedStrings.GetString(-1351946611));
			break;
		}
	}

	/// <summary>
	/// Writes one picture or shape as an image element, wrapped in up to three containers: a
	/// hyperlink from a nested HyperlinkField, a link to the node's own Uri, and a positioned
	/// wrapper for shapes behind or in front of text. The closing tags at the end mirror these
	/// openings in reverse order.
	/// </summary>
	private void WriteShape(SceneNode2 node)
	{
		// Pictures whose image format is None have no usable data and produce no output.
		if (node is ContainerElement4 && ((ContainerElement4)node).Context2().Format() == ImageFormat.None)
		{
			return;
		}
		int hspace = 0;
		int vspace = 0;
		bool closeWrapper = false;
		// Only the first HyperlinkField found by Select is used; its target is encoded and its
		// Next() value, if not blank, is written as an extra attribute.
		HyperlinkField hyperlink = node.Select(true, new NodeKind[] { NodeKind.Hyperlink }).FirstOrDefault() as HyperlinkField;
		if (hyperlink != null)
		{
			styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), EncodeAttribute(hyperlink.Context2())));
			if (!string.IsNullOrWhiteSpace(hyperlink.Next()))
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351948566) + EncodeAttribute(hyperlink.Next()) + EmbeddedStrings.GetString(-1352068081));
			}
			styleBuffer.Append('>');
		}
		// Absolute URIs are written in their AbsoluteUri form, relative ones as OriginalString.
		if (node.GetUri() != null)
		{
			if (node.GetUri().IsAbsoluteUri)
			{
				styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), node.GetUri().AbsoluteUri));
			}
			else
			{
				styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), node.GetUri().OriginalString));
			}
			styleBuffer.Append('>');
		}
		// Only owners of type RenderSettings carry wrap distances and positioning; any other owner
		// gets one fixed style string.
		if (node.GetOwner() is RenderSettings)
		{
			RenderSettings settings = (RenderSettings)node.GetOwner();
			Margins distance = settings.Maximum();
			// Horizontal spacing is the larger of the left and right distances and vertical
			// spacing the larger of top and bottom, each converted from points to pixels and
			// truncated to int.
			hspace = (int)UnitConverter2.ConvertUnits(Math.Max(distance.Left(), distance.Right()), UnitKind.Point, UnitKind.Pixel);
			vspace = (int)UnitConverter2.ConvertUnits(Math.Max(distance.Top(), distance.Bottom()), UnitKind.Point, UnitKind.Pixel);
			// Shapes behind or in front of text get a wrapper with a z-index of 0 or 99999
			// respectively, placed at the host's horizontal and vertical offsets; closeWrapper
			// remembers to close it after the image.
			if (settings.Handler() == ClipMode.BehindText || settings.Handler() == ClipMode.InFrontOfText)
			{
				closeWrapper = true;
				styleBuffer.Append(EmbeddedStrings.GetString(-1351946576));
				int zIndex = ((settings.Handler() == ClipMode.InFrontOfText) ? 99999 : 0);
				styleBuffer.Append(zIndex.ToString());
				styleBuffer.Append(EmbeddedStrings.GetString(-1351946517));
				styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948030), base.FormatLength(settings.Host().GetHorizontalOffset()), base.FormatLength(settings.Source3().GetVerticalOffset())));
			}
			else if (settings.Host().GetAlignment() == AlignKind.Center)
			{
				// Shapes that are not floating use one style for centered alignment, or a shared
				// prefix followed by a right- or left-specific part.
				styleBuffer.Append(EmbeddedStrings.GetString(-1351947940));
			}
			else
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351947886));
				if (settings.Host().GetAlignment() == AlignKind.Right)
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947845));
				}
				else
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947860));
				}
			}
		}
		else
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947872));
		}
		// The image stream, whether taken from the picture, converted or rendered, is disposed in
		// the finally block once it has been written or saved.
		Stream data = null;
		try
		{
			ImageFormat type;
			int width;
			int height;
			ContainerElement4 picture = node as ContainerElement4;
			// The original image bytes are used only for a picture with rotation a multiple of 360
			// degrees, an empty crop and no flip; anything else is rendered so that those effects
			// show in the output.
			if (picture != null && node.GetRotation() % 360.0 == 0.0 && picture.Paint().GetCrop().IsEmpty() && node.GetFlip() == 0)
			{
				// Svg, Wmf and Emf data is converted to PNG at quality 100 first; other formats
				// pass through unchanged.
				if (picture.Context2().Format() == ImageFormat.Svg || picture.Context2().Format() == ImageFormat.Wmf || picture.Context2().Format() == ImageFormat.Emf)
				{
					type = ImageFormat.Png;
					data = BitmapConverter.ConvertFormat(picture.Context2(), ImageFormat.Png, 100).GetStream();
				}
				else
				{
					type = picture.Context2().Format();
					data = picture.Context2().GetStream();
				}
				// Display size comes from the owner's box in points, converted to pixels, not from
				// the bitmap's own size.
				width = (int)UnitConverter2.ConvertUnits(node.GetOwner().Source().Width(), UnitKind.Point, UnitKind.Pixel);
				height = (int)UnitConverter2.ConvertUnits(node.GetOwner().Source().Height(), UnitKind.Point, UnitKind.Pixel);
			}
			else
			{
				// Shapes and transformed pictures are rendered to a bitmap on a white background
				// and saved as PNG into a memory stream.
				type = ImageFormat.Png;
				data = new MemoryStream();
				// Rendering uses 200 dpi unless the picture has a resolution, in which case the
				// larger of its width and height resolution is used.
				int dpi = 200;
				if (picture != null && picture.Context2().Resolution().HasValue)
				{
					dpi = (int)Math.Max(picture.Context2().Resolution().Value.Width(), picture.Context2().Resolution().Value.Height());
				}
				using (SKBitmap image = resources.RenderToBitmap(node, dpi, Color.White))
				{
					BitmapExtensions.SavePng(image, data, 100);
					// Pixel size divided by dpi gives inches, which are converted to pixel units;
					// a 400-pixel-wide render at 200 dpi is 2 inches wide before conversion.
					width = (int)UnitConverter2.ConvertUnits((double)image.Width / (double)dpi, UnitKind.Inch, UnitKind.Pixel);
					height = (int)UnitConverter2.ConvertUnits((double)image.Height / (double)dpi, UnitKind.Inch, UnitKind.Pixel);
				}
			}
			// Width, height, hspace and vspace fill the element's format string in that order.
			styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351947817), width.ToString(), height.ToString(), hspace.ToString(), vspace.ToString()));
			// With GetEmbedImages the data is written inline; otherwise SaveImage stores it and
			// returns a reference that is written as the source.
			if (options.GetEmbedImages())
			{
				WriteImageData(data, type);
			}
			else
			{
				string value = SaveImage(data, node, type);
				styleBuffer.Append(value);
			}
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948278));
		}
		finally
		{
			data?.Dispose();
		}
		// A name is written as an encoded attribute only when the node has one.
		if (node.GetName() != null)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948285) + EncodeAttribute(node.GetName()) + EmbeddedStrings.GetString(-1351948278));
		}
		styleBuffer.Append(EmbeddedStrings.GetString(-1351948233));
		if (closeWrapper)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948415));
		}
		if (node.GetUri() != null)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
		}
		if (hyperlink != null)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
		}
	}

	/// <summary>
	/// Opens a span for one text format: a shared class from GetOrAddDefinition, or in inline mode
	/// the full WriteDefinition output inside a style attribute.
	/// </summary>
	private void OpenSpan(PageRequest format)
	{
		styleBuffer.Append(EmbeddedStrings.GetString(-1351948515));
		if (options.GetStyleSheetMode() != StyleSheetMode.Inline)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948244) + GetOrAddDefinition(format, null) + EmbeddedStrings.GetString(-1352068081));
		}
		else
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948194));
			WriteDefinition(styleBuffer, format, null);
			styleBuffer.Append('"');
		}
		styleBuffer.Append('>');
	}

	/// <summary>
	/// Writes the buffered text of one format and clears the buffer. Runs of two or more spaces
	/// become non-breaking spaces in a span of their own, so the spaces are not collapsed; single
	/// spaces stay plain.
	/// </summary>
	private void FlushRun(CharBuffer text, PageRequest format)
	{
		// Nothing is written when there is no text or no format; WriteInlines hits this on its
		// first flush, when current is still null and pending is empty.
		if (text.GetCount() == 0 || format == null)
		{
			return;
		}
		char[] array = text.GetBuffer();
		bool spanOpen = false;
		// IsLogged takes precedence over IsTracked; the same choice of marker is repeated around
		// each span closed or opened below.
		if (format.IsLogged.Value)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948208));
		}
		else if (format.IsTracked.Value)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948220));
		}
		for (int i = 0; i < text.GetCount(); i++)
		{
			char c = array[i];
			// A space followed by another space starts a space run; any open text span is closed
			// first so that the space run gets its own span.
			if (c == ' ' && i + 1 < text.GetCount() && array[i + 1] == ' ')
			{
				if (spanOpen)
				{
					if (format.IsLogged.Value)
					{
						styleBuffer.Append(EmbeddedStrings.GetString(-1351948168));
					}
					else if (format.IsTracked.Value)
					{
						styleBuffer.Append(EmbeddedStrings.GetString(-1351948179));
					}
					styleBuffer.Append(EmbeddedStrings.GetString(-1351948415));
				}
				if (format.IsLogged.Value)
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351948208));
				}
				else if (format.IsTracked.Value)
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351948220));
				}
				OpenSpan(format);
				// One non-breaking space is written per space. For "a  b", index 1 writes one, the
				// loop writes a second for index 2, sees 'b' at index 3, steps i back to 2 and
				// stops, so the for-loop's i++ resumes at 'b'.
				WriteChar(styleBuffer, '\u00A0');
				i++;
				while (true)
				{
					WriteChar(styleBuffer, '\u00A0');
					// At the end of the buffer the loop stops without reading past it, so trailing
					// spaces are all converted too.
					if (i >= text.GetCount() - 1)
					{
						break;
					}
					i++;
					if (array[i] != ' ')
					{
						i--;
						break;
					}
				}
				if (format.IsLogged.Value)
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351948168));
				}
				else if (format.IsTracked.Value)
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351948179));
				}
				styleBuffer.Append(EmbeddedStrings.GetString(-1351948415));
				spanOpen = false;
			}
			else
			{
				if (!spanOpen)
				{
					OpenSpan(format);
					spanOpen = true;
				}
				// A high surrogate with a low surrogate after it is written as one pair, so a
				// character outside the BMP is never split in two.
				if (char.IsHighSurrogate(c) && i < text.GetCount() - 1 && char.IsLowSurrogate(array[i + 1]))
				{
					WriteChars(styleBuffer, new char[] { c, array[i + 1] });
					i++;
				}
				else
				{
					WriteChar(styleBuffer, c);
				}
			}
		}
		if (spanOpen)
		{
			if (format.IsLogged.Value)
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351948168));
			}
			else if (format.IsTracked.Value)
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351948179));
			}
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948415));
		}
		// Clearing lets the caller reuse the same CharBuffer for the next run group.
		text.Clear();
	}

	/// <summary>
	/// Writes a paragraph's inline nodes. Neighbouring text runs with the same ComputeKey are
	/// gathered in pending and flushed together, and non-text nodes flush first so the order is
	/// kept. paragraphStyle is null for list items and hyperlink contents, which blocks splits
	/// there.
	/// </summary>
	private void WriteInlines(LinkCollection inlines, TextStyle paragraphStyle, int level)
	{
		PageRequest current = null;
		CharBuffer pending = new CharBuffer();
		int currentKey = 0;
		foreach (NodeAxis item in inlines)
		{
			if (item is TextRun5)
			{
				TextRun5 run = (TextRun5)item;
				PageRequest format = (PageRequest)((BoundNode)run.Style()).ClearBinding();
				int key = ComputeKey(format, null);
				// A new key ends the current group. Only the hash is compared, so runs are merged
				// whenever their eighteen combined values hash equally.
				if (current == null || currentKey != key)
				{
					FlushRun(pending, current);
					current = format;
					currentKey = key;
				}
				pending.Append(run.TextBuffer());
			}
			else if (item is LineBreak)
			{
				LineBreak lineBreak = (LineBreak)item;
				PageRequest format = (PageRequest)((BoundNode)lineBreak.Format()).ClearBinding();
				int key = ComputeKey(format, null);
				// A line break also flushes pending text of the same format, so the text comes
				// before the break markup written below.
				if (current == null || currentKey != key || (lineBreak.Kind() == BreakKind.Line && pending.GetCount() > 0))
				{
					FlushRun(pending, current);
					current = format;
					currentKey = key;
				}
				if (lineBreak.Kind() == BreakKind.Column)
				{
					// A column break splits only when ColumnBreak is among the split criteria, a
					// paragraph style is present, no table is open and allowSplit is on. The
					// paragraph is closed, a Section is taken or started, and the paragraph is
					// reopened with the same style in the new Section.
					if ((GetOptions().GetSplitCriteria() & SplitCriteria.ColumnBreak) == SplitCriteria.ColumnBreak && paragraphStyle != null && tableDepth == 0 && allowSplit)
					{
						CloseParagraph(level);
						Section section = CurrentSection();
						section.Flags |= SplitCriteria.ColumnBreak;
						section.Node = lineBreak;
						// Padding is set to 0 on the shared style object, so the reopened
						// paragraph writes no Padding declaration and, with stylesheets, hashes to
						// a different class.
						paragraphStyle.Padding = 0.0;
						OpenParagraph(level, paragraphStyle);
					}
				}
				else if (lineBreak.Kind() == BreakKind.Page)
				{
					// Page breaks follow the same rule as column breaks, controlled by the
					// PageBreak criterion.
					if ((GetOptions().GetSplitCriteria() & SplitCriteria.PageBreak) == SplitCriteria.PageBreak && paragraphStyle != null && tableDepth == 0 && allowSplit)
					{
						CloseParagraph(level);
						Section section = CurrentSection();
						section.Flags |= SplitCriteria.PageBreak;
						section.Node = lineBreak;
						paragraphStyle.Padding = 0.0;
						OpenParagraph(level, paragraphStyle);
					}
				}
				else if (lineBreak.Kind() == BreakKind.Line)
				{
					// A line break's markup goes straight to styleBuffer; pending was flushed
					// above, so the order is kept.
					styleBuffer.Append(EmbeddedStrings.GetString(-1351948130));
				}
				else if (lineBreak.Kind() == BreakKind.Tab || lineBreak.Kind() == BreakKind.PositionalTab)
				{
					// Tabs become a tab character in the pending text and are written through
					// WriteChar with their format group.
					pending.Append('\t');
				}
			}
			else if (item is FieldNode)
			{
				// Field and control contents are written by recursion with the same paragraph
				// style and level, so breaks inside them can still split.
				FlushRun(pending, current);
				WriteInlines((item as FieldNode).GetArguments(), paragraphStyle, level);
			}
			else if (item is ControlDefinition)
			{
				FlushRun(pending, current);
				WriteInlines((item as ControlDefinition).GetContent(), paragraphStyle, level);
			}
			else if (item is ImageReference)
			{
				// The ImageReference's name is encoded and written twice, as two attributes of one
				// element.
				ImageReference bookmark = (ImageReference)item;
				styleBuffer.Append(EmbeddedStrings.GetString(-1351948141) + EncodeAttribute(bookmark.GetName()) + EmbeddedStrings.GetString(-1351948157) + EncodeAttribute(bookmark.GetName()) + EmbeddedStrings.GetString(-1351948408));
			}
			else if (item is BookmarkNode)
			{
				// A BookmarkNode writes only the same closing tag used for hyperlinks, after
				// flushing pending text.
				FlushRun(pending, current);
				styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
			}
			else if (item is HyperlinkField)
			{
				FlushRun(pending, current);
				HyperlinkField hyperlink = (HyperlinkField)item;
				// Both branches write the hyperlink's Context2 target and then its children; only
				// the hidden branch also writes Next() when it is not blank.
				if (hyperlink.IsVisible())
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351948108) + EncodeAttribute(hyperlink.Context2()) + EmbeddedStrings.GetString(-1351948408));
					// Children are written with a null paragraph style and level 0, so no break
					// inside a hyperlink starts a Section.
					WriteInlines(hyperlink.Children(), null, 0);
					styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
				}
				else
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351948123) + EncodeAttribute(hyperlink.Context2()) + EmbeddedStrings.GetString(-1352068081));
					if (!string.IsNullOrWhiteSpace(hyperlink.Next()))
					{
						styleBuffer.Append(EmbeddedStrings.GetString(-1351948566) + EncodeAttribute(hyperlink.Next()) + EmbeddedStrings.GetString(-1352068081));
					}
					styleBuffer.Append('>');
					WriteInlines(hyperlink.Children(), null, 0);
					styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
				}
			}
			else
			{
				// Node kinds not handled above are skipped without flushing.
				if (!(item is SceneNode2))
				{
					continue;
				}
				SceneNode2 shape = (SceneNode2)item;
				// Shapes behind or in front of text are skipped here because WriteParagraph has
				// already written them before the inline content.
				if (!(shape.GetOwner() is RenderSettings) || (((RenderSettings)shape.GetOwner()).Handler() != ClipMode.BehindText && ((RenderSettings)shape.GetOwner()).Handler() != ClipMode.InFrontOfText))
				{
					FlushRun(pending, current);
					WriteShape(shape);
				}
			}
		}
		// The last pending group is written here; without this, text after the last format change
		// would be lost.
		FlushRun(pending, current);
	}

	/// <summary>
	/// Writes a span with the paragraph's SecondaryLink format around fixed content, so an empty
	/// paragraph still has an inline element carrying its format.
	/// </summary>
	private void WriteEmptyParagraph(ControlNode paragraph)
	{
		PageRequest format = (PageRequest)((BoundNode)paragraph.SecondaryLink()).ClearBinding();
		OpenSpan(format);
		styleBuffer.Append(EmbeddedStrings.GetString(-1351948075));
		styleBuffer.Append(EmbeddedStrings.GetString(-1351948415));
	}

	/// <summary>
	/// Opens a paragraph element: levels 1 to 7 use the level number in the tag, and all others,
	/// including 0 and 8 and up, use the generic tag.
	/// </summary>
	private void OpenParagraph(int level, TextStyle style)
	{
		if (level > 0 && level < 8)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948088) + level);
		}
		else
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948035));
		}
		// Unless stylesheets are inline, the paragraph refers to a shared class from
		// GetParagraphClass; inline mode writes WriteParagraphStyle output into a style attribute.
		if (options.GetStyleSheetMode() != StyleSheetMode.Inline)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948050) + GetParagraphClass(style));
		}
		else
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948340));
			WriteParagraphStyle(styleBuffer, style);
		}
		styleBuffer.Append(EmbeddedStrings.GetString(-1351948063));
	}

	/// <summary>
	/// Must get the same level as the matching OpenParagraph, since it picks the closing tag by the
	/// same 1 to 7 test.
	/// </summary>
	private void CloseParagraph(int level)
	{
		if (level > 0 && level < 8)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947501) + level + EmbeddedStrings.GetString(-1352011453));
		}
		else
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947515));
		}
	}

	/// <summary>
	/// Writes a whole paragraph: maybe starts a heading Section, opens the element, writes floating
	/// shapes, the list label and the content, then closes it.
	/// </summary>
	private void WriteParagraph(ControlNode paragraph, Margins margins)
	{
		TextStyle style = (TextStyle)((BoundNode)paragraph.PrimaryLink()).ClearBinding();
		// margins.Top becomes Margin and margins.Bottom becomes Spacing on the cloned style, which
		// are the first and third edge values WriteParagraphStyle writes.
		style.Margin = margins.Top();
		style.Spacing = margins.Bottom();
		// The outline level comes from the paragraph style; without a style it is 0, which means a
		// plain paragraph.
		int level = ((paragraph.PrimaryLink().GetStyle() != null) ? paragraph.PrimaryLink().GetStyle().GetOutlineLevel() : 0);
		// A heading starts a new Section only when Heading splitting is on, its level is between 1
		// and GetMaxHeadingLevel, no table is open and splitting is allowed. CurrentSection runs
		// before OpenParagraph, so the heading becomes the first content of that Section.
		if ((GetOptions().GetSplitCriteria() & SplitCriteria.Heading) == SplitCriteria.Heading && level > 0 && level <= GetOptions().GetMaxHeadingLevel() && tableDepth == 0 && allowSplit)
		{
			Section section = CurrentSection();
			section.Node = paragraph;
			section.Flags |= SplitCriteria.Heading;
			section.Level = level;
		}
		OpenParagraph(level, style);
		// Only root shapes placed behind or in front of text are written here, before the text;
		// WriteInlines skips exactly these.
		foreach (SceneNode2 item in paragraph.Select(true, new NodeKind[] { NodeKind.Picture, NodeKind.Shape, NodeKind.ShapeGroup }))
		{
			if (item.IsRoot() && item.GetOwner() is RenderSettings && (((RenderSettings)item.GetOwner()).Handler() == ClipMode.BehindText || ((RenderSettings)item.GetOwner()).Handler() == ClipMode.InFrontOfText))
			{
				WriteShape(item);
			}
		}
		// A paragraph with list data writes its list label first, as inlines with no paragraph
		// style.
		CellStyleBuilder listInfo = paragraph.Extra();
		if (listInfo != null)
		{
			WriteInlines(listInfo.GetOutput(), null, 0);
		}
		// A paragraph with no inline nodes gets WriteEmptyParagraph instead, so it still contains
		// an element.
		if (paragraph.Context2().Count > 0)
		{
			WriteInlines(paragraph.Context2(), style, level);
		}
		else
		{
			WriteEmptyParagraph(paragraph);
		}
		CloseParagraph(level);
	}

	/// <summary>
	/// Opens a list item and writes its content but leaves it open. The item is closed by the next
	/// item at the same level in WriteBlocks or by CloseLists. The caller must make sure
	/// paragraph.Extra() is not null.
	/// </summary>
	private void WriteListItem(ControlNode paragraph, Margins margins)
	{
		styleBuffer.Append(EmbeddedStrings.GetString(-1351947468));
		TextStyle style = (TextStyle)((BoundNode)paragraph.PrimaryLink()).ClearBinding();
		// margins.Left, which is the parent list's left indent, is taken from Opacity; Opacity 36
		// with a parent indent of 18 gives 18.
		style.Opacity = style.Opacity.Value - margins.Left();
		style.Margin = margins.Top();
		style.Spacing = margins.Bottom();
		if (options.GetStyleSheetMode() != StyleSheetMode.Inline)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351948050) + GetParagraphClass(style) + EmbeddedStrings.GetString(-1352068081));
		}
		// The style attribute is always opened, so in stylesheet mode it holds only the label
		// format written below.
		styleBuffer.Append(EmbeddedStrings.GetString(-1351948340));
		if (options.GetStyleSheetMode() == StyleSheetMode.Inline)
		{
			WriteParagraphStyle(styleBuffer, style);
		}
		// The format of the first label node (a text run, line break or shape) is written inline,
		// so the item's marker looks like its list label.
		NodeAxis first = paragraph.Extra().GetOutput().FirstOrDefault();
		if (first is TextRun5)
		{
			WriteDefinition(styleBuffer, (PageRequest)((BoundNode)((TextRun5)first).Style()).ClearBinding(), null);
		}
		else if (first is LineBreak)
		{
			WriteDefinition(styleBuffer, (PageRequest)((BoundNode)((LineBreak)first).Format()).ClearBinding(), null);
		}
		else if (first is SceneNode2)
		{
			WriteDefinition(styleBuffer, (PageRequest)((BoundNode)((SceneNode2)first).Context2()).ClearBinding(), null);
		}
		styleBuffer.Append('"');
		styleBuffer.Append('>');
		if (paragraph.Context2().Count > 0)
		{
			WriteInlines(paragraph.Context2(), null, 0);
		}
		else
		{
			WriteEmptyParagraph(paragraph);
		}
	}

	/// <summary>
	/// Writes a table with its style, the rows and the cells. Each cell's blocks go back through
	/// WriteBlocks, and tableDepth stays raised so nothing inside can start a Section.
	/// </summary>
	private void WriteTable(SequenceNode table, double spaceBefore)
	{
		tableDepth++;
		RenderOptions4 tableFormat = (RenderOptions4)((BoundNode)table.Binding()).ClearBinding();
		// Zero cell spacing and nonzero cell spacing each open the element with their own fixed
		// text.
		if (table.Binding().CellSpacing() == 0.0)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947481));
		}
		else
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947403));
		}
		if (table.Binding().GetBorders().HasBorders())
		{
			Border2[] borders = table.Binding().GetBorders().ToArray();
			// Four equal borders become one declaration using the left border; otherwise each side
			// is written in array order, 0 to 3, with its own prefix.
			if (borders[0] == borders[1] && borders[1] == borders[2] && borders[2] == borders[3])
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351947366));
				WriteBorder(styleBuffer, table.Binding().GetBorders()[BorderSide.Left]);
				styleBuffer.Append(';');
			}
			else
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351947379));
				WriteBorder(styleBuffer, borders[0]);
				styleBuffer.Append(';');
				styleBuffer.Append(EmbeddedStrings.GetString(-1351947335));
				WriteBorder(styleBuffer, borders[1]);
				styleBuffer.Append(';');
				styleBuffer.Append(EmbeddedStrings.GetString(-1351947356));
				WriteBorder(styleBuffer, borders[2]);
				styleBuffer.Append(';');
				styleBuffer.Append(EmbeddedStrings.GetString(-1351947311));
				WriteBorder(styleBuffer, borders[3]);
				styleBuffer.Append(';');
			}
		}
		if (tableFormat.Scale.Value != 0.0)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947269) + base.FormatLength(tableFormat.Scale.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		// Space carried from the previous block in WriteBlocks is written as a length when it is
		// not zero.
		if (spaceBefore != 0.0)
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947290) + base.FormatLength(spaceBefore) + EmbeddedStrings.GetString(-1352013802));
		}
		// Only Center and Right alignment write anything; every other value writes nothing.
		switch (tableFormat.Alignment.Value)
		{
		case HorizontalAlign.Center:
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947756));
			break;
		case HorizontalAlign.Right:
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947776));
			break;
		}
		// The table background uses FormatColor without the configured color mode, unlike cell and
		// text colors.
		if (!tableFormat.Style.Value.IsTransparent() && !tableFormat.Style.Value.IsAutomatic())
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947729) + base.FormatColor(tableFormat.Style.Value) + EmbeddedStrings.GetString(-1352013802));
		}
		// Width is written for Point or Percent units only; percentages are rounded to two
		// decimals, so 33.333 becomes 33.33.
		Alignment tableWidth = tableFormat.Direction.Value;
		switch (tableWidth.GetUnit())
		{
		case LengthUnit.Point:
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947682) + base.FormatLength(tableWidth.GetValue()) + EmbeddedStrings.GetString(-1352013802));
			break;
		case LengthUnit.Percent:
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947682) + Math.Round(tableWidth.GetValue(), 2).ToString(twoDigitFormat) + EmbeddedStrings.GetString(-1351946604));
			break;
		}
		styleBuffer.Append(EmbeddedStrings.GetString(-1351948408));
		// The grid width is the widest row, counting GridBefore, GridAfter and the column span of
		// each cell. It sets the size of occupiedUntil.
		int columnCount = 0;
		foreach (ContainerNode row in table.Items())
		{
			int rowColumns = row.GetChildList().GridBefore() + row.GetChildList().GridAfter();
			foreach (GroupNode2 cell in row.Context2())
			{
				rowColumns += cell.GetColumnCount();
			}
			columnCount = Math.Max(columnCount, rowColumns);
		}
		// For each grid column, holds the first row index no longer covered by a cell spanning
		// rows from above. A cell in row 0 with Range 3 sets its column to 3, covering rows 1 and
		// 2.
		int[] occupiedUntil = new int[columnCount];
		for (int i = 0; i < table.Items().Count; i++)
		{
			ContainerNode row = table.Items()[i];
			styleBuffer.Append(EmbeddedStrings.GetString(-1351947693));
			row.GetChildList().GetHeight();
			int column = row.GetChildList().GridBefore();
			foreach (GroupNode2 cell in row.Context2())
			{
				// A cell whose start column is still covered is a continuation of a cell spanning
				// rows; it is skipped and only the column moves on by its span.
				if (occupiedUntil[column] > i)
				{
					column += cell.GetColumnCount();
					continue;
				}
				// Range is the number of rows the cell spans; values above 1 are also written as
				// an attribute below.
				occupiedUntil[column] = i + cell.Range();
				NullableSettingsSet cellFormat = (NullableSettingsSet)((BoundNode)cell.GetAppearance()).ClearBinding();
				styleBuffer.Append(EmbeddedStrings.GetString(-1351947709));
				if (cell.Range() > 1)
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947661) + cell.Range().ToString(twoDigitFormat) + EmbeddedStrings.GetString(-1352068081));
				}
				if (cell.GetColumnCount() > 1)
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947680) + cell.GetColumnCount().ToString(twoDigitFormat) + EmbeddedStrings.GetString(-1352068081));
				}
				styleBuffer.Append(EmbeddedStrings.GetString(-1351948340));
				// Top, Center and Bottom each write a vertical alignment; other values write none.
				switch (cellFormat.Level.Value)
				{
				case BreakKind2.Top:
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947631));
					break;
				case BreakKind2.Center:
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947593));
					break;
				case BreakKind2.Bottom:
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947560));
					break;
				}
				// Cell padding uses the same shorthand rule as WriteParagraphStyle, with Top,
				// Right, Bottom, Left order and one, two, three or four values.
				Margins padding = cellFormat.Mode.Value;
				if (padding.Left() == padding.Top() && padding.Top() == padding.Right() && padding.Right() == padding.Bottom())
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947523) + base.FormatLength(padding.Top()) + EmbeddedStrings.GetString(-1352013802));
				}
				else if (padding.Left() == padding.Right() && padding.Top() == padding.Bottom())
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947523) + base.FormatLength(padding.Top()) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(padding.Right()) + EmbeddedStrings.GetString(-1352013802));
				}
				else if (padding.Left() == padding.Right() && padding.Top() != padding.Bottom())
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947523) + base.FormatLength(padding.Top()) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(padding.Right()) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(padding.Bottom()) + EmbeddedStrings.GetString(-1352013802));
				}
				else
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947523) + base.FormatLength(padding.Top()) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(padding.Right()) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(padding.Bottom()) + EmbeddedStrings.GetString(-1352011435) + base.FormatLength(padding.Left()) + EmbeddedStrings.GetString(-1352013802));
				}
				if (!cellFormat.Kind.Value.IsTransparent() && !cellFormat.Kind.Value.IsAutomatic())
				{
					string text = EmbeddedStrings.GetString(-1351947540) + FormatColorWithMode(cellFormat.Kind.Value, options.GetColorMode()) + EmbeddedStrings.GetString(-1352013802);
					styleBuffer.Append(text);
				}
				// Width is the sum of the table's column widths across the cell's span, stopping
				// at the last defined column; a cell spanning columns 1 to 2 with widths 50 and 70
				// gets 120.
				double cellWidth = 0.0;
				for (int k = column; k < column + cell.GetColumnCount() && k < table.Context2().Count; k++)
				{
					cellWidth += table.Context2()[k].GetWidth();
				}
				// When no column widths add up, the cell's preferred width is used in Point or
				// Percent form; other units write no width.
				if (cellWidth > 0.0)
				{
					styleBuffer.Append(EmbeddedStrings.GetString(-1351947682) + base.FormatLength(cellWidth) + EmbeddedStrings.GetString(-1352013802));
				}
				else
				{
					Alignment preferredWidth = cellFormat.Source.Value;
					switch (preferredWidth.GetUnit())
					{
					case LengthUnit.Point:
						styleBuffer.Append(EmbeddedStrings.GetString(-1351947682) + base.FormatLength(preferredWidth.GetValue()) + EmbeddedStrings.GetString(-1352013802));
						break;
					case LengthUnit.Percent:
						styleBuffer.Append(EmbeddedStrings.GetString(-1351947682) + Math.Round(preferredWidth.GetValue(), 2).ToString(twoDigitFormat) + EmbeddedStrings.GetString(-1351946604));
						break;
					}
				}
				Border2[] cellBorders = cell.GetAppearance().GetBorders().ToArray();
				if (cellBorders[0] == cellBorders[1] && cellBorders[1] == cellBorders[2] && cellBorders[2] == cellBorders[3])
				{
					// Four equal borders are written only when their width is nonzero. Unequal
					// sides are each written only when their style is neither None nor Inherited.
					if (cellBorders[0].GetWidth() != 0.0)
					{
						styleBuffer.Append(EmbeddedStrings.GetString(-1351947366));
						WriteBorder(styleBuffer, cell.GetAppearance().GetBorders()[BorderSide.Left]);
						styleBuffer.Append(';');
					}
				}
				else
				{
					if (cellBorders[0].GetStyle() != EdgeKind.None && cellBorders[0].GetStyle() != EdgeKind.Inherited)
					{
						styleBuffer.Append(EmbeddedStrings.GetString(-1351947379));
						WriteBorder(styleBuffer, cellBorders[0]);
						styleBuffer.Append(';');
					}
					if (cellBorders[1].GetStyle() != EdgeKind.None && cellBorders[1].GetStyle() != EdgeKind.Inherited)
					{
						styleBuffer.Append(EmbeddedStrings.GetString(-1351947335));
						WriteBorder(styleBuffer, cellBorders[1]);
						styleBuffer.Append(';');
					}
					if (cellBorders[2].GetStyle() != EdgeKind.None && cellBorders[2].GetStyle() != EdgeKind.Inherited)
					{
						styleBuffer.Append(EmbeddedStrings.GetString(-1351947356));
						WriteBorder(styleBuffer, cellBorders[2]);
						styleBuffer.Append(';');
					}
					if (cellBorders[3].GetStyle() != EdgeKind.None && cellBorders[3].GetStyle() != EdgeKind.Inherited)
					{
						styleBuffer.Append(EmbeddedStrings.GetString(-1351947311));
						WriteBorder(styleBuffer, cellBorders[3]);
						styleBuffer.Append(';');
					}
				}
				styleBuffer.Append(EmbeddedStrings.GetString(-1351948408));
				// Each cell starts with no carried space; the parameter is reused as the ref
				// variable, so space left over from a cell is not carried to the next cell.
				spaceBefore = 0.0;
				WriteBlocks(cell.GetChildren(), ref spaceBefore);
				styleBuffer.Append(EmbeddedStrings.GetString(-1351953132));
				column += cell.GetColumnCount();
			}
			styleBuffer.Append(EmbeddedStrings.GetString(-1351953150));
		}
		styleBuffer.Append(EmbeddedStrings.GetString(-1351953101));
		tableDepth--;
	}

	/// <summary>
	/// Closes open lists from the top of the stack while their level index is above level, writing
	/// the item close and then the list close for each. Passing -1 closes every list whose level
	/// index is 0 or more.
	/// </summary>
	private void CloseLists(List<CellStyleBuilder> openLists, int level)
	{
		while (openLists.Count > 0)
		{
			IndexedSlot listFormat = openLists.Last().GetContext().TertiaryLink();
			if (listFormat.GetLevelIndex() <= level)
			{
				break;
			}
			styleBuffer.Append(EmbeddedStrings.GetString(-1351953118));
			Cell2 listLevel = listFormat.GetLevel();
			// Bullet and Image lists use one closing tag and numbered lists use the other, to
			// match what OpenList opened.
			if (listLevel.Layout() == BorderStyle2.Bullet || listLevel.Layout() == BorderStyle2.Image)
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351953066));
			}
			else
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351953082));
			}
			openLists.RemoveAt(openLists.Count - 1);
		}
	}

	/// <summary>
	/// Decides whether a level's caption is plain enough for native list numbering. Bullets always
	/// are; Decimal, Roman and Latin levels are when the caption is just this level's number.
	/// Decimal also accepts a caption that chains the numbers of every level from 1 up to this one.
	/// </summary>
	private bool IsSimpleNumbering(Cell2 level)
	{
		int number = level.GetId() + 1;
		string caption = level.Caption();
		switch (level.Layout())
		{
		case BorderStyle2.Bullet:
			return true;
		case BorderStyle2.Decimal:
		{
			// number is the 1-based level: GetId 0 gives 1 and GetId 2 gives 3.
			string single = string.Format(EmbeddedStrings.GetString(-1351953034), number);
			if (caption == single)
			{
				return true;
			}
			// For level 3 the chained form is the template filled with 1, then 2, then 3; it is
			// built only while every level from 1 to number is Decimal, and any other layout
			// returns false at once.
			string combined = string.Empty;
			for (int j = 1; j <= number; j++)
			{
				if (((IndexedSlot)((BoundNode)level).GetContext()).GetContext()[j - 1].Layout() != BorderStyle2.Decimal)
				{
					return false;
				}
				combined += string.Format(EmbeddedStrings.GetString(-1351953034), j);
			}
			if (caption == combined)
			{
				return true;
			}
			break;
		}
		case BorderStyle2.UpperRoman:
		case BorderStyle2.LowerRoman:
		case BorderStyle2.UpperLatin:
		case BorderStyle2.LowerLatin:
		{
			string single = string.Format(EmbeddedStrings.GetString(-1351953034), number);
			if (caption == single)
			{
				return true;
			}
			break;
		}
		}
		return false;
	}

	/// <summary>
	/// Writes two fixed definitions to mainBuffer and clears the flag, so this happens once per
	/// save.
	/// </summary>
	private void WriteListStyleReset()
	{
		mainBuffer.Append(EmbeddedStrings.GetString(-1351953046));
		mainBuffer.Append(EmbeddedStrings.GetString(-1351952982));
		needsListStyleReset = false;
	}

	/// <summary>
	/// Opens a bullet or numbered list element for the paragraph's list level. With useCounter, a
	/// Decimal caption longer than three characters gets a generated counter class instead of a
	/// plain numbering type.
	/// </summary>
	private void OpenList(ControlNode paragraph, bool useCounter)
	{
		// In inline mode no reset is written and the flag stays set.
		if (needsListStyleReset && options.GetStyleSheetMode() != StyleSheetMode.Inline)
		{
			WriteListStyleReset();
		}
		CellStyleBuilder listInfo = paragraph.Extra();
		Cell2 listLevel = paragraph.TertiaryLink().GetLevel();
		BorderStyle2 numberStyle = listLevel.Layout();
		string caption = listLevel.Caption();
		int levelIndex = listLevel.GetId();
		// The bullet variant is picked by comparing the caption with fixed strings; any caption
		// that matches none of them gets the third variant.
		if (numberStyle == BorderStyle2.Bullet)
		{
			if (caption == EmbeddedStrings.GetString(-1352123986))
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351953381));
			}
			else if (caption == EmbeddedStrings.GetString(-1351952918) || caption == EmbeddedStrings.GetString(-1351952926))
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351953363));
			}
			else
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351953281));
			}
			if (options.GetStyleSheetMode() == StyleSheetMode.Inline)
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351953261));
			}
			styleBuffer.Append(EmbeddedStrings.GetString(-1352068081));
		}
		else
		{
			styleBuffer.Append(EmbeddedStrings.GetString(-1351953191));
			// A counter is used only when the caller found the numbering simple, the style is
			// Decimal and the caption has more than three characters.
			if (useCounter && numberStyle == BorderStyle2.Decimal && caption.Length > 3)
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351953168));
			}
			else
			{
				switch (numberStyle)
				{
				case BorderStyle2.UpperLatin:
					styleBuffer.Append(EmbeddedStrings.GetString(-1351953180));
					break;
				case BorderStyle2.LowerLatin:
					styleBuffer.Append(EmbeddedStrings.GetString(-1351952621));
					break;
				case BorderStyle2.UpperRoman:
					styleBuffer.Append(EmbeddedStrings.GetString(-1351952578));
					break;
				case BorderStyle2.LowerRoman:
					styleBuffer.Append(EmbeddedStrings.GetString(-1351952595));
					break;
				default:
					styleBuffer.Append(EmbeddedStrings.GetString(-1351952552));
					break;
				}
			}
			if (options.GetStyleSheetMode() == StyleSheetMode.Inline)
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351952565));
			}
			styleBuffer.Append(EmbeddedStrings.GetString(-1352068081));
			// The start value comes from the list data's indices at this level; 1 is the default
			// and writes no attribute.
			int start = listInfo.GetIndices()[levelIndex];
			if (start != 1)
			{
				styleBuffer.Append(EmbeddedStrings.GetString(-1351952498) + start);
				styleBuffer.Append('"');
			}
			// The template is the caption without its last three characters, filled from the first
			// nine level indices; list data with fewer than nine indices would throw here.
			if (useCounter && numberStyle == BorderStyle2.Decimal && caption.Length > 3)
			{
				caption = caption.Remove(caption.Length - 3, 3);
				string[] numbers = new string[9];
				for (int i = 0; i < 9; i++)
				{
					numbers[i] = listInfo.GetIndices()[i].ToString();
				}
				string template = CellStyleBuilder.FormatTemplate(caption, numbers);
				string className = AddListCounterStyle(start, template);
				styleBuffer.Append(EmbeddedStrings.GetString(-1351948050) + className + EmbeddedStrings.GetString(-1352068081));
			}
		}
		styleBuffer.Append('>');
	}

	/// <summary>
	/// Writes a list of blocks and threads vertical spacing through spaceBefore: a paragraph adds
	/// the carried amount to its own top space and resets it, a list item pushes its bottom space
	/// on to the next block, and a table consumes it. openLists tracks the list elements still open
	/// in this call only.
	/// </summary>
	private void WriteBlocks(ScopeList blocks, ref double spaceBefore)
	{
		List<CellStyleBuilder> openLists = new List<CellStyleBuilder>();
		foreach (ElementNode2 block in blocks)
		{
			if (block is ControlNode)
			{
				ControlNode paragraph = (ControlNode)block;
				paragraph.PrimaryLink();
				// previous is the paragraph returned by Descendants(false); it decides how much
				// space this paragraph gets above it.
				ControlNode previous = paragraph.Descendants(false);
				double before;
				if (previous != null)
				{
					// Contextual spacing between two paragraphs of the same style removes the
					// space before entirely.
					if (paragraph.PrimaryLink().GetContextualSpacing() && previous.PrimaryLink().GetStyle() == paragraph.PrimaryLink().GetStyle())
					{
						before = 0.0;
					}
					else
					{
						ElementNode2 previousBlock = ((ElementNode2)paragraph).Descendants(false);
						// After a table, or with no block before, an automatic space is 14 only if
						// a block exists, else 0; an explicit value is used as it is.
						if (previousBlock == null || previousBlock is SequenceNode)
						{
							before = (paragraph.PrimaryLink().GetSpaceBeforeAuto() ? ((previousBlock != null) ? 14 : 0) : paragraph.PrimaryLink().GetSpaceBefore());
						}
						else
						{
							// Between paragraphs, an automatic value is 14 unless both are
							// numbered, in which case it is 0. Only the part of the space before
							// that goes beyond the previous paragraph's space after is kept:
							// before 12 and after 8 give 4, before 6 and after 10 give 0.
							double ownBefore = (paragraph.PrimaryLink().GetSpaceBeforeAuto() ? ((paragraph.TertiaryLink().IsNumbered() && previous.TertiaryLink().IsNumbered()) ? 0 : 14) : paragraph.PrimaryLink().GetSpaceBefore());
							double previousAfter = (previous.PrimaryLink().GetSpaceAfterAuto() ? ((previous.TertiaryLink().IsNumbered() && paragraph.TertiaryLink().IsNumbered()) ? 0 : 14) : previous.PrimaryLink().GetSpaceAfter());
							before = Math.Max(0.0, ownBefore - previousAfter);
						}
					}
				}
				else
				{
					// With no previous paragraph, an automatic space before is 0.
					before = (paragraph.PrimaryLink().GetSpaceBeforeAuto() ? 0.0 : paragraph.PrimaryLink().GetSpaceBefore());
				}
				ControlNode next = paragraph.Siblings(false);
				double after;
				if (next != null)
				{
					if (paragraph.PrimaryLink().GetContextualSpacing() && next.PrimaryLink().GetStyle() == paragraph.PrimaryLink().GetStyle())
					{
						after = 0.0;
					}
					else if (paragraph.PrimaryLink().GetSpaceAfterAuto())
					{
						ElementNode2 nextBlock = ((ElementNode2)paragraph).Siblings(false);
						// An automatic space after is 0 when nothing follows or when the next
						// block is a numbered paragraph following a numbered one; otherwise it is
						// 14.
						after = ((nextBlock == null || (nextBlock == next && paragraph.TertiaryLink().IsNumbered() && next.TertiaryLink().IsNumbered())) ? 0.0 : 14.0);
					}
					else
					{
						after = paragraph.PrimaryLink().GetSpaceAfter();
					}
				}
				else
				{
					// With no next paragraph, an automatic space after is 0.
					after = (paragraph.PrimaryLink().GetSpaceAfterAuto() ? 0.0 : paragraph.PrimaryLink().GetSpaceAfter());
				}
				CellStyleBuilder listInfo = paragraph.Extra();
				IndexedSlot listFormat = paragraph.TertiaryLink();
				int outlineLevel = ((paragraph.PrimaryLink().GetStyle() != null) ? paragraph.PrimaryLink().GetStyle().GetOutlineLevel() : 0);
				// Only ListExportMode.Never rules out simple numbering; IsSimpleNumbering then
				// checks the level itself.
				bool isSimple = listInfo != null && GetOptions().GetListMode() != ListExportMode.Never && IsSimpleNumbering(listFormat.GetLevel());
				// == binds tighter than | and | tighter than &&, so this reads: listInfo present,
				// outline level 0, and either list mode Always or simple numbering. Headings with
				// list data take the paragraph path.
				if (listInfo != null && outlineLevel == 0 && GetOptions().GetListMode() == ListExportMode.Always | isSimple)
				{
					double indent = 0.0;
					// Compares the new item with the innermost open list and decides whether to
					// open a nested list, close lists, continue an item or restart; each path ends
					// with break.
					while (openLists.Count > 0)
					{
						IList<int> lastIndices = openLists.Last().GetIndices();
						IndexedSlot lastFormat = openLists.Last().GetContext().TertiaryLink();
						lastFormat.GetDefinition();
						int lastLevel = lastFormat.GetLevelIndex();
						if (lastLevel != listFormat.GetLevelIndex())
						{
							// When the previous paragraph is one level shallower, or at level 0, a
							// nested list opens inside the current item, indented by the left
							// indent of the enclosing list's paragraph.
							if (previous.TertiaryLink().GetLevel().GetId() + 1 == paragraph.TertiaryLink().GetLevel().GetId() || previous.TertiaryLink().GetLevel().GetId() == 0)
							{
								indent = ((openLists.Count > 0) ? openLists.Last().GetContext().PrimaryLink().GetLeftIndent() : 0.0);
								OpenList(paragraph, isSimple);
								openLists.Add(listInfo);
								break;
							}
							// Otherwise, if the layouts match and are not Bullet, lists deeper
							// than the parent level close and a new list opens; with different
							// layouts, only the lists deeper than this level close.
							if (openLists.Last().GetContext().TertiaryLink().GetLevel().Layout() == listFormat.GetLevel().Layout() && listFormat.GetLevel().Layout() != BorderStyle2.Bullet)
							{
								CloseLists(openLists, listFormat.GetLevelIndex() - 1);
								OpenList(paragraph, isSimple);
							}
							else
							{
								CloseLists(openLists, listFormat.GetLevelIndex());
							}
							indent = ((openLists.Count > 1) ? openLists[listFormat.GetLevelIndex() - 1].GetContext().PrimaryLink().GetLeftIndent() : 0.0);
							// The top entry is replaced by this paragraph's list data, so the next
							// comparison uses its level and indices.
							if (openLists.Count != 0)
							{
								openLists.RemoveAt(openLists.Count - 1);
							}
							openLists.Add(listInfo);
							break;
						}
						if (lastLevel > listFormat.GetLevelIndex())
						{
							CloseLists(openLists, listFormat.GetLevelIndex());
							continue;
						}
						if (lastLevel == listFormat.GetLevelIndex())
						{
							// An Image-layout item at the same level writes no closing tag for the
							// previous item.
							if (listFormat.GetLevel().Layout() == BorderStyle2.Image)
							{
								break;
							}
							// At the same level an item continues the list only when its index
							// follows the last one's; indices 3 then 4 continue, while 3 then 1
							// closes the list at this level so a new one can open.
							if (lastIndices[lastLevel] + 1 != listInfo.GetIndices()[lastLevel])
							{
								CloseLists(openLists, lastLevel - 1);
								break;
							}
							// A continuing item closes the previous item here, since WriteListItem
							// leaves items open, and takes its place on the stack.
							openLists.RemoveAt(openLists.Count - 1);
							indent = ((openLists.Count > 0) ? openLists.Last().GetContext().PrimaryLink().GetLeftIndent() : 0.0);
							styleBuffer.Append(EmbeddedStrings.GetString(-1351953118));
							openLists.Add(listInfo);
							break;
						}
						indent = openLists.Last().GetContext().PrimaryLink().GetLeftIndent();
						OpenList(paragraph, isSimple);
						openLists.Add(listInfo);
						break;
					}
					// With no list open, whether at the start or after lists were closed at level
					// 0, a new top-level list opens with no indent.
					if (openLists.Count == 0)
					{
						indent = 0.0;
						OpenList(paragraph, isSimple);
						openLists.Add(listInfo);
					}
					Margins itemMargins = new Margins(indent, before + spaceBefore, 0.0, 0.0);
					// A list item writes no bottom margin; its space after is carried on and added
					// to the top space of the next block.
					spaceBefore = after;
					WriteListItem(paragraph, itemMargins);
					continue;
				}
				// A paragraph that is not in a list closes every open list first, so it is not
				// written inside one.
				if (openLists.Count > 0)
				{
					CloseLists(openLists, -1);
				}
				// A paragraph takes the carried space plus its own on top and keeps its space
				// after as its bottom margin.
				Margins paragraphMargins = new Margins(0.0, before + spaceBefore, 0.0, after);
				spaceBefore = 0.0;
				WriteParagraph(paragraph, paragraphMargins);
			}
			else
			{
				if (openLists.Count > 0)
				{
					CloseLists(openLists, -1);
				}
				// Any block other than a paragraph also closes open lists first.
				if (block is SequenceNode)
				{
					WriteTable((SequenceNode)block, spaceBefore);
					spaceBefore = 0.0;
				}
				else if (block is ContainerNode4)
				{
					// Contents of a ContainerNode4 are written from its first content list with
					// splitting turned off, and the earlier value is restored afterwards; spacing
					// passes through by ref.
					bool savedAllowSplit = allowSplit;
					allowSplit = false;
					WriteBlocks(((ContainerNode4)block).GetContents().First() as ScopeList, ref spaceBefore);
					allowSplit = savedAllowSplit;
				}
			}
		}
		// Lists still open when the blocks run out are closed, so each call leaves its lists
		// balanced.
		if (openLists.Count > 0)
		{
			CloseLists(openLists, -1);
		}
	}

	/// <summary>
	/// Writes a header or footer group into its own temporary buffer with splitting off, then
	/// copies it to writer between fixed wrapper strings. styleBuffer is null afterwards, so it has
	/// to be set again before more body output.
	/// </summary>
	private void WriteHeaderFooter(ItemGroup2 group, StreamWriter writer)
	{
		allowSplit = false;
		double spacing = 0.0;
		styleBuffer = new CharBuffer();
		WriteBlocks(group.Items(), ref spacing);
		allowSplit = true;
		writer.Write(EmbeddedStrings.GetString(-1351952511));
		writer.Write(styleBuffer.GetBuffer(), 0, styleBuffer.GetCount());
		writer.Write(EmbeddedStrings.GetString(-1351952463));
		styleBuffer = null;
	}

	/// <summary>
	/// Builds all Sections by writing every RootGroup in order. Calling CurrentSection first points
	/// styleBuffer at the Section that the group's blocks go to; spacing carries across group
	/// boundaries.
	/// </summary>
	private void WriteSections()
	{
		double spacing = 0.0;
		foreach (RootGroup source in document.Context2())
		{
			currentSource = source;
			Section section = CurrentSection();
			// When both PageBreak and ColumnBreak are split criteria, each group starts a Section
			// flagged with both, with the group itself as its trigger node.
			if ((GetOptions().GetSplitCriteria() & (SplitCriteria.PageBreak | SplitCriteria.ColumnBreak)) == (SplitCriteria.PageBreak | SplitCriteria.ColumnBreak))
			{
				section.Flags = SplitCriteria.PageBreak | SplitCriteria.ColumnBreak;
				section.Node = source;
			}
			WriteBlocks(source.Items(), ref spacing);
		}
	}

	/// <summary>
	/// Writes one Section's body between fixed wrapper strings, adding headers and footers from its
	/// source group according to GetHeaderFooterMode. They are added per Section, so a group split
	/// into several Sections repeats them.
	/// </summary>
	private void WriteSection(StreamWriter writer, Section section)
	{
		RootGroup source = section.Source;
		writer.Write(EmbeddedStrings.GetString(-1351952418));
		switch (GetOptions().GetHeaderFooterMode())
		{
		// EachSection puts the first-page header and footer around every Section, and EvenPages
		// does the same with the even-page slots.
		case HeaderFooterMode.EachSection:
		{
			ItemGroup2 group = source.Groups()[HeaderFooterSlot.HeaderFirst];
			if (group != null)
			{
				WriteHeaderFooter(group, writer);
			}
			writer.Write(section.Output.GetBuffer(), 0, section.Output.GetCount());
			group = source.Groups()[HeaderFooterSlot.FooterFirst];
			if (group != null)
			{
				WriteHeaderFooter(group, writer);
			}
			break;
		}
		case HeaderFooterMode.EvenPages:
		{
			ItemGroup2 group = source.Groups()[HeaderFooterSlot.HeaderEven];
			if (group != null)
			{
				WriteHeaderFooter(group, writer);
			}
			writer.Write(section.Output.GetBuffer(), 0, section.Output.GetCount());
			group = source.Groups()[HeaderFooterSlot.FooterEven];
			if (group != null)
			{
				WriteHeaderFooter(group, writer);
			}
			break;
		}
		case HeaderFooterMode.FirstAndLast:
		{
			// FirstAndLast writes the first-page header only for Sections from the first group
			// (Previous null) and the first-page footer only for Sections from the last group
			// (Next null).
			if (source.Previous() == null)
			{
				ItemGroup2 group = source.Groups()[HeaderFooterSlot.HeaderFirst];
				if (group != null)
				{
					WriteHeaderFooter(group, writer);
				}
			}
			writer.Write(section.Output.GetBuffer(), 0, section.Output.GetCount());
			if (source.Next() == null)
			{
				ItemGroup2 group = source.Groups()[HeaderFooterSlot.FooterFirst];
				if (group != null)
				{
					WriteHeaderFooter(group, writer);
				}
			}
			break;
		}
		// Any other mode writes the body alone.
		default:
			writer.Write(section.Output.GetBuffer(), 0, section.Output.GetCount());
			break;
		}
		writer.Write(EmbeddedStrings.GetString(-1351952431));
	}

	/// <summary>
	/// Writes every Section into output in order; unless GetBodyOnly is set, it adds the encoding
	/// declaration and the document head before them and fixed closing strings after.
	/// </summary>
	private void WriteSingleFile(Stream output)
	{
		StreamWriter streamWriter = new StreamWriter(output, options.GetEncoding());
		if (!options.GetBodyOnly())
		{
			WriteEncodingDeclaration(streamWriter);
			streamWriter.Write(EmbeddedStrings.GetString(-1351947173));
			streamWriter.Write(EmbeddedStrings.GetString(-1351947188));
			WriteDocumentHeader(streamWriter, base.GetDocumentTitle());
			streamWriter.Write(EmbeddedStrings.GetString(-1351947168));
		}
		foreach (Section section in sections)
		{
			WriteSection(streamWriter, section);
		}
		if (!options.GetBodyOnly())
		{
			streamWriter.Write(EmbeddedStrings.GetString(-1351947117));
			streamWriter.Write(EmbeddedStrings.GetString(-1351947133));
		}
		// The writer is flushed, not disposed, because disposing a StreamWriter also closes
		// output.
		streamWriter.Flush();
	}

	/// <summary>
	/// Writes each Section to its own part file and then writes output as an index page, with one
	/// link paragraph per part collected in links.
	/// </summary>
	private void WriteWithIndex(Stream output)
	{
		// The index title is the source file name without its extension, or empty when there is no
		// source path.
		string text = (string.IsNullOrWhiteSpace(((FileHandler)options).GetSourcePath()) ? string.Empty : Path.GetFileNameWithoutExtension(((FileHandler)options).GetSourcePath()));
		StreamWriter streamWriter = new StreamWriter(output, options.GetEncoding());
		WriteEncodingDeclaration(streamWriter);
		streamWriter.Write(EmbeddedStrings.GetString(-1351947173));
		streamWriter.Write(EmbeddedStrings.GetString(-1351947188));
		WriteDocumentHeader(streamWriter, text);
		streamWriter.Write(EmbeddedStrings.GetString(-1351952447));
		CharBuffer links = new CharBuffer();
		// With no source path, the base name and extension come from fixed defaults.
		string baseName = (string.IsNullOrWhiteSpace(((FileHandler)options).GetSourcePath()) ? EmbeddedStrings.GetString(-1351952398) : Path.GetFileNameWithoutExtension(((FileHandler)options).GetSourcePath()));
		string extension = (string.IsNullOrWhiteSpace(((FileHandler)options).GetSourcePath()) ? EmbeddedStrings.GetString(-1352079806) : Path.GetExtension(((FileHandler)options).GetSourcePath()));
		for (int i = 0; i < sections.Count; i++)
		{
			Section section = sections[i];
			bool keepOpen = false;
			// Part numbers start at 1 here, so parts are named base1, base2 and so on.
			string partName = baseName + (i + 1);
			string fileName = partName + extension;
			Stream stream = null;
			// A part-saving handler can supply a stream, change the file name (and the part name
			// taken from it), and decide whether the stream stays open.
			if (GetOptions().GetPartSavingHandler() != null)
			{
				PartSavingArgs args = new PartSavingArgs(document);
				args.SetFileName(fileName);
				GetOptions().GetPartSavingHandler().OnPartSaving(args);
				keepOpen = args.KeepStreamOpen();
				stream = args.GetStream();
				fileName = args.GetFileName();
				partName = Path.GetFileNameWithoutExtension(fileName);
			}
			// Each part is built in full in a memory stream and then copied to the target in one
			// step.
			using (StreamWriter partWriter = new StreamWriter(new MemoryStream(), options.GetEncoding()))
			{
				WriteEncodingDeclaration(partWriter);
				partWriter.Write(EmbeddedStrings.GetString(-1351947173));
				partWriter.Write(EmbeddedStrings.GetString(-1351947188));
				WriteDocumentHeader(partWriter, partName);
				partWriter.Write(EmbeddedStrings.GetString(-1351952447));
				WriteSection(partWriter, section);
				partWriter.Write(EmbeddedStrings.GetString(-1351952407));
				partWriter.Write(EmbeddedStrings.GetString(-1351952869));
				partWriter.Flush();
				if (stream == null)
				{
					string path;
					// Without a handler stream, parts are written next to the source file, or to
					// the current directory when the path has no directory; FileMode.Create
					// overwrites an existing file.
					if (string.IsNullOrWhiteSpace(((FileHandler)options).GetSourcePath()))
					{
						path = Directory.GetCurrentDirectory();
					}
					else
					{
						path = Path.GetDirectoryName(((FileHandler)options).GetSourcePath());
						if (string.IsNullOrWhiteSpace(path))
						{
							path = Directory.GetCurrentDirectory();
						}
					}
					path = Path.Combine(path, fileName);
					using FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
					((MemoryStream)partWriter.BaseStream).WriteTo(fileStream);
				}
				else
				{
					try
					{
						((MemoryStream)partWriter.BaseStream).WriteTo(stream);
					}
					finally
					{
						// A stream from the handler is disposed after the copy unless the handler
						// asked to keep it open.
						if (!keepOpen)
						{
							stream.Dispose();
						}
					}
				}
			}
			ControlNode link = null;
			// Heading Sections link through the paragraph returned by heading.Ancestors(false),
			// which gets a HyperlinkField to the part file filled from the heading's inline items.
			// Other Sections get a new paragraph with a hyperlink labeled by partName.
			if ((section.Flags & SplitCriteria.Heading) == SplitCriteria.Heading && section.Node is ControlNode)
			{
				ControlNode heading = (ControlNode)section.Node;
				link = heading.Ancestors(false);
				HyperlinkField hyperlink = new HyperlinkField(document, fileName);
				hyperlink.Ancestors(false);
				link.Context2().Add(hyperlink);
				foreach (NodeAxis item in heading.Context2())
				{
					if (hyperlink.Children().Items().Contains(((TreeNode2)item).CreateRange()))
					{
						hyperlink.Children().Add(item.Ancestors(true));
					}
				}
			}
			else if (!string.IsNullOrWhiteSpace(fileName))
			{
				link = new ControlNode(document);
				HyperlinkField hyperlink = new HyperlinkField(document, fileName, partName);
				hyperlink.Ancestors(false);
				link.Context2().Add(hyperlink);
			}
			// The link paragraph is written into links with splitting off, so writing the index
			// adds no Sections while sections is being looped over.
			allowSplit = false;
			styleBuffer = links;
			WriteParagraph(link, default(Margins));
			styleBuffer = null;
		}
		// The links gathered for all parts follow the index head, after every part has been saved.
		streamWriter.Write(links.GetBuffer(), 0, links.GetCount());
		streamWriter.Write(EmbeddedStrings.GetString(-1351952407));
		streamWriter.Write(EmbeddedStrings.GetString(-1351952869));
		streamWriter.Flush();
	}

	/// <summary>
	/// Writes each Section as a separate document: the first goes to output, and later ones go to
	/// handler streams or to files beside the source.
	/// </summary>
	private void WriteSplitFiles(Stream output)
	{
		string baseName = (string.IsNullOrWhiteSpace(((FileHandler)options).GetSourcePath()) ? EmbeddedStrings.GetString(-1351952398) : Path.GetFileNameWithoutExtension(((FileHandler)options).GetSourcePath()));
		string extension = (string.IsNullOrWhiteSpace(((FileHandler)options).GetSourcePath()) ? EmbeddedStrings.GetString(-1352079806) : Path.GetExtension(((FileHandler)options).GetSourcePath()));
		for (int i = 0; i < sections.Count; i++)
		{
			Section section = sections[i];
			bool keepOpen = false;
			// The first part uses the bare base name and later parts add their index, giving base,
			// base1, base2.
			string partName = ((i > 0) ? (baseName + i) : baseName);
			string fileName = partName + extension;
			Stream stream = null;
			// output is kept open for the first part, and the part-saving handler is asked only
			// for later parts.
			if (i == 0)
			{
				keepOpen = true;
				stream = output;
			}
			else if (GetOptions().GetPartSavingHandler() != null)
			{
				PartSavingArgs args = new PartSavingArgs(document);
				args.SetFileName(fileName);
				GetOptions().GetPartSavingHandler().OnPartSaving(args);
				keepOpen = args.KeepStreamOpen();
				stream = args.GetStream();
				fileName = args.GetFileName();
				partName = Path.GetFileNameWithoutExtension(fileName);
			}
			using (StreamWriter streamWriter = new StreamWriter(new MemoryStream(), options.GetEncoding()))
			{
				WriteEncodingDeclaration(streamWriter);
				streamWriter.Write(EmbeddedStrings.GetString(-1351947173));
				streamWriter.Write(EmbeddedStrings.GetString(-1351947188));
				WriteDocumentHeader(streamWriter, partName);
				streamWriter.Write(EmbeddedStrings.GetString(-1351952447));
				WriteSection(streamWriter, section);
				streamWriter.Write(EmbeddedStrings.GetString(-1351952407));
				streamWriter.Write(EmbeddedStrings.GetString(-1351952869));
				streamWriter.Flush();
				if (stream == null)
				{
					string path;
					if (string.IsNullOrWhiteSpace(((FileHandler)options).GetSourcePath()))
					{
						path = Directory.GetCurrentDirectory();
					}
					else
					{
						path = Path.GetDirectoryName(((FileHandler)options).GetSourcePath());
						if (string.IsNullOrWhiteSpace(path))
						{
							path = Directory.GetCurrentDirectory();
						}
					}
					path = Path.Combine(path, fileName);
					using FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
					((MemoryStream)streamWriter.BaseStream).WriteTo(fileStream);
					// A part written to a file skips the stream copy and disposal below.
					continue;
				}
				try
				{
					((MemoryStream)streamWriter.BaseStream).WriteTo(stream);
				}
				finally
				{
					if (!keepOpen)
					{
						stream.Dispose();
					}
				}
			}
		}
	}

	/// <summary>
	/// Entry point. It sets options and document, resolves stylesheet and image paths, resets list
	/// state, builds all Sections, then picks an output mode.
	/// </summary>
	public void Save(DocumentModel document, Stream output, FileHandler handler)
	{
		options = (HtmlSaveOptions)(object)handler;
		this.document = document;
		// External paths are resolved only in External stylesheet mode; image paths are resolved
		// in every mode.
		if (options.GetStyleSheetMode() == StyleSheetMode.External)
		{
			ResolvePaths();
		}
		base.ResolveImagePaths();
		// List state is reset before any list is written, so counter numbering starts at 1 and the
		// list reset block is written again for this save.
		listStyleCounter = 0;
		needsListStyleReset = true;
		IEnumerable<CellStyleBuilder> value = this.document.EnumerateElements();
		WriteSections();
		// One file is written when splitting is off, or when only one Section came out and no
		// index was requested; otherwise CreateIndex picks the index layout over plain split
		// files.
		if (GetOptions().GetSplitCriteria() == SplitCriteria.None || (sections.Count == 1 && !GetOptions().GetCreateIndex()))
		{
			WriteSingleFile(output);
		}
		else if (GetOptions().GetCreateIndex())
		{
			WriteWithIndex(output);
		}
		else
		{
			WriteSplitFiles(output);
		}
		GC.KeepAlive(value);
	}

	/// <summary>
	/// One output unit: the body markup written while it was current, plus the data WriteSection
	/// and WriteWithIndex need to write it.
	/// </summary>
	private sealed class Section
	{
		/// <summary>
		/// Root group whose header and footer slots WriteSection uses for this Section.
		/// </summary>
		public RootGroup Source;

		/// <summary>
		/// Node that started the Section: a heading paragraph, a break node or a root group;
		/// WriteWithIndex uses heading paragraphs to build link text.
		/// </summary>
		public TreeNode2 Node;

		/// <summary>
		/// Split criteria OR-ed in by every trigger that landed on this Section.
		/// </summary>
		public SplitCriteria Flags;

		/// <summary>
		/// Outline level of the heading that started the Section; it is only set for heading
		/// splits.
		/// </summary>
		public int Level;

		/// <summary>
		/// Body markup; CurrentSection starts a new Section only after this buffer is non-empty.
		/// </summary>
		public CharBuffer Output = new CharBuffer();
	}
}
