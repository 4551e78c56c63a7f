/*
 * Gives access to five stored Cb values and, through a nested accessor, reads, writes and removes
 * HashMap entries in the dictionary that ResourceLookup.Z resolves from hlf. One entry sits
 * directly under key x, with a fallback read from key vU of a sub-map under q. Five more live only
 * in that q sub-map, under eg, cB, Ad, Hh and LT. Setters create the q sub-map on first use, and
 * removers delete q from the parent once it is empty.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed partial class DictionaryList : Cb, IList, ICollection, IEnumerable, IList<oi>, ICollection<oi>, IEnumerable<oi>
{
	/// <summary>
	/// The five style getters return hla to hle unchanged; nothing in this file assigns them.
	/// </summary>
	public Cb GetPrimaryStyle()
	{
		return hla;
	}

	public Cb GetSecondaryStyle()
	{
		return hlb;
	}

	public Cb GetTertiaryStyle()
	{
		return hlc;
	}

	public Cb GetQuaternaryStyle()
	{
		return hld;
	}

	public Cb GetQuinaryStyle()
	{
		return hle;
	}

	private sealed partial class EntryAccessor
	{
		/// <summary>
		/// Looks in two places: key x of the parent first, and only when x holds no HashMap, key vU
		/// inside the q sub-map. Returns null when x holds no HashMap and q is absent.
		/// </summary>
		internal HashMap GetPrimaryEntry()
		{
			if (ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.x, true, ObjectKind.Dictionary) is HashMap direct)
			{
				return direct;
			}
			if (!(ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional))
			{
				return null;
			}
			// Hard cast: a null result passes through as null, but a value of another type throws
			// InvalidCastException instead of falling back.
			return (HashMap)ObjectResolver.C(additional, HashKey.vU, true, ObjectKind.Dictionary);
		}

		internal void SetPrimaryEntry(HashMap entry)
		{
			// Writes only to key x, never to q's vU slot, so GetPrimaryEntry finds x first
			// afterwards and any vU value is shadowed rather than replaced.
			ResourceLookup.Z(hlf)[HashKey.x] = entry.v5FgZ(true);
		}

		internal void RemovePrimaryEntry()
		{
			// Clears both places GetPrimaryEntry reads, x and then vU, so a fallback value cannot
			// resurface after removal.
			ResourceLookup.Z(hlf).Remove(HashKey.x);
			if (ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional)
			{
				additional.Remove(HashKey.vU);
				// Example: if q held only vU, its Count is 0 after the removal and q itself is
				// dropped; if eg is still there, q stays.
				if (additional.Count == 0)
				{
					ResourceLookup.Z(hlf).Remove(HashKey.q);
				}
			}
		}

		internal HashMap GetSecondaryEntry()
		{
			// Every non-primary getter follows this pattern: a missing q yields null, otherwise
			// its own sub-key is read with a hard cast.
			if (!(ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional))
			{
				return null;
			}
			return (HashMap)ObjectResolver.C(additional, HashKey.eg, true, ObjectKind.Dictionary);
		}

		internal void SetSecondaryEntry(HashMap entry)
		{
			HashMap additional = ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) as HashMap;
			// On the first setter call that finds no q, HashMap.inn() creates the sub-map and it
			// is attached to the parent before the entry is written into it.
			if (additional == null)
			{
				additional = HashMap.inn();
				ResourceLookup.Z(hlf)[HashKey.q] = additional.v5FgZ(true);
			}
			additional[HashKey.eg] = entry.v5FgZ(true);
		}

		internal void RemoveSecondaryEntry()
		{
			if (ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional)
			{
				// The emptiness check runs even when the key was already absent, so a leftover
				// empty q is dropped too.
				additional.Remove(HashKey.eg);
				if (additional.Count == 0)
				{
					ResourceLookup.Z(hlf).Remove(HashKey.q);
				}
			}
		}

		internal HashMap GetTertiaryEntry()
		{
			if (!(ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional))
			{
				return null;
			}
			return (HashMap)ObjectResolver.C(additional, HashKey.cB, true, ObjectKind.Dictionary);
		}

		internal void SetTertiaryEntry(HashMap entry)
		{
			HashMap additional = ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) as HashMap;
			if (additional == null)
			{
				additional = HashMap.inn();
				ResourceLookup.Z(hlf)[HashKey.q] = additional.v5FgZ(true);
			}
			additional[HashKey.cB] = entry.v5FgZ(true);
		}

		internal void RemoveTertiaryEntry()
		{
			if (ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional)
			{
				additional.Remove(HashKey.cB);
				if (additional.Count == 0)
				{
					ResourceLookup.Z(hlf).Remove(HashKey.q);
				}
			}
		}

		internal HashMap GetQuaternaryEntry()
		{
			if (!(ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional))
			{
				return null;
			}
			return (HashMap)ObjectResolver.C(additional, HashKey.Ad, true, ObjectKind.Dictionary);
		}

		internal void SetQuaternaryEntry(HashMap entry)
		{
			HashMap additional = ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) as HashMap;
			if (additional == null)
			{
				additional = HashMap.inn();
				ResourceLookup.Z(hlf)[HashKey.q] = additional.v5FgZ(true);
			}
			additional[HashKey.Ad] = entry.v5FgZ(true);
		}

		internal void RemoveQuaternaryEntry()
		{
			if (ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional)
			{
				additional.Remove(HashKey.Ad);
				if (additional.Count == 0)
				{
					ResourceLookup.Z(hlf).Remove(HashKey.q);
				}
			}
		}

		internal HashMap GetQuinaryEntry()
		{
			if (!(ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional))
			{
				return null;
			}
			return (HashMap)ObjectResolver.C(additional, HashKey.Hh, true, ObjectKind.Dictionary);
		}

		internal void SetQuinaryEntry(HashMap entry)
		{
			HashMap additional = ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) as HashMap;
			if (additional == null)
			{
				additional = HashMap.inn();
				ResourceLookup.Z(hlf)[HashKey.q] = additional.v5FgZ(true);
			}
			additional[HashKey.Hh] = entry.v5FgZ(true);
		}

		internal void RemoveQuinaryEntry()
		{
			if (ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional)
			{
				additional.Remove(HashKey.Hh);
				if (additional.Count == 0)
				{
					ResourceLookup.Z(hlf).Remove(HashKey.q);
				}
			}
		}

		internal HashMap GetSenaryEntry()
		{
			if (!(ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional))
			{
				return null;
			}
			// The senary entry uses key LT and follows the same get, set and remove rules as the
			// eg entry.
			return (HashMap)ObjectResolver.C(additional, HashKey.LT, true, ObjectKind.Dictionary);
		}

		internal void SetSenaryEntry(HashMap entry)
		{
			HashMap additional = ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) as HashMap;
			if (additional == null)
			{
				additional = HashMap.inn();
				ResourceLookup.Z(hlf)[HashKey.q] = additional.v5FgZ(true);
			}
			additional[HashKey.LT] = entry.v5FgZ(true);
		}

		internal void RemoveSenaryEntry()
		{
			if (ObjectResolver.C(ResourceLookup.Z(hlf), HashKey.q, true, ObjectKind.Dictionary) is HashMap additional)
			{
				additional.Remove(HashKey.LT);
				if (additional.Count == 0)
				{
					ResourceLookup.Z(hlf).Remove(HashKey.q);
				}
			}
		}
	}
}
