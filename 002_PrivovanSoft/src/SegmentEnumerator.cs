/*
 * Builds a Segment at construction for every ElementNode the cached predicate accepts, in each
 * fragment of a RuleDocument, then serves them as a plain list enumerator. All afnv() containers
 * share one pair of SymbolKey maps, while each selector's parts get a fresh pair. Disposal clears
 * each segment's uzw() collection and calls mol(null) on its afuz().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class SegmentEnumerator : IEnumerable<Segment>, IEnumerable, IEnumerator<Segment>, IDisposable, IEnumerator
{
	private List<Segment> segments;

	private Segment current;

	private int position;

	private bool disposed;

	private bool segmentFlag;

	public SegmentEnumerator(RuleDocument document, bool flag)
	{
		segments = new List<Segment>();
		disposed = false;
		segmentFlag = flag;
		Reset();
		// One map pair is reused for every fragment's afnv() container, so the segments built from
		// those containers all see the same dictionaries.
		Dictionary<SymbolKey, int?[]>[] sharedMaps = new Dictionary<SymbolKey, int?[]>[2]
		{
			new Dictionary<SymbolKey, int?[]>(),
			new Dictionary<SymbolKey, int?[]>()
		};
		foreach (Fragment item in document.aekr())
		{
			Collect(item.afnv(), sharedMaps);
			foreach (Selector item2 in item.afny())
			{
				Collect(item2.aead(), new Dictionary<SymbolKey, int?[]>[2]
				{
				    new Dictionary<SymbolKey, int?[]>(), new Dictionary<SymbolKey, int?[]>()
				});
			}
		}
	}

	public bool MoveNext()
	{
		// Reset leaves position at -1, so the first call reads index 0. Past the end, current
		// becomes null and false is returned on every later call.
		position++;
		if (position >= segments.Count)
		{
			current = null;
			return false;
		}
		current = segments[position];
		return true;
	}

	public void Reset()
	{
		position = -1;
		current = null;
	}

	public Segment Current => current;

	object IEnumerator.Current => current;

	private void Release(bool disposing)
	{
		// Keeps cleanup from running twice. The finalizer passes false, so on that path only the
		// flag is set.
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			foreach (Segment item in segments)
			{
				item.uzw().Clear();
				item.afuz().mol(null);
			}
		}
		disposed = true;
	}

	void IDisposable.Dispose()
	{
		Release(disposing: true);
		GC.SuppressFinalize(this);
	}

	IEnumerator<Segment> IEnumerable<Segment>.GetEnumerator()
	{
		return this;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}

	private void Collect(Container container, Dictionary<SymbolKey, int?[]>[] maps)
	{
		foreach (ElementNode item in container.lfh(true, ScopeFlag.Element).Where(PredicateCache.qje ?? (PredicateCache.qje = PredicateCache.qjd.qjf)))
		{
			// An element that already holds a segment has that segment's uzw() collection cleared
			// before mol installs the new Segment.
			if (item.aetv() != null)
			{
				item.aetv().uzw().Clear();
			}
			Segment segment = new Segment(item, maps, segmentFlag);
			item.mol(segment);
			segments.Add(segment);
		}
	}

	~SegmentEnumerator()
	{
		Release(disposing: false);
	}
}
