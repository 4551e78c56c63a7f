/*
 * Wraps an annotation dictionary that reports itself as a file attachment, reading and writing its
 * z9 text entry and its xn destination, which may be a plain string or a dictionary.
 * BuildAppearance draws the normal appearance from an embedded icon resource tinted with the color
 * read through Caption(). It keys the drawn icon by icon kind and RGB in a per-document table, so
 * equal icon and color pairs reuse one content stream. When opacity is below 1, the icon is nested
 * in a group form. Instances come only from FromDictionary, which goes through GetOrCreate, or
 * from CreateDefault, which seeds a fresh dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class Annotation2 : NamedPropertyBase
{
	private Annotation2(HashDictionary dictionary)
		: base(dictionary)
	{
		// The helper is built once per instance and kept in the inherited field, so Caption(),
		// CreateDestination and BuildAppearance all work on the same object.
		fre = new iI(this);
	}

	public override KeyType AnnotationKind
	{
		get
		{
			return KeyType.FileAttachment;
		}
	}

	/// <summary>
	/// Casts the inherited field back to the type set in the constructor; BuildAppearance reads the
	/// color, icon kind and opacity through it.
	/// </summary>
	public iI Caption()
	{
		return (iI)fre;
	}

	/// <summary>
	/// Only a string value for z9 is accepted, so an absent entry or one of another kind yields
	/// null.
	/// </summary>
	public string GetLabel()
	{
		StringValue label = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.z9, true, new ValueKind[1] { ValueKind.String }) as StringValue;
		if (label == null)
		{
			return null;
		}
		return label.ToString();
	}

	/// <summary>
	/// A null or empty value removes z9 instead of storing an empty string.
	/// </summary>
	public void Caption(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			ElementExtensions2.AsYhElement((DeferredBase)this).Remove(Symbol.z9);
		}
		else
		{
			ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.z9] = StringValue.Z(value);
		}
	}

	/// <summary>
	/// xn may hold a string or a dictionary, but only the dictionary form is returned here; a
	/// string destination gives null, so use Summary() to read it.
	/// </summary>
	public DictionaryBackedMap GetDestination()
	{
		HashDictionary destination = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.xn, true, new ValueKind[2]
		{
			ValueKind.Dictionary,
			ValueKind.String
		}) as HashDictionary;
		if (destination == null)
		{
			return null;
		}
		return DictionaryBackedMap.Z(destination);
	}

	internal void SetDestination(DictionaryBackedMap destination)
	{
		if (destination == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351749268));
		}
		// The destination's element is stored with WithReadOnly(true), replacing any string or
		// dictionary already in xn.
		ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.xn] = ElementExtensions2.AsYhElement((DeferredBase)destination).WithReadOnly(true);
	}

	/// <summary>
	/// Builds a new map, passes name to its u method and stores it in xn as SetDestination does.
	/// Unlike SetDestination, it then calls Attach() on the shared helper.
	/// </summary>
	public DictionaryBackedMap CreateDestination(string name)
	{
		DictionaryBackedMap destination = DictionaryBackedMap.ogw();
		destination.u(name);
		ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.xn] = ElementExtensions2.AsYhElement((DeferredBase)destination).WithReadOnly(true);
		fre.Attach();
		return destination;
	}

	/// <summary>
	/// Gives the text of xn in either form: a string is returned as is, a dictionary is wrapped and
	/// its oha() result returned, anything else gives null.
	/// </summary>
	public string Summary()
	{
		VisitableNode value = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.xn, true, new ValueKind[2]
		{
			ValueKind.Dictionary,
			ValueKind.String
		});
		StringValue text = value as StringValue;
		if (text != null)
		{
			return text.ToString();
		}
		HashDictionary dictionary = value as HashDictionary;
		if (dictionary != null)
		{
			return DictionaryBackedMap.Z(dictionary).oha();
		}
		return null;
	}

	public void Summary(string value)
	{
		// Unlike Caption(string), empty input throws rather than clearing, so xn cannot be removed
		// through this setter.
		if (string.IsNullOrEmpty(value))
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351749277));
		}
		ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.xn] = StringValue.Z(value);
	}

	internal override void BuildAppearance()
	{
		ShapeFeature icon;
		Document4 document = ((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable();
		double red;
		double green;
		double blue;
		// When the color cannot be turned into RGB, white (1, 1, 1) is used.
		if (!this.Caption().mvg().GetValueOrDefault(PresetVectors.C).u(out red, out green, out blue))
		{
			double fallback = 1.0;
			blue = fallback;
			green = fallback;
			red = fallback;
		}
		StringValue key;
		ShapeFeature appearance;
		ShapeFeature transparent;
		string resourceName;
		Size2D2 size;
		int skip;
		int take;
		PdfStreamObject content;
		Stream target;
		Stream source;
		// The current rectangle is read before the switch so that its min corner is kept when
		// resizing. The default skip and take tint every path.
		BoundingBox bounds = meq();
		skip = 0;
		take = int.MaxValue;
		HashDictionary groupAttributes;
		// Each known icon kind sets a hex-encoded cache key with each channel scaled to 0–255 and
		// truncated (red 0.5 gives (int)127.5 = 127), a fixed size and a resource name. Tag tints
		// paths 1–2 and Graph tints paths 6–9; any other kind clears the normal appearance and
		// returns.
		switch (this.Caption().Z())
		{
		case WI.Paperclip:
			key = StringValue.Z(EmbeddedStrings.GetString(-1351749226) + (int)(red * 255.0) + EmbeddedStrings.GetString(-1352013753) + (int)(green * 255.0) + EmbeddedStrings.GetString(-1352013753) + (int)(blue * 255.0) + EmbeddedStrings.GetString(-1351749247), (ICodec)CMapType.t(), StringFormat.Hex);
			size = new Size2D2(7.0, 17.0);
			resourceName = EmbeddedStrings.GetString(-1351749198);
			break;
		case WI.Attachment:
			key = StringValue.Z(EmbeddedStrings.GetString(-1351749154) + (int)(red * 255.0) + EmbeddedStrings.GetString(-1352013753) + (int)(green * 255.0) + EmbeddedStrings.GetString(-1352013753) + (int)(blue * 255.0) + EmbeddedStrings.GetString(-1351749247), (ICodec)CMapType.t(), StringFormat.Hex);
			size = new Size2D2(14.0, 20.0);
			resourceName = EmbeddedStrings.GetString(-1351749173);
			break;
		case WI.Tag:
			key = StringValue.Z(EmbeddedStrings.GetString(-1351749132) + (int)(red * 255.0) + EmbeddedStrings.GetString(-1352013753) + (int)(green * 255.0) + EmbeddedStrings.GetString(-1352013753) + (int)(blue * 255.0) + EmbeddedStrings.GetString(-1351749247), (ICodec)CMapType.t(), StringFormat.Hex);
			size = new Size2D2(20.0, 16.0);
			resourceName = EmbeddedStrings.GetString(-1351749147);
			skip = 0;
			take = 2;
			break;
		case WI.Graph:
			key = StringValue.Z(EmbeddedStrings.GetString(-1351749609) + (int)(red * 255.0) + EmbeddedStrings.GetString(-1352013753) + (int)(green * 255.0) + EmbeddedStrings.GetString(-1352013753) + (int)(blue * 255.0) + EmbeddedStrings.GetString(-1351749247), (ICodec)CMapType.t(), StringFormat.Hex);
			size = new Size2D2(20.0, 20.0);
			resourceName = EmbeddedStrings.GetString(-1351749630);
			skip = 5;
			take = 4;
			break;
		default:
			((AnnotationBase)this.Caption()).SetAppearanceEntries(AppearanceKind.Normal, null);
			return;
		}
		// Resizes the rectangle to the icon size, keeping its min X and Y.
		this.Z(BoundingBox.FromOffsetSize(bounds.MinX(), bounds.MinY(), size));
		// A hit reuses the stream cached under the same key, skipping the resource copy and the
		// recoloring.
		if (document.GetFontTable().kdd().t(key, out content))
		{
			icon = ShapeFeature.Create(content);
		}
		else
		{
			// On a miss, the embedded resource is copied into the new form's decoded stream, and
			// the stream is stored under the key.
			icon = new ShapeFeature(document, size);
			content = ElementExtensions2.AsYhElement((DeferredBase)icon).GetEmpty();
			target = content.OpenStream(StreamMode.Write, StreamAccess.Decoded);
			try
			{
				source = PrivovanSoft.Common.ResourceUtils.GetEmbeddedStream(resourceName);
				try
				{
					source.CopyTo(target);
				}
				finally
				{
					if (source != null)
					{
						((IDisposable)source).Dispose();
					}
				}
			}
			finally
			{
				if (target != null)
				{
					((IDisposable)target).Dispose();
				}
			}
			document.GetFontTable().kdd()[key] = content;
			icon.GetStyle().luu();
			// Only PathBuilder4 items inside the Skip/Take window get the annotation color; other
			// item types in that window are passed over.
			foreach (PathBuilder4 path in ((ChartLayout)icon.GetStyle()).Key().kvt()
				.Skip(skip)
				.Take(take)
				.OfType<PathBuilder4>())
			{
				path.GetStyleAccessor().kkn().Z(new ColorValue(TypedValue.Scalar(), red, green, blue));
			}
			icon.GetStyle().u(false);
		}
		// The comparison is exact, so an opacity of 1.0 uses the icon directly. Any other value
		// nests the icon in a form whose hn dictionary has GS set to ZU, and that form is drawn in
		// an outer form with both kkn and kko set to the opacity.
		if (this.Caption().mvh() == 1.0)
		{
			appearance = icon;
		}
		else
		{
			transparent = new ShapeFeature(document, size);
			groupAttributes = HashDictionary.CreateDefault();
			groupAttributes[Symbol.GS] = Symbol.ZU;
			ElementExtensions2.AsYhElement((DeferredBase)transparent)[Symbol.hn] = groupAttributes;
			transparent.GetStyle().luu();
			((ChartLayout)transparent.GetStyle()).Key().Z(icon, (LayoutNode3)null);
			transparent.GetStyle().u(false);
			appearance = new ShapeFeature(document, size);
			appearance.GetStyle().luu();
			LinkedShape shape = ((ChartLayout)appearance.GetStyle()).Key().Z(transparent, (LayoutNode3)null);
			shape.GetStyleAccessor().kkn().Z(this.Caption().mvh());
			shape.GetStyleAccessor().kko().Z(this.Caption().mvh());
			appearance.GetStyle().u(false);
		}
		((AnnotationBase)this.Caption()).SetAppearanceEntries(AppearanceKind.Normal, null);
		this.Caption().SetAppearanceEntry(AppearanceKind.Normal, default(NameToken), appearance);
	}

	internal static Annotation2 FromDictionary(HashDictionary dictionary)
	{
		// Goes through GetOrCreate with a factory for the private constructor, which is the only
		// way an instance is made.
		return ElementExtensions2.GetOrCreate<Annotation2>(dictionary, () => new Annotation2(dictionary));
	}

	internal static Annotation2 CreateDefault()
	{
		// A new dictionary gets IU set to qA and bw set to xT before it is wrapped.
		HashDictionary dictionary = HashDictionary.CreateDefault();
		dictionary.GetFrameOrDefault();
		dictionary[Symbol.IU] = Symbol.qA;
		dictionary[Symbol.bw] = Symbol.xT;
		return FromDictionary(dictionary);
	}
}
