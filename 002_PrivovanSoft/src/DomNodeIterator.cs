/*
 * Yields the root node qdy first, then each node that qdy.GetNodes<INode>(true, null) returns,
 * advancing that inner enumerator one item per call. When the inner sequence runs out, qeb runs
 * and the field is cleared. An exception escaping MoveNext disposes the iterator instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using AngleSharp;
using AngleSharp.Dom;

internal sealed partial class DomNodeIterator : INodeIterator
{
	private sealed partial class SubtreeEnumerator : IEnumerable<INode>, IEnumerable, IEnumerator<INode>, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public SubtreeEnumerator(int state)
		{
			qdv = state;
			qdx = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			bool rel = false;
			try
			{
				switch (qdv)
				{
				case 0:
					qdv = -1;
					qdw = qdy;
					qdv = 1;
					rel = true;
					return true;
				case 1:
					qdv = -1;
					IEnumerable<INode> nodes = qdy.GetNodes<INode>(true, null);
					qea = nodes.GetEnumerator();
					qdv = -3;
					break;
				case 2:
					qdv = -3;
					break;
				default:
					rel = true;
					return false;
				}
				// States 1 and 2 both reach this point; state 2 resumes the same inner enumerator
				// after a yield.
				if (qea.MoveNext())
				{
					INode current = qea.Current;
					qdw = current;
					qdv = 2;
					rel = true;
					return true;
				}
				qeb();
				qea = null;
				rel = true;
				return false;
			}
			finally
			{
				if (!rel)
				{
					((IDisposable)this).Dispose();
				}
			}
		}
	}
}
