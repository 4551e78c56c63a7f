/*
 * Represents a named font face that holds a set of font files and picks the file closest to a
 * requested style, weight and stretch. The constructors look the name up in FontRegistry; with no
 * match they keep the given name and an empty file set rather than failing. Equality and hashing
 * go only by name, ignoring case, so two faces with different file sets can still compare equal.
 * Ranking scores each file on three coarse traits and then breaks ties by numeric distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class FontFace : IEquatable<FontFace?>
{
	private readonly FontFile2[] files;
	private readonly string name;

	internal FontFace(string name, params FontFile2[] files)
	{
		this.files = files;
		this.name = name;
	}

	public FontFace(string? name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(StringTable.Get(-1806920758));
		}
		this.name = name;
		// Primary faces are tried first with an ordinal case-insensitive match, and secondary
		// faces only when that fails, with a culture-invariant match.
		FontFace? match = FontRegistry.PrimaryFaces().FirstOrDefault((FontFace x) => name.Equals(x.Name(), StringComparison.OrdinalIgnoreCase));
		if (match == null)
		{
			match = FontRegistry.SecondaryFaces().FirstOrDefault((FontFace x) => name.Equals(x.Name(), StringComparison.InvariantCultureIgnoreCase));
		}
		this.files = match != null ? match.files : Array.Empty<FontFile2>();
	}

	public FontFace(string family, string? name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(StringTable.Get(-1806920897));
		}
		// On a match the registry's spelling of the name is adopted, so the name passed in may
		// differ in case from the stored one.
		FontFace? match = FontRegistry.FindFaces(family).FirstOrDefault((FontFace x) => name.Equals(x.Name(), StringComparison.InvariantCultureIgnoreCase));
		if (match != null)
		{
			this.name = match.Name();
			this.files = match.files;
			return;
		}
		this.name = name;
		this.files = Array.Empty<FontFile2>();
	}

	public FontFace(string family, string style, string? name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(StringTable.Get(-1806920908));
		}
		FontFace? match = FontRegistry.FindFaces(family, style).FirstOrDefault((FontFace x) => name.Equals(x.Name(), StringComparison.InvariantCultureIgnoreCase));
		if (match != null)
		{
			this.name = match.Name();
			this.files = match.files;
			return;
		}
		this.name = name;
		this.files = Array.Empty<FontFile2>();
	}

	public string Name()
	{
		return this.name;
	}

	public bool Equals(FontFace? other)
	{
		return other != null && this.Name().Equals(other.Name(), StringComparison.InvariantCultureIgnoreCase);
	}

	public override bool Equals(object? other)
	{
		return other is FontFace face && this.Equals(face);
	}

	public override int GetHashCode()
	{
		// The hash is taken on the lower-cased name so it agrees with Equals, which ignores case.
		return this.Name().ToLowerInvariant().GetHashCode();
	}

	public override string ToString()
	{
		return this.Name();
	}

	internal IEnumerable<FontFile2> Variants()
	{
		return this.files;
	}

	internal IEnumerable<TargetAddress> VariantProjections()
	{
		return from file in this.files
		select new TargetAddress(this, file);
	}

	private IEnumerable<TargetAddress> RankVariants(FontStyle style, FontWeight weight, FontStretch stretch)
	{
		// Higher scores sort first. Equal scores fall back to the distance from the requested
		// style, then weight, then stretch. For example, for a requested weight of 700 a 600 file
		// and a 900 file both earn the weight bit, and the 600 file sorts first, being 100 away
		// instead of 200. A 400 file lacks the bit and sorts after both.
		IComparer<FontFile2> comparer = Comparer<FontFile2>.Create((FontFile2 left, FontFile2 right) =>
		{
			int leftScore = Score(left);
			int rightScore = Score(right);
			if (leftScore < rightScore)
			{
				return 1;
			}
			if (leftScore > rightScore)
			{
				return -1;
			}
			int leftStyleDistance = Math.Abs((int)style - (int)left.Style());
			int rightStyleDistance = Math.Abs((int)style - (int)right.Style());
			if (leftStyleDistance < rightStyleDistance)
			{
				return -1;
			}
			if (leftStyleDistance > rightStyleDistance)
			{
				return 1;
			}
			int leftWeightDistance = Math.Abs((int)weight - (int)left.Weight());
			int rightWeightDistance = Math.Abs((int)weight - (int)right.Weight());
			if (leftWeightDistance < rightWeightDistance)
			{
				return -1;
			}
			if (leftWeightDistance > rightWeightDistance)
			{
				return 1;
			}
			int leftStretchDistance = Math.Abs((int)stretch - (int)left.Stretch());
			int rightStretchDistance = Math.Abs((int)stretch - (int)right.Stretch());
			if (leftStretchDistance < rightStretchDistance)
			{
				return -1;
			}
			if (leftStretchDistance > rightStretchDistance)
			{
				return 1;
			}
			return 0;
		});
		// OrderBy is a stable sort, so files that compare equal keep their stored order.
		return from file in this.files.OrderBy((FontFile2 file) => file, comparer)
		select new TargetAddress(this, file);

		// Bit 4 rewards a matching upright or slanted style, bit 2 a weight in the same band
		// (below 400, 400 to 500, above 500), and bit 1 a stretch on the same side of 5, so style
		// outranks weight and weight outranks stretch.
		int Score(FontFile2 file)
		{
			int score = 0;
			if ((int)style > 0)
			{
				if ((int)file.Style() > 0)
				{
					score |= 4;
				}
			}
			else if ((int)file.Style() == 0)
			{
				score |= 4;
			}
			if ((int)weight < 400)
			{
				if ((int)file.Weight() < 400)
				{
					score |= 2;
				}
			}
			else if ((int)weight > 500)
			{
				if ((int)file.Weight() > 500)
				{
					score |= 2;
				}
			}
			else if ((int)file.Weight() >= 400 && (int)file.Weight() <= 500)
			{
				score |= 2;
			}
			if ((int)stretch < 5)
			{
				if ((int)file.Stretch() < 5)
				{
					score |= 1;
				}
			}
			else if ((int)stretch > 5)
			{
				if ((int)file.Stretch() > 5)
				{
					score |= 1;
				}
			}
			else if (file.Stretch() == FontStretch.Normal)
			{
				score |= 1;
			}
			return score;
		}
	}

	internal bool TryGetVariant(FontStyle style, FontWeight weight, FontStretch stretch, out TargetAddress? match)
	{
		// A face with no files yields no candidate, so this returns false with a null match.
		match = RankVariants(style, weight, stretch).FirstOrDefault();
		return match != null;
	}
}
