/*
 * Wraps a dictionary node, maps its Wn name entry to and from a YI mode, and builds its appearance
 * shapes. GetKind renders the Normal, Down and Rollover appearances in turn. Each pass takes
 * caption text and an image from the PresentationProperties in fre, lays them out in an area
 * derived from the shape bounds, draws them into a new shape and stores it for that kind.
 * CreateDefault builds a fresh node with preset entries, and Duplicate starts its copy from it.
 */
using System;
using System.Collections.Generic;

internal sealed class TextField : KeyNode
{
	public PresentationProperties GetNodeSet()
	{
		return (PresentationProperties)(object)fre;
	}

	public override FieldKind EnsureDefaults()
	{
		return default(FieldKind);
	}

	public YI GetMode()
	{
		Symbol value = (Symbol)(object)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.Wn, true, new ValueKind[1] { ValueKind.Name });
		// A missing Wn entry reads as Invert, which is why SetMode(Invert) removes the entry
		// instead of storing Mx. An unrecognised name reads as Undefined.
		if (value == null || Symbol.Mx.Equals(value))
		{
			return YI.Invert;
		}
		if (Symbol.G2.Equals(value))
		{
			return YI.None;
		}
		if (Symbol.UL.Equals(value))
		{
			return YI.Outline;
		}
		if (Symbol.fL.Equals(value))
		{
			return YI.Push;
		}
		return YI.Undefined;
	}

	public void SetMode(YI mode)
	{
		// Undefined can be read back but never written. Asking for the current mode returns before
		// the node or fre is touched.
		if (mode == YI.Undefined)
		{
			throw ExceptionFactory.NotSupportedFormatted(new object[] { EmbeddedStrings.GetString(-1352114257), EmbeddedStrings.GetString(-1351749568) });
		}
		if (mode == GetMode())
		{
			return;
		}
		switch (mode)
		{
		// Each mode except Push also calls fre.Attach() after updating Wn.
		case YI.Invert:
			ElementExtensions2.AsYhElement((DeferredBase)this).Remove(Symbol.Wn);
			fre.Attach();
			break;
		case YI.None:
			ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Wn] = Symbol.G2;
			fre.Attach();
			break;
		case YI.Outline:
			ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Wn] = Symbol.UL;
			fre.Attach();
			break;
		default:
			ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Wn] = Symbol.fL;
			break;
		}
	}

	private TextField(HashDictionary node)
		: base(node)
	{
		fre = new PresentationProperties(this);
	}

	internal override ClonedObject Duplicate(Document4 document)
	{
		// fre.Detach() runs first. The copy then starts as a CreateDefault node, has document
		// applied through its node's GetEmpty().ApplyValue, and takes this field's values via
		// CopyFrom.
		fre.Detach();
		TextField copy = CreateDefault();
		((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)copy)).GetEmpty().ApplyValue(document);
		copy.CopyFrom((ClonedObject)this);
		return copy;
	}

	private void RenderAppearance(AppearanceKind kind)
	{
		Size2D2 imageSize = default(Size2D2);
		string text = GetNodeSet().GetText(kind);
		ShapeFeature image = GetNodeSet().GetAppearanceEntries(kind);
		// An image with zero width or height counts as no image. Normal is always rebuilt, while
		// Down and Rollover return early with neither text nor image, leaving their stored
		// appearance untouched.
		if (image != null)
		{
			imageSize = image.GetSize();
			if (imageSize.Width() == 0.0 || imageSize.Height() == 0.0)
			{
				image = null;
			}
		}
		if (kind != AppearanceKind.Normal && string.IsNullOrEmpty(text) && image == null)
		{
			return;
		}
		ShapeFeature shape = new ShapeFeature(((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable(), new Size2D2(meq().U(), meq().b()));
		Document3 appearance = shape.GetStyle();
		appearance.MarkDirty();
		Rectangle bounds = Rectangle.Z(shape.GetRoot());
		ShapeDrawingExtensions.DrawOutline((ChartLayout)appearance, bounds, GetNodeSet().GetStore());
		ShapeDrawingExtensions.Z((ChartLayout)appearance, bounds, GetNodeSet().Alignment(), GetNodeSet().TextFormat(), GetNodeSet().Detach(), GetNodeSet().Opacity(), false, GetNodeSet().GetStore());
		Rectangle area;
		if (GetNodeSet().Visible())
		{
			area = Rectangle.Z(bounds.kuj(), bounds.kuk(), bounds.U(), bounds.b());
		}
		else
		{
			double inset;
			area = GetNodeSet().InsetRectangle(bounds, out inset);
		}
		// If either U() or b() of area is not positive, the shape keeps only what was drawn before
		// this point and is still committed and stored.
		if (area.U() > 0.0 && area.b() > 0.0)
		{
			// The caption-beside-image layout needs both text and image and a marker other than
			// IconOnly or CaptionOverlaid. Each switch case draws the caption at one edge and
			// shrinks area to the remainder, so the image fits in the leftover space. Every clip
			// is clamped to area, so an oversized caption is cut off.
			if (!string.IsNullOrEmpty(text) && image != null && GetNodeSet().Marker() != MarkerKind.IconOnly && GetNodeSet().Marker() != MarkerKind.CaptionOverlaid)
			{
				ChartLayout layer = ((ChartLayout)appearance).Key().kvw((LayoutNode3)null);
				PathBuilder4 clip = layer.Key().kvx((LayoutNode3)null);
				clip.GetStyleAccessor().kkp().Z(true);
				af caption = new af();
				try
				{
					caption.SetStyle(GetNodeSet().GetCurrentSource());
					caption.SetConverter(GetNodeSet().DefaultStyle());
					caption.AppendText(text);
					switch (GetNodeSet().Marker())
					{
					case MarkerKind.CaptionBelow:
					{
						// Take kuj() 10, U() 100 and caption width 40: x is 40. With kuk() 0, b()
						// 50 and advance 12, the image area then starts at 12 (unless kum() is
						// smaller) with b() 38.
						double x = area.kuj() + (area.U() - caption.GetMaxWidth()) / 2.0;
						clip.Z(Math.Max(area.kuj(), x), area.kuk(), Math.Min(area.U(), caption.GetMaxWidth()), Math.Min(area.b(), caption.GetTotalAdvance()));
						layer.DrawAt(caption, new PageSize(x, area.kuk()));
						area = Rectangle.Z(area.kuj(), Math.Min(area.kum(), area.kuk() + caption.GetTotalAdvance()), area.U(), Math.Max(0.0, area.b() - caption.GetTotalAdvance()));
						break;
					}
					case MarkerKind.CaptionAbove:
					{
						double x = area.kuj() + (area.U() - caption.GetMaxWidth()) / 2.0;
						double y = Math.Max(area.kuk(), area.kum() - caption.GetTotalAdvance());
						clip.Z(Math.Max(area.kuj(), x), y, Math.Min(area.U(), caption.GetMaxWidth()), Math.Min(area.b(), caption.GetTotalAdvance()));
						layer.DrawAt(caption, new PageSize(x, y));
						area = Rectangle.Z(area.kuj(), area.kuk(), area.U(), Math.Max(0.0, area.b() - caption.GetTotalAdvance()));
						break;
					}
					case MarkerKind.CaptionRight:
					{
						double x = Math.Max(area.kuj(), area.kul() - caption.GetMaxWidth());
						double y = area.kuk() + (area.b() - caption.GetTotalAdvance()) / 2.0;
						clip.Z(x, Math.Max(area.kuk(), y), Math.Min(area.U(), caption.GetMaxWidth()), Math.Min(area.b(), caption.GetTotalAdvance()));
						layer.DrawAt(caption, new PageSize(x, y));
						area = Rectangle.Z(area.kuj(), area.kuk(), Math.Max(0.0, area.U() - caption.GetMaxWidth()), area.b());
						break;
					}
					case MarkerKind.CaptionLeft:
					{
						double y = area.kuk() + (area.b() - caption.GetTotalAdvance()) / 2.0;
						clip.Z(area.kuj(), Math.Max(area.kuk(), y), Math.Min(area.U(), caption.GetMaxWidth()), Math.Min(area.b(), caption.GetTotalAdvance()));
						layer.DrawAt(caption, new PageSize(area.kuj(), y));
						// The remaining width is clamped at zero, so a caption wider than the area
						// leaves no room for the icon.
						area = Rectangle.Z(Math.Min(area.kul(), area.kuj() + caption.GetMaxWidth()), area.kuk(), Math.Max(0.0, area.U() - caption.GetMaxWidth()), area.b());
						break;
					}
					}
				}
				finally
				{
					((IDisposable)caption).Dispose();
				}
			}
			if (image != null && GetNodeSet().Marker() != MarkerKind.CaptionOnly)
			{
				double scaleX;
				double scaleY;
				double offsetX;
				double offsetY;
				PageSize center;
				// Scaling applies for Always, for WhenBigger when the image exceeds area in either
				// dimension, and for WhenSmaller when it is smaller in either. Otherwise the image
				// keeps scale 1.
				bool scale = GetNodeSet().Kind() == PatternKind.Always
					|| (GetNodeSet().Kind() == PatternKind.WhenBigger && (imageSize.Width() > area.U() || imageSize.Height() > area.b()))
					|| (GetNodeSet().Kind() == PatternKind.WhenSmaller && (imageSize.Width() < area.U() || imageSize.Height() < area.b()));
				if (scale)
				{
					if (GetNodeSet().HasDefaultPattern())
					{
						// This keeps the aspect ratio by using the smaller ratio. With U() 100,
						// b() 50 and an image of 200×50, the ratios are 0.5 and 1, giving scale
						// 0.5 and a size of 100×25. The 25 left over in b(), times a Center()
						// height of 0.5, offsets y by 12.5.
						scaleX = scaleY = Math.Min(area.U() / imageSize.Width(), area.b() / imageSize.Height());
						center = GetNodeSet().Center();
						offsetX = area.kuj() + Math.Max(0.0, (area.U() - imageSize.Width() * scaleX) * center.GetWidth());
						center = GetNodeSet().Center();
						offsetY = area.kuk() + Math.Max(0.0, (area.b() - imageSize.Height() * scaleY) * center.GetHeight());
					}
					else
					{
						offsetX = area.kuj();
						offsetY = area.kuk();
						scaleX = area.U() / imageSize.Width();
						scaleY = area.b() / imageSize.Height();
					}
				}
				else
				{
					// At natural size the leftover space is spread by the Center() fractions.
					// Math.Max keeps an oversized image at the area's kuj()/kuk() corner instead
					// of shifting it back.
					scaleX = scaleY = 1.0;
					center = GetNodeSet().Center();
					offsetX = area.kuj() + Math.Max(0.0, (area.U() - imageSize.Width()) * center.GetWidth());
					center = GetNodeSet().Center();
					offsetY = area.kuk() + Math.Max(0.0, (area.b() - imageSize.Height()) * center.GetHeight());
				}
				ChartLayout imageLayer = ((ChartLayout)appearance).Key().kvw((LayoutNode3)null);
				PathBuilder4 imageClip = imageLayer.Key().kvx((LayoutNode3)null);
				imageClip.GetStyleAccessor().kkp().Z(true);
				imageClip.Z(area.kuj(), area.kuk(), area.U(), area.b());
				((StyledObject2)imageLayer.Key().Z(image, (LayoutNode3)null)).SetFormat(new Matrix2D(scaleX, 0.0, 0.0, scaleY, offsetX, offsetY));
			}
			// With an image present, centred captions are limited to CaptionOnly and
			// CaptionOverlaid, so captions already placed beside the image by the switch aren't
			// drawn twice. Without an image, every marker but IconOnly centres the text.
			if (!string.IsNullOrEmpty(text) && GetNodeSet().Marker() != MarkerKind.IconOnly && (image == null || GetNodeSet().Marker() == MarkerKind.CaptionOnly || GetNodeSet().Marker() == MarkerKind.CaptionOverlaid))
			{
				af centeredCaption = new af();
				try
				{
					ChartLayout textLayer = ((ChartLayout)appearance).Key().kvw((LayoutNode3)null);
					PathBuilder4 textClip = textLayer.Key().kvx((LayoutNode3)null);
					textClip.GetStyleAccessor().kkp().Z(true);
					centeredCaption.SetStyle(GetNodeSet().GetCurrentSource());
					centeredCaption.SetConverter(GetNodeSet().DefaultStyle());
					centeredCaption.AppendText(text);
					double x = area.kuj() + (area.U() - centeredCaption.GetMaxWidth()) / 2.0;
					double y = area.kuk() + (area.b() - centeredCaption.GetTotalAdvance()) / 2.0;
					textClip.Z(Math.Max(area.kuj(), x), Math.Max(area.kuk(), y), Math.Min(area.U(), centeredCaption.GetMaxWidth()), Math.Min(area.b(), centeredCaption.GetTotalAdvance()));
					textLayer.DrawAt(centeredCaption, new PageSize(x, y));
				}
				finally
				{
					((IDisposable)centeredCaption).Dispose();
				}
			}
		}
		appearance.Commit(false);
		((AnnotationBase)GetNodeSet()).SetAppearanceEntries(kind, (ICollection<KeyValuePair<NameToken, ShapeFeature>>)null);
		GetNodeSet().SetAppearanceEntry(kind, default(NameToken), shape);
	}

	internal override void GetKind()
	{
		RenderAppearance(AppearanceKind.Normal);
		RenderAppearance(AppearanceKind.Down);
		RenderAppearance(AppearanceKind.Rollover);
	}

	internal static TextField Create(HashDictionary node)
	{
		return ElementExtensions2.GetOrCreate<TextField>((TreeNodeBase)node, () => new TextField(node));
	}

	internal static TextField CreateDefault()
	{
		// Each default node gets kT 65536, an empty x2 dictionary and a new GUID string under w2,
		// so separately created nodes get distinct w2 values.
		HashDictionary node = HashDictionary.CreateDefault();
		node.GetFrameOrDefault();
		node[Symbol.bw] = Symbol.xd;
		node[Symbol.vn] = Symbol.Yh;
		node[Symbol.kT] = IntegerValue.Create(65536);
		node[Symbol.w2] = StringValue.Z(Guid.NewGuid().ToString());
		node[Symbol.x2] = HashDictionary.CreateDefault();
		return Create(node);
	}
}
