/*
 * Holds the per-level formats of a list as a fixed set of nine entries, levels 0 to 8. A new
 * collection starts either from default formats numbered by level or from clones of another
 * collection's entries. Either way, every entry is then given the resolver passed to the
 * constructor, so copies never keep the source's resolver.
 */
namespace PrivovanSoft.Document
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal sealed class ListLevelFormatCollection : ReadOnlyCollection<ListLevelFormat>
    {
        /// <summary>
        ///   Creating a deep copy of an existing formatting.
        /// </summary>
        /// <param name="source">The source to copy.</param>
        internal ListLevelFormatCollection(ListLevelFormatCollection source, IFormatResolving resolving)
          : base(CreateCopyFrom(source))
        {
            // This runs after the base has stored the clones, so the loop reaches the copies and
            // not the source's levels.
            this.SetResolving(resolving);
        }

        internal ListLevelFormatCollection(IFormatResolving resolving)
          : base(CreateDefaultCollection())
        {
            this.SetResolving(resolving);
        }

        public ListLevelFormat this[int listLevel]
        {
            get
            {
                // Casting to uint folds the negative check into one comparison: -1 becomes
                // 4294967295 and fails just as 9 does.
                if ((uint)listLevel >= 9)
                {
                    throw new IndexOutOfRangeException("Index was out of range. Must be non-negative and less than the size of the collection.");
                }

                return this.Items[listLevel];
            }
        }

        private static IList<ListLevelFormat> CreateDefaultCollection()
        {
            List<ListLevelFormat> levels = new List<ListLevelFormat>(9);

            for (int i = 0; i < 9; ++i)
            {
                // Each default level is built with its own index, 0 through 8.
                levels.Add(new ListLevelFormat(i));
            }

            return levels;
        }

        private static IList<ListLevelFormat> CreateCopyFrom(IEnumerable<ListLevelFormat> source)
        {
            List<ListLevelFormat> levels = new List<ListLevelFormat>(9);
            foreach (ListLevelFormat level in source)
            {
                levels.Add(level.Clone());
            }

            return levels;
        }

        private void SetResolving(IFormatResolving resolving)
        {
            foreach (ListLevelFormat level in this)
            {
                level.Resolving = resolving;
            }
        }
    }
}
