/*
 * Seven lazy sequences over LinkedNode links. Each follows one step from a source until the step
 * returns null: FindNext, GetPreviousSiblingInOwner, previousSibling, owner,
 * GetNextSiblingInOwner, FindPrevious and nextSibling. Each type is both its own enumerable and
 * enumerator, driven by an integer state: 0 before the first MoveNext, 1 or 2 after a yield, -1
 * while stepping or once finished, and -2 after Dispose. GetEnumerator returns the same object
 * only in state -2 on the thread that built it; otherwise it returns a new one sharing the source.
 * In both cases it copies includeSelfParameter into includeSelf at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract partial class LinkedNode
{
    /// <summary>
    /// Yields the nodes reached by calling FindNext repeatedly, starting with the source itself
    /// when includeSelf is set.
    /// </summary>
    private sealed class ParentWalker : IEnumerable<LinkedNode>, IEnumerator<LinkedNode>
    {
        private int state;
        private readonly int initialThreadId;
        /// <summary>
        /// current keeps the last yielded node even after MoveNext returns false, because the end
        /// path does not clear it.
        /// </summary>
        private LinkedNode current;
        /// <summary>
        /// The last node reached; the next MoveNext steps from it, so it must stay set between
        /// calls.
        /// </summary>
        private LinkedNode node;
        private bool includeSelf;
        /// <summary>
        /// Set by the creator: source is the start point and includeSelfParameter is the template
        /// flag. GetEnumerator carries both into a fresh instance.
        /// </summary>
        internal LinkedNode source;
        internal bool includeSelfParameter;

        [DebuggerHidden]
        public ParentWalker(int state)
        {
            this.state = state;
            // Records the building thread; only that thread may receive this object back from
            // GetEnumerator.
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            // Dropping node releases the walked chain, and state -2 makes further MoveNext calls
            // return false and lets GetEnumerator reuse the object.
            node = null;
            state = -2;
        }

        bool IEnumerator.MoveNext()
        {
            switch (state)
            {
                case 0:
                    // Set to -1 before stepping, so if FindNext throws, later MoveNext calls fall
                    // to the default case and return false instead of retrying.
                    state = -1;
                    // With includeSelf the source is yielded without calling FindNext first. For
                    // example, if FindNext of the source is null, includeSelf true yields one node
                    // and false yields none.
                    node = includeSelf ? source : source.FindNext();
                    break;
                case 1:
                    state = -1;
                    node = node.FindNext();
                    break;
                default:
                    return false;
            }
            // The walk ends at the first null step, so its length is set entirely by where the
            // chain reaches null.
            if (node == null)
            {
                return false;
            }
            current = node;
            state = 1;
            return true;
        }

        LinkedNode IEnumerator<LinkedNode>.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            // Restarting means calling GetEnumerator again, which starts over from source.
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        IEnumerator<LinkedNode> IEnumerable<LinkedNode>.GetEnumerator()
        {
            ParentWalker walker;
            if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
            {
                state = 0;
                walker = this;
            }
            else
            {
                walker = new ParentWalker(0);
                walker.source = source;
            }
            // Taken at GetEnumerator time, so changing includeSelfParameter later does not affect
            // a walk already handed out.
            walker.includeSelf = includeSelfParameter;
            return walker;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic path delegates, so both interfaces share the same reuse rule.
            return ((IEnumerable<LinkedNode>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// Same walk as ParentWalker, but each step calls GetPreviousSiblingInOwner.
    /// </summary>
    private sealed class UpWalker : IEnumerable<LinkedNode>, IEnumerator<LinkedNode>
    {
        private int state;
        private readonly int initialThreadId;
        private LinkedNode current;
        private LinkedNode node;
        private bool includeSelf;
        internal LinkedNode source;
        internal bool includeSelfParameter;

        [DebuggerHidden]
        public UpWalker(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            // Dispose clears only node and state; current keeps its last value.
            node = null;
            state = -2;
        }

        bool IEnumerator.MoveNext()
        {
            switch (state)
            {
                case 0:
                    state = -1;
                    // includeSelf decides whether source itself or its GetPreviousSiblingInOwner
                    // result is the first candidate.
                    node = includeSelf ? source : source.GetPreviousSiblingInOwner();
                    break;
                case 1:
                    state = -1;
                    // node is non-null here, because state 1 is set only after the null check.
                    node = node.GetPreviousSiblingInOwner();
                    break;
                default:
                    return false;
            }
            if (node == null)
            {
                return false;
            }
            current = node;
            // State 1 means a node has been yielded and the next call steps from it.
            state = 1;
            return true;
        }

        LinkedNode IEnumerator<LinkedNode>.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        IEnumerator<LinkedNode> IEnumerable<LinkedNode>.GetEnumerator()
        {
            UpWalker walker;
            if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
            {
                state = 0;
                walker = this;
            }
            else
            {
                walker = new UpWalker(0);
                walker.source = source;
            }
            walker.includeSelf = includeSelfParameter;
            return walker;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<LinkedNode>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// Follows the previousSibling field directly, so each step is a plain field read with no
    /// method call.
    /// </summary>
    private sealed class HoiWalker : IEnumerable<LinkedNode>, IEnumerator<LinkedNode>
    {
        private int state;
        private readonly int initialThreadId;
        private LinkedNode current;
        private LinkedNode node;
        private bool includeSelf;
        internal LinkedNode source;
        internal bool includeSelfParameter;

        [DebuggerHidden]
        public HoiWalker(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            node = null;
            state = -2;
        }

        bool IEnumerator.MoveNext()
        {
            switch (state)
            {
                case 0:
                    state = -1;
                    // With includeSelf false the first yield is source.previousSibling, so a
                    // source without one yields nothing.
                    node = includeSelf ? source : source.previousSibling;
                    break;
                case 1:
                    state = -1;
                    node = node.previousSibling;
                    break;
                default:
                    return false;
            }
            if (node == null)
            {
                return false;
            }
            current = node;
            state = 1;
            return true;
        }

        LinkedNode IEnumerator<LinkedNode>.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        IEnumerator<LinkedNode> IEnumerable<LinkedNode>.GetEnumerator()
        {
            HoiWalker walker;
            if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
            {
                state = 0;
                walker = this;
            }
            else
            {
                walker = new HoiWalker(0);
                walker.source = source;
            }
            walker.includeSelf = includeSelfParameter;
            return walker;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<LinkedNode>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// Walks up the owner chain. Unlike the two-state walkers it needs a separate state 1, because
    /// yielding the source does not set node.
    /// </summary>
    private sealed class HohWalker : IEnumerable<LinkedNode>, IEnumerator<LinkedNode>
    {
        private int state;
        private readonly int initialThreadId;
        private LinkedNode current;
        private LinkedNode node;
        private bool includeSelf;
        internal LinkedNode source;
        internal bool includeSelfParameter;

        [DebuggerHidden]
        public HohWalker(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            node = null;
            state = -2;
        }

        bool IEnumerator.MoveNext()
        {
            switch (state)
            {
                case 0:
                    state = -1;
                    // The source is yielded through current alone, leaving node null; state 1
                    // records that the next step must start from source.owner.
                    if (includeSelf)
                    {
                        current = source;
                        state = 1;
                        return true;
                    }
                    // Without includeSelf the first yield is source.owner, or nothing when source
                    // has no owner.
                    node = source.owner;
                    break;
                case 1:
                    state = -1;
                    // Resumes after the source was yielded; node is still null here, so the step
                    // is taken from source.
                    node = source.owner;
                    break;
                case 2:
                    state = -1;
                    // Each later step climbs one owner. For example, with source S whose owner is
                    // P and P having no owner, includeSelf true yields S, then P, then stops.
                    node = node.owner;
                    break;
                default:
                    return false;
            }
            if (node == null)
            {
                return false;
            }
            current = node;
            // State 2 rather than 1, so the next call continues from node instead of from source.
            state = 2;
            return true;
        }

        LinkedNode IEnumerator<LinkedNode>.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        IEnumerator<LinkedNode> IEnumerable<LinkedNode>.GetEnumerator()
        {
            HohWalker walker;
            // Reuse needs state -2. A walker built with state 0 is therefore copied unless it has
            // been disposed.
            if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
            {
                state = 0;
                walker = this;
            }
            else
            {
                walker = new HohWalker(0);
                walker.source = source;
            }
            walker.includeSelf = includeSelfParameter;
            return walker;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<LinkedNode>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// Same pattern, stepping with GetNextSiblingInOwner.
    /// </summary>
    private sealed class UWalker : IEnumerable<LinkedNode>, IEnumerator<LinkedNode>
    {
        private int state;
        private readonly int initialThreadId;
        private LinkedNode current;
        private LinkedNode node;
        private bool includeSelf;
        internal LinkedNode source;
        internal bool includeSelfParameter;

        [DebuggerHidden]
        public UWalker(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            node = null;
            state = -2;
        }

        bool IEnumerator.MoveNext()
        {
            switch (state)
            {
                case 0:
                    state = -1;
                    // With includeSelf the walk starts at source. Otherwise it starts at source's
                    // GetNextSiblingInOwner result, so a null result there yields nothing.
                    node = includeSelf ? source : source.GetNextSiblingInOwner();
                    break;
                case 1:
                    state = -1;
                    // node is the last yielded result and is non-null, because state 1 is set only
                    // after the null check.
                    node = node.GetNextSiblingInOwner();
                    break;
                default:
                    return false;
            }
            if (node == null)
            {
                return false;
            }
            current = node;
            state = 1;
            return true;
        }

        LinkedNode IEnumerator<LinkedNode>.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        IEnumerator<LinkedNode> IEnumerable<LinkedNode>.GetEnumerator()
        {
            UWalker walker;
            if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
            {
                state = 0;
                walker = this;
            }
            else
            {
                walker = new UWalker(0);
                walker.source = source;
            }
            walker.includeSelf = includeSelfParameter;
            return walker;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<LinkedNode>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// Same pattern, stepping with FindPrevious.
    /// </summary>
    private sealed class PQFgbWalker : IEnumerable<LinkedNode>, IEnumerator<LinkedNode>
    {
        private int state;
        private readonly int initialThreadId;
        private LinkedNode current;
        private LinkedNode node;
        private bool includeSelf;
        internal LinkedNode source;
        internal bool includeSelfParameter;

        [DebuggerHidden]
        public PQFgbWalker(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            node = null;
            state = -2;
        }

        bool IEnumerator.MoveNext()
        {
            switch (state)
            {
                case 0:
                    state = -1;
                    // includeSelf decides whether source itself or FindPrevious of source is the
                    // first candidate.
                    node = includeSelf ? source : source.FindPrevious();
                    break;
                case 1:
                    state = -1;
                    // Continues from node; an exception from FindPrevious leaves state at -1,
                    // which ends the walk.
                    node = node.FindPrevious();
                    break;
                default:
                    return false;
            }
            if (node == null)
            {
                return false;
            }
            current = node;
            state = 1;
            return true;
        }

        LinkedNode IEnumerator<LinkedNode>.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        IEnumerator<LinkedNode> IEnumerable<LinkedNode>.GetEnumerator()
        {
            PQFgbWalker walker;
            if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
            {
                state = 0;
                walker = this;
            }
            else
            {
                walker = new PQFgbWalker(0);
                walker.source = source;
            }
            walker.includeSelf = includeSelfParameter;
            return walker;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<LinkedNode>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// Same pattern as HoiWalker, but it reads the nextSibling field.
    /// </summary>
    private sealed class HojWalker : IEnumerable<LinkedNode>, IEnumerator<LinkedNode>
    {
        private int state;
        private readonly int initialThreadId;
        private LinkedNode current;
        private LinkedNode node;
        private bool includeSelf;
        internal LinkedNode source;
        internal bool includeSelfParameter;

        [DebuggerHidden]
        public HojWalker(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            node = null;
            state = -2;
        }

        bool IEnumerator.MoveNext()
        {
            switch (state)
            {
                case 0:
                    state = -1;
                    // includeSelf true starts at source; false starts at source.nextSibling, so a
                    // source without one yields nothing.
                    node = includeSelf ? source : source.nextSibling;
                    break;
                case 1:
                    state = -1;
                    node = node.nextSibling;
                    break;
                default:
                    return false;
            }
            if (node == null)
            {
                return false;
            }
            current = node;
            state = 1;
            return true;
        }

        LinkedNode IEnumerator<LinkedNode>.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return current; }
        }

        [DebuggerHidden]
        IEnumerator<LinkedNode> IEnumerable<LinkedNode>.GetEnumerator()
        {
            HojWalker walker;
            // A walker that is already enumerating is in state 0, 1 or -1, so a second
            // GetEnumerator call gets a fresh walker with its own cursor.
            if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
            {
                state = 0;
                walker = this;
            }
            else
            {
                walker = new HojWalker(0);
                walker.source = source;
            }
            walker.includeSelf = includeSelfParameter;
            return walker;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<LinkedNode>)this).GetEnumerator();
        }
    }
}
