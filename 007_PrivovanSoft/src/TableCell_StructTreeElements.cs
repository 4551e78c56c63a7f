/*
 * Enumerates a table cell's subtree as a hand-written iterator. It may yield the cell itself, then
 * yields the cell's contentBlock, then everything contentBlock.EnumerateAll(false) produces. The
 * walk stops before contentBlock when there is none or when the cell's partner is some other node.
 * One object acts as both enumerable and enumerator: the first GetEnumerator on the creating
 * thread reuses it, and later calls get a fresh copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class TableCell : LayoutNode2 {
	private sealed class TreeNodeEnumerator : IEnumerable<LinkedNode>, IEnumerable, IEnumerator<LinkedNode>, IEnumerator, IDisposable {
		/// <summary>
		/// Iterator position: 0 not started, 1 after yielding the cell, 2 after yielding
		/// contentBlock, 3 after an inner item, -3 inner enumerator open, -1 running or finished,
		/// -2 not yet handed out or disposed.
		/// </summary>
		private int state;
		private IEnumerator<LinkedNode> inner;
		private LinkedNode current;
		public TableCell owner;
		private bool includeSelf;
		/// <summary>
		/// Copied into includeSelf by GetEnumerator, so each enumerator keeps its own value.
		/// </summary>
		public bool includeSelfArgument;
		private int initialThreadId;
		LinkedNode IEnumerator<LinkedNode>.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		object System.Collections.IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return this.current;
			}
		}
		[DebuggerHidden]
		public TreeNodeEnumerator(int state)
		{
			this.state = state;
			this.initialThreadId = Environment.CurrentManagedThreadId;
		}
		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			// The inner enumerator is disposed only in states where it is open (-3 or 3).
			int currentState = this.state;
			if (currentState == -3 || currentState == 3)
			{
				this.CloseEnumerator();
			}
			this.inner = null;
			this.state = -2;
		}
		bool System.Collections.IEnumerator.MoveNext()
		{
			// If anything throws before completed is set, the finally block disposes the iterator
			// and releases the inner enumerator.
			bool completed = false;
			try
			{
				TableCell cell = this.owner;
				switch (this.state)
				{
				case 0:
					this.state = -1;
					if (this.includeSelf)
					{
						this.current = cell;
						this.state = 1;
						completed = true;
						return true;
					}
					break;
				case 1:
					this.state = -1;
					break;
				case 2:
					this.state = -1;
					this.inner = cell.contentBlock.EnumerateAll(false).GetEnumerator();
					this.state = -3;
					break;
				case 3:
					this.state = -3;
					break;
				default:
					completed = true;
					return false;
				}
				if (this.state == -1)
				{
					// A cell without contentBlock, or paired with a different cell, ends after the
					// optional self item.
					if (cell.contentBlock == null || (cell.GetPartner() != null && (object)cell.GetPartner() != cell))
					{
						completed = true;
						return false;
					}
					this.current = cell.contentBlock;
					this.state = 2;
					completed = true;
					return true;
				}
				if (this.inner.MoveNext())
				{
					this.current = this.inner.Current;
					this.state = 3;
					completed = true;
					return true;
				}
				// When the inner sequence is exhausted, it is disposed at once, so a later Dispose
				// does nothing more.
				this.CloseEnumerator();
				this.inner = null;
				completed = true;
				return false;
			}
			finally
			{
				if (!completed)
				{
					((IDisposable)this).Dispose();
				}
			}
		}
		private void CloseEnumerator()
		{
			this.state = -1;
			if (this.inner != null)
			{
				this.inner.Dispose();
			}
		}
		[DebuggerHidden]
		void System.Collections.IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}
		[DebuggerHidden]
		IEnumerator<LinkedNode> System.Collections.Generic.IEnumerable<LinkedNode>.GetEnumerator()
		{
			TableCell.TreeNodeEnumerator enumerator;
			// Reuse happens only once, while the object is still at -2 and on the thread that
			// created it. Otherwise a new enumerator shares the owner.
			if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
			{
				this.state = 0;
				enumerator = this;
			}
			else
			{
				enumerator = new TableCell.TreeNodeEnumerator(0);
				enumerator.owner = this.owner;
			}
			enumerator.includeSelf = this.includeSelfArgument;
			return enumerator;
		}
		[DebuggerHidden]
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<LinkedNode>)this).GetEnumerator();
		}
	}
}
