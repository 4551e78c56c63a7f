/*
 * Two lazy sequences of ContainerNode2 that each walk a chain from a source node (jhz or jii).
 * Each step calls jhr(jia) or jhq(jij) on the last node returned, and the walk stops at the first
 * null. The first node is either the source itself or its first step, chosen by the jhx or jig
 * flag and by the source's type. Each MoveNext runs one step, keeping the position in jic or jil
 * and the state in jhu or jid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
internal abstract partial class ContainerNode2 : TreeNode, INavigable
{
    private sealed partial class DescendantsIterator : IEnumerable<ContainerNode2>, IEnumerable, IEnumerator<ContainerNode2>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public DescendantsIterator(int state)
        {
            jhu = state;
            jhw = Environment.CurrentManagedThreadId;
        }

        bool IEnumerator.MoveNext()
        {
            ContainerNode2 source = jhz;
            // State 0 is the first call and 1 resumes after a yielded node. Any other value,
            // including the -1 left once the chain ends, returns false, so calls after the end
            // keep returning false.
            switch (jhu)
            {
                case 0:
                    jhu = -1;
                    // The source itself comes first only when jhx is set and the source is neither
                    // a ProcessingNode nor an EntityNode. For those two types the walk always
                    // starts one step past the source.
                    if (!jhx || source is ProcessingNode || source is EntityNode)
                    {
                        jic = source.jhr(jia);
                    }
                    else
                    {
                        jic = source;
                    }
                    break;
                case 1:
                    jhu = -1;
                    jic = jic.jhr(jia);
                    break;
                default:
                    return false;
            }

            // The object cast compares by reference, so no overloaded equality on ContainerNode2
            // can change where the walk stops.
            if ((object)jic != null)
            {
                jhv = jic;
                jhu = 1;
                return true;
            }
            return false;
        }
    }

    private sealed partial class FollowingNodesIterator : IEnumerable<ContainerNode2>, IEnumerable, IEnumerator<ContainerNode2>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public FollowingNodesIterator(int state)
        {
            jid = state;
            jif = Environment.CurrentManagedThreadId;
        }

        bool IEnumerator.MoveNext()
        {
            ContainerNode2 source = jii;
            switch (jid)
            {
                case 0:
                    jid = -1;
                    // Same start rule as the descendant walk, with jig as the flag and jhq(jij) as
                    // the step.
                    if (!jig || source is ProcessingNode || source is EntityNode)
                    {
                        jil = source.jhq(jij);
                    }
                    else
                    {
                        jil = source;
                    }
                    break;
                case 1:
                    jid = -1;
                    jil = jil.jhq(jij);
                    break;
                default:
                    return false;
            }

            if ((object)jil != null)
            {
                jie = jil;
                jid = 1;
                return true;
            }
            return false;
        }
    }
}
