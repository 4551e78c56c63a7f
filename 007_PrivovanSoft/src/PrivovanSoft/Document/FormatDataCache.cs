using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal sealed class FormatDataCache : IEnumerable<FormatData>
    {
        private readonly Dictionary<int, FormatData> dictionary;

        public FormatDataCache()
        {
            dictionary = new Dictionary<int, FormatData>();
        }

        /// <summary>
        /// Entries are keyed by hash code; a format unequal to the one stored for its hash is
        /// returned as it is. Only stored instances get this cache as their Owner.
        /// </summary>
        public FormatData GetOrAdd(FormatData data)
        {
            int hashCode = data.GetHashCode();
            FormatData originalData;
            if (dictionary.TryGetValue(hashCode, out originalData))
                return originalData.Equals(data) ? originalData : data;
            data.Owner = this;
            dictionary[hashCode] = data;
            return data;
        }

        /// <summary>
        /// Removes whatever entry has this hash, even if it is a different instance.
        /// </summary>
        public void Remove(FormatData data)
        {
            dictionary.Remove(data.GetHashCode());
        }

        IEnumerator<FormatData> IEnumerable<FormatData>.GetEnumerator()
        {
            return dictionary.Values.GetEnumerator();
        }

        System.Collections.IEnumerator
            System.Collections.IEnumerable.GetEnumerator()
        {
            return dictionary.Values.GetEnumerator();
        }
    }
}
