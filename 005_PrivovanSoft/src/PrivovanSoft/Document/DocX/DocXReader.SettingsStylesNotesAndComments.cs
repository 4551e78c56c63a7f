/*
 * Reads the settings, theme, styles, footnote/endnote, comment and main-body XML parts of a
 * word-processing package into the document model held in naj and into this reader's fields. Each
 * reader walks the child elements of one part and switches on their local names, so unknown
 * elements are skipped. Notes, comments and the body share currentParagraphs: each clears it and
 * pushes its target block collection before ProcessBlocks fills that collection through a
 * PassThru. ReadComments returns a paraId-keyed map that ReadExtendedComments needs afterwards to
 * link replies and resolved flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// Reads the settings part. A document without a root element changes nothing, and element
		/// names missing from the switch are ignored.
		/// </summary>
		void ReadSettings(XDocument attachedTemplate)
		{
			if (attachedTemplate.Root == null)
				return;
			foreach (var el in attachedTemplate.Root.Elements())
			{
				string localName = el.Name.LocalName;
				switch (localName)
				{
					case "clrSchemeMapping":
					{
						// Builds a fresh map in which each slot takes the colour nbk currently
						// holds for the theme colour named by the attribute. A missing attribute
						// maps the slot to itself, and accent1="accent2" gives Accent1 the colour
						// nbk held for Accent2. Reading from the old nbk while writing a new
						// dictionary keeps a remapped slot from feeding into a later lookup. Each
						// referenced theme colour must already be present in nbk for the lookup to
						// find it.
						var colorMap = new Dictionary<ST_ThemeColor, Color>();
						colorMap[ST_ThemeColor.Accent1] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "accent1").GetValueOrDefault(ST_ThemeColor.Accent1)];
						colorMap[ST_ThemeColor.Accent2] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "accent2").GetValueOrDefault(ST_ThemeColor.Accent2)];
						colorMap[ST_ThemeColor.Accent3] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "accent3").GetValueOrDefault(ST_ThemeColor.Accent3)];
						colorMap[ST_ThemeColor.Accent4] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "accent4").GetValueOrDefault(ST_ThemeColor.Accent4)];
						colorMap[ST_ThemeColor.Accent5] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "accent5").GetValueOrDefault(ST_ThemeColor.Accent5)];
						colorMap[ST_ThemeColor.Accent6] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "accent6").GetValueOrDefault(ST_ThemeColor.Accent6)];
						colorMap[ST_ThemeColor.Light1] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "bg1").GetValueOrDefault(ST_ThemeColor.Light1)];
						colorMap[ST_ThemeColor.Light2] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "bg2").GetValueOrDefault(ST_ThemeColor.Light2)];
						colorMap[ST_ThemeColor.FollowedHyperlink] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "followedHyperlink").GetValueOrDefault(ST_ThemeColor.FollowedHyperlink)];
						colorMap[ST_ThemeColor.Hyperlink] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "hyperlink").GetValueOrDefault(ST_ThemeColor.Hyperlink)];
						colorMap[ST_ThemeColor.Dark1] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "t1").GetValueOrDefault(ST_ThemeColor.Dark1)];
						colorMap[ST_ThemeColor.Dark2] = nbk[el.GetAttr<ST_ThemeColor?>(xmlns.w, "t2").GetValueOrDefault(ST_ThemeColor.Dark2)];
						// Only the twelve slots written above remain after the swap; any other
						// keys the old nbk held are dropped.
						nbk = colorMap;
						break;
					}
					case "themeFontLang":
					{
						// Each of the three culture names is handled on its own, so one bad name
						// does not block the others. A missing or empty name leaves the previous
						// culture in place.
						string valueAsString0 = el.GetValAttr<string>(xmlns.w);
						if (!string.IsNullOrEmpty(valueAsString0))
						{
							try
							{
								// An unrecognised culture name makes the constructor throw; the
								// empty catch keeps the earlier value of nbf.
								nbf = new CultureInfo(valueAsString0);
							}
							catch
							{
							}
						}
						string valueAsString1 = el.GetAttr<string>(xmlns.w, "bidi");
						if (!string.IsNullOrEmpty(valueAsString1))
						{
							try
							{
								nbg = new CultureInfo(valueAsString1);
							}
							catch
							{
							}
						}
						string valueAsString2 = el.GetAttr<string>(xmlns.w, "eastAsia");
						if (!string.IsNullOrEmpty(valueAsString2))
						{
							try
							{
								nbh = new CultureInfo(valueAsString2);
							}
							catch
							{
							}
						}
						break;
					}
					case "zoom":
					{
						// The percent attribute may carry a trailing percent sign, so "150%" is
						// trimmed to "150" and stored as 150. Without the attribute ZoomPercentage
						// is left unchanged.
						string zoomAsString = el.GetAttr<string>(xmlns.w, "percent");
						if (!string.IsNullOrEmpty(zoomAsString))
						{
							zoomAsString = zoomAsString.TrimEnd('%');
							int zoom = 100;
							int.TryParse(zoomAsString, out zoom);
							naj.Settings.ZoomPercentage = zoom;
						}
						// The zoom type comes from val and is read whether or not a percent was
						// given; it falls back to None when absent.
						naj.Settings.ZoomType = el.GetValAttr<ZoomType?>(xmlns.w).GetValueOrDefault(ZoomType.None);
						break;
					}
					case "trackChanges":
						// The element's presence alone turns revision tracking on; no attribute of
						// it is read.
						naj.Settings.TrackRevisions = true;
						break;
					case "defaultTabStop":
						// The tab stop is stored in twips and converted to points at 20 twips per
						// point, so 720 becomes 36.
						naj.Settings.DefaultTabStop = LengthUnitConverter.Convert(el.GetValAttr<int>(xmlns.w), LengthUnit.Twip, LengthUnit.Point);
						break;
					case "characterSpacingControl":
						naj.Settings.CharacterSpacingControl = el.GetValAttr<CharacterSpacingControl?>(xmlns.w).GetValueOrDefault(CharacterSpacingControl.DoNotCompress);
						break;
					case "evenAndOddHeaders":
						naj.Settings.HasFacingPages = true;
						break;
					case "mirrorMargins":
						naj.Settings.MirrorMargins = true;
						break;
					case "compat":
						// Only the four child names tested below change settings; any other
						// compatibility child is ignored.
						foreach (var el1 in el.Elements())
						{
							string localName1 = el1.Name.LocalName;
							if (localName1 == "doNotUseIndentAsNumberingTabStop")
							{
								naj.Settings.UseIndentAsNumberingTabStop = false;
								continue;
							}
							if (localName1 == "doNotUseHTMLParagraphAutoSpacing")
							{
								naj.Settings.UseHtmlParagraphAutoSpacing = false;
								continue;
							}
							if (localName1 == "splitPgBreakAndParaMark")
							{
								naj.Settings.SplitPageBreakAndParagraphMark = true;
								continue;
							}
							// Only a compatSetting whose name is compatibilityMode is read, and
							// its integer val is stored as it stands, for example 15.
							if (localName1 == "compatSetting" && el1.GetAttr<string>(xmlns.w, "name") == "compatibilityMode")
							{
								naj.Settings.CompatibilityMode = el1.GetValAttr<int>(xmlns.w);
							}
						}
						break;
					case "documentProtection":
					{
						// The protection attributes, including hash, salt and spin count, are
						// copied into the model as written; nothing here checks a password or
						// recomputes the hash.
						DocumentEditProtection ep = naj.EditProtection;
						DocumentProtection docProtection = ep.Protection;
						ep.EnforceEditingRestriction = el.GetAttr<bool>(xmlns.w, "enforcement");
						// A missing or unknown edit type becomes None.
						ep.EditingRestriction = el.GetAttr<EditingRestrictionType?>(xmlns.w, "edit").GetValueOrDefault(EditingRestrictionType.None);
						ep.LimitFormatting = el.GetAttr<bool>(xmlns.w, "formatting");
						docProtection.CryptProviderType = el.GetAttr<string>(xmlns.w, "cryptProviderType");
						docProtection.CryptAlgorithmClass = el.GetAttr<string>(xmlns.w, "cryptAlgorithmClass");
						docProtection.CryptAlgorithmType = el.GetAttr<string>(xmlns.w, "cryptAlgorithmType");
						docProtection.CryptAlgorithmSid = el.GetAttr<int>(xmlns.w, "cryptAlgorithmSid");
						docProtection.CryptSpinCount = el.GetAttr<int>(xmlns.w, "cryptSpinCount");
						docProtection.Hash = el.GetAttr<string>(xmlns.w, "hash");
						docProtection.Salt = el.GetAttr<string>(xmlns.w, "salt");
						break;
					}
					case "writeProtection":
					{
						// Write protection uses the same crypt and hash attributes as document
						// protection but stores them in naj.WriteProtection.
						naj.WriteProtection.ReadOnlyRecommended = el.GetAttr<bool>(xmlns.w, "recommended");
						DocumentProtection docProtection = naj.WriteProtection.Protection;
						docProtection.CryptProviderType = el.GetAttr<string>(xmlns.w, "cryptProviderType");
						docProtection.CryptAlgorithmClass = el.GetAttr<string>(xmlns.w, "cryptAlgorithmClass");
						docProtection.CryptAlgorithmType = el.GetAttr<string>(xmlns.w, "cryptAlgorithmType");
						docProtection.CryptAlgorithmSid = el.GetAttr<int>(xmlns.w, "cryptAlgorithmSid");
						docProtection.CryptSpinCount = el.GetAttr<int>(xmlns.w, "cryptSpinCount");
						docProtection.Hash = el.GetAttr<string>(xmlns.w, "hash");
						docProtection.Salt = el.GetAttr<string>(xmlns.w, "salt");
						break;
					}
					case "footnotePr":
						ReadNoteSettings(el, naj.Settings.Footnote);
						break;
					case "footnote":
						// A footnote element without val sets the column count to 0.
						naj.Settings.Footnote.ColumnCount = el.GetValAttr<int?>(xmlns.w).GetValueOrDefault(0);
						break;
					case "endnotePr":
						ReadNoteSettings(el, naj.Settings.Endnote);
						break;
					case "endnote":
						naj.Settings.Endnote.ColumnCount = el.GetValAttr<int?>(xmlns.w).GetValueOrDefault(0);
						break;
					case "docVars":
						// Variables with blank names are skipped; if a name repeats, the later
						// value overwrites the earlier one.
						foreach (var el1 in el.Elements_withoutNS(xmlns.w.GetName("docVar")))
						{
							string varName = el1.GetAttr<string>(xmlns.w, "name");
							if (!string.IsNullOrWhiteSpace(varName))
							{
								naj.Settings.Variables[varName] = el1.GetValAttr<string>(xmlns.w);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Each child whose local name parses to a theme colour other than None gets the colour
		/// parsed from its first child element. Names that do not parse are skipped, and existing
		/// entries in nbk are overwritten.
		/// </summary>
		void ReadThemeColorMap(XElement el)
		{
			foreach (var el1 in el.Elements())
			{
				ST_ThemeColor colorKey = el1.Name.LocalName.StringAsT<ST_ThemeColor?>().GetValueOrDefault(ST_ThemeColor.None);
				if (colorKey != ST_ThemeColor.None)
				{
					var child = el1.Elements().FirstOrDefault();
					nbk[colorKey] = ParseColor(child, xmlns.empty, false);
				}
			}
		}

		/// <summary>
		/// The same routine serves the major and minor font lists; isMajor only chooses which set
		/// of fields receives each typeface.
		/// </summary>
		void ReadAFontScheme(XElement major, bool isMajor)
		{
			foreach (var f in major.Elements())
			{
				string script = f.GetAttr<string>("typeface");
				string localName = f.Name.LocalName;
				// Latin, east-Asian and complex-script entries go to separate fields; any other
				// child of the list is ignored.
				if (localName == "latin")
				{
					if (isMajor)
						naz = script;
					else
						nbc = script;
				}
				else if (localName == "ea")
				{
					if (isMajor)
						nbb = script;
					else
						nbe = script;
				}
				else if (localName == "cs")
				{
					if (isMajor)
						nba = script;
					else
						nbd = script;
				}
			}
		}

		/// <summary>
		/// Reads the theme part. Without a root or a themeElements child, the colour map, style
		/// lists and fonts keep their earlier values.
		/// </summary>
		void ReadTheme(XDocument attachedTemplate)
		{
			if (attachedTemplate.Root == null)
				return;
			XElement element = attachedTemplate.Root.Element_withoutNS(XName.Get("themeElements", xmlns.a.NamespaceName));
			if (element == null)
				return;
			foreach (var el in element.Elements())
			{
				string localName = el.Name.LocalName;
				if (localName == "clrScheme")
				{
					ReadThemeColorMap(el);
				}
				else if (localName == "fmtScheme")
				{
					var theme = el;
					{
						// Fills are appended to nbl in document order, so an entry's index in the
						// list matches its position in fillStyleLst.
						var fillStyleList = theme.Element_withoutNS(XName.Get("fillStyleLst", xmlns.a.NamespaceName));
						if (fillStyleList != null)
						{
							foreach (var fillNode in fillStyleList.Elements())
							{
								// Every child of the fill list is parsed, not only known fill
								// names, so positions stay aligned with the source list.
								var b = ParseBrush(fillNode, new PrivovanSoft.Document.Drawing.Brush());
								nbl.Add(b);
							}
						}

						var outlineStyleList = theme.Element_withoutNS(XName.Get("lnStyleLst", xmlns.a.NamespaceName));
						if (outlineStyleList != null)
						{
							// Only ln children are read from the line style list, and each gets a
							// new Pen before ParseOutline fills it.
							foreach (var outlineNode in outlineStyleList.Elements_withoutNS(XName.Get("ln", xmlns.a.NamespaceName)))
							{
								var pen = new PrivovanSoft.Document.Drawing.Pen();
								ParseOutline(outlineNode, pen);
								nbn.Add(pen);
							}
						}

						var lineBrushes = theme.Element_withoutNS(XName.Get("bgFillStyleLst", xmlns.a.NamespaceName));
						if (lineBrushes == null)
						{
							// Background fills are the last step of this branch, so continue only
							// moves on to the next theme element.
							continue;
						}
						foreach (var lineBrushNode in lineBrushes.Elements())
						{
							// Background fills go into nbm, kept apart from the ordinary fills in
							// nbl.
							var b = ParseBrush(lineBrushNode, new PrivovanSoft.Document.Drawing.Brush());
							nbm.Add(b);
						}
					}
				}
				else
				{
					if (localName == "fontScheme")
					{
						// The major font list is read first; a missing minor list leaves the minor
						// font fields unchanged.
						var majorFont = el.Element_withoutNS(XName.Get("majorFont", xmlns.a.NamespaceName));
						if (majorFont != null)
						{
							ReadAFontScheme(majorFont, true);
						}

						var minorFont = el.Element_withoutNS(XName.Get("minorFont", xmlns.a.NamespaceName));
						if (minorFont == null)
						{
							continue;
						}
						ReadAFontScheme(minorFont, false);
					}
				}
			}
		}

		/// <summary>
		/// Replaces the document-wide default formats.
		/// </summary>
		void ReadDocDefaults(XElement docDefaults)
		{
			foreach (var el in docDefaults.Elements())
			{
				string localName = el.Name.LocalName;
				if (localName == "rPrDefault")
				{
					// A new default format is created even when rPr is missing, leaving an empty
					// default in place of any earlier one.
					naj.DefaultCharacterFormat = new CharacterFormat();
					var runProperties = el.Element_withoutNS(XName.Get("rPr", xmlns.w.NamespaceName));
					if (runProperties == null)
					{
						continue;
					}
					ReadCharacterFormat(runProperties, naj.DefaultCharacterFormat);
				}
				else if (localName == "pPrDefault")
				{
					// As with run defaults, a pPrDefault without pPr still resets the paragraph
					// default to an empty format.
					naj.DefaultParagraphFormat = new ParagraphFormat();
					var paraProperties = el.Element_withoutNS(XName.Get("pPr", xmlns.w.NamespaceName));
					if (paraProperties != null)
					{
						ReadParagraphFormat(paraProperties, naj.DefaultParagraphFormat);
					}
				}
			}
		}

		/// <summary>
		/// Reads the styles part in two passes. The first registers styles in nat by styleId, and
		/// the second links base styles once all of them are known, so a style may be based on one
		/// defined later in the part.
		/// </summary>
		void ReadStyles(XDocument styles)
		{
			// Holds pairs of a style and the styleId it is based on, for every style type and not
			// only paragraphs.
			var paraStyleBases = new List<object[]>();
			foreach (var el in styles.Root.Elements())
			{
				string localName = el.Name.LocalName;
				if (localName == "docDefaults")
				{
					ReadDocDefaults(el);
				}
				else
				{
					if (localName != "style")
						continue;

					string styleId = el.GetAttr<string>(xmlns.w, "styleId");
					// Styles with no id are skipped, and for a repeated id the first one read is
					// kept.
					if (string.IsNullOrEmpty(styleId) || nat.ContainsKey(styleId))
					{
						continue;
					}
					string basedOn;
					var styleType = el.GetAttr<StyleType?>(xmlns.w, "type");
					if (!styleType.HasValue)
					{
						continue;
					}
					bool isDefault = el.GetAttr<bool?>(xmlns.w, "default").GetValueOrDefault(false);
					Style style = null;
					basedOn = null;
					switch (styleType.Value)
					{
						case StyleType.Character:
							style = ReadCharacterStyle(el, out basedOn);
							break;
						case StyleType.Paragraph:
							style = ReadParagraphStyle(el, out basedOn);
							break;
						case StyleType.Table:
							style = ReadTableStyle(el, out basedOn);
							break;
						// Types other than character, paragraph and table are not registered at
						// all.
						default:
							continue;
					}

					nat.Add(styleId, style);
					if (!string.IsNullOrEmpty(basedOn))
					{
						paraStyleBases.Add(new object[] { style, basedOn });
					}
					if (isDefault)
					{
						style.IsDefault = true;
					}
				}
			}

			foreach (var x in paraStyleBases)
			{
				var style = (Style)x[0];
				string baseStyle = (string)x[1];
				// A base is linked only when it exists and has the same style type, so a paragraph
				// style based on a character style is left without a base.
				if (nat.TryGetValue(baseStyle, out Style value) && style.StyleType == value.StyleType)
				{
					style.BaseStyle = value;
				}
			}
		}

		/// <summary>
		/// Reads a footnotes or endnotes part. Both element names are accepted whatever noteType
		/// is, and entries with a blank id are skipped.
		/// </summary>
		void ReadNotes(XDocument doc, Dictionary<string, Note> stories, NoteType noteType)
		{
			foreach (var el in doc.Root.Elements().Where(n => n.Name.LocalName == "footnote" || n.Name.LocalName == "endnote"))
			{
				string id = el.GetAttr<string>(xmlns.w, "id");

				if (string.IsNullOrWhiteSpace(id))
				{
					continue;
				}

				var type = el.GetAttr<string>(xmlns.w, "type");
				if (type == "separator")
				{
					// Separator entries are written into the settings' separator block collection,
					// not into a Note; it is cleared first, so if several separator entries exist
					// only the last one's content remains.
					currentParagraphs.Clear();
					if (noteType == NoteType.Endnote)
					{
						currentParagraphs.Push(naj.Settings.EndnoteSeparator);
					}
					else
					{
						currentParagraphs.Push(naj.Settings.FootnoteSeparator);
					}
					currentParagraphs.Peek().Clear();
					var r = new PassThru(this, el);
					ProcessBlocks(r);
				}
				else if (type == "continuationSeparator")
				{
					currentParagraphs.Clear();
					if (noteType == NoteType.Endnote)
					{
						currentParagraphs.Push(naj.Settings.EndnoteContinuationSeparator);
					}
					else
					{
						currentParagraphs.Push(naj.Settings.FootnoteContinuationSeparator);
					}
					currentParagraphs.Peek().Clear();
					var r = new PassThru(this, el);
					ProcessBlocks(r);
				}
				else
				{
					// Ordinary entries become new notes keyed by id; a repeated id replaces the
					// earlier note in stories.
					var story = new Note(naj, noteType);
					stories[id] = story;
					currentParagraphs.Clear();
					currentParagraphs.Push(story.Blocks);
					var r = new PassThru(this, el);
					ProcessBlocks(r);
				}
			}
		}

		/// <summary>
		/// Reads the comments part. Comments are registered in nay by id and added to naj.Comments.
		/// A missing id, or one already in nay, is skipped, so the first comment with an id wins.
		/// </summary>
		Dictionary<string, Comment> ReadComments(XDocument doc)
		{
			var extendedComments = new Dictionary<string, Comment>();
			foreach (var el in doc.Root.Elements().Where(n => n.Name.LocalName == "comment"))
			{
				string id = el.GetAttr<string>(xmlns.w, "id");
				if (!string.IsNullOrEmpty(id) && !nay.ContainsKey(id))
				{
					var comment = new Comment(naj);
					comment.Author = el.GetAttr<string>(xmlns.w, "author");
					comment.Initials = el.GetAttr<string>(xmlns.w, "initials");
					DateTime d;
					// The date is parsed with the invariant culture and converted to UTC. An
					// unparseable or missing date leaves Date unchanged.
					if (DateTime.TryParse(el.GetAttr<string>(xmlns.w, "date"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out d))
						comment.Date = d;

					currentParagraphs.Clear();
					currentParagraphs.Push(comment.Blocks);
					var r = new PassThru(this, el);
					ProcessBlocks(r);
					// Only direct paragraph children are considered, and the last one is taken.
					var commentPara = el.Elements_withoutNS(XName.Get("p", xmlns.w.NamespaceName)).LastOrDefault();
					if (commentPara != null)
					{
						// The paraId of the last paragraph links this comment to its threaded
						// entry in the extended part.
						var paraId = commentPara.GetAttr<string>(xmlns.w14, "paraId");
						if (!string.IsNullOrEmpty(paraId))
						{
							// Comments without a paraId are left out of the returned map, so
							// extended data cannot reach them.
							extendedComments[paraId] = comment;
						}
					}

					nay[id] = comment;
					naj.Comments.Add(comment);
				}
			}
			return extendedComments;
		}

		/// <summary>
		/// Applies threading and resolved flags from the extended comments part. Entries whose
		/// paraId matches no comment from ReadComments are skipped.
		/// </summary>
		void ReadExtendedComments(XDocument comExDoc, Dictionary<string, Comment> extendedComments)
		{
			foreach (var el in comExDoc.Root.Elements().Where(n => n.Name.LocalName == "commentEx"))
			{
				var paraId = el.GetAttr<string>(xmlns.w15, "paraId");
				Comment comment;

				if (!extendedComments.TryGetValue(paraId, out comment))
				{
					continue;
				}
				var pid = el.GetAttr<string>(xmlns.w15, "paraIdParent");
				Comment parentComment;
				// A reply is linked only when its parent paraId also belongs to a comment in the
				// map.
				if (!string.IsNullOrEmpty(pid) && extendedComments.TryGetValue(pid, out parentComment))
				{
					comment.ReplyTo = parentComment;
				}
				comment.Resolved = el.GetAttr<bool>(xmlns.w15, "done");
			}
		}

		/// <summary>
		/// Loads the main document part, fills Body with its blocks, and finishes the final section
		/// and the page background. When unsupported features are preserved, it also rewrites the
		/// part.
		/// </summary>
		void ProcessMainDocument()
		{
			var mainContentStream = nal.GetStream();
			try
			{
				XDocument main = XDocument.Load(mainContentStream);

				XElement body = main.Root.Element_withoutNS(XName.Get("body", xmlns.w.NamespaceName));
				// Returning here still runs the finally block, so the stream is disposed.
				if (body == null)
					return;

				ReadBackgroundPart(nal);

				currentParagraphs.Clear();
				currentParagraphs.Push(Body.Blocks);

				var r = new PassThru(this, body);
				ProcessBlocks(r);
				if (r.lastSection != null)
				{
					// The body's trailing section properties are applied to the last section as
					// clones, so the section does not share objects with r.lastSection.
					// Enumerable.Last throws on an empty sequence, so at least one section must
					// exist by this point.
					var finalSect = naj.Sections.Last<Section>();
					finalSect.PageSetup = r.lastSection.PageSetup.Clone();
					finalSect.FootnoteSettings = r.lastSection.FootnoteSettings.Clone();
					finalSect.EndnoteSettings = r.lastSection.EndnoteSettings.Clone();

					foreach (var hf in r.lastSection.HeadersFooters)
					{
						finalSect.HeadersFooters.Add(hf.Clone(true));
					}

					// We need to check if those headers/footers exist in prev. sections.
					if (finalSect.PreviousSibling != null)
					{
						// Header and footer types missing from the final section are copied from
						// the section just before it; only that one earlier section is checked.
						foreach (var hfPrevious in ((Section)finalSect.PreviousSibling).HeadersFooters)
						{
							if (finalSect.HeadersFooters[hfPrevious.HeaderFooterType] == null)
							{
								finalSect.HeadersFooters.Add(hfPrevious.Clone(true));
							}
						}
					}
				}

				var background = main.Root.Element_withoutNS(XName.Get("background", xmlns.w.NamespaceName));

				// The background is applied to the first section only.
				if (background != null && naj.Sections.Count > 0)
				{
					var firstSect = naj.Sections.First();

					var bg = background.Element_withoutNS(XName.Get("background", xmlns.v.NamespaceName));

					// A VML background is used only through its fill child; a VML background
					// without a fill leaves the page colour unchanged.
					if (bg != null)
					{
						var fill = bg.Element_withoutNS(XName.Get("fill", xmlns.v.NamespaceName));

						if (fill != null)
						{
							LoadFill(fill, firstSect.PageSetup.PageColor);
						}
					}
					else
					{
						var c = GetBackgroundColor(background);

						// An empty colour leaves the page colour as it was.
						if (!c.IsEmpty)
						{
							firstSect.PageSetup.PageColor.SetSolid(c);
						}
					}
				}

				if (nai.PreserveUnsupportedFeatures)
				{
					// Clean off unknown parts
					foreach (var unknown in nap.Where(o => o != null))
						nal.DeleteRelationship(unknown);

					// Write back to content part.
					if (main.Root != null)
					{
						// Removes the root's content but keeps the root element itself;
						// SetLength(0) truncates the stream so no bytes of the longer original
						// remain after the new XML.
						main.Root.RemoveNodes();
						mainContentStream.SetLength(0);
						main.Save(mainContentStream);
						mainContentStream.Flush();
					}
				}
			}
			finally
			{
				// Disposes the part stream on every path, including the early return and any
				// exception.
				if (mainContentStream != null)
					mainContentStream.Dispose();
			}
		}
	}
}
