/*
 * ResourceCache is a string-keyed dictionary of CacheEntry objects tied to the HostContext from
 * GetOwner. GetOrAddEntry first scans the existing values with a KeyFilter predicate and returns
 * any match. Otherwise it builds a new entry. It looks up a Record through the owner's aequ().sce,
 * or creates and registers one, and wraps a Binding of the requested name in a Group. It then
 * fills fixed strings, assigns a new Guid and stores the entry under a hash-derived key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ResourceCache : global::System.Collections.Generic.Dictionary<string, global::CacheEntry>
{
	[global::System.Serializable]
	private sealed partial class SingletonHolder
	{
		static SingletonHolder()
		{
			dzr = new global::ResourceCache.SingletonHolder();
		}

		public SingletonHolder()
		{
		}
	}

	public global::HostContext GetOwner()
	{
		return this.dzp;
	}

	public global::CacheEntry GetOrAddEntry(string a)
	{
		global::ResourceCache.KeyFilter filter = new global::ResourceCache.KeyFilter();
		filter.dzw = a;
		// This is a linear scan of Values rather than a key lookup, because the match is decided
		// by filter.dzx against dzw.
		global::CacheEntry entry = global::System.Linq.Enumerable.FirstOrDefault<global::CacheEntry>(this.Values, new global::System.Func<global::CacheEntry, bool>(filter.dzx));
		if (entry != null)
		{
			return entry;
		}

		entry = new global::CacheEntry(this.GetOwner());
		global::IRecord record = this.GetOwner().aequ().sce(global::anl.lsr(75722946));

		if (record == null)
		{
			record = new global::Record(global::anl.lsr(75722946));
			record.aejb(this.GetOwner().uml<global::Record>(global::Index.Default));
			(record as global::Record).adzw().yjy(new global::Color(0x80, 0x80, 0x80));
			this.GetOwner().aequ().sce(record);
		}
		else
		{
			// A record that is not a Record is dropped, so the Binding below falls back to a plain
			// grey style.
			if (!(record is global::Record))
			{
				record = null;
			}
		}

		global::Binding binding;
		if (record != null)
		{
			global::Style recordStyle = new global::Style();
			recordStyle.yjx(record as global::Record);
			binding = new global::Binding(this.GetOwner(), filter.dzw, recordStyle);
		}
		else
		{
			global::Style greyStyle = new global::Style();
			greyStyle.yjy(new global::Color(0x80, 0x80, 0x80));
			binding = new global::Binding(this.GetOwner(), filter.dzw, greyStyle);
		}

		entry.xjt().Add(new global::Group(this.GetOwner(), new global::Element[] { binding }));

		entry.xju(global::anl.lsr(75722984));

		entry.xjt(global::anl.lsr(75961177));

		entry.afdr().Add(global::anl.lsr(75722965));

		entry.afdt().Add(global::anl.lsr(75976240));

		entry.xjx(global::System.Guid.NewGuid().ToString());
		// The key is a prefix string plus Hasher.utt over three hash codes. If that key already
		// exists, Dictionary.Add throws ArgumentException.
		entry.xjv((global::anl.lsr(75722982)
			+ global::Hasher.utt(new int[]{filter.dzw.GetHashCode(), entry.xju().GetHashCode(), entry.afdp().GetHashCode()}).ToString()));
		this.Add(entry.xjv(), entry);
		return entry;
	}

	private sealed partial class KeyFilter
	{
		/// <summary>
		/// KeyFilter carries the searched name in dzw so that its dzx method can serve as the
		/// FirstOrDefault predicate.
		/// </summary>
		public KeyFilter()
		{
		}
	}
}
