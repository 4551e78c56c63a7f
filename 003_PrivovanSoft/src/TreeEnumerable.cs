/*
 * Enumerates every descendant of a root element in depth-first pre-order without recursion, and
 * never yields the root itself. The enumerator keeps a stack of frames, each holding an element
 * and the index of its next child.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class TreeEnumerable : IEnumerable<IElement>, IEnumerable
{
	private sealed class TreeEnumerator : IEnumerator<IElement>, IEnumerator, IDisposable
	{
		private struct StackFrame
		{
			public IElement Element;

			public int Index;
		}

		private readonly Stack<StackFrame> frames;

		private IElement current;

		public IElement Current => current;

		object IEnumerator.Current => Current;

		public TreeEnumerator(IElement root)
		{
			frames = new Stack<StackFrame>();
			PushFrame(root, 0);
		}

		/// <summary>
		/// Pops a frame, yields that element's child at Index, then pushes the sibling frame before
		/// the child's own so the child's descendants come first. For a root with children A and B,
		/// where A has child A1, the order is A, A1, B.
		/// </summary>
		public bool MoveNext()
		{
			if (frames.Count > 0)
			{
				StackFrame frame = frames.Pop();
				SetCurrent(frame.Element.C[frame.Index]);
				PushFrame(frame.Element, frame.Index + 1);
				PushFrame(Current, 0);
				return true;
			}
			return false;
		}

		private void PushFrame(IElement element, int index)
		{
			// Frames past the last child are never pushed, so a root with no children ends at the
			// first MoveNext.
			if (index < element.C.u)
			{
				frames.Push(new StackFrame
				{
					Element = element,
					Index = index
				});
			}
		}

		public void Dispose()
		{
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}

		private void SetCurrent(IElement element)
		{
			current = element;
		}
	}

	private readonly IElement root;

	public TreeEnumerable(IElement root)
	{
		this.root = root;
	}

	public IEnumerator<IElement> GetEnumerator()
	{
		return new TreeEnumerator(root);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
