/*
 * Document context that creates nodes through three property resolvers, looked up once via DSFgZ()
 * during construction. A null host is replaced by ServiceProvider.CreateRoot with a null encoder
 * before the base constructor runs. The short constructor supplies an EventSource built from an
 * empty string. CloneInto builds a new document over the same DSFgZ() object and then hands it to
 * Z together with the deep flag. The target name is read from and written to an lt instance found
 * through DSFgZ(), and the base implementation is used when none exists.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class Document2 : DocumentContext, PU, IDocument, CompletionOption, EventTarget, ITextSerializer, IParentNode, IDescribed, US, bS, IDisposable
{
	internal Document2(Host host, EventSource source) : base(host ?? ServiceProvider.CreateRoot((Encoder)null), source)
	{
		this.u(AttributeValues.C);
		// The resolvers are fetched here only and reused by every Resolve call, so later service
		// changes do not reach them.
		this.nodeBaseResolver = HostExtensions.GetEncoding<IPropertyResolver<DocumentContext, NodeBase3>>(((DocumentContext)this).DSFgZ());
		this.documentNodeResolver = HostExtensions.GetEncoding<IPropertyResolver<DocumentContext, DocumentNode>>(((DocumentContext)this).DSFgZ());
		this.containerShapeResolver = HostExtensions.GetEncoding<IPropertyResolver<DocumentContext, ContainerShape>>(((DocumentContext)this).DSFgZ());
	}

	internal Document2(Host host = null) : this(host, new EventSource(string.Empty))
	{
	}

	[SpecialName]
	public override IMeasurable GetDefaultSheet()
	{
		return TreeExtensions.u<aU>((CompletionOption)this);
	}

	[SpecialName]
	public override IStringTransform GetStringTransform()
	{
		// Falls back to s3.hzj when the optional IStringTransform lookup returns null.
		return HostExtensions.GetOptionalProvider<IStringTransform>(((DocumentContext)this).DSFgZ()) ?? s3.hzj;
	}

	public NodeBase3 ResolveRw(string namespaceUri, string name, ElementFlags2 flags)
	{
		return this.nodeBaseResolver.Resolve(this, namespaceUri, name, flags);
	}

	public DocumentNode ResolveG7(string namespaceUri, string name, ElementFlags2 flags)
	{
		return this.documentNodeResolver.Resolve(this, namespaceUri, name, flags);
	}

	public ContainerShape ResolveHE(string namespaceUri, string name, ElementFlags2 flags)
	{
		return this.containerShapeResolver.Resolve(this, namespaceUri, name, flags);
	}

	/// <summary>
	/// CreateQuery always uses the NodeBase3 resolver, so the other two are reached only through
	/// ResolveG7 and ResolveHE.
	/// </summary>
	public override NodeBase CreateQuery(string namespaceUri, string name, ElementFlags2 flags = 0)
	{
		return this.ResolveRw(namespaceUri, name, flags);
	}

	public override ContainerNode3 CloneInto(DocumentContext context, bool deep)
	{
		// The clone gets its own EventSource built from DSFgZ().Z() but shares this document's
		// DSFgZ() object.
		EventSource we = new EventSource(((DocumentContext)this).DSFgZ().Z());
		Document2 gu = new Document2(((DocumentContext)this).DSFgZ(), we);
		this.Z((DocumentContext)gu, deep);
		return gu;
	}

	protected override string GetTargetName()
	{
		lt lt = TreeExtensions.C<lt>((CompletionOption)((DocumentContext)this).DSFgZ());
		string text;
		if (lt == null)
		{
			text = null;
		}
		else
		{
			text = StringUtil.u(((CompletionOption)lt).p);
		}
		// A null from either a missing lt or StringUtil.u falls back to the base name.
		return text ?? base.GetTargetName();
	}

	protected override void SetTargetName(string name)
	{
		lt lt = TreeExtensions.C<lt>((CompletionOption)((DocumentContext)this).DSFgZ());
		// When no lt exists, an ot is created and attached through c0FgZ before the name is
		// stored; with no DSFgZ() object at all, the name is dropped.
		if (lt == null)
		{
			IRecordLike wu = ((DocumentContext)this).DSFgZ();
			if (wu == null)
			{
				return;
			}
			lt = new ot(this, null);
			((CompletionOption)wu).c0FgZ((CompletionOption)lt);
		}
		((CompletionOption)lt).p = name;
	}

	private readonly IPropertyResolver<DocumentContext, NodeBase3> nodeBaseResolver;

	private readonly IPropertyResolver<DocumentContext, DocumentNode> documentNodeResolver;

	private readonly IPropertyResolver<DocumentContext, ContainerShape> containerShapeResolver;
}
