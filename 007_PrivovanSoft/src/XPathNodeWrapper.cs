/*
 * Lazy sequences of XPathNodeWrapper. Some walk the chain returned by adrx() from a start node,
 * while others enumerate the collections from adrj(), adry() or adqs(). Several keep only nodes
 * whose adrl() equals a wanted value. Each class keeps its position in an integer state: 0 before
 * the first MoveNext, 1 or 2 after a yield, -1 while running or once done, and -3 or -4 while an
 * inner enumerator is in use. If an exception leaves MoveNext, each iterator that holds an inner
 * enumerator calls its own Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
internal partial class XPathNodeWrapper : IXPathNavigable
{
    private sealed partial class FollowingSiblingIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public FollowingSiblingIterator(int state)
        {
            fmu = state;
            fmw = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// The start node fmx is never yielded. The first call moves to fmx.adrx(), each later call
        /// to adrx() of the last node yielded, and the sequence ends at the first null. Example:
        /// for the chain fmx, a, b, null it yields a, then b, then false.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            switch (fmu)
            {
                case 0:
                    fmu = -1;
                    fmy = fmx.adrx();
                    break;
                case 1:
                    fmu = -1;
                    fmy = fmy.adrx();
                    break;
                // After the end fmu stays -1, so further calls keep returning false.
                default:
                    return false;
            }

            if (fmy == null)
            {
                return false;
            }

            fmv = fmy;
            fmu = 1;
            return true;
        }
    }

    private sealed partial class DescendantOrSelfIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        /// <summary>
        /// A state of -2 marks a fresh sequence object that GetEnumerator may hand out as itself;
        /// fnb keeps the creating thread for that check.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public DescendantOrSelfIterator(int state)
        {
            fmz = state;
            fnb = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Only states -3 and 2 have fnd open, so only those release it; other states have nothing
        /// to close.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        void IDisposable.Dispose()
        {
            int state = this.fmz;
            if (state == -3 || state == 2)
            {
                try
                {
                }
                finally
                {
                    ReleaseEnumerator();
                }
            }
        }

        /// <summary>
        /// The first call yields fnc itself without looking at its children. The second opens
        /// fnc.adrj(), and that call and later ones yield its non-null items, skipping nulls.
        /// Example: if fnc.adrj() gives a, null, b, the sequence is fnc, a, b.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            bool finished = false;
            try
            {
                switch (fmz)
                {
                    case 0:
                        fmz = -1;
                        fna = fnc;
                        fmz = 1;
                        finished = true;
                        return true;
                    case 1:
                        fmz = -1;
                        // State -3 is set right after fnd opens, so an exception in the loop below
                        // lets Dispose find and release it.
                        fnd = fnc.adrj().GetEnumerator();
                        fmz = -3;
                        break;
                    case 2:
                        fmz = -3;
                        break;
                    default:
                        finished = true;
                        return false;
                }

                while (fnd.MoveNext())
                {
                    XPathNodeWrapper node = fnd.Current;
                    if (node != null)
                    {
                        fna = node;
                        fmz = 2;
                        finished = true;
                        return true;
                    }
                }

                // Running out closes fnd and sets state -1 through ReleaseEnumerator, so later
                // calls fall to the default branch.
                ReleaseEnumerator();
                fnd = null;
                finished = true;
                return false;
            }
            finally
            {
                if (!finished)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }

        /// <summary>
        /// State -1 is set before fnd is disposed, so a later Dispose sees no open state and does
        /// not release it again.
        /// </summary>
        private void ReleaseEnumerator()
        {
            fmz = -1;
            if (fnd != null)
            {
                fnd.Dispose();
            }
        }

        [System.Diagnostics.DebuggerHidden]
        XPathNodeWrapper IEnumerator<XPathNodeWrapper>.Current
        {
            get
            {
                return fna;
            }
        }

        /// <summary>
        /// Restarting is not supported; a new pass needs a new enumerator from GetEnumerator.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new System.NotSupportedException();
        }

        [System.Diagnostics.DebuggerHidden]
        object IEnumerator.Current
        {
            get
            {
                return fna;
            }
        }

        /// <summary>
        /// The object hands out itself only once, on its creating thread and while still in state
        /// -2. Any other call gets a new iterator in state 0 with the same start node fnc, so two
        /// passes never share a position.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        IEnumerator<XPathNodeWrapper> IEnumerable<XPathNodeWrapper>.GetEnumerator()
        {
            XPathNodeWrapper.DescendantOrSelfIterator iterator;
            if (fmz == -2 && fnb == Environment.CurrentManagedThreadId)
            {
                fmz = 0;
                iterator = this;
            }
            else
            {
                iterator = new XPathNodeWrapper.DescendantOrSelfIterator(0);
                iterator.fnc = fnc;
            }

            return iterator;
        }

        [System.Diagnostics.DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<XPathNodeWrapper>)this).GetEnumerator();
        }
    }

    private sealed partial class FollowingNamedSiblingIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public FollowingNamedSiblingIterator(int state)
        {
            fnh = state;
            fnj = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Like the plain following walk it starts after fnk, but it skips each node whose adrl()
        /// differs from fnl, stepping along adrx() within one call until a match or null. Example:
        /// for the chain fnk, a(x), b(y), c(x) with fnl x, it yields a, then c.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            switch (fnh)
            {
                case 0:
                    fnh = -1;
                    fnn = fnk.adrx();
                    break;
                case 1:
                    fnh = -1;
                    fnn = fnn.adrx();
                    break;
                default:
                    return false;
            }

            while (fnn != null)
            {
                if (fnn.adrl() == fnl)
                {
                    fni = fnn;
                    fnh = 1;
                    return true;
                }

                fnn = fnn.adrx();
            }

            // Clearing fnn and leaving state -1 ends the sequence for good.
            fnn = null;
            return false;
        }
    }

    private sealed partial class DescendantNamedIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public DescendantNamedIterator(int state)
        {
            fno = state;
            fnq = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// States -3 and 2 are the ones with fnu open.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        void IDisposable.Dispose()
        {
            int state = this.fno;
            if (state == -3 || state == 2)
            {
                try
                {
                }
                finally
                {
                    ReleaseEnumerator();
                }
            }
        }

        /// <summary>
        /// The first call yields fnr without comparing its adrl() to fns. Only the items of
        /// fnr.adry() are filtered, and each is yielded when its adrl() equals fns. Example: if
        /// fnr.adry() gives a(x), b(y) and fns is y, the sequence is fnr, then b.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            bool finished = false;
            try
            {
                switch (fno)
                {
                    case 0:
                        fno = -1;
                        fnp = fnr;
                        fno = 1;
                        finished = true;
                        return true;
                    case 1:
                        fno = -1;
                        // State -3 follows the open at once, so the finally block's Dispose can
                        // close fnu if the loop throws.
                        fnu = fnr.adry().GetEnumerator();
                        fno = -3;
                        break;
                    case 2:
                        fno = -3;
                        break;
                    default:
                        finished = true;
                        return false;
                }

                while (fnu.MoveNext())
                {
                    XPathNodeWrapper node = fnu.Current;
                    if (node.adrl() == fns)
                    {
                        fnp = node;
                        fno = 2;
                        finished = true;
                        return true;
                    }
                }

                ReleaseEnumerator();
                fnu = null;
                finished = true;
                return false;
            }
            finally
            {
                if (!finished)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }

        private void ReleaseEnumerator()
        {
            fno = -1;
            if (fnu != null)
            {
                fnu.Dispose();
            }
        }

        [System.Diagnostics.DebuggerHidden]
        XPathNodeWrapper IEnumerator<XPathNodeWrapper>.Current
        {
            get
            {
                return fnp;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new System.NotSupportedException();
        }

        [System.Diagnostics.DebuggerHidden]
        object IEnumerator.Current
        {
            get
            {
                return fnp;
            }
        }

        /// <summary>
        /// fns is set from fnt on every iterator returned, the reused one included, so each pass
        /// filters by the value stored in fnt. fnr is copied only into a new iterator, since the
        /// reused one already holds it.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        IEnumerator<XPathNodeWrapper> IEnumerable<XPathNodeWrapper>.GetEnumerator()
        {
            XPathNodeWrapper.DescendantNamedIterator iterator;
            if (fno == -2 && fnq == Environment.CurrentManagedThreadId)
            {
                fno = 0;
                iterator = this;
            }
            else
            {
                iterator = new XPathNodeWrapper.DescendantNamedIterator(0);
                iterator.fnr = fnr;
            }

            iterator.fns = fnt;
            return iterator;
        }

        [System.Diagnostics.DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<XPathNodeWrapper>)this).GetEnumerator();
        }
    }

    private sealed partial class SelfAndFollowingSiblingIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public SelfAndFollowingSiblingIterator(int state)
        {
            fny = state;
            foa = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Unlike the following walk, the first call yields fob itself, then each adrx() step until
        /// null. Example: for fob, a, null it yields fob, then a.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            switch (fny)
            {
                case 0:
                    fny = -1;
                    foc = fob;
                    break;
                case 1:
                    fny = -1;
                    foc = foc.adrx();
                    break;
                default:
                    return false;
            }

            if (foc != null)
            {
                fnz = foc;
                fny = 1;
                return true;
            }

            foc = null;
            return false;
        }
    }

    private sealed partial class ChildNamedIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public ChildNamedIterator(int state)
        {
            foe = state;
            fog = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Here state 1 is the suspended loop state, so -3 and 1 are the states with fok open.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        void IDisposable.Dispose()
        {
            int state = this.foe;
            if (state == -3 || state == 1)
            {
                try
                {
                }
                finally
                {
                    ReleaseEnumerator();
                }
            }
        }

        /// <summary>
        /// Enumerates foh.adqs() through its IEnumerable&lt;XPathNodeWrapper&gt; view and yields
        /// each item whose adrl() equals foi. The start node itself is never yielded.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            bool finished = false;
            try
            {
                switch (foe)
                {
                    case 0:
                        foe = -1;
                        fok = ((IEnumerable<XPathNodeWrapper>)foh.adqs()).GetEnumerator();
                        foe = -3;
                        break;
                    case 1:
                        foe = -3;
                        break;
                    default:
                        finished = true;
                        return false;
                }

                while (fok.MoveNext())
                {
                    XPathNodeWrapper node = fok.Current;
                    if (node.adrl() == foi)
                    {
                        fof = node;
                        foe = 1;
                        finished = true;
                        return true;
                    }
                }

                ReleaseEnumerator();
                fok = null;
                finished = true;
                return false;
            }
            finally
            {
                if (!finished)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }

        private void ReleaseEnumerator()
        {
            foe = -1;
            if (fok != null)
            {
                fok.Dispose();
            }
        }

        [System.Diagnostics.DebuggerHidden]
        XPathNodeWrapper IEnumerator<XPathNodeWrapper>.Current
        {
            get
            {
                return fof;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        void IEnumerator.Reset()
        {
            throw new System.NotSupportedException();
        }

        [System.Diagnostics.DebuggerHidden]
        object IEnumerator.Current
        {
            get
            {
                return fof;
            }
        }

        /// <summary>
        /// As in the named descendant walk, foi is reloaded from foj on every iterator returned,
        /// and foh is copied only into a new one.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        IEnumerator<XPathNodeWrapper> IEnumerable<XPathNodeWrapper>.GetEnumerator()
        {
            XPathNodeWrapper.ChildNamedIterator iterator;
            if (foe == -2 && fog == Environment.CurrentManagedThreadId)
            {
                foe = 0;
                iterator = this;
            }
            else
            {
                iterator = new XPathNodeWrapper.ChildNamedIterator(0);
                iterator.foh = foh;
            }

            iterator.foi = foj;
            return iterator;
        }

        [System.Diagnostics.DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<XPathNodeWrapper>)this).GetEnumerator();
        }
    }

    private sealed partial class ChildDescendantIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public ChildDescendantIterator(int state)
        {
            foo = state;
            foq = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Walks two levels. Each item of fos.adqs() is yielded, then the next call opens that
        /// item's adrj() and yields all of its items before the outer enumerator moves on. Example:
        /// if adqs() gives A and B, A.adrj() gives a1 and B.adrj() is empty, the sequence is A, a1,
        /// B.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            bool finished = false;
            try
            {
                // inInner tells whether this call works in the inner enumerator fov rather than
                // going straight to the outer fot.
                bool inInner;
                switch (foo)
                {
                    case 0:
                        foo = -1;
                        fot = ((IEnumerable<XPathNodeWrapper>)fos.adqs()).GetEnumerator();
                        foo = -3;
                        inInner = false;
                        break;
                    case 1:
                        // State -4 marks that both fot and fov are open; -3 marks that only fot
                        // is.
                        foo = -3;
                        fov = fou.adrj().GetEnumerator();
                        foo = -4;
                        inInner = true;
                        break;
                    case 2:
                        foo = -4;
                        inInner = true;
                        break;
                    default:
                        finished = true;
                        return false;
                }

                if (inInner)
                {
                    if (fov.MoveNext())
                    {
                        fop = fov.Current;
                        foo = 2;
                        finished = true;
                        return true;
                    }

                    // When fov runs out, fox() is called and fov and fou are cleared. The same
                    // call then falls through to advance fot, so no empty step is returned between
                    // outer items.
                    fox();
                    fov = null;
                    fou = null;
                }

                if (fot.MoveNext())
                {
                    fou = fot.Current;
                    fop = fou;
                    foo = 1;
                    finished = true;
                    return true;
                }

                // fow() runs once fot is exhausted, before the sequence ends.
                fow();
                fot = null;
                finished = true;
                return false;
            }
            finally
            {
                if (!finished)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }
    }

    private sealed partial class PrecedingNamedSiblingIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public PrecedingNamedSiblingIterator(int state)
        {
            foz = state;
            fpb = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// The walk starts at fpc itself, not after it, and follows adrx() like the other sibling
        /// walks, yielding each node whose adrl() equals fpd. So fpc comes first whenever its own
        /// adrl() matches.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            switch (foz)
            {
                case 0:
                    foz = -1;
                    fpf = fpc;
                    break;
                case 1:
                    foz = -1;
                    fpf = fpf.adrx();
                    break;
                default:
                    return false;
            }

            while (fpf != null)
            {
                if (fpf.adrl() == fpd)
                {
                    fpa = fpf;
                    foz = 1;
                    return true;
                }

                fpf = fpf.adrx();
            }

            fpf = null;
            return false;
        }
    }

    private sealed partial class ChildIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public ChildIterator(int state)
        {
            fpg = state;
            fpi = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Yields every item of fpj.adrj() in order, nulls included, with no filter; fpm() runs
        /// when the items run out.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            bool finished = false;
            try
            {
                switch (fpg)
                {
                    case 0:
                        fpg = -1;
                        fpk = fpj.adrj().GetEnumerator();
                        fpg = -3;
                        break;
                    case 1:
                        fpg = -3;
                        break;
                    default:
                        finished = true;
                        return false;
                }

                // An if is enough here instead of a loop, since each item is returned as it comes.
                if (fpk.MoveNext())
                {
                    fph = fpk.Current;
                    fpg = 1;
                    finished = true;
                    return true;
                }

                fpm();
                fpk = null;
                finished = true;
                return false;
            }
            finally
            {
                if (!finished)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }
    }

    private sealed partial class ChildElementIterator : IEnumerable<XPathNodeWrapper>, IEnumerable, IEnumerator<XPathNodeWrapper>, IDisposable, IEnumerator
    {
        [System.Diagnostics.DebuggerHidden]
        public ChildElementIterator(int state)
        {
            fpo = state;
            fpq = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Enumerates fpr.adry() and yields only items whose adrl() equals fps. fpr itself is not
        /// yielded, unlike the named descendant walk, which returns its start node first.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            bool finished = false;
            try
            {
                switch (fpo)
                {
                    case 0:
                        fpo = -1;
                        fpu = fpr.adry().GetEnumerator();
                        fpo = -3;
                        break;
                    case 1:
                        fpo = -3;
                        break;
                    default:
                        finished = true;
                        return false;
                }

                while (fpu.MoveNext())
                {
                    XPathNodeWrapper node = fpu.Current;
                    if (node.adrl() == fps)
                    {
                        fpp = node;
                        fpo = 1;
                        finished = true;
                        return true;
                    }
                }

                // fpw() runs once the items of adry() are exhausted.
                fpw();
                fpu = null;
                finished = true;
                return false;
            }
            finally
            {
                if (!finished)
                {
                    ((IDisposable)this).Dispose();
                }
            }
        }
    }
}
