/*
 * Wraps a PDF font descriptor dictionary. It reads the font names, stretch, weight, style flags
 * and metrics, and loads or saves the embedded font program. Most metrics are stored in
 * thousandths of an em and are divided by 1000 on the way out. Entries that are missing fall back
 * to fixed defaults. The loaded font file is cached in a field that both LoadFontFile and
 * SaveFontFile fill.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FontDescriptor : LazyNode
{
	/// <summary>
	/// Cache for the font program. LoadFontFile returns it once set, and SaveFontFile replaces it.
	/// </summary>
	private FontFile2 fontFile;

	/// <summary>
	/// Private, so instances are only made through Create.
	/// </summary>
	private FontDescriptor(CurveContext dictionary)
	{
		dgb = dictionary;
	}

	internal override IDataScope GetLazyValue()
	{
		return dgb;
	}

	public string FamilyName()
	{
		return DictionaryAccess.Z<CurveProperties>(dgb, CurveProperties.Un, CurveProperties.ffb).Z();
	}

	public void FamilyName(string name)
	{
		dgb[CurveProperties.Un] = CurveProperties.Z(name);
	}

	public string FullName()
	{
		return DictionaryAccess.Z<ObjectNode>(dgb, CurveProperties.lT, ObjectNode.bjc).ToString();
	}

	public void FullName(string name)
	{
		dgb[CurveProperties.lT] = ObjectNode.Z(name);
	}

	/// <summary>
	/// Compares the stored name with eight known stretch names. A missing entry or any other name
	/// gives Normal.
	/// </summary>
	public FontStretch Stretch()
	{
		if (DictionaryAccess.C(dgb, CurveProperties.Dn, true, new DataTag[] { DataTag.Name }) is CurveProperties stretch)
		{
			if (CurveProperties.Z(StringTable.Z(-1806919883)).Equals(stretch))
			{
				return FontStretch.UltraCondensed;
			}
			if (CurveProperties.Z(StringTable.Z(-1806919904)).Equals(stretch))
			{
				return FontStretch.ExtraCondensed;
			}
			if (CurveProperties.Z(StringTable.Z(-1806919925)).Equals(stretch))
			{
				return FontStretch.Condensed;
			}
			if (CurveProperties.Z(StringTable.Z(-1806919813)).Equals(stretch))
			{
				return FontStretch.SemiCondensed;
			}
			if (CurveProperties.Z(StringTable.Z(-1806919833)).Equals(stretch))
			{
				return FontStretch.SemiExpanded;
			}
			if (CurveProperties.Z(StringTable.Z(-1806919852)).Equals(stretch))
			{
				return FontStretch.Expanded;
			}
			if (CurveProperties.Z(StringTable.Z(-1806919867)).Equals(stretch))
			{
				return FontStretch.ExtraExpanded;
			}
			if (CurveProperties.Z(StringTable.Z(-1806920015)).Equals(stretch))
			{
				return FontStretch.UltraExpanded;
			}
		}
		return FontStretch.Normal;
	}

	/// <summary>
	/// Only the exact hundreds listed are mapped. A weight of 400, a missing entry, or any other
	/// value such as 450 gives Normal.
	/// </summary>
	public FontWeight Weight()
	{
		if (DictionaryAccess.C(dgb, CurveProperties.bn, true, new DataTag[] { DataTag.Number }) is EmphasisKind weight)
		{
			switch (weight.Z())
			{
			case 100:
				return FontWeight.Thin;
			case 200:
				return FontWeight.ExtraLight;
			case 300:
				return FontWeight.Light;
			case 500:
				return FontWeight.Medium;
			case 600:
				return FontWeight.SemiBold;
			case 700:
				return FontWeight.Bold;
			case 800:
				return FontWeight.ExtraBold;
			case 900:
				return FontWeight.Black;
			}
		}
		return FontWeight.Normal;
	}

	public FontStyle Style()
	{
		// Flag bit 0x40 wins over the angle. A nonzero ItalicAngle with that bit clear gives
		// Oblique.
		if ((DictionaryAccess.Z<EmphasisKind>(dgb, CurveProperties.VT, EmphasisKind.u).Z() & 0x40) != 0L)
		{
			return FontStyle.Italic;
		}
		if (ItalicAngle() != 0.0)
		{
			return FontStyle.Oblique;
		}
		return FontStyle.Normal;
	}

	/// <summary>
	/// The flag tests below use bits 1, 2, 4, 8 and 0x40000 of the same Flags entry.
	/// </summary>
	public bool IsFixedPitch()
	{
		return (DictionaryAccess.Z<EmphasisKind>(dgb, CurveProperties.VT, EmphasisKind.u).Z() & 1) != 0;
	}

	public bool IsSerif()
	{
		return (DictionaryAccess.Z<EmphasisKind>(dgb, CurveProperties.VT, EmphasisKind.u).Z() & 2) != 0;
	}

	public bool IsSymbolic()
	{
		return (DictionaryAccess.Z<EmphasisKind>(dgb, CurveProperties.VT, EmphasisKind.u).Z() & 4) != 0;
	}

	public bool IsScript()
	{
		return (DictionaryAccess.Z<EmphasisKind>(dgb, CurveProperties.VT, EmphasisKind.u).Z() & 8) != 0;
	}

	public bool ForceBold()
	{
		return (DictionaryAccess.Z<EmphasisKind>(dgb, CurveProperties.VT, EmphasisKind.u).Z() & 0x40000) != 0;
	}

	/// <summary>
	/// Reads four numbers as two opposite corners and turns them into position plus size. For
	/// example [-100,-200,900,800] gives x=-0.1, y=-0.2, width 1.0, height 1.0.
	/// </summary>
	public BoundingBox BoundingBox()
	{
		if (DictionaryAccess.C(dgb, CurveProperties.zT, true, new DataTag[] { DataTag.Array }) is ItemKey box)
		{
			double num = ArrayAccess.Z<FillSpec>(box, 0, FillSpec.hbl).Z() / 1000.0;
			double num2 = ArrayAccess.Z<FillSpec>(box, 1, FillSpec.hbl).Z() / 1000.0;
			double num3 = ArrayAccess.Z<FillSpec>(box, 2, FillSpec.hbl).Z() / 1000.0;
			double num4 = ArrayAccess.Z<FillSpec>(box, 3, FillSpec.hbl).Z() / 1000.0;
			return global::BoundingBox.Z(num, num2, num3 - num, num4 - num2);
		}
		return default(BoundingBox);
	}

	/// <summary>
	/// Returned as stored, with no division by 1000, unlike the metrics that follow.
	/// </summary>
	public double ItalicAngle()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.Wx, FillSpec.hbl).Z();
	}

	public double Ascent()
	{
		// A missing entry gives 800/1000 = 0.8. Descent defaults the same way to -0.2.
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.FA, FillSpec.lfw(800.0)).Z() / 1000.0;
	}

	public double Descent()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.Jg, FillSpec.lfw(-200.0)).Z() / 1000.0;
	}

	public double CapHeight()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.k0, FillSpec.lfw(0.0)).Z() / 1000.0;
	}

	public double StemVertical()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.zh, FillSpec.hbl).Z() / 1000.0;
	}

	public double AverageWidth()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.Td, FillSpec.lfw(0.0)).Z() / 1000.0;
	}

	public double MaxWidth()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.jC, FillSpec.hbl).Z() / 1000.0;
	}

	public double MissingWidth()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.iC, FillSpec.hbl).Z() / 1000.0;
	}

	public double Leading()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.lA, FillSpec.lfw(0.0)).Z() / 1000.0;
	}

	public double XHeight()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.y2, FillSpec.lfw(0.0)).Z() / 1000.0;
	}

	public double StemHorizontal()
	{
		return DictionaryAccess.Z<FillSpec>(dgb, CurveProperties.d2, FillSpec.lfw(0.0)).Z() / 1000.0;
	}

	/// <summary>
	/// Tries the primary font-file stream first. The alternate stream is used only when its own
	/// dictionary holds the expected name. If EmbeddedFont.Z returns null, the cache stays null and
	/// the next call tries again.
	/// </summary>
	public FontFile2 LoadFontFile()
	{
		if (fontFile != null)
		{
			return fontFile;
		}
		if (DictionaryAccess.Z(dgb, CurveProperties.un, true, new DataTag[] { DataTag.Stream }) is PdfStream pdfStream)
		{
			EmbeddedFont font = EmbeddedFont.Z(() => pdfStream.Z(StreamReadMode.Read, StreamWriteMode.Default), null, true);
			if (font != null)
			{
				fontFile = new FontFile2(font, this);
			}
		}
		else
		{
			PdfStream alternateStream = DictionaryAccess.Z(dgb, CurveProperties.Cn, true, new DataTag[] { DataTag.Stream }) as PdfStream;
			if (alternateStream != null && CurveProperties.GL.Equals(DictionaryAccess.Z<CurveProperties>(alternateStream.kww(), CurveProperties.bw, CurveProperties.ffb)))
			{
				EmbeddedFont font2 = EmbeddedFont.Z(() => alternateStream.Z(StreamReadMode.Read, StreamWriteMode.Default), null, true);
				if (font2 != null)
				{
					fontFile = new FontFile2(font2, this);
				}
			}
		}
		return fontFile;
	}

	public void SaveFontFile(EmbeddedFont font)
	{
		// The key is chosen by font.ikj(), and that same flag decides whether the name entry is
		// written below.
		CurveProperties key = (font.ikj() ? CurveProperties.Cn : CurveProperties.un);
		PdfStream pdfStream = DictionaryAccess.C(dgb, key, true, new DataTag[] { DataTag.Stream }) as PdfStream;
		// Reuses an existing stream under the key; otherwise it creates a new Flate-compressed
		// stream and stores it in the dictionary.
		if (pdfStream == null)
		{
			pdfStream = PdfStream.kwz();
			pdfStream.kwx().Z(ImageFormat.Flate);
			dgb[key] = pdfStream.LJFgZ(true);
		}
		if (font.ikj())
		{
			pdfStream.kww()[CurveProperties.bw] = CurveProperties.GL;
		}
		using (Stream stream = font.ijw())
		{
			using (Stream stream2 = pdfStream.Z(StreamReadMode.Write, StreamWriteMode.Default))
			{
				// Rewinds first so the whole font is copied even if the source stream was left at
				// its end. The length entry then records the source's full Length.
				stream.Seek(0L, SeekOrigin.Begin);
				stream.CopyTo(stream2);
				pdfStream.kww()[CurveProperties.I0] = FillSpec.lfw((double)stream.Length);
			}
		}
		fontFile = new FontFile2(font, this);
	}

	/// <summary>
	/// Builds a new dictionary holding every entry except three keys, two of which are the
	/// font-file keys read above. Values that are ContextHost are replaced by host.u(false); all
	/// other values are placed in the copy as they are.
	/// </summary>
	public FontDescriptor CopyWithoutFileKeys()
	{
		CurveContext copy = CurveContext.lia();
		copy.LJFgu();
		using (IEnumerator<LocatorPair> enumerator = dgb.u())
		{
			while (enumerator.MoveNext())
			{
				LocatorPair item = enumerator.Current;
				if (!CurveProperties.Zn.Equals(item.Key()) && !CurveProperties.un.Equals(item.Key()) && !CurveProperties.Cn.Equals(item.Key()))
				{
					copy[item.Key()] = ((item.Scope() is ContextHost host) ? host.u(false) : item.Scope());
				}
			}
		}
		return Create(copy);
	}

	public static FontDescriptor Create(CurveContext dictionary)
	{
		return NodeResolver.Z<FontDescriptor>(dictionary, () => new FontDescriptor(dictionary));
	}
}
