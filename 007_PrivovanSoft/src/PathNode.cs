/*
 * Parses a bracketed path such as 'a[b][]' into a linked chain of key and index segments, then
 * assigns a value along that chain into nested JsonObject and ItemList containers. Parse falls
 * back to one key holding the whole text whenever the syntax is malformed. Each segment reads and
 * writes its container through GetValue and SetValue. A segment with a successor uses the
 * successor's CreateContainer and FromList to shape the child container. The final segment either
 * stores a new value, appends to a list, or turns an occupied slot into a list.
 */
using System.Collections.Generic;

internal abstract class PathNode
{
	private bool isArray;

	private PathNode next;

	public bool IsArray()
	{
		return this.isArray;
	}

	public void SetIsArray(bool value)
	{
		this.isArray = value;
	}

	public PathNode GetNext()
	{
		return this.next;
	}

	public void SetNext(PathNode value)
	{
		this.next = value;
	}

	public static IEnumerable<PathNode> Parse(string path)
	{
		int num = 0;
		while (num < path.Length && path[num] != '[')
		{
			num++;
		}
		// A path that starts with '[' or is empty has no leading key, so it is kept whole.
		if (num == 0)
		{
			return PathNode.Whole(path);
		}
		List<PathNode> list = new List<PathNode>();
		list.Add(new PathNode.KeySegment(path.Substring(0, num)));
		while (num < path.Length)
		{
			// Every later segment must open with '[' and have a character after it, so 'a[b]x'
			// fails at 'x' and becomes one key.
			if (num + 1 >= path.Length || path[num] != '[')
			{
				return PathNode.Whole(path);
			}
			// '[]' marks the previous segment as an array and is allowed only at the very end:
			// 'a[]' parses, but 'a[][b]' is kept whole.
			if (path[num + 1] == ']')
			{
				list[list.Count - 1].SetIsArray(true);
				num += 2;
				if (num < path.Length)
				{
					return PathNode.Whole(path);
				}
			}
			else if (CharClassifier.I(path[num + 1]))
			{
				// When the first bracketed character passes CharClassifier.I, every character up
				// to ']' must pass it too, and the content becomes an IndexSegment through
				// StringUtil.Z; a missing ']' keeps the path whole.
				int num2 = num = num + 1;
				while (num < path.Length && path[num] != ']')
				{
					if (!CharClassifier.I(path[num]))
					{
						return PathNode.Whole(path);
					}
					num++;
				}
				if (num == path.Length)
				{
					return PathNode.Whole(path);
				}
				list.Add(new PathNode.IndexSegment(StringUtil.Z(path.Substring(num2, num - num2), 0)));
				num++;
			}
			else
			{
				// Any other bracket content up to the next ']' becomes a key, so 'a[x.y]' yields
				// the keys 'a' and 'x.y'.
				int num3 = num = num + 1;
				while (num < path.Length && path[num] != ']')
				{
					num++;
				}
				if (num == path.Length)
				{
					return PathNode.Whole(path);
				}
				list.Add(new PathNode.KeySegment(path.Substring(num3, num - num3)));
				num++;
			}
		}
		// Segments are chained in order so each one can reach its successor, and the last keeps a
		// null next.
		int num4 = list.Count - 1;
		for (num = 0; num < num4; num++)
		{
			list[num].SetNext(list[num + 1]);
		}
		return list;
	}

        private static IEnumerable<PathNode> Whole(string path)
        {
            return new PathNode.KeySegment[]
            {
                new PathNode.KeySegment(path)
            };
        }

	public ValueNode Assign(ValueNode container, ValueNode value, bool force)
	{
		// Only the final segment stores value; an earlier segment only makes sure a child
		// container exists and returns it.
		if (this.GetNext() == null)
		{
			return this.AssignLast(container, value, force);
		}
		return this.Descend(container, value, force);
	}

