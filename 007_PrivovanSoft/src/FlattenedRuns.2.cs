/*
 * Flattens a sequence of inline nodes into plain copies: field arguments and hyperlink children
 * are expanded recursively, supported leaf nodes are cloned, and any other kind is dropped. Each
 * output node receives the source node's style state with six request settings reset to null.
 */
using System.Collections.Generic;

internal sealed partial class FlattenedRuns : ElementNode2, ContainerNode4
{
	private IEnumerable<NodeAxis> WrapItems(IEnumerable<NodeAxis> source, bool keepEmpty)
	{
		foreach (NodeAxis item in source)
		{
			NodeAxis result;
			switch (((TreeNode2)item).CreateRange())
			{
			case NodeKind.Field:
				foreach (NodeAxis child in WrapItems(((FieldNode)item).GetArguments(), keepEmpty))
				{
					yield return child;
				}
				continue;
			case NodeKind.Hyperlink:
				foreach (NodeAxis child in WrapItems(((HyperlinkField)item).Children(), keepEmpty))
				{
					yield return child;
				}
				continue;
			case NodeKind.TextRun:
				result = item.Clone(true);
				break;
			case NodeKind.LineBreak:
				// A break is cloned only when keepEmpty is false and its kind is Line; every other
				// break becomes a single space run.
				if (!keepEmpty && ((LineBreak)item).GetKind() == BreakKind.Line)
				{
					result = item.Clone(true);
				}
				else
				{
					result = new TextRun5(Context2(), ' ');
				}
				break;
			case NodeKind.Tab:
			case NodeKind.SpecialCharacter:
			case NodeKind.Picture:
				result = item.Clone(true);
				break;
			default:
				continue;
			}
			CacheSettings sourceStyle = item.GetStyle();
			if (sourceStyle != null)
			{
				CacheSettings style = result.GetStyle();
				style.ClearBinding();
				PageRequest request = sourceStyle.GetContext().GetRequest();
				request.LoadFactor = null;
				request.IsPreloaded = null;
				request.ScopePolicy = null;
				request.Mode = null;
				request.ExpiryPolicy = null;
				request.CachePolicy = null;
				style.SetState(request);
			}
			yield return result;
		}
	}
}
