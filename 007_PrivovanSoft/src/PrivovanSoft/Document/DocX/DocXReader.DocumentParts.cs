/*
 * Reads the parts of a DOCX package into the reader's document model: settings, theme, styles,
 * footnotes and endnotes, comments with their reply threads, and the main body. Each Read method
 * walks the children of a part's root and switches on the element's local name, writing into
 * fields shared across the partial class such as pvs, pwc, pwh and pwt. Note, comment and body
 * parsing share the pwx stack: each method clears it and pushes the block collection that the
 * following pxc(ctx) call fills, so these calls cannot interleave. ReadComments returns a map
 * keyed by paragraph id that ReadCommentsEx needs to link replies, so it has to run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using PrivovanSoft.Document.Drawing;
using System.Xml.Linq;
using System.IO.Packaging;

namespace PrivovanSoft.Document.DocX
{
    partial class DocXReader : IDocumentReader
    {
		private void ReadSettings(XDocument part)
		{
			// A part with no root leaves every setting unchanged.
			if (part.Root == null) return;
			foreach (XElement el in part.Root.Elements())
			{
				switch (el.Name.LocalName)
				{
					// Builds a new map in which each theme slot takes the color pwt currently
					// holds for the slot named by the attribute, or for itself when the attribute
					// is absent. For example, accent1="Accent2" gives Accent1 the old Accent2
					// color. Every lookup reads the old pwt, so a swap of two slots does not
					// cascade, and the result depends on pwt having been filled before this runs.
					case "clrScheme":
						{
							var newDocTheme = new Dictionary<ST_ThemeColor, Color>();

							ST_ThemeColor accent1 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "accent1").GetValueOrDefault(ST_ThemeColor.Accent1);
							newDocTheme[ST_ThemeColor.Accent1] = this.pwt[accent1];

							ST_ThemeColor accent2 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "accent2").GetValueOrDefault(ST_ThemeColor.Accent2);
							newDocTheme[ST_ThemeColor.Accent2] = this.pwt[accent2];

							ST_ThemeColor accent3 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "accent3").GetValueOrDefault(ST_ThemeColor.Accent3);
							newDocTheme[ST_ThemeColor.Accent3] = this.pwt[accent3];

							ST_ThemeColor accent4 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "accent4").GetValueOrDefault(ST_ThemeColor.Accent4);
							newDocTheme[ST_ThemeColor.Accent4] = this.pwt[accent4];

							ST_ThemeColor accent5 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "accent5").GetValueOrDefault(ST_ThemeColor.Accent5);
							newDocTheme[ST_ThemeColor.Accent5] = this.pwt[accent5];

							ST_ThemeColor accent6 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "accent6").GetValueOrDefault(ST_ThemeColor.Accent6);
							newDocTheme[ST_ThemeColor.Accent6] = this.pwt[accent6];

							ST_ThemeColor backgrond1 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "lt1").GetValueOrDefault(ST_ThemeColor.Light1);
							newDocTheme[ST_ThemeColor.Light1] = this.pwt[backgrond1];

							ST_ThemeColor backgrond2 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "lt2").GetValueOrDefault(ST_ThemeColor.Light2);
							newDocTheme[ST_ThemeColor.Light2] = this.pwt[backgrond2];

							ST_ThemeColor followedHyperlink = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "folHlink").GetValueOrDefault(ST_ThemeColor.FollowedHyperlink);
							newDocTheme[ST_ThemeColor.FollowedHyperlink] = this.pwt[followedHyperlink];

							ST_ThemeColor hyperlink = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "hlink").GetValueOrDefault(ST_ThemeColor.Hyperlink);
							newDocTheme[ST_ThemeColor.Hyperlink] = this.pwt[hyperlink];

							ST_ThemeColor text1 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "dk1").GetValueOrDefault(ST_ThemeColor.Dark1);
							newDocTheme[ST_ThemeColor.Dark1] = this.pwt[text1];

							ST_ThemeColor text2 = DocXProperty.GetAttr<ST_ThemeColor?>(el, xmlns.w, "dk2").GetValueOrDefault(ST_ThemeColor.Dark2);
							newDocTheme[ST_ThemeColor.Dark2] = this.pwt[text2];

							// Replaces the whole map, so only these twelve slots remain
							// afterwards.
							this.pwt = newDocTheme;
						}
						break;

					case "themeFontLang":
					{
						// Each of the three languages is parsed on its own. A tag that CultureInfo
						// rejects is ignored, and the earlier culture in that field is kept.
						string strLang = DocXProperty.GetValAttr<string>(el, xmlns.w);
						if (!string.IsNullOrEmpty(strLang))
						{
							try
							{
								this.pwo = new CultureInfo(strLang);
							}
							catch
							{
							}
						}
						string strLangFE = DocXProperty.GetAttr<string>(el, xmlns.w, "eastAsia");
						if (!string.IsNullOrEmpty(strLangFE))
						{
							try
							{
								this.pwp = new CultureInfo(strLangFE);
							}
							catch
							{
							}
						}
						string strLangNoProofing = DocXProperty.GetAttr<string>(el, xmlns.w, "bidi");
						if (!string.IsNullOrEmpty(strLangNoProofing))
						{
							try
							{
								this.pwq = new CultureInfo(strLangNoProofing);
							}
							catch
							{
							}
						}
					}
						break;

					case "zoom":
					{
						string strZoom = DocXProperty.GetAttr<string>(el, xmlns.w, "percent");

						if (!string.IsNullOrEmpty(strZoom))
						{
							// A trailing percent sign is removed first, so "150%" becomes 150. An
							// unparsable value stores 0, because TryParse sets its out argument to
							// 0 when it fails.
							strZoom = strZoom.TrimEnd('%');
							int intZoom = 100;
							int.TryParse(strZoom, out intZoom);

							this.pvs.Settings.ZoomPercentage = intZoom;
						}
						
						// Reads the zoom type from val whether or not percent was present.
						// ZoomType.None is used when val is absent.
						this.pvs.Settings.ZoomType = DocXProperty.GetValAttr<ZoomType?>(el, xmlns.w).GetValueOrDefault(ZoomType.None);
						
					}
						break;

					case "trackChanges":
					{
						// The element's presence alone turns revision tracking on; no attribute is
						// read.
						this.pvs.Settings.TrackRevisions = true;
						break;
					}
					case "defaultTabStop":
					{
						// The value is in twips and is stored in points. For example, 720 twips
						// becomes 36 points, at 20 twips per point.
						this.pvs.Settings.DefaultTabStop = LengthUnitConverter.Convert(DocXProperty.GetValAttr<int>(el, xmlns.w), LengthUnit.Twip, LengthUnit.Point);
						break;
					}
					case "characterSpacingControl":
					{
                        this.pvs.Settings.CharacterSpacingControl = DocXProperty.GetValAttr<CharacterSpacingControl?>(el, xmlns.w).GetValueOrDefault(CharacterSpacingControl.DoNotCompress);
						break;
					}
					case "evenAndOddHeaders":
					{
						// Presence alone sets HasFacingPages; the same holds for mirrorMargins
						// below.
						this.pvs.Settings.HasFacingPages = true;
						break;
					}
					case "mirrorMargins":
                        this.pvs.Settings.MirrorMargins = true;
						break;
					case "compat":
					{
						// Only four child names are recognised, and any other compatibility
						// element is ignored. The first two clear a setting when present, and
						// splitPgBreakAndParaMark sets one.
						foreach (XElement xElement3 in el.Elements())
						{
							switch (xElement3.Name.LocalName)
							{
								case "useFELayout":
                                    this.pvs.Settings.UseIndentAsNumberingTabStop = false;
									break;
								case "spaceForUL":
                                    this.pvs.Settings.UseHtmlParagraphAutoSpacing = false;
									break;
								case "splitPgBreakAndParaMark":
                                    this.pvs.Settings.SplitPageBreakAndParagraphMark = true;
									break;
								case "compatSetting":
									// Of all compatSetting entries, only the one named
									// compatibilityMode is read, as an integer from its val
									// attribute.
									if (DocXProperty.GetAttr<string>(xElement3, xmlns.w, "name") == "compatibilityMode")
                                        this.pvs.Settings.CompatibilityMode = DocXProperty.GetValAttr<int>(xElement3, xmlns.w);
									break;
							}
						}
						break;
					}
					case "documentProtection":
					{
						// Writes into the existing EditProtection and its Protection object rather
						// than new ones, so each field read here replaces its earlier value.
						DocumentEditProtection editProtection = this.pvs.EditProtection;
						DocumentProtection properties = editProtection.Protection;
						editProtection.EnforceEditingRestriction = DocXProperty.GetAttr<bool>(el, xmlns.w, "enforcement");
						editProtection.EditingRestriction = DocXProperty.GetAttr<EditingRestrictionType?>(el, xmlns.w, "edit").GetValueOrDefault(EditingRestrictionType.None);
						editProtection.LimitFormatting = DocXProperty.GetAttr<bool>(el, xmlns.w, "formatting");
						properties.CryptProviderType = DocXProperty.GetAttr<string>(el, xmlns.w, "cryptProviderType");
						properties.CryptAlgorithmClass = DocXProperty.GetAttr<string>(el, xmlns.w, "cryptAlgorithmClass");
						properties.CryptAlgorithmType = DocXProperty.GetAttr<string>(el, xmlns.w, "cryptAlgorithmType");
						properties.CryptAlgorithmSid = DocXProperty.GetAttr<int>(el, xmlns.w, "cryptAlgorithmSid");
						properties.CryptSpinCount = DocXProperty.GetAttr<int>(el, xmlns.w, "cryptSpinCount");
						properties.Hash = DocXProperty.GetAttr<string>(el, xmlns.w, "hash");
						properties.Salt = DocXProperty.GetAttr<string>(el, xmlns.w, "salt");
						break;
					}
					case "writeProtection":
					{
						// Same hashing fields as documentProtection, but they go into the separate
						// WriteProtection object.
						this.pvs.WriteProtection.ReadOnlyRecommended = DocXProperty.GetAttr<bool>(el, xmlns.w, "recommended");
						DocumentProtection properties2 = this.pvs.WriteProtection.Protection;
						properties2.CryptProviderType = DocXProperty.GetAttr<string>(el, xmlns.w, "cryptProviderType");
						properties2.CryptAlgorithmClass = DocXProperty.GetAttr<string>(el, xmlns.w, "cryptAlgorithmClass");
						properties2.CryptAlgorithmType = DocXProperty.GetAttr<string>(el, xmlns.w, "cryptAlgorithmType");
						properties2.CryptAlgorithmSid = DocXProperty.GetAttr<int>(el, xmlns.w, "cryptAlgorithmSid");
						properties2.CryptSpinCount = DocXProperty.GetAttr<int>(el, xmlns.w, "cryptSpinCount");
						properties2.Hash = DocXProperty.GetAttr<string>(el, xmlns.w, "hash");
						properties2.Salt = DocXProperty.GetAttr<string>(el, xmlns.w, "salt");
						break;
					}
					case "footnotePr":
						this.pxc(el, this.pvs.Settings.Footnote);
						break;
					
						// The integer val of a top-level numFmt element is stored as the footnote
						// ColumnCount, or 0 when val is absent; endnoteNumberingFormat does the
						// same for endnotes.
						case "numFmt":
					{
						    this.pvs.Settings.Footnote.ColumnCount = DocXProperty.GetValAttr<int?>(el, xmlns.w).GetValueOrDefault(0);
						break;
					}
				
					case "endnotePr":
						this.pxc(el, this.pvs.Settings.Endnote);
						break;
					case "endnoteNumberingFormat":
					{
					    this.pvs.Settings.Endnote.ColumnCount = DocXProperty.GetValAttr<int?>(el, xmlns.w).GetValueOrDefault(0);
						break;
					}

						case "docVars":
						{
						// Each docVar with a non-blank name is stored under that name. A later
						// duplicate name overwrites the earlier value, and blank names are
						// skipped.
						foreach (var docVar in el.Elements_withoutNS(System.Xml.Linq.XName.Get("docVar", xmlns.w.NamespaceName)))
						{
							var key = DocXProperty.GetAttr<string>(docVar, xmlns.w, "name");
							if (!string.IsNullOrWhiteSpace(key))
							{
								this.pvs.Settings.Variables[key] = DocXProperty.GetValAttr<string>(docVar, xmlns.w);
							}
						}
					}
						break;
				}

			}
		}

		/// <summary>
		/// Child elements whose local name parses as an ST_ThemeColor write that slot in pwt,
		/// overwriting any existing entry. Other names parse to None and are skipped. Only the
		/// first child element of each entry is passed on to pxc.
		/// </summary>
		private void ReadColorScheme(XElement el)
		{
			foreach (var clr in el.Elements())
			{
				ST_ThemeColor theme = DocXProperty.StringAsT<ST_ThemeColor?>(clr.Name.LocalName).GetValueOrDefault(ST_ThemeColor.None);
				if (theme != ST_ThemeColor.None)
				{
					var sysOrSrgb = clr.Elements().FirstOrDefault();
					pwt[theme] = this.pxc(sysOrSrgb, xmlns.empty, false);
				}
			}
		}

		/// <summary>
		/// Stores the latin, ea and cs typefaces into three major-font fields or three minor-font
		/// fields, chosen by isMajor; other children are ignored. If an element repeats, the last
		/// typeface wins, and typeface is read without a namespace.
		/// </summary>
		private void ReadFontScheme(XElement el, bool isMajor)
		{
			foreach (var xFont in el.Elements())
			{
				string typeface = DocXProperty.GetAttr<string>(xFont, "typeface");

				switch (xFont.Name.LocalName)
				{
					case "latin":
						if (isMajor)
							this.pwi = typeface;
						else
							this.pwl = typeface;
						break;

					case "ea":
						if (isMajor)
							this.pwk = typeface;
						else
							this.pwn = typeface;
						break;

					case "cs":
						if (isMajor)
							this.pwj = typeface;
						else
							this.pwm = typeface;
						break;
				}
			}
		}

		private void ReadTheme(XDocument part)
		{
			if (part.Root == null) return;

			// Without the expected container element, the theme leaves pwt, the style lists and
			// the font fields unchanged.
			XElement themeElements = part.Root.Element_withoutNS(XName.Get(t.ani(-1437772776), xmlns.a.NamespaceName));
			if (themeElements == null) return;

			foreach (XElement elThemeElements in themeElements.Elements())
			{
				string localName = elThemeElements.Name.LocalName;
				if (localName == t.ani(-1437772788))
				{
					this.ReadColorScheme(elThemeElements);
				}
				else if (localName == t.ani(-1437772740))
				{
					XElement fillStyles = elThemeElements.Element_withoutNS(XName.Get(t.ani(-1437772577), xmlns.a.NamespaceName));
					if (fillStyles != null)
					{
						foreach (XElement fill in fillStyles.Elements())
						{
							// Fills go to pwu, pens to pww and background fills to pwv, appended
							// in part order, so a list index matches the element's position in its
							// parent. Fills take every child element, while lines take only
							// children with one specific name.
							Drawing.Brush brush = this.pxc(fill, new Drawing.Brush());
							this.pwu.Add(brush);
						}
					}

					XElement lineStyles = elThemeElements.Element_withoutNS(XName.Get(t.ani(-1437772608), xmlns.a.NamespaceName));
					if (lineStyles != null)
					{
						foreach (XElement line in lineStyles.Elements_withoutNS(XName.Get(t.ani(-1438050887), xmlns.a.NamespaceName)))
						{
							Drawing.Pen pen = new Drawing.Pen();
							this.pxc(line, pen);
							this.pww.Add(pen);
						}
					}

					XElement backgroundFillStyles = elThemeElements.Element_withoutNS(XName.Get(t.ani(-1437772557), xmlns.a.NamespaceName));
					if (backgroundFillStyles != null)
					{
						foreach (XElement fill in backgroundFillStyles.Elements())
						{
							Drawing.Brush brush = this.pxc(fill, new Drawing.Brush());
							this.pwv.Add(brush);
						}
					}
				}
				else if (localName == t.ani(-1437772756))
				{
					XElement majorFont = elThemeElements.Element_withoutNS(XName.Get(t.ani(-1437772570), xmlns.a.NamespaceName));
					if (majorFont != null)
					{
						this.ReadFontScheme(majorFont, true);
					}

					XElement minorFont = elThemeElements.Element_withoutNS(XName.Get(t.ani(-1437772650), xmlns.a.NamespaceName));
					if (minorFont != null)
					{
						this.ReadFontScheme(minorFont, false);
					}
				}
			}
		}

		/// <summary>
		/// Each recognised child replaces the default character or paragraph format with a fresh
		/// object before filling it. A container with no properties element therefore resets that
		/// default to an empty format.
		/// </summary>
		private void ReadDocDefaults(XElement el)
		{
			foreach (XElement xDefault in el.Elements())
			{
				string localName = xDefault.Name.LocalName;
				if (localName == t.ani(-1437772666))
				{
					this.pvs.DefaultCharacterFormat = new CharacterFormat();
					XElement runProperties = xDefault.Element_withoutNS(XName.Get(t.ani(-1437891929), xmlns.w.NamespaceName));
					if (runProperties != null)
					{
						this.pxc(runProperties, this.pvs.DefaultCharacterFormat);
					}
				}
				else if (localName == t.ani(-1437772631))
				{
					this.pvs.DefaultParagraphFormat = new ParagraphFormat();
					XElement paragraphProperties = xDefault.Element_withoutNS(XName.Get(t.ani(-1437934537), xmlns.w.NamespaceName));
					if (paragraphProperties != null)
					{
						this.pxc(paragraphProperties, this.pvs.DefaultParagraphFormat);
					}
				}
			}
		}

		/// <summary>
		/// Works in two passes. The first registers styles in pwc by id and records each basedOn
		/// name. It skips styles with an empty id, an id already registered (the first one wins),
		/// no type, or a type other than character, paragraph or table. The second pass links base
		/// styles only after all styles exist, so a style can name a base that appears later in the
		/// part.
		/// </summary>
		private void ReadStyles(XDocument part)
		{
			var basedOnLinks = new List<KeyValuePair<Style, string>>();

			foreach (XElement el in part.Root.Elements())
			{
				string localName = el.Name.LocalName;
				if (localName == t.ani(-1437772456))
				{
					this.ReadDocDefaults(el);
					continue;
				}
				if (localName != t.ani(-1438037965))
					continue;

				string styleId = DocXProperty.GetAttr<string>(el, xmlns.w, t.ani(-1437772417));
				if (string.IsNullOrEmpty(styleId) || this.pwc.ContainsKey(styleId))
					continue;

				StyleType? styleType = DocXProperty.GetAttr<StyleType?>(el, xmlns.w, "type");
				if (!styleType.HasValue)
					continue;

				// An absent default attribute counts as false. The flag is applied only after the
				// style is registered.
				bool isDefault = DocXProperty.GetAttr<bool?>(el, xmlns.w, t.ani(-1437748889)).GetValueOrDefault(false);
				Style style;
				string basedOn;
				switch (styleType.Value)
				{
					case StyleType.Character:
						style = this.pxc(el, out basedOn);
						break;
					case StyleType.Paragraph:
						style = this.ybt(el, out basedOn);
						break;
					case StyleType.Table:
						style = this.ybu(el, out basedOn);
						break;
					default:
						continue;
				}

				this.pwc.Add(styleId, style);
				if (!string.IsNullOrEmpty(basedOn))
				{
					basedOnLinks.Add(new KeyValuePair<Style, string>(style, basedOn));
				}
				if (isDefault)
				{
					style.IsDefault = true;
				}
			}

			foreach (var link in basedOnLinks)
			{
				Style baseStyle;
				// The link is made only when the base exists and has the same style type. A
				// paragraph style that names a character style as its base keeps no base.
				if (this.pwc.TryGetValue(link.Value, out baseStyle) && link.Key.StyleType == baseStyle.StyleType)
				{
					link.Key.BaseStyle = baseStyle;
				}
			}
		}

        private void ReadNotes(XDocument part, Dictionary<string, Note> notes, NoteType noteType)
		{

			// Separator and continuation separator notes are kept for both note types. Every
			// other note with id "0" is dropped.
			foreach (XElement xElement in part.Root.Elements().Where(xEl => 
			{
				string noteKind = DocXProperty.GetAttr<string>(xEl, xmlns.w, "type");
				if (noteKind == "separator" || noteKind == "continuationSeparator")
					return true;
				return DocXProperty.GetAttr<string>(xEl, xmlns.w, "id") != "0";
			}))
			{
				// Elements with a blank id are skipped, even when they are separators.
				string foreignId = DocXProperty.GetAttr<string>(xElement, xmlns.w, "id");
				if (!string.IsNullOrWhiteSpace(foreignId))
				{
					string localName = DocXProperty.GetAttr<string>(xElement, xmlns.w, "type");
					if (localName != "separator")
					{
						if (localName != "continuationSeparator")
						{
							// A regular note is stored under its id, and a later duplicate id
							// replaces the earlier note. Its block list is pushed as the only
							// entry on pwx so that pxc(ctx) fills this note.
							Note note = new Note(this.pvs, noteType, new Block[0]);
							notes[foreignId] = note;
							this.pwx.Clear();
							this.pwx.Push(note.Blocks);
							xa ctx = new xa(this, xElement);

							this.pxc(ctx);
						}
						else
						{
							// Continuation separators fill the collection held in Settings for the
							// matching note type. That collection is cleared first so the new
							// content replaces the old, and if several are present, the last one
							// wins.
							this.pwx.Clear();
							if (noteType == NoteType.Endnote)
							{
								this.pwx.Push(this.pvs.Settings.EndnoteContinuationSeparator);
							}
							else
							{
								this.pwx.Push(this.pvs.Settings.FootnoteContinuationSeparator);
							}
							this.pwx.Peek().Clear();
							xa ctx2 = new xa(this, xElement);
							this.pxc(ctx2);
						}
					}
					else
					{
						// Plain separators follow the same clear-then-fill pattern with the
						// separator collection of the matching note type.
						this.pwx.Clear();
						if (noteType == NoteType.Endnote)
						{
							this.pwx.Push(this.pvs.Settings.EndnoteSeparator);
						}
						else
						{
							this.pwx.Push(this.pvs.Settings.FootnoteSeparator);
						}
						this.pwx.Peek().Clear();
						xa ctx3 = new xa(this, xElement);
						this.pxc(ctx3);
					}
				}
			}
		}
		/// <summary>
		/// Reads each comment with a non-empty id not yet in pwh, so the first comment with a given
		/// id wins, across calls too. Each comment is added to pwh and pvs.Comments. The returned
		/// map is keyed by the w14 paraId of its last matching child.
		/// </summary>
		private Dictionary<string, Comment> ReadComments(XDocument part)
		{
			var comments = new Dictionary<string, Comment>();
			string key;

			foreach (XElement xElement in part.Root.Elements().Where(xEl => xEl.Name.LocalName == "comment"))
			{
				key = DocXProperty.GetAttr<string>(xElement, xmlns.w, "id");
				if (!string.IsNullOrEmpty(key) && !this.pwh.ContainsKey(key))
				{
					Comment comment = new Comment(this.pvs);
					comment.Author = DocXProperty.GetAttr<string>(xElement, xmlns.w, "author");
					comment.Initials = DocXProperty.GetAttr<string>(xElement, xmlns.w, "initials");
					DateTime dateTime;
					// Parsed with the invariant culture and converted to UTC. An unparsable or
					// missing date leaves Date unset.
					if (DateTime.TryParse(DocXProperty.GetAttr<string>(xElement, xmlns.w, "date"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dateTime))
					{
						comment.Date = new DateTime?(dateTime);
					}
					this.pwx.Clear();
					this.pwx.Push(comment.Blocks);
					xa ctx = new xa(this, xElement);
					this.pxc(ctx);
					// A comment without this child or without a paraId is still kept, but it is
					// missing from the returned map, so ReadCommentsEx cannot thread or resolve
					// it.
					var xCommentEx = xElement.Elements_withoutNS(XName.Get(t.ani(-1438030803), xmlns.w.NamespaceName)).LastOrDefault();
					if (xCommentEx != null)
					{

						string pId = DocXProperty.GetAttr<string>(xCommentEx, xmlns.w14, "paraId");

						if (!string.IsNullOrEmpty(pId))
						{
							comments[pId] = comment;
						}
					}
					this.pwh[key] = comment;
					this.pvs.Comments.Add(comment);

				}
			}
			return comments;
		}

		/// <summary>
		/// For each commentEx whose paraId is in the map, sets ReplyTo when its parent paraId also
		/// maps to a comment, and sets Resolved from the done attribute. Entries with unknown ids
		/// are ignored.
		/// </summary>
		private void ReadCommentsEx(XDocument part, Dictionary<string, Comment> commentsWithParaId)
		{
			

			foreach (XElement xElement in part.Root.Elements().Where(xEl => xEl.Name.LocalName == "commentEx"))
			{
				string pid = DocXProperty.GetAttr<string>(xElement, xmlns.w15, "paraId");

				if (commentsWithParaId.TryGetValue(pid, out var comment))
				{
					string key = DocXProperty.GetAttr<string>(xElement, xmlns.w15, "paraIdParent");
					Comment parentComment = null;
					if (!string.IsNullOrEmpty(key) && commentsWithParaId.TryGetValue(key, out parentComment))
					{
						comment.ReplyTo = parentComment;
					}

					comment.Resolved = DocXProperty.GetAttr<bool>(xElement, xmlns.w15, "done");
				}
			}
		}

		private void ReadDocument()
		{
			// The finally block below disposes this stream on every path, including the early
			// return when the body is missing.
			Stream stream = this.pvu.GetStream();

			try
			{
				XDocument part = XDocument.Load(stream);

				XElement body = part.Root.Element_withoutNS(xmlns.w + "body");

				// Without a body, the method also skips the page background and the part rewrite
				// below.
				if (body == null)
				{
					return;
				}

				this.ybw(this.pvu);
				this.pwx.Clear();
				// The block collection returned by pxc() becomes the only entry on pwx, so the
				// body's content is written there.
				this.pwx.Push(pxc().Blocks);
				xa openXmlToBlockContext = new xa(this, body);
				this.pxc(openXmlToBlockContext);

				// The last section takes clones of the page setup, note settings and headers and
				// footers that ycv() returns, so it does not share those objects with that result.
				if (openXmlToBlockContext.ycv() != null)
				{
					Section section = this.pvs.Sections.Last<Section>();
					section.PageSetup = openXmlToBlockContext.ycv().PageSetup.Clone();
					section.FootnoteSettings = openXmlToBlockContext.ycv().FootnoteSettings.Clone();
					section.EndnoteSettings = openXmlToBlockContext.ycv().EndnoteSettings.Clone();

					foreach (HeaderFooter header in openXmlToBlockContext.ycv().HeadersFooters)
					{
						section.HeadersFooters.Add(header.Clone(true));
					}

					// Header and footer types that the last section lacks are inherited as clones
					// from the previous section. For example, if only the previous section has a
					// first-page header, the last section gets a copy of it.
					if (section.PreviousSibling != null)
					{
						foreach (HeaderFooter header in ((Section)section.PreviousSibling).HeadersFooters)
						{
							if (section.HeadersFooters[header.HeaderFooterType] == null)
							{
								section.HeadersFooters.Add(header.Clone(true));
							}
						}
					}
				}
				// The background is applied only to the first section, and only when sections
				// exist. A VML fill is used when present; otherwise a color read from the element
				// is set as a solid page color, unless that color is empty.
				XElement root = part.Root.Element_withoutNS(xmlns.w + "background");
				if (root != null
					&& this.pvs.Sections.Count > 0)
				{
					Section section2 = this.pvs.Sections.First<Section>();
					XElement xElement2 = root.Element_withoutNS(xmlns.v + "background");
					if (xElement2 != null)
					{
						XElement fill = xElement2.Element_withoutNS(xmlns.v + "fill");
						if (fill != null)
						{
							ybm(fill, section2.PageSetup.PageColor);
						}
					}
					else
					{
						Color value = ybc(root);
						if (!value.IsEmpty)
						{
							section2.PageSetup.PageColor.SetSolid( value);
						}
					}
				}
				// The matching relationships from pvy are deleted, and the part is saved back with
				// an emptied root. SetLength(0) comes before Save so that no bytes of the longer
				// original remain after the shorter new content.
				if (this.pvr.PreserveUnsupportedFeatures && part.Root != null)
				{
					foreach (string relationship in this.pvy.Where(yca))
					{
						this.pvu.DeleteRelationship(relationship);
					}

					part.Root.RemoveNodes();
					stream.SetLength((long)0);
					part.Save(stream);
					stream.Flush();
				}
			}
			finally
			{
				if (stream != null)
				{
					((IDisposable)stream).Dispose();
				}
			}
		}
	}
}
