/*
 * Provides two lazy, single-pass sequences of inlines that step from a source inline, one forward
 * through GetNext and one backward through GetPrev, passing the same boundary element to every
 * step. Each class acts as both the enumerable and its enumerator, tracked by an integer state,
 * and hands itself out the first time it is enumerated on its creating thread. When includeSelf is
 * set, the source comes first, unless it is a Field or an InlineContentControl; in that case the
 * walk starts at its neighbour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Represents an inline element that is contained in a <see cref="T:PrivovanSoft.Document.Paragraph">paragraph</see>.
	/// </summary>
	public abstract partial class Inline : Element, IElementContainer2
	{
		/// <summary>
		/// Walks forward: for inlines A, B, C with source A and includeSelf false, it yields B,
		/// then C, and stops when C.GetNext returns null.
		/// </summary>
		private sealed class InlineEnumerator : IEnumerable<Inline>, IEnumerable, IEnumerator<Inline>, IEnumerator, IDisposable
		{
			/// <summary>
			/// 0 means not started, 1 means an item was just yielded, -1 means mid-step or
			/// finished, and -2 means not yet enumerated or disposed.
			/// </summary>
			public int state;
			public int initialThreadId;
			public Inline current;
			public Inline position;
			public Inline source;
			public bool includeSelf;
			/// <summary>
			/// The Argument fields keep the values as given, and GetEnumerator copies them into
			/// includeSelf and boundary on whichever instance it returns.
			/// </summary>
			public bool includeSelfArgument;
			public Element boundary;
			public Element boundaryArgument;

			[DebuggerHidden]
			public InlineEnumerator(int state)
			{
				this.state = state;
				this.initialThreadId = Environment.CurrentManagedThreadId;
			}

			[DebuggerHidden]
			void IDisposable.Dispose()
			{
				this.position = null;
				this.state = -2;
			}

			bool IEnumerator.MoveNext()
			{
				int num = this.state;
				Inline inline = this.source;
				switch (num)
				{
				case 0:
					// The state is set to -1 before advancing, so an exception from GetNext leaves
					// the enumerator finished instead of retrying.
					this.state = -1;
					this.position = ((this.includeSelf && !(inline is Field) && !(inline is CustomMarkups.InlineContentControl)) ? inline : inline.GetNext(this.boundary));
					break;
				case 1:
					this.state = -1;
					this.position = this.position.GetNext(this.boundary);
					break;
				default:
					return false;
				}
				if (this.position != null)
				{
					this.current = this.position;
					this.state = 1;
					return true;
				}
				// The state stays -1 here, so every later call also returns false, while current
				// keeps the last yielded inline.
				return false;
			}

			Inline IEnumerator<Inline>.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}

			[DebuggerHidden]
			void IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}

			object IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}

			[DebuggerHidden]
			IEnumerator<Inline> IEnumerable<Inline>.GetEnumerator()
			{
				Inline.InlineEnumerator enumerator;
				// This object is reused only while it is unenumerated or disposed and only on the
				// thread that created it. Any other call gets a fresh copy, so two enumerations
				// never share a position.
				if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
				{
					this.state = 0;
					enumerator = this;
				}
				else
				{
					enumerator = new Inline.InlineEnumerator(0);
					enumerator.source = this.source;
				}
				enumerator.includeSelf = this.includeSelfArgument;
				enumerator.boundary = this.boundaryArgument;
				return enumerator;
			}

			[DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<Inline>)this).GetEnumerator();
			}
		}

		/// <summary>
		/// Does the same walk backward through GetPrev. With source C and includeSelf true it
		/// yields C, B, A, but if C is a Field or an InlineContentControl it starts at B.
		/// </summary>
		private sealed class InlineSiblingEnumerator : IEnumerable<Inline>, IEnumerable, IEnumerator<Inline>, IEnumerator, IDisposable
		{
			public int state;
			public int initialThreadId;
			public Inline current;
			public Inline position;
			public Inline source;
			public bool includeSelf;
			public bool includeSelfArgument;
			public Element boundary;
			public Element boundaryArgument;

			[DebuggerHidden]
			public InlineSiblingEnumerator(int state)
			{
				this.state = state;
				this.initialThreadId = Environment.CurrentManagedThreadId;
			}

			[DebuggerHidden]
			void IDisposable.Dispose()
			{
				this.position = null;
				this.state = -2;
			}

			bool IEnumerator.MoveNext()
			{
				int num = this.state;
				Inline inline = this.source;
				switch (num)
				{
				case 0:
					this.state = -1;
					this.position = ((this.includeSelf && !(inline is Field) && !(inline is CustomMarkups.InlineContentControl)) ? inline : inline.GetPrev(this.boundary));
					break;
				case 1:
					this.state = -1;
					this.position = this.position.GetPrev(this.boundary);
					break;
				default:
					return false;
				}
				if (this.position != null)
				{
					this.current = this.position;
					this.state = 1;
					return true;
				}
				return false;
			}

			Inline IEnumerator<Inline>.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}

			[DebuggerHidden]
			void IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}

			object IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return this.current;
				}
			}

			[DebuggerHidden]
			IEnumerator<Inline> IEnumerable<Inline>.GetEnumerator()
			{
				Inline.InlineSiblingEnumerator enumerator;
				if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
				{
					this.state = 0;
					enumerator = this;
				}
				else
				{
					enumerator = new Inline.InlineSiblingEnumerator(0);
					enumerator.source = this.source;
				}
				enumerator.includeSelf = this.includeSelfArgument;
				enumerator.boundary = this.boundaryArgument;
				return enumerator;
			}

			[DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<Inline>)this).GetEnumerator();
			}
		}
	}
}
