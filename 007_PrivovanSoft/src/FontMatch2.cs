/*
 * Represents a font family and its faces, found by name in PackageLocator's entry lists, and picks
 * the face that best fits a requested slant, weight and stretch. Equality and hashing depend only
 * on the family name, ignoring case, so two instances with different face lists still compare
 * equal. TryMatch sorts the faces with the local comparer in FindMatches and wraps the winner in a
 * FontMatch through CreateMatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class FontMatch2 : IEquatable<FontMatch2> {
	private readonly FontFace[] faces;

	private readonly string familyName;

	internal FontMatch2(string familyName, params FontFace[] faces) {
		this.faces = faces;
		this.familyName = familyName;
	}

	/// <summary>
	/// Searches the secondary entries first with ordinal case-insensitive comparison, then the
	/// primary entries with invariant-culture comparison. The caller's spelling is kept as the
	/// family name even when a match supplies the faces. No match leaves an empty face array.
	/// </summary>
	public FontMatch2(string familyName) {
		string name = familyName ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746195));
		this.familyName = name;
		FontMatch2 match = PackageLocator.GetSecondaryEntries().FirstOrDefault((FontMatch2 entry) => name.Equals(entry.FamilyName(), StringComparison.OrdinalIgnoreCase));
		if (match == null) {
			match = PackageLocator.GetPrimaryEntries().FirstOrDefault((FontMatch2 entry) => name.Equals(entry.FamilyName(), StringComparison.InvariantCultureIgnoreCase));
		}
		faces = ((match != null) ? match.faces : Array.Empty<FontFace>());
	}

	/// <summary>
	/// Unlike the single-argument constructor, a match here replaces the given name with the
	/// entry's own spelling.
	/// </summary>
	public FontMatch2(string source, string familyName) {
		string name = familyName ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746208));
		FontMatch2 match = PackageLocator.FindEntries(source).FirstOrDefault((FontMatch2 entry) => name.Equals(entry.FamilyName(), StringComparison.InvariantCultureIgnoreCase));
		if (match != null) {
			this.familyName = match.FamilyName();
			faces = match.faces;
		} else {
			this.familyName = name;
			faces = Array.Empty<FontFace>();
		}
	}

	public FontMatch2(string source, string collection, string familyName) {
		string name = familyName ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746153));
		FontMatch2 match = PackageLocator.FindSources(source, collection).FirstOrDefault((FontMatch2 entry) => name.Equals(entry.FamilyName(), StringComparison.InvariantCultureIgnoreCase));
		if (match != null) {
			this.familyName = match.FamilyName();
			faces = match.faces;
		} else {
			this.familyName = name;
			faces = Array.Empty<FontFace>();
		}
	}

	public string FamilyName() {
		return familyName;
	}

	public bool Equals(FontMatch2 other) {
		return FamilyName().Equals(other.FamilyName(), StringComparison.InvariantCultureIgnoreCase);
	}

	public override bool Equals(object obj) {
		if (obj is FontMatch2 other) {
			return Equals(other);
		}
		return false;
	}

	/// <summary>
	/// Lower-casing with the invariant culture keeps the hash consistent with the case-insensitive
	/// Equals, so names that differ only in case land in the same bucket.
	/// </summary>
	public override int GetHashCode() {
		return FamilyName().ToLowerInvariant().GetHashCode();
	}

	public override string ToString() {
		return FamilyName();
	}

	internal IEnumerable<FontFace> GetFaces() {
		return faces;
	}

	internal IEnumerable<FontMatch> GetFaceInfos() {
		return faces.Select(CreateMatch);
	}

	/// <summary>
	/// OrderBy is a stable sort, so faces that compare equal keep their array order.
	/// </summary>
	private IEnumerable<FontMatch> FindMatches(FontSlant slant, FontWeight weight, FontStretch stretch) {
		Comparer<FontFace> comparer = Comparer<FontFace>.Create(Compare);
		return faces.OrderBy((FontFace face) => face, comparer).Select(CreateMatch);

		// Scores each face with three bits. Bit 4 is set when the face's slant is zero exactly
		// when the requested slant is. Bit 2 is set when the weight falls in the same band as the
		// request (below 400, 400 to 500, above 500). Bit 1 is set when the stretch lies on the
		// same side of 5, or equals FontStretch.Normal for a request of 5. A higher score sorts
		// earlier. Ties fall to the smallest absolute slant distance, then weight, then stretch.
		// Example: for a request of upright weight 700 and equal stretch, upright faces of 600 and
		// 400 score 6 and 4, so 600 wins. Faces of 600 and 900 score alike, and 600 wins on
		// distance 100 versus 200.
		int Compare(FontFace first, FontFace second) {
			int firstScore = 0;
			int secondScore = 0;
			if ((int)slant > 0) {
				if ((int)first.GetSlant() > 0) {
					firstScore |= 4;
				}
				if ((int)second.GetSlant() > 0) {
					secondScore |= 4;
				}
			} else {
				if ((int)first.GetSlant() == 0) {
					firstScore |= 4;
				}
				if ((int)second.GetSlant() == 0) {
					secondScore |= 4;
				}
			}
			if ((int)weight < 400) {
				if ((int)first.GetWeight() < 400) {
					firstScore |= 2;
				}
				if ((int)second.GetWeight() < 400) {
					secondScore |= 2;
				}
			} else if ((int)weight > 500) {
				if ((int)first.GetWeight() > 500) {
					firstScore |= 2;
				}
				if ((int)second.GetWeight() > 500) {
					secondScore |= 2;
				}
			} else {
				if ((int)first.GetWeight() >= 400 && (int)first.GetWeight() <= 500) {
					firstScore |= 2;
				}
				if ((int)second.GetWeight() >= 400 && (int)second.GetWeight() <= 500) {
					secondScore |= 2;
				}
			}
			if ((int)stretch < 5) {
				if ((int)first.GetStretch() < 5) {
					firstScore |= 1;
				}
				if ((int)second.GetStretch() < 5) {
					secondScore |= 1;
				}
			} else if ((int)stretch > 5) {
				if ((int)first.GetStretch() > 5) {
					firstScore |= 1;
				}
				if ((int)second.GetStretch() > 5) {
					secondScore |= 1;
				}
			} else {
				if (first.GetStretch() == FontStretch.Normal) {
					firstScore |= 1;
				}
				if (second.GetStretch() == FontStretch.Normal) {
					secondScore |= 1;
				}
			}
			if (firstScore < secondScore) {
				return 1;
			}
			if (firstScore > secondScore) {
				return -1;
			}
			int firstSlantDistance = Math.Abs((int)slant - (int)first.GetSlant());
			int secondSlantDistance = Math.Abs((int)slant - (int)second.GetSlant());
			if (firstSlantDistance < secondSlantDistance) {
				return -1;
			}
			if (firstSlantDistance > secondSlantDistance) {
				return 1;
			}
			int firstWeightDistance = Math.Abs((int)weight - (int)first.GetWeight());
			int secondWeightDistance = Math.Abs((int)weight - (int)second.GetWeight());
			if (firstWeightDistance < secondWeightDistance) {
				return -1;
			}
			if (firstWeightDistance > secondWeightDistance) {
				return 1;
			}
			int firstStretchDistance = Math.Abs((int)stretch - (int)first.GetStretch());
			int secondStretchDistance = Math.Abs((int)stretch - (int)second.GetStretch());
			if (firstStretchDistance < secondStretchDistance) {
				return -1;
			}
			if (firstStretchDistance > secondStretchDistance) {
				return 1;
			}
			return 0;
		}
	}

	/// <summary>
	/// match is null, and false is returned, only when the face array is empty, since CreateMatch
	/// always builds a new FontMatch.
	/// </summary>
	internal bool TryMatch(FontSlant slant, FontWeight weight, FontStretch stretch, out FontMatch match) {
		match = FindMatches(slant, weight, stretch).FirstOrDefault();
		if (match != null) {
			return true;
		}
		match = null;
		return false;
	}

	private FontMatch CreateMatch(FontFace face) {
		return new FontMatch(this, face);
	}
}
