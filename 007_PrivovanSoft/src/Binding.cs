/*
 * Holds a named item of one kind that belongs to an owner Context, may chain to a parent of the
 * same kind and document, and can fill its document's extension slot for that kind. The document
 * is never stored. GetDocument derives it from the owner, so it is null until SetOwner runs, and
 * SetParent, SetName and SetAttached check against it. The base OnOwnerChanged forwards to the
 * parent, so by default an owner change notifies the whole parent chain.
 */
using System;

internal abstract partial class Binding : Context
{
	/// <summary>
	/// Can only be set while it is null; GetDocument reads the document through it.
	/// </summary>
	private Context owner;

	private Binding parent;

	private string name;

	protected Binding()
	{
	}

	internal Context GetOwner()
	{
		return owner;
	}

	/// <summary>
	/// A non-null owner is refused when one is already held, even the same one, and null clears it.
	/// With a parent present, the new owner's document must be the parent's document.
	/// OnOwnerChanged runs in both cases.
	/// </summary>
	internal void SetOwner(Context value)
	{
		if (value != null)
		{
			if (owner != null)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351962655));
			}
			if (GetParent() != null && (object)value.X8FgZ() != GetParent().GetDocument())
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351963051));
			}
		}
		owner = value;
		OnOwnerChanged();
	}

	internal virtual void OnOwnerChanged()
	{
		if (parent != null)
		{
			parent.OnOwnerChanged();
		}
	}

	/// <summary>
	/// Returns false when this binding appears in the candidate's parent chain. Example: if A's
	/// parent is B, then B.SetParent(A) walks A and then B, finds B and is refused, so no cycle can
	/// form.
	/// </summary>
	private bool IsNotInChain(Binding candidate)
	{
		while (candidate != null)
		{
			if (candidate == this)
			{
				return false;
			}
			candidate = candidate.GetParent();
		}
		return true;
	}

	public Binding GetParent()
	{
		return parent;
	}

	/// <summary>
	/// The checks run in order: same document when this binding has one, the parent has a document,
	/// same kind, then no cycle. Null detaches without any check.
	/// </summary>
	public void SetParent(Binding value)
	{
		if (value != null)
		{
			if (GetDocument() != null && (object)value.GetDocument() != GetDocument())
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351963051));
			}
			if (value.GetDocument() == null)
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351963037));
			}
			if (value.GetKind() != GetKind())
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351962971));
			}
			if (!IsNotInChain(value))
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351962893));
			}
		}
		parent = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		if (string.IsNullOrWhiteSpace(value))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351912583));
		}
		// Without a document, any non-blank name is accepted; with one, a true result from the
		// page setup's lql refuses the name.
		if (GetDocument() != null && GetDocument().GetPageSetup().lql(value))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351964411));
		}
		name = value;
	}

	public bool IsAttached()
	{
		if (GetDocument() != null)
		{
			return GetDocument().GetExtension<Binding>(GetKind()) == this;
		}
		return false;
	}

	public void SetAttached(bool attached)
	{
		// The XOR is false when the request matches the current state, so attaching twice or
		// detaching twice returns before the document check.
		if (!(attached ^ IsAttached()))
		{
			return;
		}
		if (GetDocument() == null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351964343));
		}
		if (attached)
		{
			GetDocument().SetExtension(GetKind(), this);
		}
		else
		{
			GetDocument().SetExtension(GetKind(), null);
		}
	}

	public DocumentModel GetDocument()
	{
		if (owner != null)
		{
			return owner.X8FgZ();
		}
		return null;
	}

	DocumentModel Context.X8FgZ()
	{
		return GetDocument();
	}

	/// <summary>
	/// Binding resolves nothing itself: these members return defaults, and TryResolve reports false
	/// unless a subclass overrides it.
	/// </summary>
	T1 Context.X8FgZ<T1>(BoundNode node, CacheGetter<T1> getter, object[] args)
	{
		return default(T1);
	}

	bool? Context.X8FgZ(BoundNode node, CacheGetter<bool?> getter, object[] args)
	{
		return null;
	}

	internal virtual bool TryResolve<T1>(BoundNode node, CacheGetter<T1> getter, out T1 value, object[] args)
	{
		value = default(T1);
		return false;
	}

	/// <summary>
	/// SetName runs after creation, so a label that is blank or refused by the document throws
	/// here.
	/// </summary>
	public static Binding Create(ChartItemKind kind, DocumentModel document)
	{
		Binding binding = ChartTemplates.CreateStyle(kind, document);
		binding.SetName(ChartTemplates.ItemLabels[kind]);
		return binding;
	}
}
