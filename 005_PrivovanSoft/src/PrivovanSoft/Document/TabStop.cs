/*
 * Defines an immutable tab stop value, made of a position, an alignment and a leader, and a
 * collection of such stops for a paragraph format. The collection stores its own stops, at most
 * one per exact position, in insertion order. Reading it builds a fresh list: own stops first,
 * then stops merged in through the linked format's Resolving object, and finally sorts them by
 * position. Own stops win over merged ones at the same position because merging skips positions
 * already present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    internal struct TabStop : IEquatable<TabStop>
    {
        #region Constructors

        /// <summary>
        /// A stop built without a leader gets TabCharacterLeader.None.
        /// </summary>
        public TabStop(double pos, TabStopAlignment alignment)
        {
            this._pos = pos;
            _alignment = alignment;
            _leader = TabCharacterLeader.None;
        }

        public TabStop(double pos, TabStopAlignment alignment, TabCharacterLeader leader)
        {
            this._pos = pos;
            _alignment = alignment;
            _leader = leader;
        }

        #endregion Constructors


        #region Properties

        public TabStopAlignment Alignment
        {
            get
            {
                return _alignment;
            }
        }

        public TabCharacterLeader Leader
        {
            get
            {
                return _leader;
            }
        }

        public double Position
        {
            get
            {
                return _pos;
            }
        }

        #endregion Properties


        #region IEquatable<TabStop> Members

        /// <summary>
        /// Delegates to the == operator, so IEquatable, object.Equals and == all agree.
        /// </summary>
        public bool Equals(TabStop other)
        {
            return this == other;
        }

        #endregion IEquatable<TabStop> Members

        #region Member Variables

        private TabStopAlignment _alignment;
        private TabCharacterLeader _leader;
        private double _pos;
        #endregion Member Variables


        #region Overrides of object

        public override bool Equals(object obj)
        {
            return obj is TabStop && Equals((TabStop)obj);
        }

        /// <summary>
        /// Hashes the same three fields that == compares, so stops that are equal also hash equal.
        /// </summary>
        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(Alignment.GetHashCode(), Leader.GetHashCode(), Position.GetHashCode());
        }

        /// <summary>
        /// Compares positions with exact double equality, so 72.0 and 72.0000001 count as different
        /// stops.
        /// </summary>
        public static bool operator ==(TabStop a, TabStop b)
        {
            return a.Alignment == b.Alignment && a.Leader == b.Leader && a.Position == b.Position;
        }

        public static bool operator !=(TabStop a, TabStop b)
        {
            return !(a == b);
        }

        #endregion Overrides of object
    }


    internal sealed class TabStopCollection : IEnumerable<TabStop>
    {
        /// <summary>
        /// When this is null or has no Resolving object, enumeration returns only the collection's
        /// own stops.
        /// </summary>
        internal ParagraphFormat _format;
        private List<TabStop> _tabs;

        internal TabStopCollection()
        {
            _tabs = new List<TabStop>();
        }
        
        /// <summary>
        /// Callback for TryResolve: args[0] is the list Enumerate is building. Stops from each
        /// ParagraphFormat handed in are added only when no stop at that exact position is already
        /// listed. It sets result to false and returns false whatever it found.
        /// </summary>
        private bool ResolveFormat(Format format, out bool result, object[] args)
        {
            if (format is ParagraphFormat)
            {
                var resultCollection = (List<TabStop>)args[0];

                foreach (var tabStop in ((ParagraphFormat)format).Tabs._tabs)
                    if (resultCollection.FindIndex((item) => item.Position == tabStop.Position) == -1)
                        resultCollection.Add(tabStop);
            }

            result = false;
            return false;
        }

        /// <summary>
        /// Own stops go in before resolving runs, so they take precedence. Example: own {36} and
        /// resolved {36, 72} yield own 36, then resolved 72.
        /// </summary>
        private IEnumerable<TabStop> Enumerate()
        {
            var result = new List<TabStop>();

            result.AddRange(_tabs);

            if (_format != null && _format.Resolving != null)
                _format.Resolving.TryResolve<bool>(_format, ResolveFormat, new object[] { result });

            return result.OrderBy(item => item.Position);
        }

        /// <summary>
        /// Replaces any stop at the exact same position instead of keeping duplicates; the new stop
        /// goes to the end, since sorting happens only when reading.
        /// </summary>
        public void Add(TabStop tabStop)
        {
            var existingTabIndex = _tabs.FindIndex((item) => item.Position == tabStop.Position);
            if (existingTabIndex != -1) _tabs.RemoveAt(existingTabIndex);

            _tabs.Add(tabStop);
        }

        /// <summary>
        /// Removes only own stops; stops merged in through _format still show up when enumerating.
        /// </summary>
        public void Clear()
        {
            _tabs.Clear();
        }

        public TabStop[] ToArray()
        {
            return Enumerate().ToArray();
        }

        public IEnumerator<TabStop> GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Counts own stops only, ignoring anything merged in through _format.
        /// </summary>
        internal bool HasCustomTabs
        {
            get
            {
                return _tabs.Count > 0;
            }
        }

        internal IEnumerable<TabStop> GetCustomTabs()
        {
            return _tabs.OrderBy((item) => item.Position);
        }

        /// <summary>
        /// Copies own stops but leaves _format unset, so the clone enumerates no merged stops until
        /// a format is assigned.
        /// </summary>
        internal TabStopCollection Clone()
        {
            var col = new TabStopCollection();

            foreach (var ts in GetCustomTabs())
                col.Add(new TabStop(ts.Position, ts.Alignment, ts.Leader));

            return col;
        }
    }
}