	private ValueNode Descend(ValueNode container, ValueNode value, bool force)
	{
		// A missing slot gets a new container of the successor's kind: an ItemList for an index, a
		// JsonObject for a key.
		ValueNode t = this.GetValue(container);
		if (t == null)
		{
			ValueNode type = this.GetNext().CreateContainer();
			return this.SetValue(container, type);
		}
		if (t is JsonObject)
		{
			// An existing object is returned as it is, without calling SetValue.
			return t;
		}
		if (t is ItemList)
		{
			// An existing list is reshaped by the successor: an index segment keeps it, and a key
			// segment copies it into an object.
			return this.SetValue(container, this.GetNext().FromList((ItemList)t));
		}
		// Any other existing value is kept under the empty key of a new object, so 5 becomes {'':
		// 5}.
		ValueNode t2 = new JsonObject
		{
			[string.Empty] = t
		};
		return this.SetValue(container, t2);
	}

	private ValueNode AssignLast(ValueNode container, ValueNode value, bool force)
	{
		ValueNode t = this.GetValue(container);
		if (t == null)
		{
			// On the first assignment, an array segment wraps the value in a one-item list.
			if (this.IsArray())
			{
				ItemList type = new ItemList();
				type.Add(value);
				value = type;
			}
			this.SetValue(container, value);
		}
		else if (t is ItemList)
		{
			((ItemList)t).Add(value);
		}
		else
		{
			// Without force, a value assigned onto an object goes under that object's empty key
			// with force on. A second such assignment then turns that slot into a list instead of
			// descending again.
			if (t is JsonObject && !force)
			{
				PathNode.KeySegment segment = new PathNode.KeySegment(string.Empty);
				return segment.AssignLast(t, value, true);
			}
			// A second plain value turns the slot into a two-item list: assigning 1 and then 2
			// gives [1, 2], and a third assignment appends through the ItemList branch.
			ItemList j = new ItemList();
			j.Add(t);
			j.Add(value);
			this.SetValue(container, j);
		}
		return container;
	}

	protected abstract ValueNode CreateContainer();

	protected abstract ValueNode SetValue(ValueNode container, ValueNode value);

	protected abstract ValueNode GetValue(ValueNode container);

	protected abstract ValueNode FromList(ItemList list);

	private sealed class IndexSegment : PathNode
	{
		private int index;

		public IndexSegment(int index)
		{
			this.SetIndex(index);
		}

		public int GetIndex()
		{
			return this.index;
		}

		private void SetIndex(int value)
		{
			this.index = value;
		}

		protected override ValueNode GetValue(ValueNode container)
		{
			ItemList j = container as ItemList;
			if (j != null)
			{
				// A list is indexed by number, and any other container by the number's decimal
				// string, so 2 becomes '2'.
				return j[this.GetIndex()];
			}
			return container[this.GetIndex().ToString()];
		}

		protected override ValueNode SetValue(ValueNode container, ValueNode value)
		{
			ItemList j = container as ItemList;
			if (j != null)
			{
				j[this.GetIndex()] = value;
			}
			else
			{
				container[this.GetIndex().ToString()] = value;
			}
			return value;
		}

		protected override ValueNode CreateContainer()
		{
			return new ItemList();
		}

		protected override ValueNode FromList(ItemList list)
		{
			return list;
		}
	}

	private sealed class KeySegment : PathNode
	{
		private string key;

		public KeySegment(string key)
		{
			this.SetKey(key);
		}

		public string GetKey()
		{
			return this.key;
		}

		private void SetKey(string value)
		{
			this.key = value;
		}

		protected override ValueNode GetValue(ValueNode container)
		{
			return container[this.GetKey()];
		}

		protected override ValueNode SetValue(ValueNode container, ValueNode value)
		{
			container[this.GetKey()] = value;
			return value;
		}

		protected override ValueNode CreateContainer()
		{
			return new JsonObject();
		}

		protected override ValueNode FromList(ItemList list)
		{
			// Null items are skipped, so keys can have gaps: [x, null, y] gives the keys '0' and
			// '2'.
			JsonObject g = new JsonObject();
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				ValueNode t = list[i];
				if (t != null)
				{
					g[i.ToString()] = t;
				}
			}
			return g;
		}
	}
}
