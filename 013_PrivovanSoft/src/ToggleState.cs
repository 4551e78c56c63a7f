/*
 * A mutable value type holding seven flags and a completion callback, each read and written
 * through its own getter and setter. The getters are readonly members, so calling them on a
 * readonly field or in-parameter needs no defensive copy. As a struct, setters called on a copy,
 * such as one returned by a property, change only that copy.
 */
using System;

internal struct ToggleState
{
	private bool enabled;

	private bool isChecked;

	private bool expanded;

	private bool frozen;

	private bool highlighted;

	private bool pinned;

	private bool loaded;

	/// <summary>
	/// Null until SetCompletionHandler is called; a default ToggleState also has every flag false.
	/// </summary>
	private Action<IChildNode, hE> completionHandler;

	public readonly bool IsEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public readonly bool IsChecked()
	{
		return this.isChecked;
	}

	public void SetChecked(bool value)
	{
		this.isChecked = value;
	}

	public readonly bool IsExpanded()
	{
		return this.expanded;
	}

	public void SetExpanded(bool value)
	{
		this.expanded = value;
	}

	public readonly bool IsFrozen()
	{
		return this.frozen;
	}

	public void SetFrozen(bool value)
	{
		this.frozen = value;
	}

	public readonly bool IsHighlighted()
	{
		return this.highlighted;
	}

	public void SetHighlighted(bool value)
	{
		this.highlighted = value;
	}

	public readonly bool IsPinned()
	{
		return this.pinned;
	}

	public void SetPinned(bool value)
	{
		this.pinned = value;
	}

	public readonly bool IsLoaded()
	{
		return this.loaded;
	}

	public void SetLoaded(bool value)
	{
		this.loaded = value;
	}

	public readonly Action<IChildNode, hE> GetCompletionHandler()
	{
		return this.completionHandler;
	}

	public void SetCompletionHandler(Action<IChildNode, hE> value)
	{
		this.completionHandler = value;
	}
}
