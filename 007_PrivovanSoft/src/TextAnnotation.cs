/*
 * Wraps a widget annotation dictionary as a push-button form field and generates its appearance
 * streams. The ButtonAppearance held in renderCache supplies caption, icon, colours, border and
 * layout settings. GenerateAppearance turns these into a content stream for one appearance state,
 * and UpdateAppearance runs it for the normal, down and rollover states. The highlight mode is
 * kept in the dictionary's H entry, where absence means Invert. CreateNew builds a fresh indirect
 * dictionary and wraps it, and Clone refreshes the cached appearance before copying into such a
 * new instance.
 */
using System;

	internal sealed class TextAnnotation : FieldFlagsBase
	{
		/// <summary>
		/// The appearance object is created along with the wrapper, and GetAppearance relies on
		/// renderCache being this ButtonAppearance.
		/// </summary>
		private TextAnnotation(ChainedDictionary dictionary)
			: base(dictionary)
		{
			renderCache = new ButtonAppearance(this);
		}

		public ButtonAppearance GetAppearance()
		{
			return (ButtonAppearance)renderCache;
		}

		public override FieldKind GetFieldKind()
		{
			return FieldKind.PushButton;
		}

		public HighlightMode GetHighlightMode()
		{
			PdfNames mode = (PdfNames)PdfDictionaryHelper.GetInheritedValue(PdfConverter.GetDictionary(this), PdfNames.H, true, PdfTypeKind.Name);
			if (mode == null || PdfNames.I.Equals(mode))
			{
				return HighlightMode.Invert;
			}
			if (PdfNames.N.Equals(mode))
			{
				return HighlightMode.None;
			}
			if (PdfNames.O.Equals(mode))
			{
				return HighlightMode.Outline;
			}
			if (PdfNames.P.Equals(mode))
			{
				return HighlightMode.Push;
			}
			return HighlightMode.Unknown;
		}

		/// <summary>
		/// Unknown cannot be stored and throws. Setting the mode already in effect writes nothing.
		/// </summary>
		public void SetHighlightMode(HighlightMode mode)
		{
			if (mode == HighlightMode.Unknown)
			{
				throw ErrorFactory.InvalidArgument(ResourceStrings.Get(1309518621), ResourceStrings.Get(1309147961));
			}
			if (mode == GetHighlightMode())
			{
				return;
			}
			// Invert is stored by removing H, since a missing entry already reads as Invert.
			if (mode == HighlightMode.Invert)
			{
				PdfConverter.GetDictionary(this).Remove(PdfNames.H);
				renderCache.Invalidate();
				return;
			}
			// The remaining modes write the matching name; None and Outline also invalidate the
			// cached appearance.
			switch (mode)
			{
			case HighlightMode.None:
				PdfConverter.GetDictionary(this)[PdfNames.H] = PdfNames.N;
				renderCache.Invalidate();
				break;
			case HighlightMode.Outline:
				PdfConverter.GetDictionary(this)[PdfNames.H] = PdfNames.O;
				renderCache.Invalidate();
				break;
			default:
				PdfConverter.GetDictionary(this)[PdfNames.H] = PdfNames.P;
				break;
			}
		}

		/// <summary>
		/// Brings the cached appearance up to date first, so the copy carries current appearance
		/// data. It then prepares the new dictionary's root for the copy context before CopyFrom
		/// fills it from this field.
		/// </summary>
		internal override PdfRenderObject Clone(CopyContext context)
		{
			renderCache.Update();
			TextAnnotation annotation = CreateNew();
			((PdfStreamable)PdfConverter.GetDictionary(annotation)).GetRoot().PrepareCopy(context);
			annotation.CopyFrom(this);
			return annotation;
		}

		private void GenerateAppearance(PageSpace state)
		{
			string text = GetAppearance().GetCaption(state);
			ContentStreamBuilder icon = GetAppearance().GetIcon(state);
			// An icon with zero width or height is dropped, which also keeps the scaling divisions
			// below from dividing by zero.
			if (icon != null)
			{
				PdfSize iconSize = icon.GetSize();
				if (iconSize.GetWidth() == 0.0 || iconSize.GetHeight() == 0.0)
				{
					icon = null;
				}
			}
			// The normal state always gets a stream, even an empty one. Down and rollover get one
			// only when there is a caption or a usable icon.
			if (state == PageSpace.Normal || !string.IsNullOrEmpty(text) || icon != null)
			{
				// The stream is sized to the width and height of the annotation rectangle.
				ContentStreamBuilder builder = new ContentStreamBuilder(((PdfStreamable)((IPdfElement)this).GetPdfObject()).GetDocument(), new PdfSize(GetRectangle().Width(), GetRectangle().Height()));
				ContentWriter writer = builder.GetWriter();
				writer.Begin();
				PdfRectangle bounds = PdfRectangle.Create(builder.GetBoundingBox());
				GraphicsRenderer.DrawBackground(writer, bounds, GetAppearance().GetBackgroundColor());
				GraphicsRenderer.DrawBorder(writer, bounds, GetAppearance().GetBorderColor(), GetAppearance().GetBorderWidth(), GetAppearance().GetBorderStyle(), GetAppearance().GetBorderDashes(), false, GetAppearance().GetBackgroundColor());
				// With fit-to-bounds the whole box is the content area. Otherwise ButtonAppearance
				// computes an inset rectangle, and its second output is discarded.
				PdfRectangle contentArea = ((!GetAppearance().IsFitToBounds()) ? GetAppearance().GetContentRectangle(bounds, out var _) : PdfRectangle.Create(bounds.Left(), bounds.Bottom(), bounds.Width(), bounds.Height()));
				// Nothing is drawn inside a degenerate area, but background and border are already
				// drawn.
				if (contentArea.Width() > 0.0 && contentArea.Height() > 0.0)
				{
					// When caption and icon share the area side by side or stacked, the caption is
					// drawn first in its own clipped group. The content area then shrinks to what
					// remains for the icon.
					if (!string.IsNullOrEmpty(text) && icon != null && GetAppearance().GetCaptionPosition() != CaptionPosition.IconOnly && GetAppearance().GetCaptionPosition() != CaptionPosition.CaptionOverlaid)
					{
						AppearanceBuilder captionGroup = writer.Content().AddGroup(null);
						PdfPath captionClip = captionGroup.Content().AddPath(null);
						captionClip.GetStyle().GetClipping().SetValue(true);
						using FormattedText caption = new FormattedText();
						caption.SetFont(GetAppearance().GetFont());
						caption.SetFontSize(GetAppearance().GetFontSize());
						caption.SetText(text);
						switch (GetAppearance().GetCaptionPosition())
						{
						case CaptionPosition.CaptionLeftOfIcon:
						{
							// The caption is centred vertically at the left edge. Example: an area
							// with left 2, bottom 2, size 96 by 20, and a 30 by 10 caption give y
							// = 7 and clip (2, 7, 30, 10). The remaining area then starts at x 32
							// with width 66.
							double y = contentArea.Bottom() + (contentArea.Height() - caption.Height()) / 2.0;
							captionClip.AddRectangle(contentArea.Left(), Math.Max(contentArea.Bottom(), y), Math.Min(contentArea.Width(), caption.Width()), Math.Min(contentArea.Height(), caption.Height()));
							captionGroup.DrawText(caption, new PdfPoint(contentArea.Left(), y));
							// The remaining width is clamped at zero, so a caption wider than the
							// area leaves no room for the icon.
							contentArea = PdfRectangle.Create(Math.Min(contentArea.Right(), contentArea.Left() + caption.Width()), contentArea.Bottom(), Math.Max(0.0, contentArea.Width() - caption.Width()), contentArea.Height());
							break;
						}
						case CaptionPosition.CaptionRightOfIcon:
						{
							// The caption is right-aligned but never starts left of the area. The
							// icon keeps the left part, its width reduced by the caption width.
							double x = Math.Max(contentArea.Left(), contentArea.Right() - caption.Width());
							double y = contentArea.Bottom() + (contentArea.Height() - caption.Height()) / 2.0;
							captionClip.AddRectangle(x, Math.Max(contentArea.Bottom(), y), Math.Min(contentArea.Width(), caption.Width()), Math.Min(contentArea.Height(), caption.Height()));
							captionGroup.DrawText(caption, new PdfPoint(x, y));
							contentArea = PdfRectangle.Create(contentArea.Left(), contentArea.Bottom(), Math.Max(0.0, contentArea.Width() - caption.Width()), contentArea.Height());
							break;
						}
						case CaptionPosition.CaptionBelowIcon:
						{
							// The caption is centred horizontally on the bottom edge. The icon
							// area starts above it and loses the caption height.
							double x = contentArea.Left() + (contentArea.Width() - caption.Width()) / 2.0;
							captionClip.AddRectangle(Math.Max(contentArea.Left(), x), contentArea.Bottom(), Math.Min(contentArea.Width(), caption.Width()), Math.Min(contentArea.Height(), caption.Height()));
							captionGroup.DrawText(caption, new PdfPoint(x, contentArea.Bottom()));
							contentArea = PdfRectangle.Create(contentArea.Left(), Math.Min(contentArea.Top(), contentArea.Bottom() + caption.Height()), contentArea.Width(), Math.Max(0.0, contentArea.Height() - caption.Height()));
							break;
						}
						case CaptionPosition.CaptionAboveIcon:
						{
							double x = contentArea.Left() + (contentArea.Width() - caption.Width()) / 2.0;
							// The caption sits against the top edge, clamped to the bottom. The
							// icon keeps the lower part with its height reduced.
							double y = Math.Max(contentArea.Bottom(), contentArea.Top() - caption.Height());
							captionClip.AddRectangle(Math.Max(contentArea.Left(), x), y, Math.Min(contentArea.Width(), caption.Width()), Math.Min(contentArea.Height(), caption.Height()));
							captionGroup.DrawText(caption, new PdfPoint(x, y));
							contentArea = PdfRectangle.Create(contentArea.Left(), contentArea.Bottom(), contentArea.Width(), Math.Max(0.0, contentArea.Height() - caption.Height()));
							break;
						}
						}
					}
					// The icon goes into whatever area the caption left, which may be zero-sized.
					if (icon != null && GetAppearance().GetCaptionPosition() != CaptionPosition.CaptionOnly)
					{
						double scaleX;
						double scaleY;
						double offsetX;
						double offsetY;
						// The icon is scaled in three cases: always; with Bigger when it exceeds
						// the area in either dimension; with Smaller when it is narrower or
						// shorter than the area. Otherwise it keeps its natural size.
						if (GetAppearance().GetScaleMode() == IconScaleMode.Always || (GetAppearance().GetScaleMode() == IconScaleMode.Bigger && (icon.GetSize().GetWidth() > contentArea.Width() || icon.GetSize().GetHeight() > contentArea.Height())) || (GetAppearance().GetScaleMode() == IconScaleMode.Smaller && (icon.GetSize().GetWidth() < contentArea.Width() || icon.GetSize().GetHeight() < contentArea.Height())))
						{
							if (GetAppearance().IsProportional())
							{
								// Proportional scaling uses the smaller ratio so the whole icon
								// fits, then spreads the leftover space by the alignment factors.
								// Example: a 40 by 40 icon in a 66 by 20 area scales by 0.5 to 20
								// by 20, and an x alignment of 0.5 shifts it right by 23.
								scaleX = (scaleY = Math.Min(contentArea.Width() / icon.GetSize().GetWidth(), contentArea.Height() / icon.GetSize().GetHeight()));
								offsetX = contentArea.Left() + Math.Max(0.0, (contentArea.Width() - icon.GetSize().GetWidth() * scaleX) * GetAppearance().GetIconAlignment().GetX());
								offsetY = contentArea.Bottom() + Math.Max(0.0, (contentArea.Height() - icon.GetSize().GetHeight() * scaleY) * GetAppearance().GetIconAlignment().GetY());
							}
							else
							{
								// Non-proportional scaling stretches the icon to fill the area
								// exactly, so alignment plays no part.
								offsetX = contentArea.Left();
								offsetY = contentArea.Bottom();
								scaleX = contentArea.Width() / icon.GetSize().GetWidth();
								scaleY = contentArea.Height() / icon.GetSize().GetHeight();
							}
						}
						else
						{
							scaleX = (scaleY = 1.0);
							// At natural size, a larger icon gets a negative leftover that is
							// clamped to zero. This pins it to the bottom-left corner, and the
							// clip trims the rest.
							offsetX = contentArea.Left() + Math.Max(0.0, (contentArea.Width() - icon.GetSize().GetWidth()) * GetAppearance().GetIconAlignment().GetX());
							offsetY = contentArea.Bottom() + Math.Max(0.0, (contentArea.Height() - icon.GetSize().GetHeight()) * GetAppearance().GetIconAlignment().GetY());
						}
						AppearanceBuilder iconGroup = writer.Content().AddGroup(null);
						PdfPath iconClip = iconGroup.Content().AddPath(null);
						iconClip.GetStyle().GetClipping().SetValue(true);
						// The clip keeps a scaled or oversized icon inside the content area.
						iconClip.AddRectangle(contentArea.Left(), contentArea.Bottom(), contentArea.Width(), contentArea.Height());
						((FormNode)iconGroup.Content().AddForm(icon, null)).SetTransform(new PdfMatrix(scaleX, 0.0, 0.0, scaleY, offsetX, offsetY));
					}
					// A centred caption is drawn when there is no icon, or when the position is
					// CaptionOnly or CaptionOverlaid. Being drawn after the icon, an overlaid
					// caption lands on top of it.
					if (!string.IsNullOrEmpty(text) && GetAppearance().GetCaptionPosition() != CaptionPosition.IconOnly && (icon == null || GetAppearance().GetCaptionPosition() == CaptionPosition.CaptionOnly || GetAppearance().GetCaptionPosition() == CaptionPosition.CaptionOverlaid))
					{
						using FormattedText caption = new FormattedText();
						AppearanceBuilder captionGroup = writer.Content().AddGroup(null);
						PdfPath captionClip = captionGroup.Content().AddPath(null);
						captionClip.GetStyle().GetClipping().SetValue(true);
						caption.SetFont(GetAppearance().GetFont());
						caption.SetFontSize(GetAppearance().GetFontSize());
						caption.SetText(text);
						double x = contentArea.Left() + (contentArea.Width() - caption.Width()) / 2.0;
						double y = contentArea.Bottom() + (contentArea.Height() - caption.Height()) / 2.0;
						// The clip is clamped to the content area, so a caption larger than the
						// area is cut to it rather than spilling over the border.
						captionClip.AddRectangle(Math.Max(contentArea.Left(), x), Math.Max(contentArea.Bottom(), y), Math.Min(contentArea.Width(), caption.Width()), Math.Min(contentArea.Height(), caption.Height()));
						captionGroup.DrawText(caption, new PdfPoint(x, y));
					}
				}
				// The writer is closed before the builder is registered. Existing per-state
				// appearances for this state are cleared, and the new stream is then stored under
				// the default state name.
				writer.Close(false);
				((PdfPageContext)GetAppearance()).SetStateAppearances(state, null);
				GetAppearance().SetAppearance(state, default(AppearanceStateName), builder);
			}
		}

		/// <summary>
		/// Regenerates the normal, down and rollover appearances in that order. Each call replaces
		/// only its own state.
		/// </summary>
		internal override void UpdateAppearance()
		{
			GenerateAppearance(PageSpace.Normal);
			GenerateAppearance(PageSpace.Down);
			GenerateAppearance(PageSpace.Rollover);
		}

		internal static TextAnnotation FromDictionary(ChainedDictionary dictionary)
		{
			// Passes a factory that wraps the dictionary in a new instance to
			// PdfConverter.GetOrCreate.
			return PdfConverter.GetOrCreate<TextAnnotation>(dictionary, () => new TextAnnotation(dictionary));
		}

		/// <summary>
		/// Builds a standalone widget, making the dictionary indirect before entries are added. Ff
		/// is set to 65536 (1 &lt;&lt; 16), and T gets a fresh GUID string so each new field has a
		/// distinct name.
		/// </summary>
		internal static TextAnnotation CreateNew()
		{
			ChainedDictionary dictionary = ChainedDictionary.CreateDefault();
			dictionary.MakeIndirect();
			dictionary[PdfNames.Type] = PdfNames.Annot;
			dictionary[PdfNames.Subtype] = PdfNames.Widget;
			dictionary[PdfNames.Ff] = PdfInteger.Create(65536);
			dictionary[PdfNames.T] = PdfString.Create(Guid.NewGuid().ToString());
			// MK starts as an empty dictionary of default capacity.
			dictionary[PdfNames.MK] = ChainedDictionary.CreateDefault();
			return FromDictionary(dictionary);
		}
	}
