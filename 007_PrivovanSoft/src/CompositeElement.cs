/*
 * Holds a named style definition made of five required parts and a keyed collection of child style
 * bundles, and answers value lookups against them. Each part is attached to this object through
 * SetContext, so replacing a part detaches the old one first. Context changes fan out to every
 * part and child. TryInvokeSlot resolves a value from the part that matches the node's type.
 * TryLookup instead picks a child bundle from a cell's position in its row and sequence. Both fall
 * back to the owner chain when nothing resolves. CreateCopy makes a deep copy with no owner, while
 * CloneWith rebuilds the object inside a resolver's target and rebinds every part and child.
 */
using System;
using System.Linq;

internal sealed class CompositeElement : Binding, Context
{
	/// <summary>
	/// After construction all five parts are non-null, because every setter rejects null. Equals
	/// and OnContextChanged rely on this and dereference the parts without checks.
	/// </summary>
	private CacheSettings header;
	private ObjectStyle footer;
	private ElementStyle body;
	private ConfigurationState sidebar;
	private PropertyBag2 footnote;
	private EntryCollection2 children;

	/// <summary>
	/// The children collection is created with this object before the parts are set, and every part
	/// is then attached through its setter, so each one gets this object as its context.
	/// </summary>
	public CompositeElement(string name)
		: base()
	{
		this.children = new EntryCollection2(this);
		this.SetHeader(new CacheSettings());
		this.SetFooter(new ObjectStyle());
		this.SetBody(new ElementStyle());
		this.SetSidebar(new ConfigurationState());
		this.SetFootnote(new PropertyBag2());
		this.SetName(name);
	}

	public CompositeElement GetOwner()
	{
		// A parent of another type makes the explicit cast throw InvalidCastException, while a
		// null parent is returned as null.
		return (CompositeElement)GetParent();
	}

	public void SetOwner(CompositeElement owner)
	{
		SetParent(owner);
	}

	public CacheSettings GetHeader()
	{
		return header;
	}

	/// <summary>
	/// Passing the current instance again does nothing. Otherwise the old header's context is
	/// cleared before the new one is attached, so a part never stays linked to this object after it
	/// is replaced. The other four setters follow the same steps.
	/// </summary>
	public void SetHeader(CacheSettings value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException();
		}

		if (object.ReferenceEquals(value, header))
		{
			return;
		}

		if (header != null)
		{
			header.SetContext(null);
		}

