/*
 * At construction, builds a MatchedItem for each kind-3 ContentElement that passes a cached
 * filter, in the ahni() content of every element of a DocumentSource and in each attribute's
 * ahhv() content. It then serves these items as a list-backed enumerator. Each item is attached to
 * its element through onw, and disposing detaches them all. GetEnumerator returns this same
 * object, so every enumeration shares one position and a second pass needs Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
internal sealed partial class ReferenceEnumerator : IEnumerable<MatchedItem>, IEnumerable, IEnumerator<MatchedItem>, IDisposable, IEnumerator
{
	[Serializable]
	private sealed partial class ReferenceEnumeratorCache
	{
		public static readonly ReferenceEnumeratorCache Instance;

		public static Func<TreeNode, bool> Filter;

		static ReferenceEnumeratorCache()
		{
			Instance = new ReferenceEnumeratorCache();
		}

		public ReferenceEnumeratorCache()
		{
		}
	}

	public ReferenceEnumerator(DocumentSource source, bool flag)
	{
		this.icq = new System.Collections.Generic.List<MatchedItem>();
		this.ict = false;
		this.icu = flag;
		this.Reset();
		// This pair of dictionaries is shared by the ahni() content of all elements, so counts
		// carry across them. Each attribute instead gets its own fresh pair.
		Dictionary<KeyType, int?[]>[] counters = new Dictionary<KeyType, int?[]>[]
		{
			new Dictionary<KeyType, int?[]>(),
			new Dictionary<KeyType, int?[]>()
		};
		foreach (ElementNode element in source.adkc())
		{
			this.CollectReferences(element.ahni(), counters);
			foreach (AttributeItem attribute in element.ahnl())
			{
				this.CollectReferences(attribute.ahhv(), new Dictionary<KeyType, int?[]>[]
				{
					new Dictionary<KeyType, int?[]>(),
					new Dictionary<KeyType, int?[]>()
				});
			}
		}
	}

	public bool MoveNext()
	{
		this.ics++;
		if (this.ics >= this.icq.Count)
		{
			this.icr = null;
			return false;
		}
		this.icr = this.icq[this.ics];
		return true;
	}

	public void Reset()
	{
		this.ics = -1;
		this.icr = null;
	}

	public MatchedItem Current
	{
		get
		{
			return this.icr;
		}
	}

	object System.Collections.IEnumerator.Current
	{
		get
		{
			return this.icr;
		}
	}

	private void Release(bool disposing)
	{
		// ict makes release run only once. A finalizer call (disposing false) only sets the flag
		// and never touches the items.
		if (this.ict)
		{
			return;
		}
		if (disposing)
		{
			foreach (MatchedItem item in this.icq)
			{
				item.achm().Clear();
				item.ahqy().onw((MatchedItem)null);
			}
		}
		this.ict = true;
	}

	/// <summary>
	/// A foreach over this object calls Dispose when it ends, which clears and detaches every item.
	/// </summary>
	void IDisposable.Dispose()
	{
		this.Release(true);
		GC.SuppressFinalize(this);
	}

	IEnumerator<MatchedItem> IEnumerable<MatchedItem>.GetEnumerator()
	{
		return this;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}

	private void CollectReferences(ContentCollection content, Dictionary<KeyType, int?[]>[] counters)
	{
		System.Collections.Generic.IEnumerable<TreeNode> source = content.FilteredChildrenOf(true, new ElementKind[]
		{
			(ElementKind)3
		});
		Func<TreeNode, bool> filter = ReferenceEnumeratorCache.Filter;
		// The filter delegate is created on first use and kept in the static Filter field for
		// later calls.
		if (filter == null)
		{
			filter = (ReferenceEnumeratorCache.Filter = new Func<TreeNode, bool>(ReferenceEnumeratorCache.Instance.icz));
		}
		foreach (ContentElement element in source.Where(filter))
		{
			// A MatchedItem already attached to the element has its achm() cleared before the new
			// item takes its place.
			if (element.afbf() != null)
			{
				element.afbf().achm().Clear();
			}
			MatchedItem item = new MatchedItem(element, counters, this.icu);
			element.onw(item);
			this.icq.Add(item);
		}
	}

	~ReferenceEnumerator()
	{
		this.Release(false);
	}
}
