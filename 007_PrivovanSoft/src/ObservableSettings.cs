/*
 * Wraps a mutable ParsedUri and raises a change event when a setter alters its stored string. Each
 * setter first captures the full string, then updates one part of the store, then reports the old
 * and new strings through ChangeArgs. Most setters compare before they write. SetHost and SetPort
 * write first and then compare the whole string. Each accessor works on the ParsedUri part named
 * in its body, which is not always the part its own name suggests. Handlers are added and removed
 * without locks.
 */
using System;
using System.Threading;

internal sealed class ObservableSettings : ILocation, IReadable
{
	private readonly ParsedUri store;

	private EventHandler<ChangeArgs> changed;

	internal ObservableSettings(string value) : this(new ParsedUri(value))
	{
	}

	internal ObservableSettings(ParsedUri value)
	{
		// A null ParsedUri becomes an empty one, so store is never null later on.
		store = value ?? new ParsedUri(string.Empty);
	}

	public void AddChanged(EventHandler<ChangeArgs> handler)
	{
		EventHandler<ChangeArgs> eventHandler = changed;
		EventHandler<ChangeArgs> eventHandler2;
		// This is a compare-and-swap loop: if another thread swapped the delegate between the read
		// and the exchange, the loop retries, so concurrent adds and removes are not lost.
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ChangeArgs> value = (EventHandler<ChangeArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref changed, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public void RemoveChanged(EventHandler<ChangeArgs> handler)
	{
		EventHandler<ChangeArgs> eventHandler = changed;
		EventHandler<ChangeArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ChangeArgs> value = (EventHandler<ChangeArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref changed, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public ParsedUri GetStore()
	{
		return store;
	}

	public string GetScheme()
	{
		return store.ToCanonicalString();
	}

	public bool IsEmpty()
	{
		return store.IsRelative();
	}

	public string GetHost()
	{
		return store.GetUserName();
	}

	public void SetHost(string value)
	{
		string oldValue = store.GetString();
		// No event is raised if the full string is unchanged after the write, even when the user
		// name was set.
		store.SetUserName(value);
		if (!StringUtil.AreEqual(oldValue, store.GetString()))
		{
			RaiseChanged(oldValue);
		}
	}

	public string GetPort()
	{
		return store.GetPassword();
	}

	public void SetPort(string value)
	{
		string oldValue = store.GetString();
		store.SetPassword(value);
		if (!StringUtil.AreEqual(oldValue, store.GetString()))
		{
			RaiseChanged(oldValue);
		}
	}

	public string GetPath()
	{
		// A null or empty fragment gives an empty string, not just the prefix.
		return PrefixIfNotEmpty(store.GetFragment(), EmbeddedStrings.GetString(-1352013653));
	}

	public void SetPath(string value)
	{
		string oldValue = store.GetString();
		// One leading '#' is removed and an empty string becomes null, so "#top" is stored as
		// "top" and "" clears the fragment.
		if (value != null)
		{
			if (StringUtil.HasCharAt(value, '#', 0))
			{
				value = value.Substring(1);
			}
			else if (value.Length == 0)
			{
				value = null;
			}
		}
		if (!StringUtil.AreEqual(value, store.GetFragment()))
		{
			store.SetFragment(value);
			// Only this setter raises with isAdded true; all the others report false.
			RaiseReplaced(oldValue);
		}
	}

	public string GetQuery()
	{
		return store.GetHostAndPort();
	}

	public void SetQuery(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEquivalent(value, store.GetHostAndPort()))
		{
			store.SetPath(value);
			RaiseChanged(oldValue);
		}
	}

	public string GetFragmentText()
	{
		return store.GetHost();
	}

	public void SetFragmentText(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEquivalent(value, store.GetHost()))
		{
			store.SetHost(value);
			RaiseChanged(oldValue);
		}
	}

	public string GetUserInfo()
	{
		return store.GetString();
	}

	public void SetUserInfo(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEqual(value, store.GetString()))
		{
			// The value is resolved against the current store, not assigned as the new full
			// string.
			store.ResolveAgainst(value);
			RaiseChanged(oldValue);
		}
	}

	public string GetAuthority()
	{
		// A non-empty opaque part is returned as it is; otherwise a fixed prefix is joined to the
		// path.
		string text = store.GetOpaque();
		if (!string.IsNullOrEmpty(text))
		{
			return text;
		}
		return EmbeddedStrings.GetString(-1352030071) + store.GetPath();
	}

	public void SetAuthority(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEqual(value, store.GetPath()))
		{
			store.SetPathSegments(value);
			RaiseChanged(oldValue);
		}
	}

