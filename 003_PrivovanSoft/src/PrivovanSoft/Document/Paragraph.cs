/*
 * Provides two lazy, single-pass sequences of paragraphs that step from a source paragraph, one
 * backward through GetPrev and one forward through GetNext, passing the boundary element to every
 * step. Each class is both the enumerable and its enumerator, driven by an integer state, and
 * returns itself on first enumeration from its creating thread. Unlike the inline walks,
 * includeSelf puts the source first with no type exclusion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Represents a paragraph in a document.
	/// </summary>
	public sealed partial class Paragraph : Block, IContentElement, IElementContainer2, ElementKey
	{
		/// <summary>
		/// Walks backward: with paragraphs P1, P2, P3, source P3 and includeSelf true, it yields
		/// P3, P2, P1 and ends once P1.GetPrev returns null.
		/// </summary>
		private sealed class ParagraphEnumerator : IEnumerable<Paragraph>, IEnumerable, IEnumerator<Paragraph>, IEnumerator, IDisposable
		{
			/// <summary>
			/// State 0 is before the first item, 1 is after a yield, -1 is mid-step or exhausted,
			/// and -2 is unenumerated or disposed. Reset is unsupported, so restarting needs a new
			/// enumeration.
			/// </summary>
			public int state;
			public int initialThreadId;
			public Paragraph current;
			public Paragraph position;
			public Paragraph source;
			public bool includeSelf;
			public bool includeSelfArgument;
			public Element boundary;
			public Element boundaryArgument;

			[DebuggerHidden]
			public ParagraphEnumerator(int state)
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
				Paragraph paragraph = this.source;
				switch (num)
				{
				case 0:
					// The state drops to -1 before GetPrev is called, so if that call throws,
					// later MoveNext calls return false.
					this.state = -1;
					this.position = (this.includeSelf ? paragraph : paragraph.GetPrev(this.boundary));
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

			Paragraph IEnumerator<Paragraph>.Current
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
			IEnumerator<Paragraph> IEnumerable<Paragraph>.GetEnumerator()
			{
				Paragraph.ParagraphEnumerator enumerator;
				// Only an unenumerated or disposed instance on its creating thread is reused.
				// Otherwise a new one starting at state 0 is built from the same source, which
				// keeps parallel enumerations independent.
				if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
				{
					this.state = 0;
					enumerator = this;
				}
				else
				{
					enumerator = new Paragraph.ParagraphEnumerator(0);
					enumerator.source = this.source;
				}
				// includeSelf and boundary are reloaded from the argument fields, so each
				// enumeration starts with the values first supplied.
				enumerator.includeSelf = this.includeSelfArgument;
				enumerator.boundary = this.boundaryArgument;
				return enumerator;
			}

			[DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<Paragraph>)this).GetEnumerator();
			}
		}

		/// <summary>
		/// Walks forward through GetNext: with source P1 and includeSelf false, it yields P2, then
		/// P3.
		/// </summary>
		private sealed class ParagraphSiblingEnumerator : IEnumerable<Paragraph>, IEnumerable, IEnumerator<Paragraph>, IEnumerator, IDisposable
		{
			public int state;
			public int initialThreadId;
			public Paragraph current;
			public Paragraph position;
			public Paragraph source;
			public bool includeSelf;
			public bool includeSelfArgument;
			public Element boundary;
			public Element boundaryArgument;

			[DebuggerHidden]
			public ParagraphSiblingEnumerator(int state)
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
				Paragraph paragraph = this.source;
				switch (num)
				{
				case 0:
					this.state = -1;
					this.position = (this.includeSelf ? paragraph : paragraph.GetNext(this.boundary));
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
				// Once exhausted, the state stays -1, so further calls also return false, and
				// current still holds the last yielded paragraph.
				return false;
			}

			Paragraph IEnumerator<Paragraph>.Current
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
			IEnumerator<Paragraph> IEnumerable<Paragraph>.GetEnumerator()
			{
				Paragraph.ParagraphSiblingEnumerator enumerator;
				if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
				{
					this.state = 0;
					enumerator = this;
				}
				else
				{
					enumerator = new Paragraph.ParagraphSiblingEnumerator(0);
					enumerator.source = this.source;
				}
				enumerator.includeSelf = this.includeSelfArgument;
				enumerator.boundary = this.boundaryArgument;
				return enumerator;
			}

			[DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<Paragraph>)this).GetEnumerator();
			}
		}
	}
}
