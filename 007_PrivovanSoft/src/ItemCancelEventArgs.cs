/*
 * Cancelable event data carrying a source model, a target field, a name, a list of NodeAxis items
 * and descriptive values. Only the items list can be changed by handlers. The constructor stores
 * the caller's list reference itself, not a copy.
 */
using System.Collections.Generic;
using System.ComponentModel;

internal sealed class ItemCancelEventArgs : CancelEventArgs {
	private DocumentModel source;

	private FieldNode target;

	private string name;

	private IList<NodeAxis> items;

	private bool isReadOnly;

	private string label;

	private int priority;

	private object tag;

	internal ItemCancelEventArgs(DocumentModel source, FieldNode target, string name, IList<NodeAxis> items, bool isReadOnly, string label, int priority, object tag) {
		this.source = source;
		this.target = target;
		this.name = name;
		this.items = items;
		this.isReadOnly = isReadOnly;
		this.label = label;
		this.priority = priority;
		this.tag = tag;
	}

	public DocumentModel Source() {
		return source;
	}

	public FieldNode Target() {
		return target;
	}

	public string Name() {
		return name;
	}

	public NodeAxis FirstItem() {
		if (items.Count <= 0) {
			return null;
		}
		return items[0];
	}

	/// <summary>
	/// Replaces the whole list with at most one item, and null simply empties it. Because the list
	/// is the caller's own, the change is visible to whoever raised the event.
	/// </summary>
	public void FirstItem(NodeAxis item) {
		items.Clear();
		if (item != null) {
			items.Add(item);
		}
	}

	public IList<NodeAxis> Items() {
		return items;
	}

	public bool IsReadOnly() {
		return isReadOnly;
	}

	public string Label() {
		return label;
	}

	public int Priority() {
		return priority;
	}

	public object Tag() {
		return tag;
	}
}
