/*
 * Defines named navigation axes as shared static instances, each with a selector that maps one
 * IMeasurable to related items: parent, declaration, ancestors, body, preceding siblings, itself
 * or nothing. Most selectors cast the item to CompletionOption, and Body casts to IAnchor, so an
 * item of another type throws InvalidCastException. ApplyTo lets an axis rewrite a rule; among
 * these axes only Self overrides it.
 */
using System;
using System.Collections.Generic;

internal abstract class SingleItemBase
{
	private Func<IMeasurable, IEnumerable<IMeasurable>> selector;

	private string name;

	protected SingleItemBase()
	{
	}

	public static readonly SingleItemBase Parent = new ParentAxis();

	public static readonly SingleItemBase Declaration = new DeclarationAxis();

	public static readonly SingleItemBase Ancestors = new AncestorAxis();

	public static readonly SingleItemBase Body = new BodyAxis();

	public static readonly SingleItemBase PrecedingSiblings = new PrecedingSiblingAxis();

	public static readonly SingleItemBase Self = new SelfAxis();

	public static readonly SingleItemBase Empty = new EmptyAxis();

	public Func<IMeasurable, IEnumerable<IMeasurable>> GetSelector()
	{
		return selector;
	}

	protected void SetSelector(Func<IMeasurable, IEnumerable<IMeasurable>> value)
	{
		selector = value;
	}

	public string GetName()
	{
		return name;
	}

	protected void SetName(string value)
	{
		name = value;
	}

	public virtual IRule ApplyTo(IRule rule)
	{
		return rule;
	}

	/// <summary>
	/// Yields one item, or nothing for null, so a missing link gives an empty sequence rather than
	/// a null element.
	/// </summary>
	protected static IEnumerable<IMeasurable> Wrap(IMeasurable item)
	{
		if (item != null)
		{
			yield return item;
		}
	}

	private sealed class ParentAxis : SingleItemBase
	{
		public ParentAxis()
		{
			SetName(KeyCodes.EncodedName13);
			SetSelector((IMeasurable item) => Wrap(((CompletionOption)item).U));
		}
	}

	private sealed class SelfAxis : SingleItemBase
	{
		public SelfAxis()
		{
			SetName(KeyCodes.EncodedName09);
			SetSelector((IMeasurable item) => Wrap(item));
		}

		public override IRule ApplyTo(IRule rule)
		{
			return new m0(rule.iTFgZ());
		}
	}

	private sealed class DeclarationAxis : SingleItemBase
	{
		public DeclarationAxis()
		{
			SetName(KeyCodes.EncodedName12);
			// Yields nothing when b is not a PropertyBag3 or its u is null.
			SetSelector((IMeasurable item) => Wrap((((CompletionOption)item).b as PropertyBag3)?.u));
		}
	}

	private sealed class AncestorAxis : SingleItemBase
	{
		public AncestorAxis()
		{
			SetName(KeyCodes.EncodedName11);
			// Follows U upward until it reaches null, nearest first and without the item itself:
			// for a chain item→P→R it yields P and then R.
			SetSelector((IMeasurable item) =>
			{
				List<IMeasurable> ancestors = new List<IMeasurable>();
				for (IMeasurable current = ((CompletionOption)item).U; current != null; current = ((CompletionOption)current).U)
				{
					ancestors.Add(current);
				}
				return ancestors;
			});
		}
	}

	private sealed class PrecedingSiblingAxis : SingleItemBase
	{
		public PrecedingSiblingAxis()
		{
			SetName(KeyCodes.EncodedName14);
			SetSelector((IMeasurable item) =>
			{
				// Collects the parent's children of C in order up to, but not including, the item,
				// and skips those that are not IMeasurable. An item without a parent gets an empty
				// array; an item not found among C gets every sibling.
				IMeasurable parent = ((CompletionOption)item).U;
				if (parent != null)
				{
					List<IMeasurable> siblings = new List<IMeasurable>();
					foreach (CompletionOption child in ((CompletionOption)parent).C)
					{
						IMeasurable sibling = child as IMeasurable;
						if (sibling != null)
						{
							if ((object)sibling == item)
							{
								break;
							}
							siblings.Add(sibling);
						}
					}
					return siblings;
				}
				return new IMeasurable[0];
			});
		}
	}

	private sealed class BodyAxis : SingleItemBase
	{
		public BodyAxis()
		{
			SetName(KeyCodes.EncodedName10);
			SetSelector((IMeasurable item) => Wrap(((IAnchor)item).u));
		}
	}

	private sealed class EmptyAxis : SingleItemBase
	{
		public EmptyAxis()
		{
			// No selector is set, so GetSelector returns null for this axis and callers must
			// handle that.
			SetName(KeyCodes.EncodedName08);
		}
	}
}
