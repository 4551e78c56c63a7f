/*
 * Walks the wrapped TokenArray item by item and yields each entry, read as a dictionary through
 * TagHelpers.mht, as an akx built by akx.mps. The enumerator snapshots the owner's Version and
 * item count on its first step and throws ExceptionFactory.aksj if either changes while items
 * remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class ChildItemSource : ChartNode
{
  private sealed partial class ChildItemList : ListBase<akx>
  {
    private ChildItemList(TokenArray a)
    {
      this.items = a;
      this.items.SetSource((ChartNode) this);
    }

    internal sealed partial class ChildItemEnumerator : IEnumerable<akx>, IEnumerable, IEnumerator<akx>, IEnumerator, IDisposable
    {
      [DebuggerHidden]
      public ChildItemEnumerator(int a)
      {
        this.state = a;
        this.threadId = Environment.CurrentManagedThreadId;
      }

      bool IEnumerator.MoveNext()
      {
        switch (this.state)
        {
          // State 0 is the first call and takes the snapshot. State 1 resumes after a yield. Any
          // other state means the walk has ended, so it returns false.
          case 0:
            this.state = -1;
            this.expectedVersion = this.owner.Version;
            this.count = this.owner.items.Count;
            this.index = 0;
            break;
          case 1:
            this.state = -1;
            ++this.index;
            break;
          default:
            return false;
        }
        while (this.index < this.count)
        {
          // A change is noticed only on the next step; changes after the last item go unseen.
          if (this.expectedVersion != this.owner.Version || this.count != this.owner.items.Count)
            throw ExceptionFactory.aksj();
          this.current = akx.mps((ChainedHashMap) TagHelpers.mht(this.owner.items, this.index, new ValueKind[1]{ ValueKind.Dictionary }));
          this.state = 1;
          return true;
        }
        return false;
      }
    }
  }
}
