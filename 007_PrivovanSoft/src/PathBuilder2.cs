/*
 * Wraps one laid-out block and exposes its page bounds, metrics and text range, and maps layout
 * nodes back to positions in the source document. FindByKind lazily yields the block's render
 * items of the requested kinds, and GetBounds uses it to span from the first section to the last.
 * Saving hands this object to the writer chosen by a FileHandler. SaveAs and SaveAsDefault build
 * the stream and handler on top of Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed partial class PathBuilder2
{
	[Serializable]
	private sealed class FilterCache
	{
		public static Func<LinkedNode, bool> layoutFilter;

		public static Predicate<LayoutNode2> blockFilter;

		public static readonly FilterCache Instance = new FilterCache();

		/// <summary>
		/// Start candidates are layout, group, table-cell or flow nodes flagged as start, or any
		/// LayoutItem2 that is not internal. IsEndCandidate uses the same kinds but tests for
		/// GetDefaultSize being false instead.
		/// </summary>
		internal bool IsStartCandidate(LinkedNode node)
		{
			return ((node is LayoutNode || node is GroupLayout || node is TableCell || node is FlowLayoutNode) && node.IsStart()) || (node is LayoutItem2 && !((LayoutItem2)node).IsInternal());
		}

		internal bool IsEndCandidate(LinkedNode node)
		{
			return ((node is LayoutNode || node is GroupLayout || node is TableCell || node is FlowLayoutNode) && !node.GetDefaultSize()) || (node is LayoutItem2 && !((LayoutItem2)node).IsInternal());
		}

		/// <summary>
		/// RootLayoutNode is excluded even though it counts as a LayoutItem2.
		/// </summary>
		internal bool IsLayoutCandidate(LinkedNode node)
		{
			if (!(node is LayoutGroup) && !(node is LayoutNode) && !(node is GroupLayout) && !(node is TableCell) && !(node is FlowLayoutNode))
			{
				if (node is LayoutItem2 && !(node is RootLayoutNode))
				{
					return !((LayoutItem2)node).IsInternal();
				}
				return false;
			}
			return true;
		}

		internal bool IsBlock(LayoutNode2 node)
		{
			return node is BlockLayout;
		}
	}

	private readonly int depth;

	private readonly BlockLayout source;

	internal PathBuilder2(BlockLayout source, int depth)
	{
		this.source = source;
		this.depth = depth;
	}

	internal BlockLayout Source()
	{
		return source;
	}

	/// <summary>
	/// Throws InvalidOperationException when there is no section item. FindByKind is enumerated
	/// twice, once for the first item and once for the last.
	/// </summary>
	public TextSelection GetBounds()
	{
		RenderItem first = FindByKind(new NodeKind[1] { NodeKind.Section }).FirstOrDefault();
		RenderItem last = FindByKind(new NodeKind[1] { NodeKind.Section }).LastOrDefault();
		if (first == null || last == null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351942240));
		}
		return new TextSelection(first.Brush().Start(), last.Brush().End());
	}

	public PageSetup GetMetrics()
	{
		return Source().GetMetrics();
	}

	public double GetWidth()
	{
		return ((LinkedNode)Source()).GetBounds().Width();
	}

	public double GetHeight()
	{
		return ((LinkedNode)Source()).GetBounds().Height();
	}

	/// <summary>
	/// A text run maps to its row index in the source run, and a root node maps to the end of its
	/// paragraph's children. Items, start nodes and nodes that are not LayoutNode2 map to the start
	/// of their source. Otherwise the first start candidate among the node's ancestors is mapped
	/// recursively, with the node's own start as the fallback.
	/// </summary>
	private NodePosition ToRun(LinkedNode node)
	{
		if (node is TextRun4 run)
		{
			return new NodePosition((TextRun5)run.GetSourceNode(), run.GetRowIndex());
		}
		if (node is RootLayoutNode)
		{
			return new NodePosition((ChildCollection2)(node.GetSourceNode() as ControlNode).Context2(), CursorPosition.End);
		}
		if (node is LayoutItem2 || node.IsStart() || !(node is LayoutNode2))
		{
			return new NodePosition(node.GetSourceNode(), CursorPosition.Start);
		}
		LinkedNode first = (node as LayoutNode2).GetAncestors(true).FirstOrDefault(FilterCache.Instance.IsStartCandidate);
		if (first != null)
		{
			return ToRun(first);
		}
		return new NodePosition(node.GetSourceNode(), CursorPosition.Start);
	}

	/// <summary>
	/// End-side counterpart of ToRun. A run maps one past its row index, so row 3 yields position
	/// 4, and the last end candidate among the ancestors is used.
	/// </summary>
	private NodePosition ToRunFromEnd(LinkedNode node)
	{
		if (node is TextRun4 run)
		{
			return new NodePosition((TextRun5)run.GetSourceNode(), run.GetRowIndex() + 1);
		}
		if (node is LayoutItem2 || !node.GetDefaultSize() || !(node is LayoutNode2))
		{
			return new NodePosition(node.GetSourceNode(), CursorPosition.End);
		}
		LinkedNode last = (node as LayoutNode2).GetAncestors(true).LastOrDefault(FilterCache.Instance.IsEndCandidate);
		if (last != null)
		{
			return ToRunFromEnd(last);
		}
		return new NodePosition(node.GetSourceNode(), CursorPosition.End);
	}

	public IEnumerable<RenderItem> FindByKind(NodeKind[] kinds)
	{
		return new FilteredRuleEnumerator(-2)
		{
			owner = this,
			kinds = kinds
		};
	}

	public SKBitmap Render(ExportOptions2 options)
	{
		return null;
	}

	public SKBitmap RenderWithOptions(ExportOptions2 options, Color background)
	{
		return null;
	}

	/// <summary>
	/// Throws ArgumentException when the handler's format is not a DocumentWriterBase2.
	/// </summary>
	public void Save(Stream stream, FileHandler handler)
	{
		if (!(handler.GetFormatInfo() is DocumentWriterBase2 writer))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351942195));
		}
		writer.WritePage(this, stream, handler);
	}

	/// <summary>
	/// File.Create overwrites an existing file, and the stream is disposed when Save returns or
	/// throws.
	/// </summary>
	public void SaveAs(string path, FileHandler handler)
	{
		using FileStream stream = File.Create(path);
		Save(stream, handler);
	}

	/// <summary>
	/// The handler is chosen from the path alone.
	/// </summary>
	public void SaveAsDefault(string path)
	{
		SaveAs(path, FileHandler.CreateForPath(path));
	}
}
