/*
 * Gives a view over an ElementList paired with a Matrix2D, used to enumerate the tree and to
 * delete the nodes a predicate picks. Both RemoveWhere overloads walk with a TreeEnumerator built
 * with false as its third argument, while GetWalker and enumeration pass true. Removal happens
 * during the walk, so each step saves the current node before advancing past it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed partial class ElementList : ICollection, IEnumerable, ICollection<LayoutNode3>, IEnumerable<LayoutNode3>
{
	public readonly struct PrunableView : IEnumerable<LayoutNode3>
	{
		private readonly ElementList list;
		private readonly Matrix2D matrix;

		internal PrunableView(ElementList list, Matrix2D matrix)
		{
			this.list = list;
			this.matrix = matrix;
		}

		public int RemoveWhere(Func<LayoutNode3, Matrix2D, bool> func, bool pruneEmpty)
		{
			int count = 0;

			using TreeEnumerator enumerator = new(list, matrix, false);

			enumerator.MoveNext();
			LayoutNode3? current = enumerator.Current;
			// Captures the scope matrix for the current node; it is handed to func together with
			// that node.
			Matrix2D next = enumerator.CurrentScope();

			while (current is not null)
			{
				// The enumerator moves past current before func runs, so removing current cannot
				// disturb the walk; current and its scope were saved beforehand.
				_ = enumerator.MoveNext();

				if (func(current, next))
				{
					ElementList? parent = current.Content();
					_ = parent.Remove(current);
					++count;

					if (pruneEmpty)
					{
						// Climbs upward, removing each list left empty, and stops at the view's
						// root list, which is never pruned. Every pruned list adds to count. For
						// example, removing one leaf whose two enclosing lists both become empty
						// returns 3.
						while (parent != list && parent.Count == 0)
						{
							// The empty list is removed through its owning node, which is taken
							// out of the list above it; that list is then checked in turn.
							ElementList grandParent = parent.GetOwner().Content();
							_ = grandParent.Remove(parent.GetOwner());
							parent = grandParent;
							++count;
						}
					}
				}

				current = enumerator.Current;
				next = enumerator.CurrentScope();
			}

			// The count covers predicate matches plus the empty lists pruned above them.
			return count;
		}

		/// <summary>
		/// Same walk as the overload above, but func sees only the node and not its scope.
		/// </summary>
		public int RemoveWhere(Func<LayoutNode3, bool> func, bool pruneEmpty)
		{
			int count = 0;

			using TreeEnumerator enumerator = new(list, matrix, false);

			enumerator.MoveNext();
			LayoutNode3? current = enumerator.Current;

			while (current is not null)
			{
				_ = enumerator.MoveNext();

				if (func(current))
				{
					ElementList? parent = current.Content();
					_ = parent.Remove(current);
					++count;

					if (pruneEmpty)
					{
						while (parent != list && parent.Count == 0)
						{
							ElementList grandParent = parent.GetOwner().Content();
							_ = grandParent.Remove(parent.GetOwner());
							parent = grandParent;
							++count;
						}
					}
				}

				current = enumerator.Current;
			}

			return count;
		}

		public TreeEnumerator GetWalker() => new(list, matrix, true);

		IEnumerator<LayoutNode3> IEnumerable<LayoutNode3>.GetEnumerator() => new TreeEnumerator(list, matrix, true);

		IEnumerator IEnumerable.GetEnumerator() => new TreeEnumerator(list, matrix, true);
	}
}
