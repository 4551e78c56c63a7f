/*
 * Builds a CopyableNode for an element name. A case-insensitive table maps five CurveDefaults
 * names to constructors of more specific node types. Any other name falls back to a plain
 * CopyableNode that keeps the name and flags.
 */
using System;
using System.Collections.Generic;

internal sealed class ElementFactory : zS<ContainerContext, CopyableNode>
{
	private delegate CopyableNode CreatorDelegate(ContainerContext context, string text);

	private readonly Dictionary<string, CreatorDelegate> creators = new Dictionary<string, CreatorDelegate>(StringComparer.OrdinalIgnoreCase)
	{
		{
			CurveDefaults.Bh,
			(ContainerContext context, string text) => new ConfigurableElement(context, text)
		},
		{
			CurveDefaults.Z9,
			(ContainerContext context, string text) => new ElementWrapper(context, text)
		},
		{
			CurveDefaults.oh,
			(ContainerContext context, string text) => new cE(context, text)
		},
		{
			CurveDefaults.lh,
			(ContainerContext context, string text) => new CurveSegment(context, text)
		},
		{
			CurveDefaults.D,
			(ContainerContext context, string text) => new PE(context, text)
		}
	};

	public CopyableNode Create(ContainerContext context, string name, string text = null, ElementFlags flags = default(ElementFlags))
	{
		// Because lookup ignores case, names that differ only in case pick the same creator; flags
		// reach only the fallback node.
		if (creators.TryGetValue(name, out CreatorDelegate create))
		{
			return create(context, text);
		}
		return new CopyableNode(context, name, text, flags);
	}
}