		value.SetContext(this);
		header = value;
	}

	public ObjectStyle GetFooter()
	{
		return footer;
	}

	public void SetFooter(ObjectStyle value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException();
		}

		if (object.ReferenceEquals(value, footer))
		{
			return;
		}

		if (footer != null)
		{
			footer.SetContext(null);
		}

		value.SetContext(this);
		footer = value;
	}

	public ElementStyle GetBody()
	{
		return body;
	}

	public void SetBody(ElementStyle value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException();
		}

		if (object.ReferenceEquals(value, body))
		{
			return;
		}

		if (body != null)
		{
			body.SetContext(null);
		}

		value.SetContext(this);
		body = value;
	}

	public ConfigurationState GetSidebar()
	{
		return sidebar;
	}

	public void SetSidebar(ConfigurationState value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException();
		}

		if (object.ReferenceEquals(value, sidebar))
		{
			return;
		}

		if (sidebar != null)
		{
			sidebar.SetContext(null);
		}

		value.SetContext(this);
		sidebar = value;
	}

	public PropertyBag2 GetFootnote()
	{
		return footnote;
	}

	public void SetFootnote(PropertyBag2 value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException();
		}

		if (object.ReferenceEquals(value, footnote))
		{
			return;
		}

		if (footnote != null)
		{
			footnote.SetContext(null);
		}

		value.SetContext(this);
		footnote = value;
	}

	public EntryCollection2 GetChildren()
	{
		return children;
	}

	/// <summary>
	/// Always reports Atomic, whatever parts or children are present.
	/// </summary>
	public override AcKind GetKind()
	{
		return AcKind.Atomic;
	}

	/// <summary>
	/// Equality is by value: all five parts, then the children, then the owners. Comparing owners
	/// calls Equals again, so the comparison walks up both owner chains.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (!(obj is CompositeElement))
		{
			return false;
		}

		if (object.ReferenceEquals(this, obj))
		{
			return true;
		}

		var other = (CompositeElement)obj;

		if (!this.header.Equals(other.header) ||
			!this.footer.Equals(other.footer) ||
			!this.body.Equals(other.body) ||
			!this.sidebar.Equals(other.sidebar) ||
			!this.footnote.Equals(other.footnote))
		{
			return false;
		}

		// Each child is matched by the key its Owner() returns. A missing key, or a bundle under
		// that key that is not equal, fails the comparison.
		var entries = this.children.ToArray();
		if (entries.Length != other.children.Count())
		{
			return false;
		}
		foreach (var entry in entries)
		{
			if (!other.children.Contains(entry.Owner()) ||
				!entry.Equals(other.children[entry.Owner()]))
			{
				return false;
			}
		}

		// Two null owners count as equal here. A null owner on only one side fails the final
		// check.
		if (object.ReferenceEquals(this.GetOwner(), other.GetOwner()))
		{
			return true;
		}

		return (this.GetOwner() != null && this.GetOwner().Equals(other.GetOwner()));
	}

	/// <summary>
	/// Header, footer and sidebar are copied with Clone, while body and footnote use Duplicate.
	/// Each child is cloned. The copy gets the same name but no owner, because the constructor
	/// never sets one.
	/// </summary>
	internal override Binding CreateCopy()
	{
		var copy = new CompositeElement(this.GetName());
		copy.SetHeader(this.GetHeader().Clone());
		copy.SetFooter(this.GetFooter().Clone());
		copy.SetBody(this.GetBody().Duplicate());
		copy.SetSidebar(this.GetSidebar().Clone());
		copy.SetFootnote(this.GetFootnote().Duplicate());
		foreach (var entry in this.GetChildren())
		{
			copy.GetChildren().Add(entry.Clone());
		}
		return copy;
	}

	/// <summary>
	/// The owner is resolved before anything else. The copy is registered in the target's bindings
	/// before its parts are bound, and the mapping from this object to the copy is recorded only
	/// after all parts and children are bound.
	/// </summary>
	internal override Binding CloneWith(ReferenceResolver resolver)
	{
		Binding owner = null;
		if (this.GetOwner() != null)
		{
			owner = resolver.Resolve(this.GetOwner());
		}

		var copy = new CompositeElement(this.GetName());
		resolver.GetTarget().GetBindings().Register(copy, true);
		copy.SetHeader((CacheSettings)this.GetHeader().Bind(resolver));
		copy.SetFooter((ObjectStyle)this.GetFooter().Bind(resolver));
		copy.SetBody((ElementStyle)this.GetBody().Bind(resolver));
		copy.SetSidebar((ConfigurationState)this.GetSidebar().Bind(resolver));
		copy.SetFootnote((PropertyBag2)this.GetFootnote().Bind(resolver));
		foreach (StyleBundle entry in this.GetChildren())
		{
			copy.GetChildren().Add((StyleBundle)entry.Bind(resolver));
		}
		// The as-cast makes the owner null when the resolver returns something other than a
		// CompositeElement.
		copy.SetOwner(owner as CompositeElement);

		resolver.Mappings()[this] = copy;
		return copy;
	}

	/// <summary>
	/// The base runs first, then the five parts in a fixed order, then each child.
	/// </summary>
	internal override void OnContextChanged()
	{
		base.OnContextChanged();
		this.header.OnContextChanged();
		this.footer.OnContextChanged();
		this.body.OnContextChanged();
		this.sidebar.OnContextChanged();
		this.footnote.OnContextChanged();
		foreach (var entry in this.children)
		{
			entry.OnContextChanged();
		}
	}

	/// <summary>
	/// Picks the part by the node's type. Any node that is not one of the first four types goes to
	/// the footnote. If the getter fails, the same request goes up the owner chain. On false,
	/// result is default(T1).
	/// </summary>
	internal override bool TryInvokeSlot<T1>(BoundNode node, CacheGetter<T1> getter, out T1 result, params object[] args)
	{
		result = default(T1);

		BoundNode target = null;
		if (node is CacheSettings)
		{
			target = this.GetHeader();
		}
		else if (node is ObjectStyle)
		{
			target = this.GetFooter();
		}
		else if (node is ElementStyle)
		{
			// Border-side requests on the body are never answered here and return false without
			// trying the owner. This also requires args to have at least one element whenever the
			// node is an ElementStyle.
			if (args[0] is BorderSide)
			{
				return false;
			}

			target = this.GetBody();
		}
		else if (node is ConfigurationState)
		{
			target = this.GetSidebar();
		}
		else
		{
			target = this.GetFootnote();
		}
		if (getter(target, out result, args))
		{
			return true;
		}

		return (this.GetOwner() != null && this.GetOwner().TryInvokeSlot<T1>(node, getter, out result, args));
	}

	/// <summary>
	/// Tries child bundles in a fixed order of precedence: the four corners, first and last row,
	/// first and last column, column bands, then row bands. The first bundle whose TryResolve
	/// succeeds wins. With no children, the method goes straight to the owner.
	/// </summary>
	internal bool TryLookup<T1>(BoundNode node, CacheGetter<T1> getter, SequenceNode sequence, ContainerNode row, GroupNode2 cell, out T1 result, object[] args)
	{
		result = default(T1);

		if (this.GetChildren().Count() > 0)
		{
			int rowIndex = sequence.Items().IndexOf(row);
			int lastRow = sequence.Items().Count - 1;

			// With a null cell, columnIndex is -1 and lastColumn is 0. No column test can then
			// match, column bands are skipped because the band column stays negative, and row-band
			// edges get no left or right bit.
			int columnIndex = -1;
			int lastColumn = 0;
			if (cell != null)
			{
				columnIndex = row.Context2().IndexOf(cell);
				lastColumn = row.Context2().Count - 1;
			}

			int rowOffset = 0;
			int columnOffset = 0;
			// These flags say which special rows, columns and bands the sequence uses. Every
			// branch below needs its matching flag in addition to a bundle of the matching kind.
			PositionFlags flags = sequence.Binding().GetKind();

			// A styled first row or first column shifts the banding by one.
			if ((flags & PositionFlags.FirstRow) == PositionFlags.FirstRow)
			{
				if (this.GetChildren().Contains(SeriesKind.FirstRow) || this.GetChildren().Contains(SeriesKind.TopLeftCell) || this.GetChildren().Contains(SeriesKind.TopRightCell))
				{
					rowOffset = -1;
				}
			}
			if ((flags & PositionFlags.FirstColumn) == PositionFlags.FirstColumn)
			{
				if (this.GetChildren().Contains(SeriesKind.FirstColumn) || this.GetChildren().Contains(SeriesKind.TopLeftCell) || this.GetChildren().Contains(SeriesKind.BottomLeftCell))
				{
					columnOffset = -1;
				}
			}

			// We are in the upper left corner.
			if (columnIndex == 0 && rowIndex == 0 && (flags & PositionFlags.FirstColumn) == PositionFlags.FirstColumn && (flags & PositionFlags.FirstRow) == PositionFlags.FirstRow &&
				 this.GetChildren().Contains(SeriesKind.TopLeftCell))
			{
				// For border-side lookups args[1] is overwritten, so args needs at least two
				// elements. The array is shared, so a value written here stays in place if this
				// bundle fails, until a later branch writes it again.
				columnOffset = -1;
				rowOffset = -1;
				StyleBundle bundle = this.GetChildren()[SeriesKind.TopLeftCell];

				if (node is ElementStyle && args[0] is BorderSide)
				{
					// Edge bits are 1 for left, 2 for top, 4 for right and 8 for bottom. 255 sets
					// all of them, so a corner cell counts as bordered on every side.
					args[1] = 255;
				}

				if (bundle.TryResolve<T1>(node, getter, out result, args))
				{
					return true;
				}
			}

			// We are in the upper right corner.
			if (columnIndex == lastColumn && rowIndex == 0 && (flags & PositionFlags.LastColumn) == PositionFlags.LastColumn && (flags & PositionFlags.FirstRow) == PositionFlags.FirstRow &&
				 this.GetChildren().Contains(SeriesKind.TopRightCell))
			{
				rowOffset = -1;
				StyleBundle bundle = this.GetChildren()[SeriesKind.TopRightCell];

				if (node is ElementStyle && args[0] is BorderSide)
				{
					args[1] = 255;
				}

				if (bundle.TryResolve<T1>(node, getter, out result, args))
				{
					return true;
				}
			}

			// We are in the lower left corner.
			if (columnIndex == 0 && rowIndex == lastRow && (flags & PositionFlags.FirstColumn) == PositionFlags.FirstColumn && (flags & PositionFlags.LastRow) == PositionFlags.LastRow &&
				 this.GetChildren().Contains(SeriesKind.BottomLeftCell))
			{
				columnOffset = -1;
				StyleBundle bundle = this.GetChildren()[SeriesKind.BottomLeftCell];

				if (node is ElementStyle && args[0] is BorderSide)
				{
					args[1] = 255;
				}

				if (bundle.TryResolve<T1>(node, getter, out result, args))
				{
					return true;
				}
			}

			// We are in the lower right corner.
			if (columnIndex == lastColumn && rowIndex == lastRow && (flags & PositionFlags.LastColumn) == PositionFlags.LastColumn && (flags & PositionFlags.LastRow) == PositionFlags.LastRow &&
				 this.GetChildren().Contains(SeriesKind.BottomRightCell))
			{
				StyleBundle bundle = this.GetChildren()[SeriesKind.BottomRightCell];

				if (node is ElementStyle && args[0] is BorderSide)
				{
					args[1] = 255;
				}

				if (bundle.TryResolve<T1>(node, getter, out result, args))
				{
					return true;
				}
			}

			// First row.
			if (rowIndex == 0 && (flags & PositionFlags.FirstRow) == PositionFlags.FirstRow && this.GetChildren().Contains(SeriesKind.FirstRow))
			{
				StyleBundle bundle = this.GetChildren()[SeriesKind.FirstRow];
				if (node is ElementStyle && args[0] is BorderSide)
				{
					int edges = 0;
					// A first-row cell is always at the top and bottom of its strip, which gives 2
					// + 8 = 10. Column 0 adds the left bit 1. For example, column 0 of a
					// five-column row gives 1 + 10 = 11.
					edges += columnIndex == 0 ? 1 : 0;
					edges += columnIndex == lastColumn ? 4 : 0;
					edges += 10;
					args[1] = edges;
				}

				if (bundle.TryResolve<T1>(node, getter, out result, args))
				{
					return true;
				}
			}

			// Last row.
			if (rowIndex == lastRow && (flags & PositionFlags.LastRow) == PositionFlags.LastRow && this.GetChildren().Contains(SeriesKind.LastRow))
			{
				StyleBundle bundle = this.GetChildren()[SeriesKind.LastRow];
				if (node is ElementStyle && args[0] is BorderSide)
				{
					int edges = 0;
					edges += columnIndex == 0 ? 1 : 0;
					edges += columnIndex == lastColumn ? 4 : 0;
					edges += 10;
					args[1] = edges;
				}

				if (bundle.TryResolve<T1>(node, getter, out result, args))
				{
					return true;
				}
			}

			// First column.
			if (columnIndex == 0 && (flags & PositionFlags.FirstColumn) == PositionFlags.FirstColumn && this.GetChildren().Contains(SeriesKind.FirstColumn))
			{
				StyleBundle bundle = this.GetChildren()[SeriesKind.FirstColumn];
				if (node is ElementStyle && args[0] is BorderSide)
				{
					int edges = 0;
					// A first-column cell is always at the left and right of its strip, which
					// gives 1 + 4 = 5. Row 0 adds 2 and the last row adds 8.
					edges += rowIndex == 0 ? 2 : 0;
					edges += rowIndex == lastRow ? 8 : 0;
					edges += 5;
					args[1] = edges;
				}

				if (bundle.TryResolve<T1>(node, getter, out result, args))
				{
					return true;
				}
			}

			// Last column.
			if (columnIndex == lastColumn && (flags & PositionFlags.LastColumn) == PositionFlags.LastColumn && this.GetChildren().Contains(SeriesKind.LastColumn))
			{
				StyleBundle bundle = this.GetChildren()[SeriesKind.LastColumn];
				if (node is ElementStyle && args[0] is BorderSide)
				{
					int edges = 0;
					edges += rowIndex == 0 ? 2 : 0;
					edges += rowIndex == lastRow ? 8 : 0;
					edges += 5;
					args[1] = edges;
				}

				if (bundle.TryResolve<T1>(node, getter, out result, args))
				{
					return true;
				}
			}

			// The offsets keep a styled first row or column out of the banding. For example, with
			// rowOffset -1, row 1 becomes band row 0 and row 0 becomes -1, so row 0 is skipped.
			int bandColumn = columnIndex + columnOffset;
			int bandRow = rowIndex + rowOffset;

			// Column bands.
			if (((flags & PositionFlags.ColumnBands) == PositionFlags.ColumnBands) && (bandColumn >= 0))
			{
				// The column band size comes from the footnote's GetLevel, and the row band size
				// from GetIndex. A size of 0 makes the modulus throw DivideByZeroException.
				int bandSize = this.GetFootnote().GetLevel();
				// For a band size of 2, band columns 0 and 1 fall in band 1, 2 and 3 in band 2,
				// and 5 gives 5 % 4 = 1, which is band 1 again.
				int localColumn = bandColumn % (bandSize * 2);

				if (localColumn < bandSize)
				{
					if (this.GetChildren().Contains(SeriesKind.Band1Vertical))
					{
						StyleBundle bundle = this.GetChildren()[SeriesKind.Band1Vertical];
						if (node is ElementStyle && args[0] is BorderSide)
						{
							int edges = 0;
							edges += localColumn == 0 ? 1 : 0;
							edges += rowIndex == 0 ? 2 : 0;
							edges += localColumn == bandSize - 1 ? 4 : 0;
							edges += rowIndex == lastRow ? 8 : 0;
							args[1] = edges;
						}

						if (bundle.TryResolve<T1>(node, getter, out result, args))
						{
							return true;
						}
					}
				}
				else if (this.GetChildren().Contains(SeriesKind.Band2Vertical))
				{
					StyleBundle bundle = this.GetChildren()[SeriesKind.Band2Vertical];
					if (node is ElementStyle && args[0] is BorderSide)
					{
						// The column is rebased to the start of the second band only for edge
						// bits. For example, with size 2, local column 3 becomes 1 and gets the
						// right bit 4.
						localColumn -= bandSize;
						int edges = 0;
						edges += localColumn == 0 ? 1 : 0;
						edges += rowIndex == 0 ? 2 : 0;
						edges += localColumn == bandSize - 1 ? 4 : 0;
						edges += rowIndex == lastRow ? 8 : 0;
						args[1] = edges;
					}

					if (bundle.TryResolve<T1>(node, getter, out result, args))
					{
						return true;
					}
				}
			}

			// Row bands.
			if (((flags & PositionFlags.RowBands) == PositionFlags.RowBands) && (bandRow >= 0))
			{
				int bandSize = this.GetFootnote().GetIndex();
				int localRow = bandRow % (bandSize * 2);

				if (localRow < bandSize)
				{
					if (this.GetChildren().Contains(SeriesKind.Band1Horizontal))
					{
						StyleBundle bundle = this.GetChildren()[SeriesKind.Band1Horizontal];
						if (node is ElementStyle && args[0] is BorderSide)
						{
							int edges = 0;
							edges += columnIndex == 0 ? 1 : 0;
							edges += localRow == 0 ? 2 : 0;
							edges += columnIndex == lastColumn ? 4 : 0;
							edges += localRow == bandSize - 1 ? 8 : 0;
							args[1] = edges;
						}

						if (bundle.TryResolve<T1>(node, getter, out result, args))
						{
							return true;
						}
					}
				}
				else if (this.GetChildren().Contains(SeriesKind.Band2Horizontal))
				{
					StyleBundle bundle = this.GetChildren()[SeriesKind.Band2Horizontal];
					if (node is ElementStyle && args[0] is BorderSide)
					{
						localRow -= bandSize;
						int edges = 0;
						edges += columnIndex == 0 ? 1 : 0;
						edges += localRow == 0 ? 2 : 0;
						edges += columnIndex == lastColumn ? 4 : 0;
						edges += localRow == bandSize - 1 ? 8 : 0;
						args[1] = edges;
					}

					if (bundle.TryResolve<T1>(node, getter, out result, args))
					{
						return true;
					}
				}
			}
		}

		// Reached when no child bundle resolves. The owner is given the same row, cell and args,
		// including any args[1] already written above.
		return (this.GetOwner() != null && this.GetOwner().TryLookup<T1>(node, getter, sequence, row, cell, out result, args));
	}
}
