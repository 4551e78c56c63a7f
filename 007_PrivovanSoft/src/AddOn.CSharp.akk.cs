using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using HarfBuzzSharp;
using SkiaSharp;
using Tesseract;

/// <summary>
/// Ordered list of distinct names that raises the changed event with its joined text whenever an
/// edit alters it.
/// </summary>
internal class ChangeNotifier2 : ChangeSource, IEnumerable<string>, IEnumerable, eA
{
	/// <summary>
	/// Unique list of names.
	/// </summary>
	private readonly List<string> items;

	private Action<string> changed;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="names">String of names.</param>
	internal ChangeNotifier2(string names)
	{
		items = new List<string>();
		SetFromString(names);
	}

	[SpecialName]
	public void AddChangedListener(Action<string> listener)
	{
		Action<string> action = changed;
		Action<string> previous;
		do
		{
			previous = action;
			Action<string> value = (Action<string>)Delegate.Combine(previous, listener);
			action = Interlocked.CompareExchange(ref changed, value, previous);
		}
		while ((object)action != previous);
	}

	[SpecialName]
	public void RemoveChangedListener(Action<string> listener)
	{
		Action<string> action = changed;
		Action<string> previous;
		do
		{
			previous = action;
			Action<string> value = (Action<string>)Delegate.Remove(previous, listener);
			action = Interlocked.CompareExchange(ref changed, value, previous);
		}
		while ((object)action != previous);
	}

	/// <summary>Gets the element at the specified index.</summary>
	public string this[int index] => items[index];

	[SpecialName]
	public int GetCount()
	{
		return items.Count;
	}

	/// <summary>
	/// Replaces the list with the distinct names parsed from the string.
	/// </summary>
	/// <param name="names">Names</param>
	public void SetFromString(string names)
	{
		items.Clear();
		if (!string.IsNullOrEmpty(names))
		{
			string[] array = StringUtil.moj(names);
			for (int i = 0; i < array.Length; i++)
			{
				if (!items.Contains(array[i]))
				{
					items.Add(array[i]);
				}
			}
		}
	}

	public bool Contains(string name)
	{
		return items.Contains(name);
	}

	/// <summary>
	/// The event fires at most once per call and only if a name was actually removed.
	/// </summary>
	public void Remove(params string[] names)
	{
		bool removed = false;
		foreach (string name in names)
		{
			if (items.Contains(name))
			{
				items.Remove(name);
				removed = true;
			}
		}
		if (removed)
		{
			OnChanged();
		}
	}

	/// <summary>
	/// Names already present are ignored; the event fires once, only if something was added.
	/// </summary>
	public void Add(params string[] names)
	{
		bool added = false;
		foreach (string name in names)
		{
			if (!items.Contains(name))
			{
				items.Add(name);
				added = true;
			}
		}
		if (added)
		{
			OnChanged();
		}
	}

	/// <summary>
	/// Adds the name if it is missing, otherwise removes it unless keepIfPresent is true.
	/// </summary>
	public bool Toggle(string name, bool keepIfPresent = false)
	{
		// With keepIfPresent set and the name present this returns true with no change and no
		// event; otherwise it flips membership and returns whether the name is now present.
		bool present = items.Contains(name);
		if (present & keepIfPresent)
		{
			return true;
		}
		if (present)
		{
			items.Remove(name);
		}
		else
		{
			items.Add(name);
		}
		OnChanged();
		return !present;
	}

	private void OnChanged()
	{
		changed?.Invoke(ToString());
	}

	/// <summary>
	/// Returns an enumerator that iterates through the collection.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate through the collection.</returns>
	public IEnumerator<string> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	/// <summary>
	/// Returns an enumerator that iterates through a collection.
	/// </summary>
	/// <returns>An IEnumerator object that can be used to iterate through the collection.</returns>
	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString()
	{
		return string.Join(EmbeddedStrings.GetString(-1352011435), items);
	}
}
