namespace PrivovanSoft.Document
{
	using System.Collections.Generic;

	/// <summary>
	/// Interns format data by hash code. A value unequal to the entry already held for its hash
	/// is returned as it is and not interned.
	/// </summary>
	internal sealed class FormatDataCache
	{
		private HashTable<FormatData> _cache;

		public FormatData GetOrAdd(FormatData formatData)
		{
			int hashCode = formatData.GetHashCode();
			FormatData cachedData;

			// A cached hit is returned in place of the argument, so callers must use the returned
			// instance.
			if (_cache.TryGetValue(hashCode, out cachedData))
				return cachedData.Equals(formatData) ? cachedData : formatData;

			formatData.Owner = this;
			_cache[hashCode] = formatData;

			return formatData;
		}

		public void Remove(FormatData formatData)
		{
			// Removes by hash, so this can remove another instance that has the same hash.
			_cache.Remove(formatData.GetHashCode());
		}

		public FormatDataCache()
		{
			_cache = new HashTable<FormatData>();
		}
	}
}
