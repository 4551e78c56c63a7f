/*
 * Turns one parsed markup node into a flat set of nullable formatting values for tables, cells,
 * paragraphs, runs and lists. ApplyAttributes clears the state and reads the node's own
 * attributes. It then resolves a style declaration for the node and routes each property, by name,
 * to a setter, so within that pass later properties overwrite earlier ones. Resolved declarations
 * are memoized in two per-thread caches: one keyed by a string built from the node's ancestors,
 * one keyed by child node. Resolution also reads a static context that all threads share. Setter
 * names do not follow the fields they write, so match overloads by argument type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

/// <summary>
/// An instance holds the values of one node at a time, and each ApplyAttributes call overwrites
/// them, so read them through the Get accessors before formatting the next node.
/// </summary>
internal sealed class CellFormatting
{
	/// <summary>
	/// Works in two passes: first the markup attributes of the node itself, then the properties of
	/// its resolved style declaration, with caching and a parent lookup for relative sizes in
	/// between.
	/// </summary>
	public void ApplyAttributes(CallOptions node)
	{
		// ResetState also sets the owner node to null, which is why SetOwnerNode comes after it
		// and not before.
		ResetState();
		SetOwnerNode(node);
		// The key is built only when the node is not an IStyleRoot; otherwise it stays empty and
		// is still what FindClosestCachedStyles receives.
		string key = string.Empty;
		// listLevel becomes the number of attributes on the node, counted by enumerating node.y.
		SetListLevel(node.y.Count<HtmlAttributeNode>());
		// Each attribute name is compared against the chain below and only the first match acts;
		// an attribute with no match is ignored.
		foreach (HtmlAttributeNode attribute in node.y)
		{
			if (Convert2.Z(attribute.u, StringTable.Z(-1806760251)))
			{
				// The number goes to tableWidth while the parsed unit is written straight into the
				// public tableWidthUnitAlt field through the out argument.
				SetTableWidth(new double?(MeasurementParser.ParseTableWidth(attribute.C, out tableWidthUnitAlt)));
			}
			else if (Convert2.Z(attribute.u, StringTable.Z(-1806760391)))
			{
				SetTableIndent(new double?(MeasurementParser.ParseTableWidth(attribute.C, out tableIndentUnit)));
			}
			else if (Convert2.Z(attribute.u, StringTable.Z(-1806743270)))
			{
				int height;
				// When the leading integer cannot be parsed the field keeps the null it got from
				// ResetState; a parsed int is widened to double.
				if (MeasurementParser.TryParseLeadingInt(attribute.C, out height))
				{
					SetPreferredHeight(new double?(height));
				}
			}
			else if (Convert2.Z(attribute.u, StringTable.Z(-1806743186)))
			{
				int width;
				if (MeasurementParser.TryParseLeadingInt(attribute.C, out width))
				{
					SetColumnWidth(new double?(width));
				}
			}
			else if (Convert2.Z(attribute.u, StringTable.Z(-1806740202)))
			{
				int span;
				if (MeasurementParser.TryParseLeadingInt(attribute.C, out span))
				{
					// SetBottomBorderColor(int?) writes rowSpan.
					SetBottomBorderColor(new int?(span));
				}
			}
			else if (Convert2.Z(attribute.u, StringTable.Z(-1806739476)))
			{
				// Four values map to an alignment stored in cellAlignment; any other value leaves
				// cellAlignment unchanged.
				if (Convert2.Z(attribute.C, StringTable.Z(-1806758928)))
				{
					SetBottomBorderColor(new HorizontalAlignment?(HorizontalAlignment.Center));
				}
				else if (Convert2.Z(attribute.C, StringTable.Z(-1806756622)))
				{
					SetBottomBorderColor(new HorizontalAlignment?(HorizontalAlignment.Left));
				}
				else if (Convert2.Z(attribute.C, StringTable.Z(-1806756633)))
				{
					SetBottomBorderColor(new HorizontalAlignment?(HorizontalAlignment.Right));
				}
				else if (Convert2.Z(attribute.C, StringTable.Z(-1806758973)))
				{
					SetBottomBorderColor(new HorizontalAlignment?(HorizontalAlignment.Justify));
				}
			}
			else if (Convert2.Z(attribute.u, StringTable.Z(-1806743158)))
			{
				// Three values map to cellVerticalAlignment; any other value leaves it unchanged.
				if (Convert2.Z(attribute.C, StringTable.Z(-1806759375)))
				{
					SetBorderKind(new VerticalAlignment?(VerticalAlignment.Center));
				}
				else if (Convert2.Z(attribute.C, StringTable.Z(-1806755062)))
				{
					SetBorderKind(new VerticalAlignment?(VerticalAlignment.Top));
				}
				else if (Convert2.Z(attribute.C, StringTable.Z(-1806759388)))
				{
					SetBorderKind(new VerticalAlignment?(VerticalAlignment.Bottom));
				}
			}
			else if (Convert2.Z(attribute.u, StringTable.Z(-1806743043)))
			{
				Color? color = default(Color?);
				// cellBackground is written only when MeasurementParser.Z reports a successful
				// color parse.
				if (MeasurementParser.Z(attribute.C, out color))
				{
					SetCellBackground(color);
				}
			}
			else
			{
				int columnIndex;
				// The && short-circuits, so the integer parse runs only for a matching name; the
				// result goes to columnIndex.
				if (Convert2.Z(attribute.u, StringTable.Z(-1806746278)) && MeasurementParser.TryParseLeadingInt(attribute.C, out columnIndex))
				{
					SetBorderKind(new int?(columnIndex));
				}
			}
		}

		// Looked up lazily, at most once per call, and then shared by every property that needs a
		// parent value.
		CssStyleDeclaration closestStyles = null;
		CssStyleDeclaration styles;
		// Style roots skip the key and the text cache and are resolved on every call.
		if (node is IStyleRoot)
		{
			styles = ResolveStyles(node);
		}
		else
		{
			// Walks upward through U while a parent exists, so the topmost element, whose U is
			// null, adds nothing. For a cell under a row under a table under a root, the key is
			// the cell's parts, then the row's, then the table's.
			for (CallOptions element = node; ((IElement)element).U != null; element = ((IElement)element).U)
			{
				HtmlAttributeNode firstKeyAttribute = element.y.yCFgu(StringTable.Z(-1806739971));
				HtmlAttributeNode secondKeyAttribute = element.y.yCFgu(StringTable.Z(-1806739983));
				HtmlAttributeNode thirdKeyAttribute = element.y.yCFgu(StringTable.Z(-1806740058));
				// Only elements of type ElementWithId add an id; all others add an empty string.
				string id = (element is ElementWithId) ? ((ElementWithId)element).stFgZ().ToString() : string.Empty;
				// string.Concat treats the null entries of absent attributes as empty, so a
				// missing attribute and an empty one give the same key.
				key = string.Concat(new string[]
				{
					key,
					element.u,
					(firstKeyAttribute != null) ? firstKeyAttribute.C : null,
					(secondKeyAttribute != null) ? secondKeyAttribute.C : null,
					(thirdKeyAttribute != null) ? thirdKeyAttribute.C : null,
					id
				});
			}
			// textCache.Value must already be assigned on the calling thread, because a
			// ThreadLocal built without a factory returns null there. Nodes with equal keys share
			// one cached declaration object.
			if (textCache.Value.ContainsKey(key))
			{
				styles = textCache.Value[key];
			}
			else
			{
				styles = ResolveStyles(node);
				textCache.Value.Add(key, styles);
			}
		}

		// Within this pass a later property of the same name overwrites the value of an earlier
		// one.
		foreach (RunProperty property in styles)
		{
			// depth ends up as the 1-based index of the current property; the list-format branch
			// below needs it above 1.
			SetDepth(GetDepth() + 1);
			// This test stands on its own, outside the chain, so a property that matches it still
			// runs through the chain below.
			if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806748492)))
			{
				// ExtractWrappedValue returns null when the prefix is absent, which clears a name
				// set by an earlier property.
				SetFontName(ExtractWrappedValue(property));
			}
			if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806746335)))
			{
				// SetCellBorderColor(Color?) writes cellBorderColor.
				SetCellBorderColor(new Color?(MeasurementParser.ToColor(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806746617)))
			{
				// SetBorderKind(double?), (Color?) and (LineStyle?) write the top border width,
				// color and style.
				SetBorderKind(new double?(MeasurementParser.GetLengthInPixels(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806746593)))
			{
				SetBorderKind(new Color?(MeasurementParser.ToColor(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806748017)))
			{
				// If the style is set and no width has been seen yet, a default width is chosen.
				// DashDot, DashDotDot and DoubleLine get 0.75 and other styles 2.25, so a Single
				// style with no width gets 2.25. A width property that comes later still
				// overwrites it.
				SetBorderKind(new LineStyle?(MeasurementParser.GetPictureData(property)));
				LineStyle? style = GetTopBorderStyle();
				// In the lifted comparison a null style is not equal to LineStyle.None, so a null
				// style also receives the default width.
				if (style != LineStyle.None && !GetTopBorderWidth().HasValue)
				{
					bool thin = style == LineStyle.DashDot || style == LineStyle.DashDotDot || style == LineStyle.DoubleLine;
					SetBorderKind(new double?(thin ? 0.75 : 2.25));
				}
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806745805)))
			{
				// SetBottomBorderColor(double?), (Color?) and (LineStyle?) write the bottom border
				// width, color and style.
				SetBottomBorderColor(new double?(MeasurementParser.GetLengthInPixels(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806745723)))
			{
				SetBottomBorderColor(new Color?(MeasurementParser.ToColor(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806747994)))
			{
				SetBottomBorderColor(new LineStyle?(MeasurementParser.GetPictureData(property)));
				LineStyle? style = GetBottomBorderStyle();
				if (style != LineStyle.None && !GetBottomBorderWidth().HasValue)
				{
					bool thin = style == LineStyle.DashDot || style == LineStyle.DashDotDot || style == LineStyle.DoubleLine;
					SetBottomBorderColor(new double?(thin ? 0.75 : 2.25));
				}
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806745681)))
			{
				// SetBottomBorder(double?), (Color?) and (LineStyle?) write the left border width,
				// color and style.
				SetBottomBorder(new double?(MeasurementParser.GetLengthInPixels(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806746552)))
			{
				SetBottomBorder(new Color?(MeasurementParser.ToColor(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806747913)))
			{
				SetBottomBorder(new LineStyle?(MeasurementParser.GetPictureData(property)));
				LineStyle? style = GetLeftBorderStyle();
				if (style != LineStyle.None && !GetLeftBorderWidth().HasValue)
				{
					bool thin = style == LineStyle.DashDot || style == LineStyle.DashDotDot || style == LineStyle.DoubleLine;
					SetBottomBorder(new double?(thin ? 0.75 : 2.25));
				}
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806746402)))
			{
				// SetRightBorderColor(double?), (Color?) and (LineStyle?) write the right border
				// width, color and style.
				SetRightBorderColor(new double?(MeasurementParser.GetLengthInPixels(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806746439)))
			{
				SetRightBorderColor(new Color?(MeasurementParser.ToColor(property)));
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806747938)))
			{
				SetRightBorderColor(new LineStyle?(MeasurementParser.GetPictureData(property)));
				LineStyle? style = GetRightBorderStyle();
				if (style != LineStyle.None && !GetRightBorderWidth().HasValue)
				{
					bool thin = style == LineStyle.DashDot || style == LineStyle.DashDotDot || style == LineStyle.DoubleLine;
					SetRightBorderColor(new double?(thin ? 0.75 : 2.25));
				}
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806748576)))
			{
				// altFontName keeps the raw property text, unlike fontName, which goes through
				// ExtractWrappedValue.
				SetAltFontName(property.anFgu());
			}
			else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806748555)))
			{
				// SetCellBorderColor(double?) writes fontSize.
				SetCellBorderColor(new double?(MeasurementParser.GetLengthInPixels(property)));
			}
			else
			{
				if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806748598)))
				{
					// One style is written to the right side and then copied to top, left and
					// bottom. Unlike the per-side branches, no default width is filled in here.
					// This is a separate if, so the same property goes on into the chain below.
					SetRightBorderColor(new LineStyle?(MeasurementParser.GetPictureData(property)));
					SetBorderKind(GetRightBorderStyle());
					SetBottomBorder(GetRightBorderStyle());
					SetBottomBorderColor(GetRightBorderStyle());
				}
				if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806760965)))
				{
					// SetFontColor(Color?) writes fontColor.
					SetFontColor(new Color?(MeasurementParser.ToColor(property)));
				}
				else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806751468)))
				{
					// Writes underlineKind.
					SetBorderKind(new UnderlineKind?(EnumParser.Z<UnderlineKind>(property.anFgZ())));
				}
				else
				{
					// Another stand-alone test: a property matching it still reaches the chain
					// that follows.
					if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806751452)))
					{
						// Only the first item returned by Convert2.kil is kept, with surrounding
						// double quotes trimmed.
						SetHighlightName(Convert2.kil(property.anFgZ().K9FgZ())[0].Trim('"'));
					}
					if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806751520)))
					{
						string name = Convert2.kil(property.anFgZ().K9FgZ())[0].Trim('"');
						string[] parts;
						// When TrimmedSplitter.Z succeeds, only its first part is stored;
						// otherwise the whole trimmed name is.
						SetHyperlinkTarget(TrimmedSplitter.Z(name, out parts) ? parts[0] : name);
					}
					else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806746090)))
					{
						// SetFontColor(double?) writes shadingPercent. If the text contains the
						// marker below, the value is then rescaled against the closest cached
						// ancestor declaration.
						SetFontColor(new double?(MeasurementParser.GetLengthInPixels(property)));
						if (property.anFgu().Contains(StringTable.Z(-1806751848)))
						{
							if (closestStyles == null)
							{
								closestStyles = FindClosestCachedStyles(key);
							}
							if (closestStyles != null)
							{
								try
								{
									// First throws when no item matches; the empty catch swallows
									// that and keeps the value set just above.
									NamedItem parentItem = closestStyles.First<NamedItem>((NamedItem item) => Convert2.Z(item.Z, StringTable.Z(-1806746090)));
									if (parentItem != null)
									{
										double parentSize = MeasurementParser.GetLengthInPixels(parentItem);
										double? currentSize = GetShadingPercent();
										// The new value is parentSize × current / 12, so a parent
										// of 24 and a current value of 1.5 give 3. A null current
										// value stays null.
										SetFontColor(currentSize.HasValue ? new double?(parentSize * currentSize.GetValueOrDefault() / 12.0) : null);
									}
								}
								catch
								{
								}
							}
						}
					}
					else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806746020)))
					{
						// The parsed pattern is stored first. A numeric LengthItem above 500, such
						// as 700, then replaces it with ShadingPattern.Bold, while exactly 500
						// keeps the parsed value.
						SetBorderKind(new ShadingPattern?(EnumParser.Z<ShadingPattern>(property.anFgZ())));
						if (property.anFgZ() is LengthItem)
						{
							if (((LengthItem)property.anFgZ()).ift() > 500.0)
							{
								SetBorderKind(new ShadingPattern?(ShadingPattern.Bold));
							}
						}
					}
					else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806751694)))
					{
						// Writes positionKind.
						SetBorderKind(new PositionKind2?(EnumParser.Z<PositionKind2>(property.anFgZ())));
					}
					else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806760391)))
					{
						// SetCellShadingColor(double?) writes preferredWidth; the unit goes into
						// preferredWidthUnit.
						SetCellShadingColor(new double?(MeasurementParser.GetCellWidth(property, out preferredWidthUnit)));
					}
					else
					{
						// A stand-alone test, so a matching property is still checked against the
						// names after it.
						if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806750789)))
						{
							SetStyleId(property.anFgu());
						}
						if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749294)))
						{
							// SetCellBackground(double?) writes indentWidth, with its unit in
							// indentWidthUnit.
							SetCellBackground(new double?(MeasurementParser.GetCellWidth(property, out indentWidthUnit)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749187)))
						{
							// SetCellForeground(double?) writes spacingWidth, with its unit in
							// spacingWidthUnit.
							SetCellForeground(new double?(MeasurementParser.GetCellWidth(property, out spacingWidthUnit)));
							double? spacing = GetSpacingWidth();
							double parsed;
							// Only an exact 0 counts, because a null spacing compares false. If
							// the raw text then parses as a double, such as "1.5", that number
							// replaces the 0.
							if (spacing == 0.0 && double.TryParse(property.anFgu(), out parsed))
							{
								SetCellForeground(new double?(parsed));
							}
						}
						else if (GetDepth() > 1 && Convert2.Z(property.anFgZ(), StringTable.Z(-1806751142)))
						{
							// Reached only when depth is above 1, so this property is ignored when
							// it is the first one processed. Eight formats map to list templates;
							// any other leaves listTemplate unchanged.
							NumberingFormat format = EnumParser.Z<NumberingFormat>(property.anFgZ());
							if (format == NumberingFormat.Decimal)
							{
								SetBorderKind(new ListTemplateType?(ListTemplateType.NumberWithDot));
							}
							else if (format == NumberingFormat.LowerAlpha)
							{
								SetBorderKind(new ListTemplateType?(ListTemplateType.LowerLetterWithDot));
							}
							else if (format == NumberingFormat.UpperAlpha)
							{
								SetBorderKind(new ListTemplateType?(ListTemplateType.UpperLetterWithDot));
							}
							else if (format == NumberingFormat.LowerRoman)
							{
								SetBorderKind(new ListTemplateType?(ListTemplateType.LowerRomanNumberWithDot));
							}
							else if (format == NumberingFormat.UpperRoman)
							{
								SetBorderKind(new ListTemplateType?(ListTemplateType.UpperRomanNumberWithDot));
							}
							else if (format == NumberingFormat.Square)
							{
								SetBorderKind(new ListTemplateType?(ListTemplateType.BulletSquare));
							}
							else if (format == NumberingFormat.Disc)
							{
								SetBorderKind(new ListTemplateType?(ListTemplateType.Bullet));
							}
							else if (format == NumberingFormat.Circle)
							{
								SetBorderKind(new ListTemplateType?(ListTemplateType.BulletCircle));
							}
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806751116)))
						{
							// Writes listKind.
							SetBorderKind(new ListKind?(EnumParser.Z<ListKind>(property.anFgZ())));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749238)))
						{
							// One value sets the noWrap flag and any other value is read as a
							// length into leftIndent. Nothing in this method sets noWrap back to
							// false.
							if (property.anFgu() == StringTable.Z(-1806756572))
							{
								SetNoWrap(true);
							}
							else
							{
								SetLeftIndent(new double?(MeasurementParser.GetLengthInPixels(property)));
							}
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749403)))
						{
							// Writes rightIndent.
							SetRightIndent(new double?(MeasurementParser.GetLengthInPixels(property)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749384)))
						{
							// Compared against the same table string as the noWrap branch: that
							// value sets isHeader, and anything else becomes firstLineIndent.
							if (property.anFgu() == StringTable.Z(-1806756572))
							{
								SetHeader(true);
							}
							else
							{
								SetFirstLineIndent(new double?(MeasurementParser.GetLengthInPixels(property)));
							}
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749218)))
						{
							// Writes spaceBefore.
							SetSpaceBefore(new double?(MeasurementParser.GetLengthInPixels(property)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806760167)))
						{
							// spaceAfter gets the number while its unit is written into
							// lineSpacingUnit.
							SetSpaceAfter(new double?(MeasurementParser.GetCellWidth(property, out lineSpacingUnit)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806760183)))
						{
							// lineSpacing gets the number while its unit is written into
							// cellSpacingUnit.
							SetLineSpacing(new double?(MeasurementParser.GetCellWidth(property, out cellSpacingUnit)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749667)))
						{
							// The four margin branches each store a single side's length.
							SetTopMargin(new double?(MeasurementParser.GetLengthInPixels(property)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749578)))
						{
							SetRightMargin(new double?(MeasurementParser.GetLengthInPixels(property)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749686)))
						{
							SetBottomMargin(new double?(MeasurementParser.GetLengthInPixels(property)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749646)))
						{
							SetLeftMargin(new double?(MeasurementParser.GetLengthInPixels(property)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806750373)))
						{
							// SetBorderKind(BorderStyle2?) writes leftBorder,
							// SetBottomBorderColor(BorderStyle2?) topBorder and
							// SetBottomBorder(BorderStyle2?) bottomBorder.
							SetBorderKind(new BorderStyle2?(EnumParser.Z<BorderStyle2>(property.anFgZ())));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806750454)))
						{
							SetBottomBorderColor(new BorderStyle2?(EnumParser.Z<BorderStyle2>(property.anFgZ())));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806750349)))
						{
							SetBottomBorder(new BorderStyle2?(EnumParser.Z<BorderStyle2>(property.anFgZ())));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806750028)))
						{
							// The default AlignmentKind value maps to Left; values other than the
							// four handled leave paragraphAlignment unchanged.
							AlignmentKind alignment = EnumParser.Z<AlignmentKind>(property.anFgZ());
							if (alignment == AlignmentKind.Center)
							{
								SetBorderKind(new HorizontalAlignment?(HorizontalAlignment.Center));
							}
							else if (alignment == default(AlignmentKind))
							{
								SetBorderKind(new HorizontalAlignment?(HorizontalAlignment.Left));
							}
							else if (alignment == AlignmentKind.Right)
							{
								SetBorderKind(new HorizontalAlignment?(HorizontalAlignment.Right));
							}
							else if (alignment == AlignmentKind.Justify)
							{
								SetBorderKind(new HorizontalAlignment?(HorizontalAlignment.Justify));
							}
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806750005)))
						{
							// When the value equals the excluded string, the previous
							// textDirection is kept instead of being parsed.
							if (!Convert2.Z(property.anFgu(), StringTable.Z(-1806756561)))
							{
								SetBorderKind(new TextDirection2?(EnumParser.Z<TextDirection2>(property.anFgZ())));
							}
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749978)))
						{
							// Same exclusion rule for shadingStyle.
							if (!Convert2.Z(property.anFgu(), StringTable.Z(-1806756561)))
							{
								SetBorderKind(new ShadingStyle?(EnumParser.Z<ShadingStyle>(property.anFgZ())));
							}
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806748873)))
						{
							// When the value equals its excluded string, cellShadingColor keeps
							// its previous value.
							if (!Convert2.Z(property.anFgu(), StringTable.Z(-1806756407)))
							{
								SetCellShadingColor(new Color?(MeasurementParser.ToColor(property)));
							}
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806750200)))
						{
							// Writes noWrapMode.
							SetBorderKind(new FitTextKind?(EnumParser.Z<FitTextKind>(property.anFgZ())));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806748819)))
						{
							// Writes cellHeight.
							SetCellHeight(new double?(MeasurementParser.GetLengthInPixels(property)));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806748855)))
						{
							// Only a ComponentPair value is read. Each TextRunItem child
							// overwrites cellPadding with its angle, so the last one wins.
							if (property.anFgZ() is ComponentPair)
							{
								foreach (INode child in (property.anFgZ() as ComponentPair).Z())
								{
									if (child is TextRunItem)
									{
										Angle angle = (Angle)(child as TextRunItem).kgg();
										SetCellPadding(new double?(angle.Z()));
									}
								}
							}
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806749022)))
						{
							// Writes verticalMergeKind.
							SetBorderKind(new Kind?(EnumParser.Z<Kind>(property.anFgZ())));
						}
						else if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806760251)))
						{
							// tableIndentOffset gets the number and tableWidthUnit gets the unit.
							SetTableIndentOffset(new double?(MeasurementParser.GetCellWidth(property, out tableWidthUnit)));
						}
						else
						{
							// These two tests are independent, so one property could set both
							// borderKind and caption.
							if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806753489)))
							{
								SetBorderKind(new BorderKind?(EnumParser.Z<BorderKind>(property.anFgZ())));
							}
							if (Convert2.Z(property.anFgZ(), StringTable.Z(-1806753425)))
							{
								SetCaption(property.anFgu());
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Combines the node's own declaration with one declaration for each child node of type
	/// CallOptions, in enumeration order. The result is built on a RunContext seeded from node.y,
	/// or from null when node.y is null.
	/// </summary>
	private static CssStyleDeclaration ResolveStyles(CallOptions node)
	{
		// The ?. yields null instead of throwing when the node has no attribute collection.
		RunContext styles = new RunContext(node.y?.DSFgZ());
		IEnumerable<CallOptions> children = ChildEnumerator.C(node).OfType<CallOptions>();
		// The node's own declaration comes from RunBuilder2 using the shared static context, so
		// SetCurrentContext has to be called first for the intended style sheet.
		styles.Z(RunBuilder2.Z(GetCurrentContext(), node, null));
		foreach (CallOptions child in children)
		{
			// Per-thread memo keyed by node instance: a child is resolved once per thread and
			// reused afterwards. nodeCache.Value must already be assigned on the thread.
			if (nodeCache.Value.ContainsKey(child))
			{
				styles.u(nodeCache.Value[child]);
			}
			else
			{
				nodeCache.Value.Add(child, RunBuilder2.Z(GetCurrentContext(), child, null));
				styles.u(nodeCache.Value[child]);
			}
		}
		// The RunContext is returned as the CssStyleDeclaration that ApplyAttributes iterates and
		// stores in textCache.
		return styles;
	}

	/// <summary>
	/// Picks the longest cached key that occurs inside key but is not equal to it. With key "abc"
	/// and cached keys "a", "ab" and "abc", it returns the entry for "ab". Because Contains matches
	/// anywhere, the chosen key need not be a prefix.
	/// </summary>
	private CssStyleDeclaration FindClosestCachedStyles(string key)
	{
		string bestKey = string.Empty;
		foreach (KeyValuePair<string, CssStyleDeclaration> entry in textCache.Value)
		{
			if (key.Contains(entry.Key) && key != entry.Key && entry.Key.Length > bestKey.Length)
			{
				bestKey = entry.Key;
			}
		}
		// No qualifying entry means null, which ApplyAttributes treats as no parent value.
		if (bestKey == string.Empty)
		{
			return null;
		}
		return textCache.Value[bestKey];
	}

	/// <summary>
	/// Strips a fixed wrapper from the property text, or returns null when the text does not start
	/// with the table prefix.
	/// </summary>
	private static string ExtractWrappedValue(RunProperty property)
	{
		if (property.anFgu().StartsWith(StringTable.Z(-1806754877)))
		{
			// Drops the first 5 and the last 2 characters, so a 12-character value yields its 5
			// characters from index 5. The text needs at least 7 characters or Substring throws.
			return property.anFgu().Substring(5, property.anFgu().Length - 7);
		}
		return null;
	}

	public CallOptions GetOwnerNode()
	{
		return this.ownerNode;
	}

	/// <summary>
	/// The node most recently passed to ApplyAttributes, or null after ResetState.
	/// </summary>
	public void SetOwnerNode(CallOptions value)
	{
		this.ownerNode = value;
	}

	public int GetDepth()
	{
		return this.depth;
	}

	/// <summary>
	/// Set only through ApplyAttributes' style loop and ResetState; it holds the index of the
	/// property being processed.
	/// </summary>
	public void SetDepth(int value)
	{
		this.depth = value;
	}

	public int GetListLevel()
	{
		return this.listLevel;
	}

	public void SetListLevel(int value)
	{
		this.listLevel = value;
	}

	public double? GetTopBorderWidth()
	{
		return this.topBorderWidth;
	}

	/// <summary>
	/// Each SetBorderKind overload writes a different field chosen by argument type; this one
	/// writes topBorderWidth.
	/// </summary>
	public void SetBorderKind(double? value)
	{
		this.topBorderWidth = value;
	}

	public Color? GetTopBorderColor()
	{
		return this.topBorderColor;
	}

	public void SetBorderKind(Color? value)
	{
		this.topBorderColor = value;
	}

	public LineStyle? GetTopBorderStyle()
	{
		return this.topBorderStyle;
	}

	public void SetBorderKind(LineStyle? value)
	{
		this.topBorderStyle = value;
	}

	public double? GetBottomBorderWidth()
	{
		return this.bottomBorderWidth;
	}

	/// <summary>
	/// The SetBottomBorderColor overloads also differ by type: this one writes bottomBorderWidth,
	/// while the int? and HorizontalAlignment? overloads write rowSpan and cellAlignment.
	/// </summary>
	public void SetBottomBorderColor(double? value)
	{
		this.bottomBorderWidth = value;
	}

	public Color? GetBottomBorderColor()
	{
		return this.bottomBorderColor;
	}

	public void SetBottomBorderColor(Color? value)
	{
		this.bottomBorderColor = value;
	}

	public LineStyle? GetBottomBorderStyle()
	{
		return this.bottomBorderStyle;
	}

	public void SetBottomBorderColor(LineStyle? value)
	{
		this.bottomBorderStyle = value;
	}

	public double? GetLeftBorderWidth()
	{
		return this.leftBorderWidth;
	}

	/// <summary>
	/// The SetBottomBorder overloads write the left border fields, and the BorderStyle2? overload
	/// writes bottomBorder.
	/// </summary>
	public void SetBottomBorder(double? value)
	{
		this.leftBorderWidth = value;
	}

	public Color? GetLeftBorderColor()
	{
		return this.leftBorderColor;
	}

	public void SetBottomBorder(Color? value)
	{
		this.leftBorderColor = value;
	}

	public LineStyle? GetLeftBorderStyle()
	{
		return this.leftBorderStyle;
	}

	public void SetBottomBorder(LineStyle? value)
	{
		this.leftBorderStyle = value;
	}

	public double? GetRightBorderWidth()
	{
		return this.rightBorderWidth;
	}

	public void SetRightBorderColor(double? value)
	{
		this.rightBorderWidth = value;
	}

	public Color? GetRightBorderColor()
	{
		return this.rightBorderColor;
	}

	public void SetRightBorderColor(Color? value)
	{
		this.rightBorderColor = value;
	}

	public LineStyle? GetRightBorderStyle()
	{
		return this.rightBorderStyle;
	}

	public void SetRightBorderColor(LineStyle? value)
	{
		this.rightBorderStyle = value;
	}

	public Color? GetCellBorderColor()
	{
		return this.cellBorderColor;
	}

	public void SetCellBorderColor(Color? value)
	{
		this.cellBorderColor = value;
	}

	public string GetFontName()
	{
		return this.fontName;
	}

	public void SetFontName(string value)
	{
		this.fontName = value;
	}

	public string GetAltFontName()
	{
		return this.altFontName;
	}

	public void SetAltFontName(string value)
	{
		this.altFontName = value;
	}

	public double? GetFontSize()
	{
		return this.fontSize;
	}

	/// <summary>
	/// Writes fontSize despite the setter name; the Color? overload writes cellBorderColor.
	/// </summary>
	public void SetCellBorderColor(double? value)
	{
		this.fontSize = value;
	}

	public Color? GetFontColor()
	{
		return this.fontColor;
	}

	public void SetFontColor(Color? value)
	{
		this.fontColor = value;
	}

	public UnderlineKind? GetUnderlineKind()
	{
		return this.underlineKind;
	}

	public void SetBorderKind(UnderlineKind? value)
	{
		this.underlineKind = value;
	}

	public string GetHighlightName()
	{
		return this.highlightName;
	}

	public void SetHighlightName(string value)
	{
		this.highlightName = value;
	}

	public string GetHyperlinkTarget()
	{
		return this.hyperlinkTarget;
	}

	public void SetHyperlinkTarget(string value)
	{
		this.hyperlinkTarget = value;
	}

	public double? GetShadingPercent()
	{
		return this.shadingPercent;
	}

	/// <summary>
	/// Writes shadingPercent, which GetShadingPercent reads; the Color? overload writes fontColor.
	/// </summary>
	public void SetFontColor(double? value)
	{
		this.shadingPercent = value;
	}

	public ShadingPattern? GetShadingPattern()
	{
		return this.shadingPattern;
	}

	public void SetBorderKind(ShadingPattern? value)
	{
		this.shadingPattern = value;
	}

	public PositionKind2? GetPositionKind()
	{
		return this.positionKind;
	}

	public void SetBorderKind(PositionKind2? value)
	{
		this.positionKind = value;
	}

	public double? GetPreferredWidth()
	{
		return this.preferredWidth;
	}

	/// <summary>
	/// Writes preferredWidth; the Color? overload writes cellShadingColor.
	/// </summary>
	public void SetCellShadingColor(double? value)
	{
		this.preferredWidth = value;
	}

	public string GetStyleId()
	{
		return this.styleId;
	}

	public void SetStyleId(string value)
	{
		this.styleId = value;
	}

	public double? GetIndentWidth()
	{
		return this.indentWidth;
	}

	/// <summary>
	/// Writes indentWidth; the Color? overload writes cellBackground.
	/// </summary>
	public void SetCellBackground(double? value)
	{
		this.indentWidth = value;
	}

	public double? GetSpacingWidth()
	{
		return this.spacingWidth;
	}

	/// <summary>
	/// Writes spacingWidth; the Color? overload writes cellForeground.
	/// </summary>
	public void SetCellForeground(double? value)
	{
		this.spacingWidth = value;
	}

	public ListTemplateType? GetListTemplate()
	{
		return this.listTemplate;
	}

	public void SetBorderKind(ListTemplateType? value)
	{
		this.listTemplate = value;
	}

	public ListKind? GetListKind()
	{
		return this.listKind;
	}

	public void SetBorderKind(ListKind? value)
	{
		this.listKind = value;
	}

	public double? GetLeftIndent()
	{
		return this.leftIndent;
	}

	public void SetLeftIndent(double? value)
	{
		this.leftIndent = value;
	}

	public bool IsNoWrap()
	{
		return this.noWrap;
	}

	public void SetNoWrap(bool value)
	{
		this.noWrap = value;
	}

	public double? GetRightIndent()
	{
		return this.rightIndent;
	}

	public void SetRightIndent(double? value)
	{
		this.rightIndent = value;
	}

	public double? GetFirstLineIndent()
	{
		return this.firstLineIndent;
	}

	public void SetFirstLineIndent(double? value)
	{
		this.firstLineIndent = value;
	}

	public bool IsHeader()
	{
		return this.isHeader;
	}

	public void SetHeader(bool value)
	{
		this.isHeader = value;
	}

	public double? GetSpaceBefore()
	{
		return this.spaceBefore;
	}

	public void SetSpaceBefore(double? value)
	{
		this.spaceBefore = value;
	}

	public double? GetSpaceAfter()
	{
		return this.spaceAfter;
	}

	public void SetSpaceAfter(double? value)
	{
		this.spaceAfter = value;
	}

	public double? GetLineSpacing()
	{
		return this.lineSpacing;
	}

	public void SetLineSpacing(double? value)
	{
		this.lineSpacing = value;
	}

	public BorderStyle2? GetLeftBorder()
	{
		return this.leftBorder;
	}

	public void SetBorderKind(BorderStyle2? value)
	{
		this.leftBorder = value;
	}

	public BorderStyle2? GetTopBorder()
	{
		return this.topBorder;
	}

	public void SetBottomBorderColor(BorderStyle2? value)
	{
		this.topBorder = value;
	}

	public BorderStyle2? GetBottomBorder()
	{
		return this.bottomBorder;
	}

	public void SetBottomBorder(BorderStyle2? value)
	{
		this.bottomBorder = value;
	}

	public double? GetTopMargin()
	{
		return this.topMargin;
	}

	public void SetTopMargin(double? value)
	{
		this.topMargin = value;
	}

	public double? GetRightMargin()
	{
		return this.rightMargin;
	}

	public void SetRightMargin(double? value)
	{
		this.rightMargin = value;
	}

	public double? GetBottomMargin()
	{
		return this.bottomMargin;
	}

	public void SetBottomMargin(double? value)
	{
		this.bottomMargin = value;
	}

	public double? GetLeftMargin()
	{
		return this.leftMargin;
	}

	public void SetLeftMargin(double? value)
	{
		this.leftMargin = value;
	}

	public ShadingStyle? GetShadingStyle()
	{
		return this.shadingStyle;
	}

	public void SetBorderKind(ShadingStyle? value)
	{
		this.shadingStyle = value;
	}

	public TextDirection2? GetTextDirection()
	{
		return this.textDirection;
	}

	public void SetBorderKind(TextDirection2? value)
	{
		this.textDirection = value;
	}

	public FitTextKind? GetNoWrapMode()
	{
		return this.noWrapMode;
	}

	public void SetBorderKind(FitTextKind? value)
	{
		this.noWrapMode = value;
	}

	public double? GetCellPadding()
	{
		return this.cellPadding;
	}

	public void SetCellPadding(double? value)
	{
		this.cellPadding = value;
	}

	public Color? GetCellShadingColor()
	{
		return this.cellShadingColor;
	}

	public void SetCellShadingColor(Color? value)
	{
		this.cellShadingColor = value;
	}

	public double? GetCellHeight()
	{
		return this.cellHeight;
	}

	public void SetCellHeight(double? value)
	{
		this.cellHeight = value;
	}

	public HorizontalAlignment? GetParagraphAlignment()
	{
		return this.paragraphAlignment;
	}

	public void SetBorderKind(HorizontalAlignment? value)
	{
		this.paragraphAlignment = value;
	}

	public Kind? GetVerticalMergeKind()
	{
		return this.verticalMergeKind;
	}

	public void SetBorderKind(Kind? value)
	{
		this.verticalMergeKind = value;
	}

	public double? GetTableIndentOffset()
	{
		return this.tableIndentOffset;
	}

	public void SetTableIndentOffset(double? value)
	{
		this.tableIndentOffset = value;
	}

	public BorderKind? GetBorderKind()
	{
		return this.borderKind;
	}

	public void SetBorderKind(BorderKind? value)
	{
		this.borderKind = value;
	}

	public string GetCaption()
	{
		return this.caption;
	}

	public void SetCaption(string value)
	{
		this.caption = value;
	}

	public int? GetColumnIndex()
	{
		return this.columnIndex;
	}

	/// <summary>
	/// Writes columnIndex, which the attribute pass fills from a leading integer.
	/// </summary>
	public void SetBorderKind(int? value)
	{
		this.columnIndex = value;
	}

	public double? GetTableWidth()
	{
		return this.tableWidth;
	}

	public void SetTableWidth(double? value)
	{
		this.tableWidth = value;
	}

	public int? GetRowSpan()
	{
		return this.rowSpan;
	}

	/// <summary>
	/// Writes rowSpan.
	/// </summary>
	public void SetBottomBorderColor(int? value)
	{
		this.rowSpan = value;
	}

	public double? GetTableIndent()
	{
		return this.tableIndent;
	}

	public void SetTableIndent(double? value)
	{
		this.tableIndent = value;
	}

	public double? GetPreferredHeight()
	{
		return this.preferredHeight;
	}

	public void SetPreferredHeight(double? value)
	{
		this.preferredHeight = value;
	}

	public double? GetColumnWidth()
	{
		return this.columnWidth;
	}

	public void SetColumnWidth(double? value)
	{
		this.columnWidth = value;
	}

	public HorizontalAlignment? GetCellAlignment()
	{
		return this.cellAlignment;
	}

	/// <summary>
	/// Writes cellAlignment, which the attribute pass sets; paragraphAlignment is written by the
	/// HorizontalAlignment? overload of SetBorderKind.
	/// </summary>
	public void SetBottomBorderColor(HorizontalAlignment? value)
	{
		this.cellAlignment = value;
	}

	public VerticalAlignment? GetCellVerticalAlignment()
	{
		return this.cellVerticalAlignment;
	}

	public void SetBorderKind(VerticalAlignment? value)
	{
		this.cellVerticalAlignment = value;
	}

	public Color? GetCellBackground()
	{
		return this.cellBackground;
	}

	public void SetCellBackground(Color? value)
	{
		this.cellBackground = value;
	}

	public Color? GetCellForeground()
	{
		return this.cellForeground;
	}

	public void SetCellForeground(Color? value)
	{
		this.cellForeground = value;
	}

	/// <summary>
	/// Sets the fields written here back to null, false, 0 or TableWidthUnit.Auto. ApplyAttributes
	/// calls it first so that values from the previous node are cleared before the new ones are
	/// read.
	/// </summary>
	public void ResetState()
	{
		// Also clears the owner node, so SetOwnerNode must run after this method.
		SetOwnerNode(null);
		SetListLevel(0);
		SetDepth(0);
		SetBorderKind(default(double?));
		SetBorderKind(default(Color?));
		SetBorderKind(default(LineStyle?));
		SetBottomBorderColor(default(double?));
		SetBottomBorderColor(default(Color?));
		SetBottomBorderColor(default(LineStyle?));
		SetBottomBorder(default(double?));
		SetBottomBorder(default(Color?));
		SetBottomBorder(default(LineStyle?));
		SetRightBorderColor(default(double?));
		SetRightBorderColor(default(Color?));
		SetRightBorderColor(default(LineStyle?));
		SetFontName(null);
		SetCellBorderColor(default(Color?));
		SetAltFontName(null);
		SetFontColor(default(Color?));
		SetBorderKind(default(UnderlineKind?));
		SetHighlightName(null);
		SetHyperlinkTarget(null);
		SetFontColor(default(double?));
		SetBorderKind(default(ShadingPattern?));
		SetBorderKind(default(PositionKind2?));
		SetCellShadingColor(default(double?));
		// The unit fields have no setters and are reset directly; ApplyAttributes writes them
		// through out arguments.
		this.preferredWidthUnit = TableWidthUnit.Auto;
		SetCellForeground(default(double?));
		this.spacingWidthUnit = TableWidthUnit.Auto;
		SetCellBackground(default(double?));
		this.indentWidthUnit = TableWidthUnit.Auto;
		SetBorderKind(default(ListTemplateType?));
		SetBorderKind(default(ListKind?));
		SetLeftIndent(default(double?));
		SetRightIndent(default(double?));
		SetFirstLineIndent(default(double?));
		SetSpaceBefore(default(double?));
		SetSpaceAfter(default(double?));
		this.lineSpacingUnit = TableWidthUnit.Auto;
		SetLineSpacing(default(double?));
		this.cellSpacingUnit = TableWidthUnit.Auto;
		SetBorderKind(default(BorderStyle2?));
		SetBottomBorderColor(default(BorderStyle2?));
		SetBottomBorder(default(BorderStyle2?));
		SetTopMargin(default(double?));
		SetRightMargin(default(double?));
		SetBottomMargin(default(double?));
		SetLeftMargin(default(double?));
		SetBorderKind(default(ShadingStyle?));
		SetCellShadingColor(default(Color?));
		SetBorderKind(default(FitTextKind?));
		SetCellPadding(default(double?));
		SetCellHeight(default(double?));
		SetBorderKind(default(HorizontalAlignment?));
		SetBorderKind(default(Kind?));
		SetTableIndentOffset(default(double?));
		this.tableWidthUnit = TableWidthUnit.Auto;
		SetBorderKind(default(BorderKind?));
		SetCaption(null);
		SetBorderKind(default(int?));
		SetTableWidth(default(double?));
		SetBottomBorderColor(default(int?));
		this.tableWidthUnitAlt = TableWidthUnit.Auto;
		SetTableIndent(default(double?));
		this.tableIndentUnit = TableWidthUnit.Auto;
		SetPreferredHeight(default(double?));
		SetColumnWidth(default(double?));
		SetBottomBorderColor(default(HorizontalAlignment?));
		SetBorderKind(default(VerticalAlignment?));
		SetCellBackground(default(Color?));
		SetCellForeground(default(Color?));
		SetCellBorderColor(default(double?));
		SetStyleId(null);
		SetNoWrap(false);
		SetHeader(false);
	}

	/// <summary>
	/// Static and not thread-local, so every thread and instance resolves styles against the same
	/// context.
	/// </summary>
	internal static StyleSheetContext GetCurrentContext()
	{
		return CellFormatting.currentContext;
	}

	/// <summary>
	/// Changing the context does not clear textCache or nodeCache, so declarations already cached
	/// on a thread stay in use.
	/// </summary>
	internal static void SetCurrentContext(StyleSheetContext value)
	{
		CellFormatting.currentContext = value;
	}

	/// <summary>
	/// Set by ApplyAttributes and cleared by ResetState.
	/// </summary>
	private CallOptions ownerNode;

	/// <summary>
	/// Counts properties in the current style pass, starting from 0 after ResetState.
	/// </summary>
	private int depth;

	/// <summary>
	/// Holds the attribute count of the last node passed to ApplyAttributes.
	/// </summary>
	private int listLevel;

	private double? topBorderWidth;

	private Color? topBorderColor;

	private LineStyle? topBorderStyle;

	private double? bottomBorderWidth;

	private Color? bottomBorderColor;

	private LineStyle? bottomBorderStyle;

	private double? leftBorderWidth;

	private Color? leftBorderColor;

	private LineStyle? leftBorderStyle;

	private double? rightBorderWidth;

	private Color? rightBorderColor;

	private LineStyle? rightBorderStyle;

	private Color? cellBorderColor;

	private string fontName;

	private string altFontName;

	private double? fontSize;

	private Color? fontColor;

	private UnderlineKind? underlineKind;

	private string highlightName;

	private string hyperlinkTarget;

	private double? shadingPercent;

	private ShadingPattern? shadingPattern;

	private PositionKind2? positionKind;

	private double? preferredWidth;

	/// <summary>
	/// Public so it can be passed as an out argument; it holds the unit that goes with
	/// preferredWidth.
	/// </summary>
	public TableWidthUnit preferredWidthUnit;

	private string styleId;

	private double? indentWidth;

	public TableWidthUnit indentWidthUnit;

	private double? spacingWidth;

	public TableWidthUnit spacingWidthUnit;

	private ListTemplateType? listTemplate;

	private ListKind? listKind;

	private double? leftIndent;

	private bool noWrap;

	private double? rightIndent;

	private double? firstLineIndent;

	private bool isHeader;

	private double? spaceBefore;

	private double? spaceAfter;

	public TableWidthUnit lineSpacingUnit;

	private double? lineSpacing;

	public TableWidthUnit cellSpacingUnit;

	private BorderStyle2? leftBorder;

	private BorderStyle2? topBorder;

	private BorderStyle2? bottomBorder;

	private double? topMargin;

	private double? rightMargin;

	private double? bottomMargin;

	private double? leftMargin;

	private ShadingStyle? shadingStyle;

	private TextDirection2? textDirection;

	private FitTextKind? noWrapMode;

	private double? cellPadding;

	private Color? cellShadingColor;

	private double? cellHeight;

	private HorizontalAlignment? paragraphAlignment;

	private Kind? verticalMergeKind;

	private double? tableIndentOffset;

	public TableWidthUnit tableWidthUnit;

	private BorderKind? borderKind;

	private string caption;

	private int? columnIndex;

	private double? tableWidth;

	private int? rowSpan;

	public TableWidthUnit tableWidthUnitAlt;

	private double? tableIndent;

	public TableWidthUnit tableIndentUnit;

	private double? preferredHeight;

	private double? columnWidth;

	private HorizontalAlignment? cellAlignment;

	private VerticalAlignment? cellVerticalAlignment;

	private Color? cellBackground;

	private Color? cellForeground;

	/// <summary>
	/// Per-thread map from ancestor key to resolved declaration. Entries are only added here, and
	/// FindClosestCachedStyles searches it for the longest contained key.
	/// </summary>
	internal static ThreadLocal<Dictionary<string, CssStyleDeclaration>> textCache = new ThreadLocal<Dictionary<string, CssStyleDeclaration>>();

	/// <summary>
	/// Per-thread map from child node to its declaration, filled by ResolveStyles.
	/// </summary>
	internal static ThreadLocal<Dictionary<CallOptions, CssStyleDeclaration>> nodeCache = new ThreadLocal<Dictionary<CallOptions, CssStyleDeclaration>>();

	/// <summary>
	/// Shared context passed to RunBuilder2 when resolving declarations.
	/// </summary>
	private static StyleSheetContext currentContext;
}
