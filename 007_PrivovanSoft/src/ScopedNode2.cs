/*
 * Represents a named declaration that holds an optional value node, an importance flag and fixed
 * capability flags. Reading Value gives the node's text, or an empty string when there is no node;
 * setting Value runs the text through the resolver and stores the resulting node. The inheritance
 * and initial checks compare the node text with fixed keyword names. Writing hands the name, value
 * and importance to the WriteContext for formatting.
 */
using System;
using System.IO;

internal sealed class ScopedNode2 : NodeBase2, IWritable
{
	private readonly DisplayMode2 flags;

	private readonly string name;

	private readonly IResolver resolver;

	private bool important;

	private INode node;

	public INode ValueNode
	{
		get
		{
			return node;
		}
	}

	public void SetValueNode(INode value)
	{
		node = value;
	}

	public string Value
	{
		get
		{
			// A missing node reads as an empty string rather than null.
			return node?.K9FgZ() ?? string.Empty;
		}
		set
		{
			// Replaces the node with the result of running the text through the resolver.
			node = QueryExtensions.ExecuteQuery(resolver, value);
		}
	}

	public bool HasValue()
	{
		return node != null;
	}

	public bool IsInherited
	{
		get
		{
			// True when the declaration is inheritable and IsInitial holds, or, whatever the
			// flags, when the value text matches EasingNames.T.
			return (flags & DisplayMode2.Inherited) == DisplayMode2.Inherited && IsInitial || (HasValue() && StringUtil.Z(node.K9FgZ(), EasingNames.T));
		}
	}

	public bool CanBeInherited
	{
		get
		{
			return (flags & DisplayMode2.Inherited) == DisplayMode2.Inherited;
		}
	}

	public bool IsShorthand
	{
		get
		{
			return (flags & DisplayMode2.Shorthand) == DisplayMode2.Shorthand;
		}
	}

	public bool IsInitial
	{
		get
		{
			// A missing node counts as initial.
			return !HasValue() || StringUtil.Z(node.K9FgZ(), EasingNames.J);
		}
	}

	public bool IsUnitless
	{
		get
		{
			return (flags & DisplayMode2.Unitless) == DisplayMode2.Unitless;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	public bool IsImportant
	{
		get
		{
			return important;
		}
		set
		{
			important = value;
		}
	}

	public string ToText()
	{
		return DocumentTextExtensions.ToDocumentText(this);
	}

	internal bool CanBeHashed()
	{
		return (flags & DisplayMode2.Hashable) == DisplayMode2.Hashable;
	}

	internal bool IsAnimatable()
	{
		return (flags & DisplayMode2.Animatable) == DisplayMode2.Animatable;
	}

	internal IResolver GetResolver()
	{
		return resolver;
	}

	public void YTFgZ(System.IO.TextWriter writer, WriteContext context)
	{
		// The context builds the output text from the name, the value and the important flag.
		writer.Write(context.RAFgZ(Name, Value, IsImportant));
	}

	internal ScopedNode2(string name, IResolver resolver, DisplayMode2 flags = DisplayMode2.None, INode node = null, bool important = false)
	{
		// Stored lower-cased with invariant culture, so names that differ only in case are stored
		// as the same text.
		this.name = name.ToLowerInvariant();
		this.resolver = resolver;
		this.flags = flags;
		this.node = node;
		this.important = important;
	}
}
