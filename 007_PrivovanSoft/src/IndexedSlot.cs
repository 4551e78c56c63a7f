/*
 * Binds a node to a graded set and to a position from 0 to 8 within it, or inherits both from a
 * surrounding control or chart. The index field acts as the mode switch. When it is null, GetCell
 * and GetGradedSet look through the context's owner. When it is set but there is no binding,
 * GetCell yields null. SetGradedSet creates or drops the cell collection, and Bind and Copy
 * rebuild that collection for the new slot. Through the Context interface, a lookup tries the
 * graded set first and then falls back to the document for two node kinds.
 */
using System;

#nullable disable

internal sealed class IndexedSlot : BoundNode, Context
{
	private CellCollection cells;

	private int? index;

	public IndexedSlot()
	{
		this.binding = null;
		this.cells = null;
		this.index = null;
	}

	internal CellCollection GetContext()
	{
		return this.cells;
	}

	/// <summary>
	/// True while index is null: before SetIndex or SetGradedSet, or after ClearBinding.
	/// </summary>
	internal bool IsInherited()
	{
		return this.index == null;
	}

	internal bool IsDetached()
	{
		return this.index != null && this.binding == null;
	}

	public bool HasGradedSet()
	{
		return this.GetGradedSet() != null;
	}

	/// <summary>
	/// A resolved cell's id takes priority; otherwise the stored index is returned, or 0 when
	/// inherited.
	/// </summary>
	public int GetIndex()
	{
		Cell2 cell = this.GetCell();
		if (cell != null)
		{
			return cell.GetId();
		}
		int? num = this.index;
		return num.GetValueOrDefault();
	}

	public void SetIndex(int value)
	{
		// Only 0 through 8 are accepted; for example, 9 throws IndexOutOfRangeException and leaves
		// the index unchanged.
		if (value >= 0 && value <= 8)
		{
			this.index = value;
			return;
		}
		throw new IndexOutOfRangeException(EmbeddedStrings.GetString(-1351951025));
	}

	public Cell2 GetCell()
	{
		Cell2 result;
		if (this.index != null)
		{
			if (this.binding == null)
			{
				return null;
			}
			result = this.cells[this.index.GetValueOrDefault()];
		}
		else
		{
			// In the inherited case, the cell is borrowed from the owner slot reached through a
			// control's primary link or a chart's Z, provided that slot has a graded set; any
			// other context yields null.
			if (base.GetContext() is ControlNode)
			{
				ControlNode control = (ControlNode)base.GetContext();
				if (control.PrimaryLink().GetOwner() != null && control.PrimaryLink().GetOwner().obq().HasGradedSet())
				{
					return control.PrimaryLink().GetOwner().obq().GetCell();
				}
			}
			else if (base.GetContext() is ChartElement)
			{
				ChartElement chart = (ChartElement)base.GetContext();
				if (chart.Z() != null && chart.Z().obq().HasGradedSet())
				{
					return chart.Z().obq().GetCell();
				}
			}
			result = null;
		}
		return result;
	}

	public GradedSet GetGradedSet()
	{
		GradedSet result;
		if (this.index != null)
		{
			// With an index set, the binding counts only if it is a GradedSet; otherwise the
			// as-cast gives null.
			result = (this.binding as GradedSet);
		}
		else
		{
			if (base.GetContext() is ControlNode)
			{
				ControlNode control = (ControlNode)base.GetContext();
				if (control.PrimaryLink().GetOwner() != null && control.PrimaryLink().GetOwner().obq().HasGradedSet())
				{
					return control.PrimaryLink().GetOwner().obq().GetGradedSet();
				}
			}
			else if (base.GetContext() is ChartElement)
			{
				ChartElement chart = (ChartElement)base.GetContext();
				if (chart.Z() != null && chart.Z().obq().HasGradedSet())
				{
					return chart.Z().obq().GetGradedSet();
				}
			}
			result = null;
		}
		return result;
	}

