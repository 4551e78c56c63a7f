/*
 * Groups named FontMetrics variants and sorts them by two flags, loj() and lol(), into four slots:
 * plain (neither), leading (loj only), trailing (lol only) and full (both). Select maps a pair of
 * booleans onto those slots.
 */
using System.Linq;

internal sealed class StyleSet
{
	private readonly string name;

	private readonly FontMetrics[] variants;

	private readonly FontMetrics plainVariant;

	private readonly FontMetrics leadingVariant;

	private readonly FontMetrics trailingVariant;

	private readonly FontMetrics fullVariant;

	public StyleSet(string name, FontMetrics[] variants)

	{
		this.name = name;
		this.variants = variants;
		// Each slot takes the first matching variant and ignores later matches; a null array makes
		// FirstOrDefault throw.
		this.plainVariant = variants.FirstOrDefault<FontMetrics>((FontMetrics metrics) => !metrics.loj() && !metrics.lol());
		this.leadingVariant = variants.FirstOrDefault<FontMetrics>((FontMetrics metrics) => metrics.loj() && !metrics.lol());
		// This check must come after the leading assignment: a set with no plain variant reuses
		// the leading one, so a single loj-only variant fills both slots.
		if (this.GetPlainVariant() == null)
		{
			this.plainVariant = this.GetLeadingVariant();
		}
		this.trailingVariant = variants.FirstOrDefault<FontMetrics>((FontMetrics metrics) => !metrics.loj() && metrics.lol());
		this.fullVariant = variants.FirstOrDefault<FontMetrics>((FontMetrics metrics) => metrics.loj() && metrics.lol());
	}

	public string GetName()

	{
		return this.name;
	}

	public FontMetrics[] GetVariants()

	{
		return this.variants;
	}

	public FontMetrics GetPlainVariant()

	{
		return this.plainVariant;
	}

	public FontMetrics GetLeadingVariant()

	{
		return this.leadingVariant;
	}

	public FontMetrics GetTrailingVariant()

	{
		return this.trailingVariant;
	}

	public FontMetrics GetFullVariant()

	{
		return this.fullVariant;
	}

	/// <summary>
	/// Only the plain slot has a fallback; asking for trailing or full when no variant matches
	/// returns null.
	/// </summary>
	public FontMetrics Select(bool leading, bool trailing)

	{
		if (leading & trailing)
		{
			return this.GetFullVariant();
		}
		if (leading)
		{
			return this.GetLeadingVariant();
		}
		if (trailing)
		{
			return this.GetTrailingVariant();
		}
		return this.GetPlainVariant();
	}

	public override string ToString()

	{
		return this.GetName();
	}
}
