/*
 * Creates, at construction, one Observer for every Watchable that passes IsObservable under each
 * source's root and each keyed entry's content, setting it on that watchable, then enumerates this
 * fixed list. Root observers across all sources share one cache dictionary, while each entry gets
 * its own. GetEnumerator returns this same instance, so a second walk needs Reset first. Disposing
 * clears the observer on each target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ObserverEnumerator : IEnumerable<Observer>, IEnumerator<Observer>
{
	private readonly List<Observer> _observers;
	private bool _disposed;
	private int _index;
	private Observer _current;

	public ObserverEnumerator(ResourceScope scope)
	{
		_observers = new List<Observer>();
		_disposed = false;
		Reset();
		Dictionary<ScopeKey, int?[]> cache = new Dictionary<ScopeKey, int?[]>();
		foreach (TreeSource source in scope.Sources())
		{
			Collect(source.Root(), cache);
			foreach (KeyedEntry entry in source.Entries())
			{
				Collect(entry.Content(), new Dictionary<ScopeKey, int?[]>());
			}
		}
	}

	public bool MoveNext()
	{
		_index++;
		if (_index >= _observers.Count)
		{
			_current = null;
			return false;
		}
		_current = _observers[_index];
		return true;
	}

	public void Reset()
	{
		// Starting at -1 makes the first MoveNext land on index 0.
		_index = -1;
		_current = null;
	}

	public Observer Current
	{
		get
		{
			return _current;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return _current;
		}
	}

	private void Dispose(bool disposing)
	{
		if (_disposed)
		{
			return;
		}
		if (disposing)
		{
			foreach (Observer observer in _observers)
			{
				observer.Target().SetObserver(null);
			}
		}
		_disposed = true;
	}

	void IDisposable.Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	IEnumerator<Observer> IEnumerable<Observer>.GetEnumerator()
	{
		return this;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}

	private void Collect(Observable source, Dictionary<ScopeKey, int?[]> cache)
	{
		foreach (Watchable watchable in source.Descendants(true, new ElementKind[] { ElementKind.Watchable }).Where(IsObservable))
		{
			Observer observer = new Observer(watchable, cache);
			watchable.SetObserver(observer);
			_observers.Add(observer);
		}
	}

	~ObserverEnumerator()
	{
		// From the finalizer only the flag is set; targets are left unchanged.
		Dispose(false);
	}
}
