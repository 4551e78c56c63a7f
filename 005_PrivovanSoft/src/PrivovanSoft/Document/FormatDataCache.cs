using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Used for save formatting elements once.
    /// </summary>
    internal sealed class FormatDataCache : IEnumerable<FormatData>
    {
        /// <summary>
        /// Entries are keyed by hash code. Data unequal to the stored instance for its hash is
        /// returned as it is and not stored.
        /// </summary>
        private readonly Dictionary<int, FormatData> m_cache;

        public FormatDataCache()
        {
            m_cache = new Dictionary<int, FormatData>();
        }

        #region IEnumerable<FormatData> Members

        IEnumerator<FormatData> IEnumerable<FormatData>.GetEnumerator()
        {
            return m_cache.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_cache.Values.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Gets existing or adds new and gets formatting data.
        /// </summary>
        public FormatData GetOrAdd(FormatData formatingData)
        {
            // The hash must stay stable while the data is stored. Otherwise Remove would miss the
            // entry.
            int hashCode =formatingData.GetHashCode();
            FormatData existFormatingData;
            // An existing entry wins and the argument is discarded. Owner is set only on the
            // instance that actually gets stored.
            if (m_cache.TryGetValue(hashCode, out existFormatingData))
                return existFormatingData.Equals(formatingData) ? existFormatingData : formatingData;
            else
            {
                formatingData.Owner= this;
                m_cache[hashCode] = formatingData;
                return formatingData;
            }
        }

        public void Remove(FormatData formatingList)
        {
            // Removes whatever entry has this hash, even if it is a different instance.
            m_cache.Remove(formatingList.GetHashCode());
        }
    }
}
