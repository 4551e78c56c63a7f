/*
 * Keeps the owner's scope bindings in step with membership. Adding a NameBearer or ResourceBearer
 * finds or creates the binding under its key and binds that side; removing one clears that side
 * and drops the binding once the other side is empty too. An Anchorable whose target is a
 * PlainElement gets a Wrapper built from the target's geometry. While the list is empty, a
 * TextItem is added directly and any other item goes to the owner's Insert.
 */
using System.Collections.Generic;

/// <summary>
/// Collection of text items that keeps the owner's bindings of named items and resources up to date.
/// </summary>
internal sealed class ElementCollection : OwnedList<TextItem>
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="owner">Owner</param>
	/// <param name="permittedKinds">list of types (not all objects are allowed in the collection)</param>
	internal ElementCollection(VisualNode owner, params ElementKind[] permittedKinds)
		: base(owner, permittedKinds.Length == 0 ? DefaultKinds : permittedKinds)
	{
	}

	static ElementCollection()
	{
		// Used whenever the constructor is given no permitted kinds.
		DefaultKinds = new[]
			{
				ElementKind.DStructElem,
				ElementKind.DrObject,
				ElementKind.DrImage,
				ElementKind.DrShape,
				ElementKind.DrSvgObject,
				ElementKind.DrTable,
				ElementKind.DrText,
				ElementKind.DsAnnotation,
				ElementKind.RgbColor,
				ElementKind.DiEmbeddedFile,
				ElementKind.DsOptionalContent
			};
	}

	private static readonly ElementKind[] DefaultKinds;

	protected override void Detach(int index)
	{
		VisualNode removingObject = this[index];
		if (removingObject is NameBearer)
		{
			NameBearer nameBearer = (NameBearer)removingObject;
			ResourceScope scope = Owner().Scope();
			Binding binding = scope.Bindings().Find(nameBearer.Id());
			if (binding != null)
			{
				binding.Bind((NameBearer)null);
				// The binding is kept while a resource still fills its other side.
				if (binding.Resource() == null)
				{
					scope.Bindings().Remove(binding);
				}
			}
		}
		else if (removingObject is ResourceBearer)
		{
			ResourceBearer resourceBearer = (ResourceBearer)removingObject;
			ResourceScope scope = Owner().Scope();
			Binding binding = scope.Bindings().Find(resourceBearer.Name());
			if (binding != null)
			{
				binding.Bind((ResourceBearer)null);
				// Same rule as above, with the name side checked instead.
				if (binding.Named() == null)
				{
					scope.Bindings().Remove(binding);
				}
			}
		}

		// Unbinding comes first because it reads the item at index before the base call detaches
		// it.
		base.Detach(index);
	}

	protected override void Attach(int index, VisualNode item)
	{
		if (item is NameBearer)
		{
			NameBearer nameBearer = (NameBearer)item;
			ResourceScope scope = Owner().Scope();
			// A NameBearer is keyed by Id and a ResourceBearer by Name, so a matching pair shares
			// one binding.
			Binding binding = scope.Bindings().Find(nameBearer.Id());
			if (binding == null)
			{
				binding = new Binding(nameBearer.Id());
				((ICollection<Binding>)scope.Bindings()).Add(binding);
			}
			binding.Bind(nameBearer);
		}
		else if (item is ResourceBearer)
		{
			ResourceBearer resourceBearer = (ResourceBearer)item;
			ResourceScope scope = Owner().Scope();
			Binding binding = scope.Bindings().Find(resourceBearer.Name());
			if (binding == null)
			{
				binding = new Binding(resourceBearer.Name());
				((ICollection<Binding>)scope.Bindings()).Add(binding);
			}
			binding.Bind(resourceBearer);
		}
		else if (item is Anchorable && ((Anchorable)item).Target() is PlainElement)
		{
			Anchorable anchorable = (Anchorable)item;
			anchorable.SetHandler(new Wrapper(anchorable.Target().Geometry()));
		}
		base.Attach(index, item);
	}

	internal override AddResult Attach(VisualNode item, AddOptions options)
	{
		// With any item already present, only the base handling applies.
		if (Count > 0)
		{
			return base.Attach(item, options);
		}
		if (item is TextItem)
		{
			item.SetScope(null);
			Add((TextItem)item);
			return item.Position();
		}
		// An empty collection passes items that are not text items to its owner.
		return Owner().Insert(item, options);
	}
}