	public string GetOrigin()
	{
		return store.GetPort();
	}

	public void SetOrigin(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEquivalent(value, store.GetPort()))
		{
			store.SetPort(value);
			RaiseChanged(oldValue);
		}
	}

	public string GetDirectory()
	{
		return SuffixIfNotEmpty(store.GetScheme(), EmbeddedStrings.GetString(-1352013753));
	}

	public void SetDirectory(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEquivalent(value, store.GetScheme()))
		{
			store.SetScheme(value);
			RaiseChanged(oldValue);
		}
	}

	public string GetFileName()
	{
		return PrefixIfNotEmpty(store.GetQuery(), EmbeddedStrings.GetString(-1352030079));
	}

	public void SetFileName(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEqual(value, store.GetQuery()))
		{
			store.SetQuery(value);
			RaiseChanged(oldValue);
		}
	}

	public void Assign(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEqual(oldValue, value))
		{
			store.ResolveAgainst(value);
			RaiseChanged(oldValue);
		}
	}

	/// <summary>
	/// Behaves the same as Assign: it resolves the value against the store and raises with isAdded
	/// false.
	/// </summary>
	public void Replace(string value)
	{
		string oldValue = store.GetString();
		if (!StringUtil.AreEqual(oldValue, value))
		{
			store.ResolveAgainst(value);
			RaiseChanged(oldValue);
		}
	}

	public void Reload()
	{
		// Notifies handlers even when nothing changed; old and new are both the current string.
		changed?.Invoke(this, new ChangeArgs(false, store.GetString(), store.GetString()));
	}

	public override string ToString()
	{
		return store.GetString();
	}

	private void RaiseReplaced(string oldValue)
	{
		changed?.Invoke(this, new ChangeArgs(true, oldValue, store.GetString()));
	}

	private void RaiseChanged(string oldValue)
	{
		changed?.Invoke(this, new ChangeArgs(false, oldValue, store.GetString()));
	}

	private static string PrefixIfNotEmpty(string value, string prefix)
	{
		if (!string.IsNullOrEmpty(value))
		{
			return prefix + value;
		}
		return string.Empty;
	}

	private static string SuffixIfNotEmpty(string value, string suffix)
	{
		if (!string.IsNullOrEmpty(value))
		{
			return value + suffix;
		}
		return string.Empty;
	}

	internal sealed class ChangeArgs : EventArgs
	{
		private bool isAdded;

		private string oldValue;

		private string newValue;

		public ChangeArgs(bool added, string oldText, string newText)
		{
			SetIsAdded(added);
			SetOldValue(oldText);
			SetNewValue(newText);
		}

		public bool HasChanged()
		{
			return StringUtil.AreEqual(GetOldValue(), GetNewValue());
		}

		public bool IsAdded()
		{
			return isAdded;
		}

		private void SetIsAdded(bool value)
		{
			isAdded = value;
		}

		public string GetOldValue()
		{
			return oldValue;
		}

		private void SetOldValue(string value)
		{
			oldValue = value;
		}

		public string GetNewValue()
		{
			return newValue;
		}

		private void SetNewValue(string value)
		{
			newValue = value;
		}
	}
}