	public void SetGradedSet(GradedSet value)
	{
		// Assigning the same reference does nothing, so the existing cells and index are kept.
		if (this.binding != value)
		{
			this.SetBinding(value);
			if (value == null)
			{
				if (this.cells != null)
				{
					// Each cell is detached from this slot before the collection is dropped.
					foreach (Cell2 cell in this.cells)
					{
						cell.SetContext(null);
					}
					this.cells = null;
				}
			}
			else
			{
				this.cells = new CellCollection(this);
			}
			// In both branches the index ends up non-null, keeping its value or becoming 0, so an
			// inherited slot turns into an explicit slot at position 0.
			this.index = new int?(this.index.GetValueOrDefault());
		}
	}

	public override void ClearBinding()
	{
		base.ClearBinding();
		// Returns the slot to the inherited state once the base has cleared the binding.
		this.cells = null;
		this.index = null;
	}

	public override bool Equals(object obj)
	{
		bool result;
		if (!(obj is IndexedSlot))
		{
			result = false;
		}
		else if (this == obj)
		{
			result = true;
		}
		else
		{
			IndexedSlot other = (IndexedSlot)obj;
			// Slots are equal when index, cell and graded set all match; cells and sets are
			// compared by reference first and then with Equals.
			if (this.GetIndex() != other.GetIndex())
			{
				result = false;
			}
			else if (this.GetCell() != other.GetCell() && (this.GetCell() == null || !this.GetCell().Equals(other.GetCell())))
			{
				result = false;
			}
			else
			{
				result = (this.GetGradedSet() == other.GetGradedSet() || (this.GetGradedSet() != null && this.GetGradedSet().Equals(other.GetGradedSet())));
			}
		}
		return result;
	}

	internal override BoundNode Bind(ReferenceResolver resolver)
	{
		IndexedSlot copy = new IndexedSlot();
		if (this.binding != null)
		{
			// The binding is mapped through the resolver, then the cells are rebuilt from this
			// slot's collection, replacing the empty one that SetGradedSet just made.
			copy.SetGradedSet((GradedSet)resolver.Resolve(this.binding));
			copy.cells = new CellCollection(this.cells, copy);
		}
		// The index is copied last, overriding the value that SetGradedSet forced.
		copy.index = this.index;
		return copy;
	}

	internal IndexedSlot Copy()
	{
		IndexedSlot copy = new IndexedSlot();
		if (this.binding != null)
		{
			// Unlike Bind, no resolver is involved: the copy receives the set returned by
			// GetGradedSet.
			copy.SetGradedSet(this.GetGradedSet());
			copy.cells = new CellCollection(this.cells, copy);
		}
		copy.index = this.index;
		return copy;
	}

	internal override void OnContextChanged()
	{
		if (this.cells != null)
		{
			foreach (Cell2 cell in this.cells)
			{
				cell.OnContextChanged();
			}
		}
	}

	DocumentModel Context.X8FgZ()
	{
		return this.ohl();
	}

	T1 Context.X8FgZ<T1>(BoundNode node, CacheGetter<T1> getter, object[] args)
	{
		T1 result;
		// The graded set gets the first try. If it fails, only CacheSettings and ObjectStyle nodes
		// fall through to the document's component lookup; every other node gets the default
		// value.
		if (this.GetGradedSet() != null && this.GetGradedSet().TryResolve<T1>(node, getter, out result, args))
		{
			return result;
		}
		if (!(node is CacheSettings) && !(node is ObjectStyle))
		{
			return default(T1);
		}
		return this.ohl().InvokeOnComponent<T1>(node, getter, args);
	}

	bool? Context.X8FgZ(BoundNode node, CacheGetter<bool?> getter, object[] args)
	{
		return ((Context)this).X8FgZ<bool?>(node, getter, args);
	}

	internal bool TryResolveValue<T1>(BoundNode node, CacheGetter<T1> getter, out T1 value, object[] args)
	{
		value = default(T1);
		if (this.HasGradedSet())
		{
			BoundNode target;
			// ObjectStyle queries target the cell's shading and CacheSettings queries its border;
			// anything else targets the cell itself. The getter is tried on that target first,
			// then the graded set's own resolution.
			if (node is ObjectStyle)
			{
				target = this.GetCell().Shading();
			}
			else if (node is CacheSettings)
			{
				target = this.GetCell().Border();
			}
			else
			{
				target = this.GetCell();
			}
			if (getter(target, out value, args))
			{
				return true;
			}
			if (this.GetGradedSet().TryResolve<T1>(target, getter, out value, args))
			{
				return true;
			}
		}
		return false;
	}
}
