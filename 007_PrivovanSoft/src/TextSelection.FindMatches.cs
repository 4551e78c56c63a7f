/*
 * Walks a selection node by node from its start node to its end node and yields object[] pairs of
 * text and position. Text runs at either edge are cut at the selection offsets. Breaks, cell
 * boundaries and control ends are turned into the caller's labels or fixed strings. Shapes,
 * containers and grouped parts found along the way are only collected at first. Unless the
 * matching flag is set, they are searched afterwards by calling FindMatches on each child range
 * with the same arguments.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class TextSelection
{
	public IEnumerable<object[]> FindMatches(string labelStart, string labelEnd, string labelOpen, string labelClose, bool includeParts, bool includeSections, bool singleLine, bool hideText)
	{
		TreeNode2 startNode = GetStartNode();
		TreeNode2 endNode = GetEndNode();
		if (startNode == null || endNode == null)
		{
			yield break;
		}
		// The cursor's moves return a value that is kept in depth. Further down, a negative depth
		// is treated as the number of levels the cursor has climbed.
		NodeCursor cursor = new NodeCursor(startNode, endNode, false);
		List<KeyedItemList> textParts = new List<KeyedItemList>();
		List<ContainerElement2> matchedLeaves = new List<ContainerElement2>();
		List<DrawableShape> pendingSections = new List<DrawableShape>();
		int depth = 0;
		TreeNode2 currentNode = null;
		// A start inside a run yields only the selected part. With offsets 3 and 7 in the same
		// run, it yields Substring(3, 4); otherwise it yields the run's tail from offset 3.
		if (Start().Position() == CursorPosition.Inside)
		{
			TextRun5 run = (TextRun5)startNode;
			if (startNode == endNode && End().Position() == CursorPosition.Inside)
			{
				yield return new object[] { run.Context2().Substring(Start().Offset(), End().Offset() - Start().Offset()), Start() };
			}
			else
			{
				yield return new object[] { run.Context2().Substring(Start().Offset()), Start() };
			}
			currentNode = startNode;
			depth = cursor.MoveNextLevel();
		}
		while (true)
		{
			// After the cursor leaves a node, this walks up one parent for each negative level and
			// stops early at a ControlNode, to find what was just closed.
			if (depth < 0 && currentNode is NodeAxis)
			{
				for (; depth < 0 && currentNode != null && !(currentNode is ControlNode); depth++)
				{
					currentNode = currentNode.ParentOwner();
				}
				// Inside a GroupNode2, the label depends on which level still has a next sibling:
				// the cell, then its parent, then the grandparent, and otherwise the last fixed
				// string. Every case uses the cell's end position.
				if (currentNode.ParentOwner() is GroupNode2)
				{
					ControlNode cell = (ControlNode)currentNode;
					if (currentNode.Next() != null)
					{
						yield return new object[] { EmbeddedStrings.GetString(-1352011435), cell.Context2().GetNodeRange().End() };
					}
					else
					{
						currentNode = currentNode.ParentOwner();
						if (currentNode.Next() != null)
						{
							yield return new object[] { labelOpen, cell.Context2().GetNodeRange().End() };
						}
						else
						{
							currentNode = currentNode.ParentOwner();
							if (currentNode.Next() != null)
							{
								yield return new object[] { labelClose, cell.Context2().GetNodeRange().End() };
							}
							else
							{
								yield return new object[] { EmbeddedStrings.GetString(-1351912796), cell.Context2().GetNodeRange().End() };
							}
						}
					}
				}
				else if (currentNode is ControlNode)
				{
					yield return new object[] { labelEnd, ((ControlNode)currentNode).Context2().GetNodeRange().End() };
					// Shapes deferred within this control are flushed here, so their text comes
					// right after the control instead of at the end.
					if (!includeSections)
					{
						foreach (DrawableShape shape in pendingSections)
						{
							foreach (ElementNode2 element in shape.Effects().Elements())
							{
								foreach (object[] item in element.Range().FindMatches(labelStart, labelEnd, labelOpen, labelClose, includeParts, includeSections, singleLine, hideText))
								{
									yield return item;
								}
							}
						}
						pendingSections.Clear();
					}
				}
			}
			currentNode = cursor.GetCurrent();
			if (currentNode == null)
			{
				break;
			}
			// An end inside a run yields only the run's head up to the end offset. MoveToParent
			// then stops the cursor from going down into it.
			if (currentNode == endNode && End().Position() == CursorPosition.Inside)
			{
				yield return new object[] { ((TextRun5)endNode).Context2().Substring(0, End().Offset()), endNode.Range().Start() };
				depth = cursor.MoveToParent();
				continue;
			}
			// A container yields its decoration text, or a fixed placeholder when hideText is set.
			// Its subtree is skipped for now and walked in the later leaf pass.
			if (currentNode is ContainerElement2)
			{
				yield return new object[] { hideText ? EmbeddedStrings.GetString(-1351912739) : ((ContainerElement2)currentNode).GetDecorations().GetNodeRange().ToString(), currentNode.Range().Start() };
				matchedLeaves.Add((ContainerElement2)currentNode);
				depth = cursor.MoveToParent();
				continue;
			}
			// Shapes yield nothing in place; their contents are searched later.
			if (currentNode is DrawableShape)
			{
				pendingSections.Add((DrawableShape)currentNode);
				depth = cursor.MoveToParent();
				continue;
			}
			if (currentNode is TextRun5)
			{
				yield return new object[] { ((TextRun5)currentNode).Context2(), currentNode.Range().Start() };
			}
			else if (currentNode is LineBreak)
			{
				// Line and clear breaks map to labelStart, and page and column breaks map to one
				// fixed string. A paragraph break maps to its nearest block ancestor's text, but
				// only if that ancestor is a ContainerElement2.
				switch (((LineBreak)currentNode).Kind())
				{
					case BreakKind.Line:
					case BreakKind.ClearLeft:
					case BreakKind.ClearRight:
						yield return new object[] { labelStart, currentNode.Range().Start() };
						break;
					case BreakKind.Page:
					case BreakKind.Column:
						yield return new object[] { EmbeddedStrings.GetString(-1352016227), currentNode.Range().Start() };
						break;
					case BreakKind.Paragraph:
						ContainerElement2 container = currentNode.Ancestors(false).FirstOrDefault(FilterCache.Instance.IsBlockNode) as ContainerElement2;
						if (container != null)
						{
							yield return new object[] { hideText ? EmbeddedStrings.GetString(-1351912739) : container.GetDecorations().GetNodeRange().ToString(), currentNode.Range().Start() };
						}
						break;
				}
			}
			else if (currentNode is ControlNode)
			{
				ControlNode control = (ControlNode)currentNode;
				// A control's Extra nodes follow the same break rules. In their text, the
				// private-use character U+F0B7 is replaced by a middle dot.
				if (control.Extra() != null)
				{
					foreach (NodeAxis node in control.Extra().Nodes())
					{
						if (node is TextRun5)
						{
							yield return new object[] { ((TextRun5)node).Context2().Replace('\uF0B7', '·'), ((TreeNode2)node).Range().Start() };
						}
						else if (node is LineBreak)
						{
							switch (((LineBreak)node).Kind())
							{
								case BreakKind.Line:
								case BreakKind.ClearLeft:
								case BreakKind.ClearRight:
									yield return new object[] { labelStart, ((TreeNode2)node).Range().Start() };
									break;
								case BreakKind.Page:
								case BreakKind.Column:
									yield return new object[] { EmbeddedStrings.GetString(-1352016227), ((TreeNode2)node).Range().Start() };
									break;
								case BreakKind.Paragraph:
									ContainerElement2 owner = ((TreeNode2)node).Ancestors(false).FirstOrDefault(FilterCache.Instance.IsBlockNode) as ContainerElement2;
									if (owner != null)
									{
										yield return new object[] { hideText ? EmbeddedStrings.GetString(-1351912739) : owner.GetDecorations().GetNodeRange().ToString(), ((TreeNode2)node).Range().Start() };
									}
									break;
							}
						}
					}
				}
				// A control with no content still yields labelEnd, so its end is marked.
				if (control.Context2().Count == 0)
				{
					yield return new object[] { labelEnd, control.Context2().GetNodeRange().End() };
				}
			}
			else if (currentNode is RootGroup)
			{
				textParts.Add(((RootGroup)currentNode).Groups());
			}
			depth = cursor.MoveNextLevel();
		}
		// Shapes still deferred after the last control are flushed here. Each recursive call
		// repeats these trailing passes for its own range.
		if (!includeSections)
		{
			foreach (DrawableShape shape in pendingSections)
			{
				foreach (ElementNode2 element in shape.Effects().Elements())
				{
					foreach (object[] item in element.Range().FindMatches(labelStart, labelEnd, labelOpen, labelClose, includeParts, includeSections, singleLine, hideText))
					{
						yield return item;
					}
				}
			}
			pendingSections.Clear();
		}
		if (!singleLine)
		{
			foreach (ContainerElement2 leaf in matchedLeaves)
			{
				foreach (ElementNode2 element in leaf.GetChildren())
				{
					foreach (object[] item in element.Range().FindMatches(labelStart, labelEnd, labelOpen, labelClose, includeParts, includeSections, singleLine, hideText))
					{
						yield return item;
					}
				}
			}
			matchedLeaves.Clear();
		}
		// Grouped parts are searched last, after the shapes and containers, one group item at a
		// time.
		if (!includeParts)
		{
			foreach (KeyedItemList part in textParts)
			{
				foreach (ItemGroup2 group in part)
				{
					foreach (ElementNode2 element in group.Items())
					{
						foreach (object[] item in element.Range().FindMatches(labelStart, labelEnd, labelOpen, labelClose, includeParts, includeSections, singleLine, hideText))
						{
							yield return item;
						}
					}
				}
			}
			textParts.Clear();
		}
	}
}
