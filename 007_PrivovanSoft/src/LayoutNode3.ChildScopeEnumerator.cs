/*
 * Lazily walks upward from a source node: it can yield the source first, then repeatedly steps to
 * Content()?.GetOwner() of the last node reached, stopping at the first null. One object is both
 * the sequence and its cursor. The state field records progress: 0 not started, 1 source yielded,
 * 2 a chain node yielded, -1 finished or mid-step, -2 idle. GetEnumerator hands out this same
 * object only while it is idle on the thread that built it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract partial class LayoutNode3
{
    private sealed class ChildScopeEnumerator : IEnumerable<LayoutNode3>, IEnumerator<LayoutNode3>
    {
        private int state;
        private readonly int initialThreadId;
        private LayoutNode3 current;
        private LayoutNode3 node;
        private bool includeSelf;
        internal LayoutNode3 source;
        internal bool includeSelfParameter;

        [DebuggerHidden]
        public ChildScopeEnumerator(int state)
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
            // Case 1 steps from source because node is still unset after the source was yielded
            // through current; case 2 steps from the last chain node.
            switch (state)
            {
                case 0:
                    state = -1;
                    if (includeSelf)
                    {
                        current = source;
                        state = 1;
                        return true;
                    }
                    node = source.Content()?.GetOwner();
                    break;
                case 1:
                    state = -1;
                    node = source.Content()?.GetOwner();
                    break;
                case 2:
                    state = -1;
                    node = node.Content()?.GetOwner();
                    break;
                default:
                    return false;
            }
            if (node == null)
            {
                return false;
            }
            current = node;
            state = 2;
            return true;
        }

        LayoutNode3 IEnumerator<LayoutNode3>.Current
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
        IEnumerator<LayoutNode3> IEnumerable<LayoutNode3>.GetEnumerator()
        {
            ChildScopeEnumerator enumerator;
            // Any other thread, or a call made while this object is already enumerating, gets a
            // fresh instance with the same source, so two walks never share a cursor.
            if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
            {
                state = 0;
                enumerator = this;
            }
            else
            {
                enumerator = new ChildScopeEnumerator(0);
                enumerator.source = source;
            }
            // Copied on each GetEnumerator call, so the flag in force is the one set when
            // enumeration starts.
            enumerator.includeSelf = includeSelfParameter;
            return enumerator;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<LayoutNode3>)this).GetEnumerator();
        }
    }
}
