/*
 * Base for font resources built from a dictionary node; FromNode picks the subclass by the
 * Symbol.bw subtype and throws for any other subtype. Two faces are kept. The root face is
 * computed lazily from JsFgZ().nly() on the first GetRoot call, and Initialize resolves a cached
 * face by searching the primary links. GetEffective prefers the root face over the cached one, and
 * GetFallback prefers the subsetter's font.
 */
using System;

internal abstract partial class StyleBase : PageElement
{
	private protected StyleBase(HashDictionary node, FontSubsetter subsetter) : base(node)
	{
		this.ctf = subsetter;
	}

	internal FontFace GetRoot()
	{
		return this.ctg.Value;
	}

	internal FontFace Cached()
	{
		return this.C;
	}

	private void SetCached(FontFace face)
	{
		this.C = face;
	}

	internal bool IsReady()
	{
		return this.y;
	}

	private void SetReady(bool value)
	{
		this.y = value;
	}

	internal virtual FontFace GetEffective()
	{
		return this.GetRoot() ?? this.Cached();
	}

	internal virtual FontFace GetFallback()
	{
		if (this.ctf == null)
		{
			return this.Cached();
		}
		return this.ctf.GetFont();
	}

	private protected virtual FontFace ComputeValue()
	{
		return this.JsFgZ()?.nly();
	}

	internal virtual void Initialize()
	{
		// Initialize must run before GetRoot because it creates the lazy root; reading GetRoot
		// below forces that load.
		this.ctg = new Lazy<FontFace>(this.LoadFace);
		this.SetReady(false);
		this.SetCached(null);
		FontMatch fallback = FontMatch.Courier;
		if (this.JsFgZ() != null)
		{
			// Lookups run in order and stop at the first hit: the request string, then the root
			// face's name and attributes, then the parsed family name, then the fallback family.
			// The fallback is Courier unless nlv() or nma() select Times Roman or Helvetica.
			this.SetCached(FontFaceParser.FindBestFaceForRequest(PackageLocator.GetPrimaryLinks(), this.JsFgZ(), true)?.GetFontFace());
			if (this.Cached() != null)
			{
				return;
			}
			if (this.GetRoot() != null)
			{
				this.SetCached(FontFaceParser.FindBestFaceByName(PackageLocator.GetPrimaryLinks(), this.GetRoot().QsFgu(), this.GetRoot().QsFgy(), this.GetRoot().GetSlant(), this.GetRoot().GetWeight(), this.GetRoot().GetStretch(), false)?.GetFontFace());
				if (this.Cached() != null)
				{
					return;
				}
			}
			if (this.JsFgZ().nlv())
			{
				fallback = FontMatch.TimesRoman;
			}
			else if (this.JsFgZ().nma())
			{
				fallback = FontMatch.Helvetica;
			}
		}
		string familyName = FontFaceParser.ParseFaceName(this.JsFgZ(), out FontSlant? slant, out FontWeight? weight);
		this.SetCached(FontFaceParser.FindBestFaceByName(PackageLocator.GetPrimaryLinks(), familyName, null, slant ?? FontSlant.Normal, weight ?? FontWeight.Normal, FontStretch.Normal, true)?.GetFontFace());
		if (this.Cached() != null)
		{
			return;
		}
		// The ready flag is set only when every named lookup failed, so IsReady reports that a
		// fallback family face was used.
		this.SetReady(true);
		this.SetCached(FontFaceParser.FindBestFaceByName(PackageLocator.GetPrimaryLinks(), fallback.GetFamily().Z(), null, slant ?? FontSlant.Normal, weight ?? FontWeight.Normal, FontStretch.Normal, true)?.GetFontFace());
		if (this.Cached() == null)
		{
			this.SetCached(fallback.GetFontFace());
		}
	}

	internal void Release()
	{
		this.ctf?.Flush();
	}

	internal virtual StringValue Parse(char[] text)
	{
		throw new NotSupportedException();
	}

	public override string ToString()
	{
		return this.JsFgZ();
	}

	public static StyleBase FromNode(HashDictionary node)
	{
		if (node == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747207));
		}
		Symbol subtype = (Symbol)(object)DictionaryChain.GetResolvedRequiredValue(node, Symbol.bw, ValueKind.Name);
		if (Symbol.dU.Equals(subtype))
		{
			return TrueTypeFont.FromNode(node);
		}
		if (Symbol.tU.Equals(subtype))
		{
			return TextBlock.FromNode(node);
		}
		if (Symbol.xU.Equals(subtype) || Symbol.v2.Equals(subtype))
		{
			return TextEncodingMap.FromNode(node);
		}
		if (Symbol.EU.Equals(subtype))
		{
			return SectionIndex.FromNode(node);
		}
		throw KeyedDefinition.CreateRoot(node, Symbol.bw, subtype, ValueKind.Name);
	}

	private FontFace LoadFace()
	{
		return this.ComputeValue();
	}
}
