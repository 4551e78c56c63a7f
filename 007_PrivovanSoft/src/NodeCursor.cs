/*
 * Walks a tree of TreeNode2 in document order from a start node to an end node that lies on the
 * same node path. Each move returns how the depth changed: +1 on descending into a first child, -1
 * for each parent climbed. After a move reaches end, current is null.
 */
using System;
using System.Linq;

internal sealed class NodeCursor
{
	private TreeNode2 current;

	private TreeNode2 end;

	public NodeCursor(TreeNode2 start, TreeNode2 end, bool throwOnError)
	{
		if (start == null || end == null)
		{
			if (throwOnError)
			{
				throw new ArgumentNullException();
			}
			// With throwOnError false, bad input leaves both fields null, and then every move
			// method throws because its loop never runs.
			current = (this.end = null);
		}
		else if (!NodePathComparer.IsSameNodePath(start, end))
		{
			if (throwOnError)
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351910059));
			}
			current = (this.end = null);
		}
		else
		{
			current = start;
			this.end = end;
		}
	}

	public TreeNode2 GetCurrent()
	{
		return current;
	}

	public int MoveNextLevel()
	{
		// The descent is into the first child of the first child collection only; an empty first
		// collection falls through to the sibling walk.
		if (current is ContainerNode4)
		{
			ContainerNode4 container = current as ContainerNode4;
			ChildCollection2 children = container.z8FgZ().First();
			if (children.Count > 0)
			{
				current = children[0];
				return 1;
			}
		}
		int num = 0;
		while (current != null)
		{
			// The end node is checked before moving, so it is returned by the earlier move and
			// this move ends the walk with the depth change so far.
			if (current == end)
			{
				current = null;
				return num;
			}
			TreeNode2 next = current.Next();
			if (next != null)
			{
				current = next;
				break;
			}
			num--;
			// With no next sibling, the walk climbs to the owner, counting -1, and tries that
			// owner's sibling.
			current = current.ParentOwner();
		}
		if (current == null)
		{
			// Running past the root without meeting end throws.
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351910059));
		}
		return num;
	}

	/// <summary>
	/// Same walk as the second half of MoveNextLevel, without descending, so the subtree under
	/// current is skipped.
	/// </summary>
	public int MoveToParent()
	{
		int num = 0;
		while (current != null)
		{
			if (current == end)
			{
				current = null;
				return num;
			}
			TreeNode2 next = current.Next();
			if (next != null)
			{
				current = next;
				break;
			}
			num--;
			current = current.ParentOwner();
		}
		if (current == null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351910059));
		}
		return num;
	}

	public int MoveNextNode()
	{
		if (current is ContainerNode4)
		{
			ContainerNode4 container = current as ContainerNode4;
			ChildCollection2 children = container.z8FgZ().First();
			if (children.Count > 0)
			{
				current = children[0];
				return 1;
			}
		}
		int num = 0;
		while (current != null)
		{
			if (current == end)
			{
				current = null;
				return num;
			}
			TreeNode2 next = current.Next();
			if (next != null)
			{
				current = next;
				break;
			}
			TreeNode2 owner = current.ParentOwner();
			num--;
			// When the owner has several child collections, the climb first tries the later
			// collections of the same owner. Example: collections A, B (empty) and C, leaving the
			// last child of A, give num -1 and land on C's first child, returning 0.
			if (owner is ContainerNode4 && ((ContainerNode4)owner).z8FgZ().Count() > 1)
			{
				ChildCollection2 parent = current.Parent();
				ChildCollection2[] array = ((ContainerNode4)owner).z8FgZ().ToArray();
				int index = 0;
				while (index < array.Length && array[index] != parent)
				{
					index++;
				}
				index++;
				while (index < array.Length)
				{
					if (array[index].Count > 0)
					{
						current = array[index][0];
						return num + 1;
					}
					index++;
				}
			}
			current = owner;
		}
		if (current == null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351910059));
		}
		return num;
	}
}
