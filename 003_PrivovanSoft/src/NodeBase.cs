/*
 * Base for rule nodes that carry a kind, an optional child rule and an element context. Setting
 * Name resolves a rule by the current name and the new value through the document root part. That
 * rule must match this node's kind, and it is then applied by the subclass through ApplyChild.
 * Attaching a child rule also takes over that rule's context. Document and resource lookups go
 * through the context cast to ContentTree.
 */
using System.IO;

internal abstract class NodeBase : ICssRule, ICssSerializable
{
	internal NodeBase(ElementContext context, ElementKind4 kind)
	{
		this.context = context;
		this.kind = kind;
	}

	public abstract void WriteTo(TextWriter writer, TextOutputContext outputContext);

	protected abstract void ApplyChild(ICssRule rule);

	public string Name
	{
		get
		{
			return CssNames.GetName((ICssSerializable)this);
		}
		set
		{
			// Missing rules and rules of another kind throw LookupException, and ApplyChild only
			// runs once both checks pass.
			ICssRule rule = this.GetDocumentPart().ResolveRule(this.Name, value);
			if (rule == null)
			{
				throw new LookupException(LookupError.NotFound);
			}
			if (rule.Kind != this.kind)
			{
				throw new LookupException(LookupError.WrongKind);
			}
			this.ApplyChild(rule);
		}
	}

	public ICssRule Child
	{
		get
		{
			return this.child;
		}
	}

	public void SetChild(ICssRule rule)
	{
		this.child = rule;
		// A null rule keeps the current context, unlike Attach, which clears it.
		if (rule != null)
		{
			this.context = this.child.Context;
		}
	}

	public ElementContext Context
	{
		get
		{
			return this.context;
		}
	}

	public void SetContext(ElementContext context)
	{
		this.context = context;
	}

	public ElementKind4 Kind
	{
		get
		{
			return this.kind;
		}
	}

	public IDocumentRoot GetDocumentPart()
	{
		// Needs a context that is a ContentTree; any other context fails the cast.
		return ((ContentTree)this.context).GetOwner().GetPart<IDocumentRoot>();
	}

	public void Attach(ICssRule rule)
	{
		this.child = rule;
		this.context = (rule != null) ? rule.Context : null;
	}

	public void AttachSheet(ElementContext context)
	{
		// Clears any child rule so the node hangs directly off the given context.
		this.child = null;
		this.context = context;
	}

	protected IItem FindResource(string name)
	{
		return ((ContentTree)this.context).GetOwner().GetPart<ResourceTable>().Find(name);
	}

	private readonly ElementKind4 kind;

	private ICssRule child;

	private ElementContext context;
}
